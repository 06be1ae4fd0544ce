/*
 * Builds the shop screen and handles purchases made from it. Items are split into in-app
 * purchases, sorted by price, and power-ups; each becomes a box instantiated under its own paged
 * parent, and the equipment slots get 1-based numbers. Coin purchases of power-ups and slots,
 * popsicle purchases of lives, and equip or unequip requests arrive from the boxes and update
 * GameDataManager and the shown counters. Real-money purchases go through IAPGooglePlay, which
 * answers through the listener methods with JSON strings. Store state and fetched prices are kept
 * in static fields, so later shop instances reuse them without initializing again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using System.Collections.Generic;


public class UIShopView : UISceneView, IAPListener
{
    public RectTransform InAppsParent;
    public RectTransform PowerupParent;

    public UIInAppItemBox InAppItemBoxPrefab;
    public UIPowerUpItemBox PowerUpItemBoxPrefab;

    public Button NextButton;
    public Button PrevButton;

    /// <summary>
    /// GetStat(slot) gives the coin price of buying the slot with that number.
    /// </summary>
    public StatLevel SlotsCost;

    public UnityEngine.UI.UITabControl LifesTab;

    public AudioClip BuySound;


    /// <summary>
    /// Order matters here: empty slots are filled from the front, and UpdateSlotBoxes shifts items
    /// toward the front.
    /// </summary>
    public List<UIShopSlotBox> Slots;

    public List<ItemSettings> Items;

    protected List<UIInAppItemBox> InAppBoxes;
    protected List<UIPowerUpItemBox> PowerUpBoxes;

    /// <summary>
    /// 0 is the in-app tab, 1 the power-up tab, and 2 a tab without paging, as OnChangeTab shows.
    /// </summary>
    protected int CurrentTab;
    /// <summary>
    /// Page counts hold four boxes per page; the matching index fields are the zero-based current
    /// page.
    /// </summary>
    protected int InAppPages;
    protected int PowerupPages;

    protected int InAppIndex;
    protected int PowerupIndex;

    protected AudioSource CanvasAudioSource;

    /// <summary>
    /// These fields are static, so init state and prices persist across shop instances;
    /// IAPServerCosts is read by index in the same order as InAppBoxes.
    /// </summary>
    protected static List<string> IAPServerCosts;
    protected static bool IAPInitialized = false;

    protected override void Initialize()
    {
        // Takes the AudioSource of the first canvas that has one; every buy sound plays through
        // it.
        CanvasAudioSource = FindObjectsOfType<Canvas>().Select(t => t.GetComponent<AudioSource>()).Where(t => t != null).FirstOrDefault();

        CoinsText.text = GameDataManager.Data.Coins.ToString();
        PosiclesText.text = GameDataManager.Data.Popsicles.ToString();

        PrevButton.gameObject.SetActive(InAppPages > 1);

        // In-app boxes are created in ascending price order, and the store's price list is later
        // matched to them by that position.
        var InAppItems = Items.Where(t => t.Type == UI.ItemType.InApp).OrderBy(t => t.Price).ToList();
        var PowerUpItems = Items.Where(t => t.Type == UI.ItemType.PowerUp).ToList();


        InAppBoxes = new List<UIInAppItemBox>();

        for (int i = 0; i < InAppItems.Count; i++)
        {
            UIInAppItemBox box = Instantiate(InAppItemBoxPrefab, Vector3.zero, Quaternion.identity) as UIInAppItemBox;
            box.transform.SetParent(InAppsParent, false);
            box.SetData(InAppItems[i], this);
            InAppBoxes.Add(box);
        }

        // Four boxes per page: for example, 9 boxes give CeilToInt(2.25) = 3 pages, so Next shows
        // only when there is more than one page.
        InAppPages = Mathf.CeilToInt(InAppBoxes.Count / 4f);
        NextButton.gameObject.SetActive(InAppPages > 1);


        PowerUpBoxes = new List<UIPowerUpItemBox>();

        for (int i = 0; i < PowerUpItems.Count; i++)
        {
            UIPowerUpItemBox box = Instantiate(PowerUpItemBoxPrefab, Vector3.zero, Quaternion.identity) as UIPowerUpItemBox;
            box.transform.SetParent(PowerupParent, false);
            box.SetData(PowerUpItems[i], this);
            PowerUpBoxes.Add(box);
        }

        PowerupPages = Mathf.CeilToInt(PowerUpBoxes.Count / 4f);


        // Each slot receives its 1-based position in the list.
        for (int i = 0; i < Slots.Count; i++)
        {
            Slots[i].SetData(this, i + 1);
        }


        // With no lives left, the shop opens on the lives tab.
        if (GameDataManager.Data.CurrentCharacterData.Lifes == 0)
        {
            LifesTab.isOn = true;
        }

        // The first shop opened starts the store connection, and OnInit then requests prices.
        // Later opens copy the cached prices, entry i to box i.
        if (!IAPInitialized)
        {
            IAPGooglePlay.Init(this);
        }
        else
        {
            if (IAPServerCosts != null)
            {
                for (int i = 0; i < InAppBoxes.Count; i++)
                {
                    InAppBoxes[i].UpdateCost(IAPServerCosts[i]);
                }
            }
        }
    }


    /// <summary>
    /// Returns the first slot in list order that is empty and unlocked, or null if there is none;
    /// OnPowerUpEquip relies on that null.
    /// </summary>
    public UIShopSlotBox GetEmptySlot()
    {
        foreach (var slot in Slots)
        {
            if (slot.IsEmpty && !slot.IsLocked)
            {
                return slot;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first item set to that power-up, or null.
    /// </summary>
    public ItemSettings GetItem(UI.PowerUp powerup)
    {
        return Items.Find(t => t.PowerUp == powerup);
    }


    protected void UpdatePowerUpBoxes()
    {
        foreach (var item in PowerUpBoxes)
        {
            item.UpdateValues();
        }
    }

    protected void UpdateSlotBoxesValues()
    {
        foreach (var item in Slots)
        {
            item.UpdateValues();
        }
    }

    /// <summary>
    /// A single forward pass slides each filled slot into an empty one just before it. For example,
    /// [A, _, B, C] becomes [A, B, C, _], because the gap moves along with the loop.
    /// </summary>
    protected void UpdateSlotBoxes()
    {
        for (int i = 0; i < Slots.Count - 1; i++)
        {
            if (Slots[i].IsEmpty && !Slots[i + 1].IsEmpty)
            {
                Slots[i].EquipItem(Slots[i + 1].CurrentItem);
                Slots[i + 1].UnEquipItem();
            }
        }
    }


    /// <summary>
    /// Updates the page index and button visibility first, then disables both buttons during the
    /// half-second slide so clicks can't stack. The parent moves 1425 units left per page forward,
    /// or right for -1.
    /// </summary>
    protected IEnumerator MoveInAppPage(int direction, RectTransform target)
    {
        InAppIndex += direction;

        NextButton.gameObject.SetActive(InAppIndex + 1 < InAppPages);
        PrevButton.gameObject.SetActive(InAppIndex - 1 >= 0);

        NextButton.interactable = false;
        PrevButton.interactable = false;

        float t = 0;
        Vector2 origin = target.anchoredPosition;
        while (t < 1)
        {
            // t reaches 1 after about 0.5 s; Vector2.Lerp clamps t, so an overshoot on the last
            // frame lands exactly on the target.
            t += Time.deltaTime / 0.5f;
            target.anchoredPosition = Vector2.Lerp(origin, origin + new Vector2(1425 * -direction, 0), t);
            yield return null;
        }

        NextButton.interactable = true;
        PrevButton.interactable = true;
    }

    /// <summary>
    /// Works like MoveInAppPage, but tracks PowerupIndex against PowerupPages.
    /// </summary>
    protected IEnumerator MovePowerupPage(int direction, RectTransform target)
    {
        PowerupIndex += direction;

        NextButton.gameObject.SetActive(PowerupIndex + 1 < PowerupPages);
        PrevButton.gameObject.SetActive(PowerupIndex - 1 >= 0);

        NextButton.interactable = false;
        PrevButton.interactable = false;

        float t = 0;
        Vector2 origin = target.anchoredPosition;
        while (t < 1)
        {
            t += Time.deltaTime / 0.5f;
            target.anchoredPosition = Vector2.Lerp(origin, origin + new Vector2(1425 * -direction, 0), t);
            yield return null;
        }

        NextButton.interactable = true;
        PrevButton.interactable = true;
    }


    /// <summary>
    /// On tab 2 there is no paging, so Next and Prev do nothing.
    /// </summary>
    public void OnNextClick()
    {
        switch (CurrentTab)
        {
            case 0:
                StartCoroutine(MoveInAppPage(1, InAppsParent));
                break;
            case 1:
                StartCoroutine(MovePowerupPage(1, PowerupParent));
                break;
        }
    }

    public void OnPrevClick()
    {
        switch (CurrentTab)
        {
            case 0:
                StartCoroutine(MoveInAppPage(-1, InAppsParent));
                break;
            case 1:
                StartCoroutine(MovePowerupPage(-1, PowerupParent));
                break;
        }
    }


    /// <summary>
    /// Each tab keeps its own page index, so switching back restores that tab's button visibility
    /// rather than resetting it.
    /// </summary>
    public void OnChangeTab(int tab)
    {
        CurrentTab = tab;

        switch (CurrentTab)
        {
            case 0:
                NextButton.gameObject.SetActive(InAppIndex + 1 < InAppPages);
                PrevButton.gameObject.SetActive(InAppIndex - 1 >= 0);
                break;
            case 1:
                NextButton.gameObject.SetActive(PowerupIndex + 1 < PowerupPages);
                PrevButton.gameObject.SetActive(PowerupIndex - 1 >= 0);
                break;
            case 2:
                NextButton.gameObject.SetActive(false);
                PrevButton.gameObject.SetActive(false);
                break;
        }
    }


    /// <summary>
    /// Nothing is granted here; the result arrives later through OnPayment.
    /// </summary>
    public void OnInAppBuy(ItemSettings item)
    {
        IAPGooglePlay.Pay(item.GooglePlayItemId);
    }

    public void OnPowerUpBuy(UIPowerUpItemBox powerUpBox, ItemSettings item)
    {
        Debug.Log("On Buy PowerUp");

        // Coins are deducted only when the full price is available; otherwise nothing changes
        // beyond a warning.
        if (GameDataManager.Data.Coins >= item.Price)
        {
            GameDataManager.Data.Coins -= (int)item.Price;
            CoinsText.text = GameDataManager.Data.Coins.ToString();

            GameDataManager.BuyPowerUp(item.PowerUp);

            // The boxes and slots refresh so they read the new stock from the game data.
            UpdatePowerUpBoxes();
            UpdateSlotBoxesValues();

            CanvasAudioSource.PlayOneShot(BuySound);
        }
        else
        {
            Debug.LogWarning("Not enough coins!!");
        }
    }

    public void OnBuyPowerUpSlot(int slot)
    {
        Debug.Log("Buy Slot");

        // The price depends on the slot number; a successful purchase raises EquipmentSlots by one
        // before the refresh, so the refresh reads the new count.
        if (GameDataManager.Data.Coins >= (int)SlotsCost.GetStat(slot))
        {
            GameDataManager.Data.Coins -= (int)SlotsCost.GetStat(slot);
            CoinsText.text = GameDataManager.Data.Coins.ToString();

            GameDataManager.Data.EquipmentSlots++;

            UpdatePowerUpBoxes();
            UpdateSlotBoxesValues();

            CanvasAudioSource.PlayOneShot(BuySound);
        }
        else
        {
            Debug.LogWarning("Not enough coins!!");
        }
    }

    public void OnPowerUpEquip(UIPowerUpItemBox powerUpBox, ItemSettings item)
    {
        Debug.Log("On Equip Powerup");

        // Equips into the first free unlocked slot and records the item in the game data; if there
        // is no such slot, nothing changes.
        var slot = GetEmptySlot();

        if (slot != null)
        {
            slot.EquipItem(item);
            GameDataManager.EquipItem(item);

            powerUpBox.UpdateValues();
        }
        else
        {
            Debug.LogWarning("No empty slot available!!");
        }
    }

    public void OnPowerUpUnEquip(ItemSettings item)
    {
        Debug.Log("On UnEquip Powerup");

        GameDataManager.RemoveItem(item);

        // After the data removal, the slot row is compacted and the power-up boxes refresh.
        UpdateSlotBoxes();
        UpdatePowerUpBoxes();
    }

    public void OnLifesBuyClick()
    {
        Debug.Log("Buy Lifes");

        // One popsicle sets lives to three, however many remained.
        if (GameDataManager.Data.Popsicles >= 1)
        {
            GameDataManager.Data.Popsicles -= 1;
            GameDataManager.Data.CurrentCharacterData.Lifes = 3;
            PosiclesText.text = GameDataManager.Data.Popsicles.ToString();

            CanvasAudioSource.PlayOneShot(BuySound);
        }
    }


    #region Listeners

    public string GetListenerName()
    {
        // Identifies this listener by its GameObject's name.
        return this.name;
    }

    /// <summary>
    /// Each callback gets a JSON string whose "code" field selects the case. On success the store
    /// is marked ready for all later shop instances and prices for the four listed ids are
    /// requested; an error is ignored.
    /// </summary>
    public void OnInit(string data)
    {
        IDictionary dict = Facebook.MiniJSON.Json.Deserialize(data) as IDictionary;

        switch (dict["code"].ToString())
        {
            case "Success":
                IAPInitialized = true;
                IAPGooglePlay.GetItemList("01,02,03,04");
                break;
            case "Error":
                break;
        }
    }

    public void OnPayment(string data)
    {
        IDictionary dict = Facebook.MiniJSON.Json.Deserialize(data) as IDictionary;

        switch (dict["code"].ToString())
        {
            case "Success":
                // The product id is matched against both store ids; a match credits that item's
                // Quantity in popsicles, and an unmatched product grants nothing.
                var Item = Items.Find(t => t.GooglePlayItemId == (string)dict["product"] || (t.IAPSamsungItemId == (string)dict["product"]));

                if (Item != null)
                {
                    GameDataManager.Data.Popsicles += Item.Quantity;
                    PosiclesText.text = GameDataManager.Data.Popsicles.ToString();
                }
                break;
            case "Processing":
                break;
            case "Error":
                break;
        }
    }

    public void OnGetItem(string data)
    {
        IDictionary dict = Facebook.MiniJSON.Json.Deserialize(data) as IDictionary;

        switch (dict["code"].ToString())
        {
            case "Success":

                // Prices are assigned by position, with entry i going to in-app box i in price
                // order; the cache is rebuilt so later shops can reuse it.
                IList list = (IList)dict["items"];

                IAPServerCosts = new List<string>();

                for (int i = 0; i < InAppBoxes.Count; i++)
                {
                    var item = list[i] as IDictionary;

                    InAppBoxes[i].UpdateCost(item["price"].ToString());
                    IAPServerCosts.Add(item["price"].ToString());
                }
                break;
            case "Processing":
                break;
            case "Error":
                break;
        }
    }

    public void OnGetItemInbox(string data)
    {
        // Only logs the raw payload.
        Debug.Log(data);
    }

    #endregion
}
