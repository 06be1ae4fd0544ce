/*
 * Power-up kinds, with Unknown first as the zero default.
 */
namespace UI
{
	public enum PowerUp
	{
		Unknown, Corneta, Torta, Algodon, Canicas, Pinata, Pelota, Cohete, Periodico
	}
}
