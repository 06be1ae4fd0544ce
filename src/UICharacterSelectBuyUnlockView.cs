/*
 * Shows the unlock offer for a locked character the player is now high enough level to buy. It
 * rebuilds the barrel icon, shows the level name, the cost and the currency icon, and enables the
 * buy button only when the purchase is allowed. SetData must run before the view opens, because
 * Initialize reads CurrentCharacter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterSelectBuyUnlockView : UIView
{
    public RectTransform BarrelIconParent;
    public Text RequiredLevel;
    public Text CostText;
    public Image CurrencyIcon;
    public Sprite CoinsIcon;
    public Sprite PopsicleIcon;

    public Button BuyUnlockButton;

    protected GameObject BarrelIcon;
    protected CharacterSettings CurrentCharacter;

    public void SetData(CharacterSettings character)
    {
        CurrentCharacter = character;
    }

    protected override void Initialize()
    {
        gameObject.SetActive(true);

        // Destroying the previous icon keeps a single barrel under the parent when the view
        // reopens for another character.
        if (BarrelIcon != null)
        {
            Destroy(BarrelIcon);
        }

        BarrelIcon = Instantiate(GameDataManager.GetBarrelIcon(CurrentCharacter.RequiredLevel), Vector3.zero, Quaternion.identity) as GameObject;
        // Passing false keeps the prefab's local layout instead of its world position.
        BarrelIcon.transform.SetParent(BarrelIconParent, false);
        RequiredLevel.text = string.Format("{0}\n<color=#ffd000ff>{1}</color>", Language.Get("CHARACTER_SELECT_UNLOCK_TITLE"), GameDataManager.GetLevelName(CurrentCharacter.RequiredLevel).ToUpper());
        CostText.text = CurrentCharacter.UnlockCost.ToString();
        CurrencyIcon.sprite = (CurrentCharacter.UnlockCurrency == UI.Currency.Coins) ? CoinsIcon : PopsicleIcon;
        CurrencyIcon.SetNativeSize();
        // Popsicle costs always leave the button enabled. For coins, a cost of 50 with 40 coins
        // disables it.
        BuyUnlockButton.interactable = ((CurrentCharacter.UnlockCurrency == UI.Currency.Coins && CurrentCharacter.UnlockCost <= GameDataManager.Data.Coins) || CurrentCharacter.UnlockCurrency == UI.Currency.Popsicles);
    }

    protected override void DeInitialize()
    {
        gameObject.SetActive(false);
    }
}
