/*
 * Currencies for prices: coins or popsicles.
 */
namespace UI
{
	public enum Currency
	{
		Coins, Popsicles
	}
}
