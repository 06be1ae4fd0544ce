/*
 * The five stages, in the same order as the StageSelect toggles and the win stats.
 */
namespace UI
{
	public enum Stage
	{
		Chapultepec, Rio, Castillo, Feria, Chavopulco
	}
}
