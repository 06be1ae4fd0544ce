/*
 * Pause menu notification that loads the saved sound volume and drift mode into its controls when
 * it opens. Opening also pauses the race and sets the power-up spinner's shared time scale to
 * zero, and closing reverses both. Control callbacks write straight back to saved data.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;

public class UIPauseView : UINotificationView
{
    public Text CoinsText;
    public Slider SoundSlider;
    public Toggle ManualDriftToggle;
    public Toggle AutomaticDriftToggle;

    protected override void Initialize()
    {
        gameObject.SetActive(true);
        CoinsText.text = UIHUDView.Instance.Coins.ToString();

        //Load Sound
        SoundSlider.normalizedValue = GameDataManager.Data.SoundVolume;

        // Both toggles are set from the one saved value, so at most one of them starts on.
        ManualDriftToggle.isOn = GameDataManager.Data.DriftSettings == UI.DriftType.Manual;
        AutomaticDriftToggle.isOn = GameDataManager.Data.DriftSettings == UI.DriftType.Automatic;
        MonoSingleton<RaceManager>.Instance.PauseState();
        // UIPowerUpSpiner multiplies its movement by this static scale, so zero freezes the wheel.
        UIPowerUpSpiner.TimeScale = 0.0f;
    }

    protected override void DeInitialize()
    {
        gameObject.SetActive(false);
        MonoSingleton<RaceManager>.Instance.UnPauseState();
        UIPowerUpSpiner.TimeScale = 1.0f;
    }

    public void OnSoundSliderChange()
    {
        GameDataManager.Data.SoundVolume = SoundSlider.normalizedValue;
    }

    public void OnChangeDriftMode(int drift)
    {
        // The int from the UI event is cast directly, so it must match DriftType's numeric values.
        GameDataManager.Data.DriftSettings = (UI.DriftType)drift;
    }

    public void OnResumeClick()
    {
        CloseNotification();
    }

    public void Reset()
    {
        CloseNotification();
        Loader.Reload();
    }

    public void OnMenuClick()
    {
        CloseNotification();
        Loader.LoadLevel("Home", true);
    }
}
