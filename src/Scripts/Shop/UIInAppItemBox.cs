using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Box for a popsicles pack bought with real money
/// </summary>
public class UIInAppItemBox : MonoBehaviour
{
    public Image Icon;
    public Text QuantityText;
    public Text CostText;
    public GameObject DealMark;

    protected UIShopView ShopView;
    protected ItemSettings Item;

    /// <summary>
    /// Setup basic data for the pack, the cost until the store gives the localized one
    /// </summary>
    /// <param name="item"></param>
    /// <param name="shopView"></param>
    public void SetData(ItemSettings item, UIShopView shopView)
    {
        Item = item;
        ShopView = shopView;

        Icon.sprite = item.Icon;
        QuantityText.text = item.Quantity.ToString();
        CostText.text = item.Price.ToString();
        DealMark.SetActive(item.Deal);
    }

    /// <summary>
    /// Cost given by the store
    /// </summary>
    /// <param name="localizedPrice"></param>
    public void UpdateCost(string localizedPrice)
    {
        CostText.text = localizedPrice;
    }

    /// <summary>
    /// Buy button event
    /// </summary>
    public void OnBuyButtonClick()
    {
        ShopView.OnInAppBuy(Item);
    }
}
