// Settings: the volume slider, drift and language toggles, reset with its confirm prompt, Credits, Privacy, Google Play.
using UnityEngine.UI;

public static partial class Scenes
{
	static void Settings()
	{
		var view = MenuParts.View<UISettingsView>("Settings", false);
		var root = view.transform;
		view.SoundSlider = Build.Ui<Slider>("Sound", root);
		view.SoundSlider.onValueChanged.AddPersistentListener(view, "OnSoundSliderChange");
		// The lines below take each toggle by the position of its name in this call: Automatic
		// first, Manual second.
		var drift = OptionToggles("Drift", root, view, "OnChangeDriftMode", -1, "Automatic", "Manual");
		view.AutomaticDriftToggle = drift[0];
		view.ManualDriftToggle = drift[1];
		var language = OptionToggles("Language", root, view, "OnChangeLanguage", -1, "Spanish", "Portuguese", "English");
		view.SpanishToggle = language[0];
		view.PortugueseToggle = language[1];
		view.EnglishToggle = language[2];
		Build.Button("Reset", root, view, "OnResetGameClick");
		// The handler is named by a string, so it must match the view's method exactly as spelled
		// here.
		Build.Button("Credits", root, view, "OnCredtisClick");
		Build.Button("Privacy", root, view, "OnPrivacyClick");
		Build.Button("GooglePlay", root, view, "OnGooglePlayClick");
		// The popup gets Yes and No only; it stays hidden until shown, and Yes calls
		// OnOptionClick(0).
		view.ConfirmGameResetNotification = MenuParts.Notification<UINotificationView>("ConfirmGameResetNotification", root, "Reset the game? All progress will be lost.");
	}
}
