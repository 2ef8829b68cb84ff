/*
 * Mini bank arguments: the price to cover, the place name and an optional callback.
 */
using System;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.UI.Windows.WindowData {
    public class MiniBankData : BaseWindowData {
        public string place;
        public UseResource resource;

		public Action OnStartRace;
    }
}
