// The first scene: the splash image with SlpashScreen, the camera with SplashCamera, and the device tiers.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Splash()
	{
		var camera = Build.Obj("Main Camera", null, "MainCamera");
		Build.Add<Camera>(camera);
		Build.Add<SplashCamera>(camera);

		var canvas = Build.Ui("Canvas");
		Build.Add<Canvas>(canvas);
		var splash = Build.Image("Splash", canvas.transform);
		var screen = Build.Add<SlpashScreen>(splash.gameObject);
		screen.screensSlang = new[] { Build.Sprite("Slang 0"), Build.Sprite("Slang 1"), Build.Sprite("Slang 2") };
		screen.screensValmedor = new[] { Build.Sprite("Valmedor 0"), Build.Sprite("Valmedor 1"), Build.Sprite("Valmedor 2") };
		HazardParts.Loading(canvas.transform);

		MenuParts.Persistent();
	}
}
