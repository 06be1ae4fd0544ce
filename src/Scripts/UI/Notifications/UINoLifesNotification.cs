/*
 * Notification shown while the current character has no lives. It shows the player icon, updates a
 * countdown to the next life every frame and closes itself once a life arrives.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;

public class UINoLifesNotification : UINotificationView
{
    public Image PlayerIcon;
    public Text DescriptionText;

    // Time for the lifes refresh
    protected System.TimeSpan? TimeLeft;
    // If the notification is closing
    protected bool Closing;

    protected override void Initialize()
    {
        base.Initialize();
        PlayerIcon.sprite = GameDataManager.Settings.Player.CharacterIcon;
    }

    protected override void DeInitialize()
    {
        base.DeInitialize();
        Closing = false;
    }

    private void Update()
    {
        TimeLeft = GameDataManager.Data.CurrentCharacterData.NextLife;
        //Update UI
        if (TimeLeft.HasValue)
        {
            DescriptionText.text = string.Format(Language.Get("LIFES_NOTIFICATION_CONTENT"), TimeLeft.Value.Minutes, TimeLeft.Value.Seconds);
        }

        //If New life received close the notification
        if (GameDataManager.Data.CurrentCharacterData.Lifes > 0 && !Closing)
        {
            // Closing stops CloseNotification from being called again on later frames while lives
            // stay above zero; DeInitialize clears it so the view can be shown again.
            Closing = true;
            CloseNotification();
        }
    }
}
