/*
 * Hides or shows a panel's CanvasGroup whenever a view path transition ends. It hides the panel
 * for every view type listed in hideType and shows it for all others.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
	public class BottomPanelHide : MonoBehaviour
	{
		private CanvasGroup _group;

		[SerializeField]
		private List<ViewPathType> hideType;

		private void Awake()
		{
			this._group = base.GetComponent<CanvasGroup>();
			GameController.ViewPathController.OnTransitionEnd += new Action<ViewPathType>(this.ViewPathControllerOnOnTransitionEnd);
		}

		private void ViewPathControllerOnOnTransitionEnd(ViewPathType viewPathType)
		{
			// Alpha 0 alone would still catch clicks. Turning off interactable and blocksRaycasts
			// as well lets input pass through the hidden panel.
			if (this.hideType.Contains(viewPathType))
			{
				this._group.alpha = 0f;
				this._group.interactable = false;
				this._group.blocksRaycasts = false;
			}
			else
			{
				this._group.alpha = 1f;
				this._group.interactable = true;
				this._group.blocksRaycasts = true;
			}
		}
	}
}
