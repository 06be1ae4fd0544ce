/*
 * Test scene whose buttons show the HUD's game-over or victory notification directly; Start skips
 * the base unmute and only plays the show animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITournamentTestingView : UISceneView
{
    protected override void Start()
    {
        ShowView(ShowViewAnim);
    }

    public void OnRaceLoseClick()
    {
        UIHUDView.Instance.GameOverView.ShowNotification(null);
    }

    public void OnRaceWinClick()
    {
        UIHUDView.Instance.VictoryView.ShowNotification(null);
    }
}
