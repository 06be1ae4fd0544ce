// The table of scene builders by name: what the Unity scene files would hold, built in code.
using System;
using System.Collections.Generic;

public static partial class Scenes
{
	public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>
	{
		{ "Splash", Splash },
		{ "Home", Home },
		{ "CharacterSelect", CharacterSelect },
		{ "StageSelect", StageSelect },
		{ "TournamentSelect", TournamentSelect },
		{ "Settings", Settings },
		{ "Credits", Credits },
		{ "Privacy", Privacy },
		{ "Cups", Cups }, { "Tournament", Tournament }, { "Shop", Shop },
		{ "Chapultepec", Stage }, { "Rio", Stage }, { "Castillo", Stage }, { "Feria", Stage }, { "Chavopulco", Stage },
		{ "MainMenu", MainMenu }, { "TestScenes", TestScenes },
	};

	// The project's script execution order (Unity's project settings): lower runs first.
	public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>
	{
		// The checkpoints number themselves, then RaceManager spawns the karts before the scripts that look them up.
		{ typeof(CheckPointManager), -20 }, { typeof(RaceManager), -10 },
	};
}
