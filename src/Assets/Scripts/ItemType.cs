/*
 * Shop item kinds: real-money in-app packs or power-ups.
 */
namespace UI
{
	public enum ItemType
	{
		InApp, PowerUp
	}
}
