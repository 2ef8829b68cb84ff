/*
 * Holds the list of manager configs. ConvertAll calls Convert on each manager so its grade lists
 * get built, and returns at once when the list is null.
 */
using Assets.Scripts.Game.Configs.Grades;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Assets.Scripts.Game.Configs
{
    public class ManagersConfig : BaseConfig
    {
        public List<OneManager>        managers;

        public void ConvertAll()
        {
            if (managers == null)
            {
                return;
            }
            for (int i = 0; i < managers.Count; i++)
            {
                managers[i].Convert();
            }
        }
    }
}
