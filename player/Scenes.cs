// The table of scene builders by name: what the Unity scene files would hold, built in code.
using System;
using System.Collections.Generic;

public static partial class Scenes
{
	public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>
	{
		{ "Splash", Splash },
		{ "Home", Home },
	};

	// The project's script execution order (Unity's project settings): lower runs first.
	public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();
}
