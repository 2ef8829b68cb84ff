/*
 * Loads the main scene additively at low background priority and marks the game as not in play. It
 * finishes only when the location controller reports a loaded location, then fires the
 * application-start event and initializes the player.
 */
namespace Assets.Scripts.Engine.MacroCommands
{
	using Assets.Scripts.Game.Logic;
	using UnityEngine;
	using UnityEngine.SceneManagement;

	public class LoadMainAdditiveCommand : BaseCommand
	{
		private AsyncOperation _loader;
		private bool isFinisLoad;

		public override void Start()
		{
			GameController.LocationController.OnLoadLocation += OnLoadLocation;
			Application.backgroundLoadingPriority = ThreadPriority.Low;
			_loader = SceneManager.LoadSceneAsync("MainScene", LoadSceneMode.Additive);
			_loader.allowSceneActivation = true;
			GameController.InGame = false;
		}

		private void OnLoadLocation()
		{
			GameController.LocationController.OnLoadLocation -= OnLoadLocation;
			GameController.instance.OnStartApplication.SafeInvoke();

			GameController.instance.InitPlayer();

			Finish();
		}

		public override float GetPercentage()
		{
			// This follows only the scene load, so it can report 1 before the location has loaded
			// and Finish runs.
			if (!isFinisLoad)
			{
				if (!_loader.isDone)
				{
					return _loader.progress;
				}
				// The flag makes later calls return 1 without checking the loader again.
				isFinisLoad = true;
			}
			return 1f;
		}

	}
}
