/*
 * Provides a debug-only MonoBehaviour that removes itself outside debug builds, and an attribute
 * that carries a menu path string for the methods it decorates.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

namespace Assets.Scripts
{
    class CheatsMenuController : MonoBehaviour
    {
        private static bool needShow = true;

        class OneItem
        {
            public string name;
            public MethodInfo method;
            public List<OneItem> parents = new List<OneItem>();
        }

        List<OneItem> allItems = new List<OneItem>();
        List<OneItem> currentItems;

        void Awake()
        {
            if (!Debug.isDebugBuild)
            {
                // Destroy(this) removes only this component and leaves its GameObject in place;
                // the return ends Awake straight away.
                Destroy(this);
                return;
            }
        }
    }

    class GameMenuCheatItem : Attribute
    {
        public string menuItem;

        /// <summary>
        /// The path is stored unchanged in menuItem.
        /// </summary>
        public GameMenuCheatItem(string path)
        {
            menuItem = path;
        }
    }
}
