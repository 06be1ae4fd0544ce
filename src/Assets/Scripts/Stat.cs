/*
 * The three kart stats read and upgraded through CharacterSettings.
 */
namespace UI
{
	public enum Stat
	{
		Handle, Speed, Acceleration
	}
}
