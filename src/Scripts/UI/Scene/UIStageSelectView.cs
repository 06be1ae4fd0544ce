/*
 * Runs the stage selection screen. It shows the currency totals and remembers the chosen stage,
 * Castillo by default. It loads that stage's scene only while the current character has a life,
 * and otherwise shows the no-lives notification. It also opens the leaderboard, authenticating
 * first if needed.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIStageSelectView : UISceneView
{
    public UINoLifesNotification NoLifesNotification;

    protected UI.Stage Stage;

    protected override void Start()
    {
        base.Start();
    }


    protected override void Initialize()
    {
        CoinsText.text = GameDataManager.Data.Coins.ToString();
        PosiclesText.text = GameDataManager.Data.Popsicles.ToString();

        Stage = UI.Stage.Castillo;

    }

    public void OnShopClick()
    {
        Loader.LoadLevel("Shop", true);
    }

    public void OnSelectStage(int stage)
    {
        // The UI's integer is cast straight to the stage enum; that enum's name is later used as
        // the scene name to load.
        Stage = (UI.Stage)stage;
    }

    public void OnOkClick()
    {
        if (GameDataManager.Data.CurrentCharacterData.Lifes > 0)
        {
            GameDataManager.SelectStage(Stage);

            Loader.MuteUI(true);
            Loader.LoadLevel(Stage.ToString(), true);
        }
        else
        {
            NoLifesNotification.ShowNotification(this);
        }
    }

    public void OnGooglePlayClick()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            // The leaderboard opens from the callback only if authentication succeeds.
            Social.localUser.Authenticate(OnAuthenticate);
        }
    }

    private void OnAuthenticate(bool result)
    {
        if (result)
        {
            Social.ShowLeaderboardUI();
        }
    }
}
