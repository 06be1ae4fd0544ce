/*
 * Fills the description with the localized cup-won template, formatted with the name of the cup in
 * the current settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICupWonNotification : UINotificationView 
{
    public Text Description;

    protected override void Initialize()
    {
        base.Initialize();
        Description.text = string.Format(Language.Get("CUPWON_NOTIFICATION_DESCRIPTION"), GameDataManager.Settings.Cup.Name);
    }
}
