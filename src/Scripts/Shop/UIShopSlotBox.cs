using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Box for item that the user can equip
/// </summary>
public class UIShopSlotBox : MonoBehaviour 
{
    public Image Icon;

    public Button BuyButton;
    public Button UnEquipButton;

    public Text CostText;

    protected UIShopView ShopView;
    protected UIPowerUpItemBox PowerUpItemBox;
    protected int SlotIndex;
    protected ItemSettings Item;

    /// <summary>
    /// True if the slot dont contain any item
    /// </summary>
    public bool IsEmpty { get { return Item == null; } }

    /// <summary>
    /// True if the slot is locked, the next slot after the current player slot 
    /// is not locked everything above his locked
    /// </summary>
    public bool IsLocked { get { return SlotIndex <= GameDataManager.Data.EquipmentSlots ? false : true; } }

    /// <summary>
    /// Current Item equiped on the slot
    /// </summary>
    public ItemSettings CurrentItem { get{ return Item; } }

    /// <summary>
    /// Setup basic data for the slot and update all values
    /// </summary>
    /// <param name="shopView"></param>
    /// <param name="slotIndex"></param>
    public void SetData(UIShopView shopView, int slotIndex)
    {
        // ShopView must be set before UpdateValues, which reads its slot costs and items.
        ShopView = shopView;
        SlotIndex = slotIndex;

        UpdateValues();
    }

    /// <summary>
    /// Update all values and states base in data access
    /// </summary>
    public void UpdateValues()
    {
        // The buy button shows exactly when IsLocked is true, so only locked slots can be bought.
        BuyButton.gameObject.SetActive(SlotIndex > GameDataManager.Data.EquipmentSlots);
        // The cost is read per slot index and truncated to an int for display, and again for the
        // coin check on the next line.
        CostText.text = ((int)ShopView.SlotsCost.GetStat(SlotIndex)).ToString();
        BuyButton.interactable = (int)ShopView.SlotsCost.GetStat(SlotIndex) <= GameDataManager.Data.Coins ? true : false;

        if (GameDataManager.Data.Equipment.Count != 0)
        {
            // SlotIndex is 1-based: slot 1 shows Equipment[0]. With 2 items equipped, slots 1 and
            // 2 show icons and slot 3 onward is cleared.
            if (SlotIndex <= GameDataManager.Data.Equipment.Count)
            {
                UnEquipButton.gameObject.SetActive(true);
                Item = ShopView.GetItem(GameDataManager.Data.Equipment[SlotIndex - 1]);
                Icon.gameObject.SetActive(true);
                Icon.sprite = Item.Icon;
                Icon.SetNativeSize();
            }
            else
            {
                UnEquipItem();
            }
        }
        else
        {
            UnEquipItem();
        }
    }

    /// <summary>
    /// Equip item on this slot
    /// </summary>
    /// <param name="item"></param>
    public void EquipItem(ItemSettings item)
    {
        Item = item;
        UnEquipButton.gameObject.SetActive(true);
        Icon.gameObject.SetActive(true);
        Icon.sprite = Item.Icon;
        Icon.SetNativeSize();
    }

    /// <summary>
    /// UnEquip item on from this slot and update access vars
    /// </summary>
    public void UnEquipItem()
    {
        Item = null;
        UnEquipButton.gameObject.SetActive(false);
        Icon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Buy button event
    /// </summary>
    public void OnBuyButtonClick()
    {
        ShopView.OnBuyPowerUpSlot(SlotIndex);
    }

    /// <summary>
    /// Uneqip Item
    /// </summary>
    public void OnUnEquipItemClick()
    {
        if (Item != null)
        {
            // Keep a reference first, because UnEquipItem sets Item to null and the shop still
            // needs to know which item was removed.
            ItemSettings item = Item;
            UnEquipItem();
            ShopView.OnPowerUpUnEquip(item);
        }
    }
}
