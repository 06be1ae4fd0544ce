/*
 * The two drift settings, automatic or manual.
 */
namespace UI
{
	public enum DriftType
	{
		Automatic, Manual
	}
}
