// The game server stand-in as a program: dotnet run --project stubs/GameServer -- [--port 8080]
// [--version 1.0] [--heart 30] [--save 10]. It listens on 127.0.0.1 until it is stopped (Ctrl+C).
using System;
using System.Globalization;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8080;
			string version = "1.0";
			float heart = 30f, save = 10f;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--port": port = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
					case "--version": version = args[i + 1]; break;
					case "--heart": heart = float.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
					case "--save": save = float.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
					default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
				}
			}
			var server = new Server(port) { RequiredVersion = version, HeartInterval = heart, SaveInterval = save };

			var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
			server.Start();
			Console.WriteLine("GameServer listening on https:// and http://" + server.Address + "/");
			stop.Wait();
			server.Stop();
			return 0;
		}
	}
}
