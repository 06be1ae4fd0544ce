/*
 * Settings screen that copies the saved volume, drift mode and language into its controls and
 * writes each change straight back to GameDataManager.Data. The reset button opens a confirmation
 * notification, and its result clears all saved data and pops back to the root scene. Another
 * button signs in to the platform's social service if needed, then opens its achievements screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISettingsView : UISceneView
{
    public Slider SoundSlider;
    public Toggle ManualDriftToggle;
    public Toggle AutomaticDriftToggle;

    public Toggle SpanishToggle;
    public Toggle PortugueseToggle;
    public Toggle EnglishToggle;

    public UINotificationView ConfirmGameResetNotification;


    protected override void Initialize()
    {
        SoundSlider.normalizedValue = GameDataManager.Data.SoundVolume;

        // Only the toggle matching the stored drift value comes on; the three language toggles
        // follow the same pattern.
        ManualDriftToggle.isOn = GameDataManager.Data.DriftSettings == UI.DriftType.Manual;
        AutomaticDriftToggle.isOn = GameDataManager.Data.DriftSettings == UI.DriftType.Automatic;

        SpanishToggle.isOn = GameDataManager.Data.LangSettings == LanguageCode.ES;
        PortugueseToggle.isOn = GameDataManager.Data.LangSettings == LanguageCode.BR;
        EnglishToggle.isOn = GameDataManager.Data.LangSettings == LanguageCode.EN;
    }


    public override void OnNotificationResult(UINotificationView sender, int option)
    {
        GameDataManager.ClearData();
        Loader.PopRoot();
    }

    public void OnSoundSliderChange()
    {
        GameDataManager.Data.SoundVolume = SoundSlider.normalizedValue;

    }

    public void OnChangeLanguage(int lang)
    {
        // The int is cast directly to LanguageCode, so callers must pass that enum's numeric
        // value; the language is switched before the setting is saved.
        Language.SwitchLanguage((LanguageCode)lang);

        GameDataManager.Data.LangSettings = (LanguageCode)lang;
    }

    public void OnChangeDriftMode(int drift)
    {
        GameDataManager.Data.DriftSettings = (UI.DriftType)drift;
    }

    public void OnResetGameClick()
    {
        ConfirmGameResetNotification.ShowNotification(this);
    }

    public void OnPrivacyClick()
    {
        Loader.LoadLevel("Privacy", true);
    }

    public void OnCredtisClick()
    {
        Loader.LoadLevel("Credits", true);
    }

    public void OnGooglePlayClick()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            // Authentication finishes through a callback; OnAuthenticate opens achievements only
            // on success.
            Social.localUser.Authenticate(OnAuthenticate);
        }
    }

    private void OnAuthenticate(bool result)
    {
        if (result)
        {
            Social.ShowAchievementsUI();
        }
    }
}
