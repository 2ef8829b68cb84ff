/*
 * Replaces the loaded scenes with the main scene at low background priority. The command finishes
 * once the location controller reports a loaded location, after firing the application-start
 * event, initializing the player and signalling the sound controller.
 */
namespace Assets.Scripts.Engine.MacroCommands
{
	using Assets.Scripts.Game.Logic;
	using UnityEngine;
	using UnityEngine.SceneManagement;

	public class LoadMainCommand : BaseCommand
	{
		private AsyncOperation _loader;
		private bool isFinisLoad;
		public override void Start()
		{
			GameController.LocationController.OnLoadLocation += OnLoadLocation;
			Application.backgroundLoadingPriority = ThreadPriority.Low;
			_loader = SceneManager.LoadSceneAsync("MainScene");
			_loader.allowSceneActivation = true;
			isFinisLoad = false;
		}

		private void OnLoadLocation()
		{
			GameController.LocationController.OnLoadLocation -= OnLoadLocation;
			GameController.instance.OnStartApplication.SafeInvoke();

			GameController.instance.InitPlayer();

			SoundsController.instance.OnStartLoadingGameScene();
			SoundsController.instance.OnEndLoadingScene();

			Finish();
		}


		public override float GetPercentage()
		{
			if (!isFinisLoad)
			{
				if (!_loader.isDone)
				{
					return _loader.progress;
				}
				isFinisLoad = true;
			}
			return 1f;
		}
	}
}
