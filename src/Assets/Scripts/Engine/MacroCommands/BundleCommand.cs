/*
 * Runs the asset-bundle download as one step of a command queue, or finishes at once when the user
 * data has loading turned off or the current version's assets are already present. While loading,
 * it listens to three loader events. Progress updates the reported fraction. Completion logs an
 * analytics event, tells the loading screen and calls Finish. An error only shows the error state
 * and leaves the command unfinished.
 */
namespace Assets.Scripts.Engine.MacroCommands
{
	using Assets.Scripts.Game.Logic;
	using Assets.Scripts.GameAnalytics;
	using UnityEngine;

	public class BundleCommand : BaseCommand
	{
		private float _percentage;

		public override void Start()
		{
			_percentage = 0f;
			bool isLoadBundles = GameController.UserData.assetsData.isLoadingAssets && !GameController.AssetBundleController.IsHaveCurrentVersionAssets();
			if (isLoadBundles)
			{
				_percentage = 0;
				GameController.instance.isStartLoadingBundles = true;

				GameController.AssetBundleController.OnComplete += OnComplete;
				GameController.AssetBundleController.OnProgress += OnProgress;
				GameController.AssetBundleController.OnErrorLoading += OnErrorLoading;
			    GameController.AssetBundleController.LoadAllAssets();
			}
			else
			{
				// Reporting 1 before Finish makes the controller count the skipped step as fully
				// done.
				_percentage = 1f;
				Finish();
			}
		}

		private void OnErrorLoading()
		{
			GameController.AssetBundleController.OnComplete -= OnComplete;
			GameController.AssetBundleController.OnProgress -= OnProgress;
			GameController.AssetBundleController.OnErrorLoading -= OnErrorLoading;

			LoadingScreen.instance.SetErrorBundleState();
		}

		private void OnComplete()
		{
			GAHelper.Instance.DesignEvent("LoadingBundles", "Success", Application.version);

			GameController.AssetBundleController.OnComplete -= OnComplete;
			GameController.AssetBundleController.OnProgress -= OnProgress;
			GameController.AssetBundleController.OnErrorLoading -= OnErrorLoading;
			_percentage = 1f;
			LoadingScreen.instance.CompleteLoadingBundles();
			Finish();
		}

		private void OnProgress(float f)
		{
			_percentage = f;
		}

		public override float GetPercentage()
		{
			return _percentage;
		}
	}
}
