// Privacy: the privacy page, with its back button.
public static partial class Scenes
{
	static void Privacy()
	{
		MenuParts.View<UIPrivacyView>("Privacy", false);
	}
}
