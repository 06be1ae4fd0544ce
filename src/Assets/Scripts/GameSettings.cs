/*
 * The current session's selections, not saved to disk: player, stage, cup, mode and equipped
 * items, starting with no player or cup, the Chapultepec stage, and quick race mode.
 */
using System;
using System.Collections.Generic;

namespace UI
{
	[Serializable]
	public class GameSettings
	{
		public CharacterSettings Player;
		public Stage Stage;
		public CupSettings Cup;
		public GameMode Mode;
		public List<ItemSettings> Equipment;

		public GameSettings()
		{
			Player = null;
			this.Cup = null;
			this.Stage = Stage.Chapultepec;
			Mode = GameMode.QuickRace;
			Equipment = new List<ItemSettings>();
		}
	}
}
