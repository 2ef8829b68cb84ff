/*
 * Loads the UI scene additively and finishes when the game controller raises its UI-scene-loaded
 * event, unsubscribing first. The reported fraction follows the async load and stays at 1 once the
 * load is done.
 */
namespace Assets.Scripts.Engine.MacroCommands
{
	using Assets.Scripts.Game.Logic;
	using UnityEngine;
	using UnityEngine.SceneManagement;

	public class LoadUiCommand : BaseCommand
	{

		private AsyncOperation _loader;
		private bool isFinished;

		public override void Start()
		{
			Application.backgroundLoadingPriority = ThreadPriority.Low;
			GameController.instance.OnUISceneLoadedEvent += this.OnUiLoaded;
			this._loader = SceneManager.LoadSceneAsync("UI", LoadSceneMode.Additive);
			this._loader.allowSceneActivation = true;

		}

		private void OnUiLoaded()
		{
			GameController.instance.OnUISceneLoadedEvent -= this.OnUiLoaded;
			Finish();
		}

		public override float GetPercentage()
		{
			if (!isFinished)
			{
				if (!_loader.isDone)
				{
					return _loader.progress;
				}
				isFinished = true;
			}
			return 1f;
		}
	}
}
