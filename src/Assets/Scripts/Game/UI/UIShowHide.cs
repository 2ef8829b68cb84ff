/*
 * Shows or hides its GameObject when each view-path transition ends. It is hidden if the view type
 * it arrives at is listed in hideType, and shown otherwise. The handler is subscribed in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.UI
{
    public class UIShowHide : MonoBehaviour
    {
        [SerializeField] private List<CameraController.ViewPathType> hideType;

        private void Awake()
        {
            Logic.GameController.ViewPathController.OnTransitionEnd += ViewPathControllerOnOnTransitionEnd;
        }

        private void ViewPathControllerOnOnTransitionEnd(CameraController.ViewPathType viewPathType)
        {
            if (hideType.Contains(viewPathType))
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
    }
}
