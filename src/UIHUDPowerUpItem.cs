using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD icon of an equipped power-up waiting its turn
/// </summary>
public class UIHUDPowerUpItem : MonoBehaviour
{
	public Image Icon;

	public void SetData(ItemSettings item)
	{
		Icon.sprite = item.Icon;
		Icon.SetNativeSize();
	}
}
