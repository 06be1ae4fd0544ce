/*
 * Describes a shop item as an asset: its kind, the power-up it grants, its price and currency, and
 * its store identifiers. Name gives every in-app item the same localized key and builds power-up
 * names from the enum's numeric value.
 */
using UnityEngine;
using UI;

[System.Serializable]
public class ItemSettings : ScriptableObject {
	public ItemType Type;
	
	public PowerUp PowerUp;

	public Sprite Icon;
	
	public float Price;
	public Currency Currency;
	public bool Deal;
	public int Quantity;
	
	public string IAPSamsungGroupId;		
	public string IAPSamsungItemId;
	public string GooglePlayItemId;
	
	public string Name
	{
		get {
			if(Type == ItemType.InApp)
				return Language.Get("ITEM_INAPP_0");
			else
				return Language.Get("ITEM_POWERUP_" + (int)PowerUp);
		}
	}
}
