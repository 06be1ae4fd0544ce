/*
 * The eight cups; ATStatID holds one level counter for each.
 */
namespace UI
{
	public enum Cup
	{
		Cup01, Cup02, Cup03, Cup04, Cup05, Cup06, Cup07, Cup08
	}
}
