/*
 * Reports whether the craft platform is shown by following the proxy controller's show and hide
 * events. The flag starts false until a show event arrives. Awake repeats the base registration
 * alongside subscribing, and OnDestroy removes both handlers.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests.Quests;

namespace Assets.Scripts.Game.Tutorial.CustomLogic
{
	class CarOnCraftPlace : BaseTutorialCustomLogic
	{
		private bool retValue;

		void Awake()
		{
			GameController.TutorialController.RegisterCustomLogic(this, ID);
			GameController.ProxyController.OnHideCraftPlatform += OnHideCraftPlatform;
			GameController.ProxyController.OnShowCraftPlatform += OnShowCraftPlatform;
		}

		void OnShowCraftPlatform()
		{
			this.retValue = true;
		}

		void OnHideCraftPlatform()
		{
			this.retValue = false;
		}

		public override bool CheckCustomLogic(List<int> parameters)
		{
			return this.retValue;
		}

		void OnDestroy()
		{
			GameController.ProxyController.OnHideCraftPlatform -= OnHideCraftPlatform;
			GameController.ProxyController.OnShowCraftPlatform -= OnShowCraftPlatform;
		}
	}
}
