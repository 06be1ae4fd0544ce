/*
 * Fills the handling, speed and acceleration stat widgets from the selected player character each
 * time the view opens.
 */
using UnityEngine;

public class UICharacterSelectStatsView : UIView
{
    public UICharacterStat HandelingSlider;
    public UICharacterStat SpeedSlider;
    public UICharacterStat Acceleration;


    protected override void Initialize()
    {
        gameObject.SetActive(true);

        // Reads the selected player rather than a passed-in character. The select screen opens
        // this view only for unlocked characters, and it selects those while browsing.
        CharacterSettings character = GameDataManager.Settings.Player;

        HandelingSlider.UpdateStat(character, UI.Stat.Handle);
        SpeedSlider.UpdateStat(character, UI.Stat.Speed);
        Acceleration.UpdateStat(character, UI.Stat.Acceleration);
    }

    protected override void DeInitialize()
    {
        gameObject.SetActive(false);
    }
}
