// The start: does Unity's part. Builds the first scene (Meta1 unless an argument names
// another), runs the frames and reads typed commands, one a line, until quit or end of input.
// --data DIR (or GALVIVIA_DATA) sets persistentDataPath. --online DIR_OR_URL starts with the
// account features on and the design data from that folder or loopback URL (TitleDataServer).
using System;
using System.Linq;

namespace Player
{
	static class Program
	{
		static int Main(string[] args)
		{
			string data = Option(ref args, "--data") ?? Environment.GetEnvironmentVariable("GALVIVIA_DATA");
			GalviVia.TitleDataServer.Source = Option(ref args, "--online");
			Game.Start(args.Length > 0 ? args[0] : Game.Scenes[0], data);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!Game.Run(line)) break;
			}
			Game.Quit();
			return 0;
		}

		// The value after the option name (null without it); both are taken out of args.
		static string Option(ref string[] args, string name)
		{
			int i = Array.IndexOf(args, name);
			if (i < 0 || i + 1 >= args.Length) return null;
			string value = args[i + 1];
			args = args.Where((a, k) => k != i && k != i + 1).ToArray();
			return value;
		}
	}
}
