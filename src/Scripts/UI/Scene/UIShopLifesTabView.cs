/*
 * Keeps the shop's lives tab in step with the current character's life count. Every frame it shows
 * a countdown to the next life, built from a localized format string whose literal "\n" sequences
 * are turned into real line breaks.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopLifesTabView : UITabView
{
    public GameObject LifesContent;
    public GameObject NoLifesContent;

    public Text DescriptionText;
    public Text LifesDescriptionText;

    protected System.TimeSpan? TimeLeft;

    void Update()
    {
        // Below three lives a refill timer runs, so both texts show its minutes and seconds; at
        // exactly three the lives text is reset to 0 and 0.
        if (GameDataManager.Data.CurrentCharacterData.Lifes < 3)
        {
            TimeLeft = GameDataManager.Data.CurrentCharacterData.NextLife;
            if (TimeLeft != null)
            {
                string content = Language.Get("SHOP_LIFES_INSTRUCTIONS_3").Replace("\\n", "\n");
                string result = string.Format(content, TimeLeft.Value.Minutes, TimeLeft.Value.Seconds);
                DescriptionText.text = result;
                LifesDescriptionText.text = result;
            }
        }
        if (GameDataManager.Data.CurrentCharacterData.Lifes > 0)
        {
            LifesContent.SetActive(true);
            NoLifesContent.SetActive(false);
        }
        if (GameDataManager.Data.CurrentCharacterData.Lifes == 3)
        {
             LifesDescriptionText.text = string.Format(Language.Get("SHOP_LIFES_INSTRUCTIONS_3").Replace("\\n", "\n"),0, 0);
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        // Initialize turns on exactly one of the two panels; Update can later turn the lives panel
        // on and the no-lives panel off once a life exists.
        if (GameDataManager.Data.CurrentCharacterData.Lifes > 0)
        {
            LifesContent.SetActive(true);
        }
        else
        {
            NoLifesContent.SetActive(true);
        }

        LifesDescriptionText.text = string.Format(Language.Get("SHOP_LIFES_INSTRUCTIONS_3").Replace("\\n", "\n"), 0, 0);
    }
}
