using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Box for a power up the user can buy and equip
/// </summary>
public class UIPowerUpItemBox : MonoBehaviour
{
    public Image Icon;
    public Text NameText;
    public Text CostText;
    public Text OwnedText;
    public GameObject EquippedMark;

    public Button BuyButton;
    public Button EquipButton;

    protected UIShopView ShopView;
    protected ItemSettings Item;

    /// <summary>
    /// Setup basic data for the item and update all values
    /// </summary>
    /// <param name="item"></param>
    /// <param name="shopView"></param>
    public void SetData(ItemSettings item, UIShopView shopView)
    {
        Item = item;
        ShopView = shopView;

        Icon.sprite = item.Icon;
        NameText.text = item.Name;
        CostText.text = ((int)item.Price).ToString();

        UpdateValues();
    }

    /// <summary>
    /// Update owned and equipped counts and the buttons
    /// </summary>
    public void UpdateValues()
    {
        int owned = GameDataManager.Data.PowerUps.FindAll(t => t == Item.PowerUp).Count;
        int equipped = GameDataManager.Data.Equipment.FindAll(t => t == Item.PowerUp).Count;

        OwnedText.text = owned.ToString();
        EquippedMark.SetActive(equipped > 0);

        BuyButton.interactable = Item.Price <= GameDataManager.Data.Coins;
        EquipButton.interactable = owned > equipped;
    }

    /// <summary>
    /// Buy button event
    /// </summary>
    public void OnBuyButtonClick()
    {
        ShopView.OnPowerUpBuy(this, Item);
    }

    /// <summary>
    /// Equip button event
    /// </summary>
    public void OnEquipButtonClick()
    {
        ShopView.OnPowerUpEquip(this, Item);
    }
}
