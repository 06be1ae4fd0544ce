/*
 * Shows the end-of-race victory screen. Initialize fills the texts from the HUD's coin count and
 * finishing position, adds those coins to the saved total, and then branches on game mode. In
 * tournament mode it awards the current race's XP and advances the cup progress, locking the menu
 * and shop buttons after the cup's last race. Otherwise it adds one to a per-level win stat and
 * reports it to a leaderboard. Once shown, the view plays the XP gain, opens a level-up
 * notification on each level-up, and resumes the XP bar when that notification returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIVictoryView : UINotificationView
{
    public Text CoinsText;
    public Text NextRaceText;
    public Text PositionText;
    public Image PlayerIcon;
    public UIPlayerLevel PlayerXP;
    public Button MenuButton;
    public Button ShopButton;

    public UILevelUpNotification LevelUpNotification;
    public Text TipText;

    /// <summary>
    /// Set only in the tournament branch of Initialize and read by ShowNotificationAnim, so it
    /// stays at its default of zero in quick races.
    /// </summary>
    protected int Xp;

    protected override void Initialize()
    {
        gameObject.SetActive(true);

        //Copy coins to main counter
        CoinsText.text = UIHUDView.Instance.Coins.ToString();
        PlayerIcon.sprite = GameDataManager.Settings.Player.CharacterIcon;
        PositionText.text = Language.Get("RACE_POSITION" + UIHUDView.Instance.Position);
        GameDataManager.Data.Coins += UIHUDView.Instance.Coins;
        // Random.Range with ints excludes the upper bound, so the key is one of HUD_TIP_0 to
        // HUD_TIP_6.
        TipText.text = Language.Get("HUD_TIP_" + UnityEngine.Random.Range(0, 7));

        if (GameDataManager.Settings.Mode == UI.GameMode.Tournament)
        {
            NextRaceText.text = Language.Get("HUD_VICTORY_TOURNAMENT_NEXTRACE").Replace("\\n", "\n");
            Xp = GameDataManager.Settings.Cup.GetCurrentRace().XP;
            GameDataManager.Data.Xp += Xp;
            GameDataManager.Data.CupProgress.Progress++;
            GameDataManager.Data.CupProgress.Pending = true;

            // Progress was just incremented, so equality means this was the cup's final race; with
            // four races, the fourth win brings Progress to 4.
            if (GameDataManager.Data.CupProgress.Progress == GameDataManager.Settings.Cup.CupRaces.Count)
            {
                MenuButton.interactable = false;
                ShopButton.interactable = false;
                NextRaceText.text = Language.Get("HUD_VICTORY_TOURNAMENT_RESULTS").Replace("\\n", "\n");
            }
        }
        else
        {
            NextRaceText.text = Language.Get("HUD_VICTORY_QUICKRACE_PLAYAGAIN").Replace("\\n", "\n");

            // The stat name is the scene name plus "Win", so scene "Rio" gives "RioWin";
            // Enum.Parse throws if ATStatID has no such member.
            ATManager.Instance.AddValue((ATStatID)Enum.Parse(typeof(ATStatID), Application.loadedLevelName + "Win"), 1);

            ReportLeaderboard();
        }
    }

    protected override void DeInitialize()
    {
        gameObject.SetActive(false);
    }

    protected override IEnumerator ShowNotificationAnim(UIView target)
    {
        yield return StartCoroutine(base.ShowNotificationAnim(target));
        yield return StartCoroutine(PlayerXP.XpAnimation(Xp, OnPlayerLevelUp));
    }

    protected void ReportLeaderboard()
    {
        if (Social.localUser.authenticated)
        {
            // Submits the running total of wins on this level, not only this race.
            Social.ReportScore(ATManager.Instance.StatsValues[(ATStatID)Enum.Parse (typeof(ATStatID), Application.loadedLevelName + "Win")].TotalValue ,LeaderboardID() , null);
        }
    }

    protected string LeaderboardID()
    {
        switch (Application.loadedLevelName)
        {
            case "Castillo": return "LEADERBOARD_ID_CASTILLO";
            case "Chavopulco": return "LEADERBOARD_ID_CHAVOPULCO";
            case "Chapultepec": return "LEADERBOARD_ID_CHAPULTEPEC";
            case "Rio": return "LEADERBOARD_ID_RIO";
            case "Feria": return "LEADERBOARD_ID_FERIA";
        }
        // Any scene not listed above gets an empty ID.
        return string.Empty;
    }

    public void OnMenuClick()
    {
        Loader.PopRoot();

    }

    public void OnShopClick()
    {
        Loader.LoadLevel("Shop", false);
    }

    public void OnRetry()
    {
        if (GameDataManager.Settings.Mode == UI.GameMode.Tournament)
        {
            Loader.LoadLevel("Tournament", false);
        }
        else
        {
            Loader.Reload();
        }
    }

    public override void OnNotificationResult(UINotificationView sender, int option)
    {
        // Any option from the level-up notification resumes the XP animation.
        PlayerXP.ContinueAnimation();
    }

    private void OnPlayerLevelUp(int level)
    {
        LevelUpNotification.SetLevel(level);
        LevelUpNotification.ShowNotification(this);
    }
}
