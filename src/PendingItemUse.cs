/// <summary>
/// Pending item use: none, from the inventory, or from a picked item.
/// </summary>
public enum PendingItemUse
{
	None, Inventory, Picked
}
