/*
 * The playable characters; CharacterSettings and the saved character data are keyed on these.
 */
namespace UI
{
	public enum Character
	{
		Chavo, Quico, Popis, Florinda, Jirafales, Cleotilde, Ramon, Barriga
	}
}
