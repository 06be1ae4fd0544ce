/*
 * Drives the in-race HUD, kept as a singleton: the first instance to run Awake becomes Instance,
 * and any later one destroys its own GameObject. Initialize fills the racer count, lap count,
 * coins and equipment slots from GameDataManager.Settings, and the tutorial view opens if it has
 * not been completed. A power-up can come from the equipped inventory or from a pickup shown on
 * the spinner. A use click records its source in PendingItem and raises UsePowerUp. UseItem then
 * consumes that source and resets PendingItem, so it only acts after a click handler has set it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHUDView : UIView
{
	private static UIHUDView _instance;

	public static UIHUDView Instance
	{
		get { return _instance; }
		// The first assigned instance is kept; any later value has its GameObject destroyed
		// instead of replacing it.
		set
		{
			if (_instance == null)
			{
				_instance = value;
			}
			else
			{
				Destroy(value.gameObject);
			}
		}
	}

	public Text PlayerPosition;
	public Text Lap;
	public Text CoinsText;

	public Image CurrentPowerUpIcon;
	public Image PickedPowerUpIcon;
	
	public RectTransform EquipmentParent;
	public UIView EquipmentView;
	public UIView PickupView;
	public Button UseEquipItemButton;
	public Button UsePickedItemButton;

	public Sprite EmptyItemBackground;
	public Sprite UsableItemBackground;
	
	public UITutorialView TutorialView;
	
	public UIPowerUpSpiner Spiner;

	/// <summary>
	/// Holds boxes only for Settings.Equipment items from index 1 on; index 0 is shown by
	/// CurrentPowerUpIcon, so Equipment[k] matches Settings.Equipment[k + 1].
	/// </summary>
	protected List<UIHUDPowerUpItem> Equipment;
	/// <summary>
	/// Null means the pickup slot is empty; PickItem ignores new pickups while this is set.
	/// </summary>
	protected ItemSettings PickedPowerUpItem;

	protected int _coins;
	public int Coins
	{
		get { return _coins; }
		set
		{
			_coins = value;
			CoinsText.text = _coins.ToString();
		}
	}

	public UIHUDPowerUpItem PowerUpItemPrefab;
	
	public UIPauseView PauseView;
	public UIVictoryView VictoryView;
	public UIGameOverView GameOverView;

	protected int RacerCount;
	protected int RacePosition;
	protected int LapsCount;
	
	public int Position
	{
		get
		{
			return RacePosition;
		}
	}

	public event System.Action<ItemSettings> UsePowerUp;

	/// <summary>
	/// Records which slot the last accepted use click came from, so UseItem knows what to consume.
	/// </summary>
	protected PendingItemUse PendingItem;
	
	#region Unity's methods

	protected override void Awake()
	{
		Instance = this;

		base.Awake();
	}

	protected virtual void Start()
	{
		ShowView();
	}

	#endregion
	
	protected override void Initialize()
	{
		CoinsText.text = "0";

		Equipment = new List<UIHUDPowerUpItem>();
		
		// A tournament counts its opponents plus the player, so 4 opponents give 5 racers; other
		// modes always show 6.
		RacerCount = GameDataManager.Settings.Mode == UI.GameMode.Tournament ? GameDataManager.Settings.Cup.GetRaceOponents().Count + 1 : 6;
		LapsCount = 3;
		
		// Tournament laps shrink with the field: 0–2 opponents give 1 lap, 3–4 give 2, and 5 or
		// more keep 3.
		if (GameDataManager.Settings.Mode == UI.GameMode.Tournament)
		{
			if (GameDataManager.Settings.Cup.GetRaceOponents().Count < 3)
			{
				LapsCount = 1;
			}
			else if (GameDataManager.Settings.Cup.GetRaceOponents().Count < 5)
			{
				LapsCount = 2;
			}
		}
		
		SetPosition(1);
		SetLap(1);

		UsePickedItemButton.interactable = false;

		var equipmentCount = GameDataManager.Settings.Equipment.Count;
		
		if (equipmentCount > 0)
		{
			CurrentPowerUpIcon.sprite = GameDataManager.Settings.Equipment[0].Icon;
			CurrentPowerUpIcon.SetNativeSize();

			UseEquipItemButton.targetGraphic.GetComponent<Image>().sprite = UsableItemBackground;
			UseEquipItemButton.interactable = true;
			
			// Starts at 1 because the first item already sits in the main slot.
			for (var i = 1; i < equipmentCount; i++)
			{
				var itemBox = Instantiate(PowerUpItemPrefab, Vector3.zero, Quaternion.identity) as UIHUDPowerUpItem;
				itemBox.transform.SetParent(EquipmentParent, false);
				itemBox.SetData(GameDataManager.Settings.Equipment[i]);
				
				Equipment.Add(itemBox);
			}
		}
		else
		{
			CurrentPowerUpIcon.gameObject.SetActive(false);
			UseEquipItemButton.interactable = false;
		}

		// The tutorial opens automatically only while the saved Tutorial flag is false.
		if (!GameDataManager.Data.Tutorial)
		{
			TutorialView.ShowView();
		}
	}

	/// <summary>
	/// After an inventory use, the main slot shows the item now at index 0, or it is hidden and
	/// disabled if none remain. The first extra box is destroyed, which keeps the boxes matching
	/// the settings list when that list has shrunk from the front.
	/// </summary>
	protected void UpdateEquipment()
	{
		var equipmentCount = GameDataManager.Settings.Equipment.Count;
		
		if (equipmentCount > 0)
		{
			CurrentPowerUpIcon.sprite = GameDataManager.Settings.Equipment[0].Icon;
			CurrentPowerUpIcon.SetNativeSize();
		}
		else
		{
			CurrentPowerUpIcon.gameObject.SetActive(false);
			UseEquipItemButton.targetGraphic.GetComponent<Image>().sprite = EmptyItemBackground;
			UseEquipItemButton.interactable = false;
		}

		if (Equipment.Count != 0)
		{
			Destroy(Equipment[0].gameObject);
			Equipment.RemoveAt(0);
		}
	}
	
	public void SetPosition(int position)
	{
		// The rich-text size tag enlarges the player's place, so position 2 of 6 gives
		// "<size=60>2</size>/6".
		PlayerPosition.text = string.Format("<size=60>{0}</size>/{1}", position, RacerCount);
		RacePosition = position;
	}

	public void SetLap(int lap)
	{
		Lap.text = string.Format("<size=40>{0}</size>/{1}", lap, LapsCount);
	}

	public void PickItem(int powerUp)
	{
		if (PickedPowerUpItem == null)
		{
			// The int argument is cast to the UI.PowerUp enum to look up the item settings.
			PickedPowerUpItem = GameDataManager.GetItem((UI.PowerUp)powerUp);
			
			// The spinner's target is set before PickupItem starts it, so the spin lands on the
			// picked item.
			Spiner.SetTarget(PickedPowerUpItem.PowerUp);
			
			UsePickedItemButton.targetGraphic.GetComponent<Image>().sprite = UsableItemBackground;
			Spiner.PickupItem();
			
			UsePickedItemButton.interactable = true;
		}
	}
	
	public void UseItem()
	{
		if (PendingItem == PendingItemUse.Inventory)
		{
			GameDataManager.UsePowerUp();
			UpdateEquipment();
		}
		else if (PendingItem == PendingItemUse.Picked)
		{
			PickedPowerUpItem = null;

			UsePickedItemButton.targetGraphic.GetComponent<Image>().sprite = EmptyItemBackground;
			Spiner.UseItem();
			
			UsePickedItemButton.interactable = false;
		}

		// Resetting means a repeated call does nothing until another use click sets a source.
		PendingItem = PendingItemUse.None;
	}

	protected IEnumerator ShowEquipmentViewAnimation(UIView target)
	{
		var t = 0f;
		var origin = target.CacheTransform.anchoredPosition;

		while (t < 1f)
		{
			// t reaches 1 after about 0.5 seconds. Vector2.Lerp clamps t, so an overshoot on the
			// last frame still ends exactly at the target.
			t += Time.deltaTime / 0.5f;
			target.CacheTransform.anchoredPosition = Vector2.Lerp(origin, Vector2.zero, t);
			yield return 0;
		}
		
		// The button is re-enabled only after the slide finishes and only if equipment remains.
		if (GameDataManager.Settings.Equipment.Count > 0)
		{
			UseEquipItemButton.interactable = true;
		}
	}
	
	protected IEnumerator HideEquipmentViewAnimation(UIView target)
	{
		var t = 0f;
		var origin = target.CacheTransform.anchoredPosition;

		// The button is disabled before the slide so it cannot be pressed while the view is moving
		// away.
		UseEquipItemButton.interactable = false;

		while (t < 1f)
		{
			t += Time.deltaTime / 0.5f;
			// The view slides to x = -235; the pickup view slides the other way, to +235.
			target.CacheTransform.anchoredPosition = Vector2.Lerp(origin, new Vector2(-235, 0), t);
			yield return 0;
		}
	}

	public void ShowEquipmentView()
	{
		EquipmentView.ShowView(ShowEquipmentViewAnimation);
	}
	
	public void HideEquipmentView()
	{
		EquipmentView.CloseView(HideEquipmentViewAnimation);
	}

	
	protected IEnumerator ShowPickupViewAnimation(UIView target)
	{
		var t = 0f;
		var origin = target.CacheTransform.anchoredPosition;
		
		while (t < 1f)
		{
			t += Time.deltaTime / 0.5f;
			target.CacheTransform.anchoredPosition = Vector2.Lerp(origin, Vector2.zero, t);
			yield return 0;
		}

		if (PickedPowerUpItem != null)
		{
			UsePickedItemButton.interactable = true;
		}
	}

	protected IEnumerator HidePickupViewAnimation(UIView target)
	{
		var t = 0f;
		var origin = target.CacheTransform.anchoredPosition;
		
		UsePickedItemButton.interactable = false;
		
		while (t < 1f)
		{
			t += Time.deltaTime / 0.5f;
			target.CacheTransform.anchoredPosition = Vector2.Lerp(origin, new Vector2(235, 0), t);
			yield return 0;
		}
	}
	
	public void ShowPickupView()
	{
		PickupView.ShowView(ShowPickupViewAnimation);
	}
	
	public void HidePickupView()
	{
		PickupView.CloseView(HidePickupViewAnimation);
	}

	public void OnShowTutorialClick()
	{
		TutorialView.ShowView();
	}

	/// <summary>
	/// Only flags the source and raises the event; the item is not consumed until UseItem runs.
	/// </summary>
	public void OnUsePowerUpClick()
	{
		if (GameDataManager.Settings.Equipment.Count != 0)
		{
			PendingItem = PendingItemUse.Inventory;
			OnUsePowerUp(GameDataManager.Settings.Equipment[0]);
		}
	}

	public void OnUsePickedPowerUpClick()
	{
		// If the spinner cannot be used yet, a click on a picked item stops the spin instead of
		// using the item.
		if (PickedPowerUpItem != null && Spiner.CanBeUsed)
		{
			PendingItem = PendingItemUse.Picked;
			OnUsePowerUp(PickedPowerUpItem);
		}
		else if (PickedPowerUpItem != null)
		{
			Spiner.OnStopSpining();
		}
	}

	public void OnPauseClick()
	{
		PauseView.ShowNotification(null);
	}

	protected void OnUsePowerUp(ItemSettings item)
	{
		// The null check skips raising the event when there are no subscribers.
		if (UsePowerUp != null)
		{
			UsePowerUp(item);
		}
	}
}
