// The start: dotnet run --project player -- [--data DIR] [--scene NAME] [--device MODEL]
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = null, scene = "Splash", device = null;
		// Arguments are read as flag and value pairs, so a last flag with no value is skipped; any
		// unknown flag prints the usage and returns 2 before a host exists.
		for (var i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--data": data = args[i + 1]; break;
				case "--scene": scene = args[i + 1]; break;
				case "--device": device = args[i + 1]; break;
				default: Console.Error.WriteLine("usage: [--data DIR] [--scene NAME] [--device MODEL]"); return 2;
			}
		}
		var host = new Host(data, device);
		host.Load(scene);
		string line;
		// The loop stops when the host sets Quit or standard input ends.
		while (!host.Quit && (line = Console.ReadLine()) != null)
		{
			var answer = host.Execute(line);
			if (answer.Length > 0) Console.WriteLine(answer);
		}
		// If input ended first, a quit command is still sent before Main returns 0.
		if (!host.Quit) host.Execute("quit");
		return 0;
	}
}
