/*
 * Lets the player browse cups with wrapping Next and Prev and passes the current cup to both the
 * own-cups and friends sub-views. The cup is selected in game data only when a tournament starts.
 * Starting while progress is held for another cup or character first asks to reset that progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICupsView : UISceneView
{
    public Transform PreviewParent;
    public float RotateSpeed;

    public UIMyCupsView MyCupsView;
    public UIFBFriendsView FBFriendsView;

    public UINotificationView TournamentResetNotification;

    public List<CupSettings> Cups;
    public Sprite[] CupIcons;

    protected int index;

    protected override void Initialize()
    {
        // With no cup chosen yet, the first cup becomes the default so the lookup below has a
        // value.
        if (GameDataManager.Settings.Cup == null)
        {
            GameDataManager.SelectCup(Cups[0]);
        }

        // A cup missing from the list gives -1, which clamps to 0.
        index = Mathf.Clamp(Cups.FindIndex(t => t.Cup == GameDataManager.Settings.Cup.Cup), 0, Cups.Count);

        // Icons go in before ChangeCup, so the sub-views have them for the first cup.
        MyCupsView.SetIcons(CupIcons);
        FBFriendsView.SetIcons(CupIcons);

        MyCupsView.ChangeCup(Cups[index]);
        FBFriendsView.ChangeCup(Cups[index]);

    }

    protected override void Update()
    {
        base.Update();

        PreviewParent.Rotate(Vector3.up, RotateSpeed * Time.deltaTime);
    }

    protected void Next()
    {
        index = (index + 1) % Cups.Count;
        MyCupsView.ChangeCup(Cups[index]);
        FBFriendsView.ChangeCup(Cups[index]);
    }

    protected void Prev()
    {
        index = index == 0 ? Cups.Count - 1 : index - 1;
        MyCupsView.ChangeCup(Cups[index]);
        FBFriendsView.ChangeCup(Cups[index]);
    }

    public override void OnNotificationResult(UINotificationView sender, int option)
    {
        // The option value is not read. Any answer discards the progress and starts the tournament
        // with the browsed cup.
        GameDataManager.SelectCup(Cups[index]);
        GameDataManager.Data.CupProgress = new UI.CupProgressData();
        Loader.LoadLevel("Tournament");
    }

    public void OnNextClick()
    {
        Next();
    }

    public void OnPrevClick()
    {
        Prev();
    }

    public void OnTournamentClick()
    {
        GameDataManager.SelectGameMode(UI.GameMode.Tournament);


        // Progress 0 means no tournament is under way, so the browsed cup starts at once. A
        // matching cup and character resume the tournament.
        if (GameDataManager.Data.CupProgress.Progress == 0)
        {
            GameDataManager.SelectCup(Cups[index]);

            Loader.LoadLevel("Tournament", true);
        }
        else if (GameDataManager.Data.CupProgress.Cup != Cups[index].Cup || GameDataManager.Data.CupProgress.Character != GameDataManager.Settings.Player.Character)
        {
            TournamentResetNotification.ShowNotification(this);
        }
        else
        {
            GameDataManager.SelectCup(Cups[index]);
            Loader.LoadLevel("Tournament", true);
        }
    }
}
