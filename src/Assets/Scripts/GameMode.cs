/*
 * The two modes of play: quick race or tournament.
 */
namespace UI
{
	public enum GameMode
	{
		QuickRace, Tournament
	}
}
