/// <summary>
/// Stat counters: one unlock per character, one win per stage, one level per cup.
/// </summary>
public enum ATStatID
{
	ChavoUnlock, QuicoUnlock, PopisUnlock, FlorindaUnlock, JirafalesUnlock, CleotildeUnlock, RamonUnlock, BarrigaUnlock,
	ChapultepecWin, RioWin, CastilloWin, FeriaWin, ChavopulcoWin,
	Cup01Level, Cup02Level, Cup03Level, Cup04Level, Cup05Level, Cup06Level, Cup07Level, Cup08Level
}
