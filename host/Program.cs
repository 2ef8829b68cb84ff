// The start: runs the game from its boot scene in real time, as a device would.
// dotnet run --project host -- [--seconds N] [--test NAME] [--save DIR]
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			float seconds = 20f;
			string test = null;
			string save = "save";
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--seconds": seconds = float.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture); break;
					case "--test": test = args[i + 1]; break;
					case "--save": save = args[i + 1]; break;
					default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
				}
			}

			EngineHost.PersistentDataPath = Path.GetFullPath(save);
			if (test != null)
			{
				// as a device tool would: the game's AutotestController reads it
				PlayerPrefs.SetString("TEST", test);
				PlayerPrefs.Save();
			}

			Scenes.Boot();
			var clock = Stopwatch.StartNew();
			var last = 0.0;
			var onMainScreen = false;
			while (clock.Elapsed.TotalSeconds < seconds)
			{
				Thread.Sleep(15);
				var now = clock.Elapsed.TotalSeconds;
				EngineHost.Step((float)(now - last));
				last = now;
				if (!onMainScreen && GameController.instance != null && GameController.instance.isStartApplication)
				{
					onMainScreen = true;
					Console.WriteLine("host: the main screen is up after {0:0.0} s (run {1} of this save)", now, GameController.UserData.generalData.RunCounter);
				}
			}

			Console.WriteLine("host: stopped after {0:0.0} s", clock.Elapsed.TotalSeconds);
			EngineHost.Focus(false);
			EngineHost.Quit();
			return 0;
		}
	}
}
