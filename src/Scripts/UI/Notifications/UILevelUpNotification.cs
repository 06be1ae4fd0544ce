/*
 * Level-up notification whose level must be set through SetLevel before it initializes. Initialize
 * uses that level for the localized description and swaps in a new barrel icon under
 * BarrelIconParent, destroying the previous one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelUpNotification : UINotificationView 
{
	public RectTransform BarrelIconParent;
	public Text Description;

    protected GameObject BarrelIcon;
    protected int Level;

    protected override void Initialize()
    {
        base.Initialize();
        Description.text = string.Format(Language.Get("LEVELUP_NOTIFICATION_DESCRIPTION"), GameDataManager.GetLevelName(Level));

        // Destroy current icon
        if (BarrelIcon != null)
            Destroy(BarrelIcon);

        BarrelIcon = Instantiate(GameDataManager.GetBarrelIcon(Level), Vector3.zero, Quaternion.identity) as GameObject;
        // Passing false keeps the icon's local position and scale relative to the new parent.
        BarrelIcon.transform.SetParent(BarrelIconParent, false);
    }

    public void SetLevel(int level)
    {
        Level = level;
    }
}
