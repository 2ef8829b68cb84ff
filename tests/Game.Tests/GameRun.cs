using System;
using System.IO;
using System.Runtime.CompilerServices;
using Assets.Scripts.Game.Logic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// Boots the game through the host's scene builders into a save folder of its own and steps its frames without
	// sleeping; a test then acts as the player and reads the result.
	public sealed class GameRun : IDisposable
	{
		public readonly string SaveFolder;

		public GameRun(string saveFolder = null)
		{
			// A fresh temp folder means a new save each time. Dispose deletes this folder, so the
			// save survives only within one instance.
			SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "garage-test-" + Guid.NewGuid().ToString("N"));
			Boot();
		}

		// loads the boot scene and runs frames until the UI scene has loaded (GameController.OnUISceneLoaded)
		public void Boot()
		{
			EngineHost.Reset();
			EngineHost.PersistentDataPath = SaveFolder;
			EngineHost.ResourcesRoot = ResourcesRoot();
			Host.Scenes.Boot();
			Assert.True(Until(() => GameController.instance != null && GameController.instance.isStartApplication), "the game did not reach the main screen");
		}

		// the game's data beside this source file, wherever the build output goes
		static string ResourcesRoot([CallerFilePath] string source = "")
		{
			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "..", "src", "Assets", "Resources"));
		}

		// as a device does when the game is left and started again
		public void Restart()
		{
			Quit();
			Boot();
		}

		public void Quit()
		{
			// The game gets the loss of focus first, then the quit, in that order.
			EngineHost.Focus(false);
			EngineHost.Quit();
		}

		// as the tutorial head's skip button does, for a test of another job on a new save
		public void SkipTutorial()
		{
			// The tutorial may never start, for example on a save that already passed it. In that
			// case the wait gives up after 40 frames and nothing is skipped.
			if (Until(() => GameController.TutorialController.isTutorStarted, 40))
			{
				GameController.TutorialController.Skip();
			}
			Frames(2);
		}

		public void Frames(int count, float deltaTime = 0.05f)
		{
			for (int i = 0; i < count; i++)
			{
				EngineHost.Step(deltaTime);
			}
		}

		// steps frames until the condition holds; false when it never did within the frames given
		public bool Until(Func<bool> condition, int maxFrames = 2000, float deltaTime = 0.05f)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
				{
					return true;
				}
				EngineHost.Step(deltaTime);
			}
			// The condition is checked once more after the last step, so it still counts if it
			// became true on the final frame. With maxFrames 0 it is checked only once.
			return condition();
		}

		public void Dispose()
		{
			EngineHost.Reset();
			if (Directory.Exists(SaveFolder))
			{
				Directory.Delete(SaveFolder, true);
			}
		}
	}
}
