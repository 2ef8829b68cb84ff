/*
 * Shows or hides car part objects according to a set of resource types, with two extra pieces that
 * appear only when a pair of parts is present. Init creates the set empty and hides everything.
 * AddResource and RemoveResource change the set and then redraw. sourceList exists only after
 * Init, so Init must run before DrawComponent, AddResource or RemoveResource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts.UI.Components
{
    public class CarPie : MonoBehaviour
    {
        [SerializeField] private GameObject chassiss;
        [SerializeField] private GameObject engine;
        [SerializeField] private GameObject body;
        [SerializeField] private GameObject topWheel;
        [SerializeField] private GameObject topEngine;

        /// <summary>
        /// Resource types currently held. AddResource keeps duplicates out, so a single Remove
        /// takes a type out completely.
        /// </summary>
        List<CustomResourceType> sourceList; 
        
            public void Init()
        {
            sourceList = new List<CustomResourceType>();
            
            DrawComponent();
        }

        public void DrawComponent()
        {
            // The three part objects each follow their own type, and the two top pieces depend on
            // pairs below.
            var chassisIsActive = sourceList.Contains(CustomResourceType.Chassis);
            var bodyIsActive = sourceList.Contains(CustomResourceType.Body);
            var engineIsActive = sourceList.Contains(CustomResourceType.Engine);

            chassiss.SetActive(chassisIsActive);
            engine.SetActive(engineIsActive);
            body.SetActive(bodyIsActive);
            
            // For example, Body plus Chassis shows topWheel, while Body alone shows neither top
            // piece.
            topWheel.SetActive(bodyIsActive && chassisIsActive);
            topEngine.SetActive(engineIsActive && bodyIsActive);
        }

        public void AddResource(CustomResourceType type)
        {
            if (!sourceList.Contains(type))
            {
                sourceList.Add(type);
            }
            DrawComponent();
        }

        public void RemoveResource(CustomResourceType type)
        {
            if (sourceList.Contains(type))
            {
                sourceList.Remove(type);
            }
            DrawComponent();
        }

    }
}
