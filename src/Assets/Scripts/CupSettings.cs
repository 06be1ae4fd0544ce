/*
 * Defines the cup data authored as ScriptableObject assets. Each cup holds a list of races, and
 * each race holds opponents whose stats are read from their CharacterSettings at that opponent's
 * own levels. The race in play is found through GameDataManager's saved cup progress, and the cup
 * and gem materials are chosen by the saved cup level. Clone makes a deep copy of the races, then
 * replaces any opponent whose character clashes with the player's or with another opponent's.
 */
using UnityEngine;
using UI;
using System.Collections.Generic;
using System;

[Serializable]
public class CupOponent : ICloneable {
	public CharacterSettings Character;

	public int Level;
	public int Dificulty;

	/// <summary>
	/// These levels are serialized but protected, so they are read only through the stat properties
	/// below, each of which passes its level to Character.GetStat.
	/// </summary>
	[SerializeField]
	protected int HandleLevel;
	[SerializeField]
	protected int SpeedLevel;
	[SerializeField]
	protected int AccelerationLevel;

	public float Speed{
		get{
			return Character.GetStat(Stat.Speed, SpeedLevel);
		}
	}

	public float Handling{
		get{
			return Character.GetStat(Stat.Handle, HandleLevel);
		}
	}

	public float Acceleration{
		get{
			return Character.GetStat(Stat.Acceleration, AccelerationLevel);
		}
	}

	/// <summary>
	/// Copies every field into a new opponent, including the protected levels, which the object
	/// initializer may set because it runs inside the class.
	/// </summary>
	public object Clone ()
	{
		return new CupOponent{Character = Character, Level = Level, Dificulty = Dificulty, 
			HandleLevel = HandleLevel, SpeedLevel = SpeedLevel, AccelerationLevel = AccelerationLevel};
	}
}

[Serializable]
public class CupRace : ICloneable {
	public int XP;
	public int RewardCount;
	
	public Stage Stage;
	public List<CupOponent> Oponents;

	/// <summary>
	/// Clones the opponents one by one, so changing an opponent of the copy, as CupSettings.Clone
	/// does, leaves the authored race unchanged.
	/// </summary>
	public object Clone ()
	{
		var clone = new CupRace();
		clone.XP = XP;
		clone.RewardCount = RewardCount;
		clone.Stage = Stage;

		clone.Oponents = new List<CupOponent>();

		foreach(var opo in Oponents)
		{
			clone.Oponents.Add((CupOponent)opo.Clone());
		}
		
		return clone;			
	}
}

public class CupSettings : ScriptableObject {
	public Cup Cup;
	public Sprite Icon;

	public CupModel ModelPreview;
	public Vector3 PreviewOffset;
	public Vector3 PreviewScale;

	public int UnlockCupLevel;
	public Cup RequiredCup;

	public List<CupRace> CupRaces;

	/// <summary>
	/// Set to true only by Clone, and hidden from the Inspector.
	/// </summary>
	[HideInInspector]
	public bool isClone = false;

	/// <summary>
	/// The localization key is built from the enum's numeric value; for example, a Cup with value 3
	/// looks up TOURNAMENT_CUP_3.
	/// </summary>
	public string Name
	{
		get {
			return Language.Get("TOURNAMENT_CUP_" + (int)Cup);
		}
	}

	/// <summary>
	/// Returns the race at the saved Progress index only when this cup is the selected one,
	/// otherwise null; Progress must stay below CupRaces.Count.
	/// </summary>
	public CupRace GetCurrentRace()
	{
		if(GameDataManager.Data.CurrentCupData.Cup == Cup)
		{
			return CupRaces[GameDataManager.Data.CupProgress.Progress];
		}

		return null;
	}

	/// <summary>
	/// Reads Oponents directly from GetCurrentRace, so this cup must be the selected one.
	/// </summary>
	public List<CupOponent> GetRaceOponents()
	{
		return GetCurrentRace().Oponents;
	}

	/// <summary>
	/// Levels 0 to 2 share the first metal, and after that each pair of levels shares one; any
	/// value outside 0 to 8 gets the locked material.
	/// </summary>
	public Material GetMetalMaterial(int cupLevel)
	{
		switch(cupLevel)
		{
		case 0:
		case 1:
		case 2:
			return Resources.Load<Material>("Materials/Cups/Copas_acero");
		case 3:
		case 4:
			return Resources.Load<Material>("Materials/Cups/Copas_bronce");
		case 5:
		case 6:
			return Resources.Load<Material>("Materials/Cups/Copas_plata");
		case 7:
		case 8:
			return Resources.Load<Material>("Materials/Cups/Copas_oro");
		default:
			return Resources.Load<Material>("Materials/LockedMaterial");
		}
	}

	/// <summary>
	/// A locked cup gets the locked material whatever its level; indexing CupsData by Cup adds a
	/// default entry if none exists yet.
	/// </summary>
	public Material GetMetalMaterial()
	{
		if(GameDataManager.Data.CupsData[Cup].Locked)
			return Resources.Load<Material>("Materials/LockedMaterial");
		
		var cupLevel = GameDataManager.Data.CupsData[Cup].Level;
		return GetMetalMaterial(cupLevel);
	}

	/// <summary>
	/// Unlike the metal, level 0 has no gem and falls through to the locked material, as does any
	/// level above 8.
	/// </summary>
	public Material GetGemMaterial(int cupLevel)
	{
		switch(cupLevel)
		{
		case 1:
		case 2:
			return Resources.Load<Material>("Materials/Gems/green diamond");
		case 3:
		case 4:
			return Resources.Load<Material>("Materials/Gems/yellow diamond");
		case 5:
		case 6:
			return Resources.Load<Material>("Materials/Gems/turquoise diamond");
		case 7:
		case 8:
			return Resources.Load<Material>("Materials/Gems/white diamond");
		default:
			return Resources.Load<Material>("Materials/LockedMaterial");
		}
	}

	public Material GetGemMaterial()
	{
		if(GameDataManager.Data.CupsData[Cup].Locked)
			return Resources.Load<Material>("Materials/LockedMaterial");
		
		var cupLevel = GameDataManager.Data.CupsData[Cup].Level;
		return GetGemMaterial(cupLevel);
	}

	/// <summary>
	/// Returns a new instance that shares the icon, model and preview values but owns copied races
	/// and opponents. It then reassigns clashing opponent characters, with rules that depend on how
	/// many opponents a race has.
	/// </summary>
	public CupSettings Clone(CharacterSettings player, List<CharacterSettings> characters)
	{
		var clone = ScriptableObject.CreateInstance<CupSettings>();
		clone.Cup = Cup;
		clone.Icon = Icon;

		clone.ModelPreview = ModelPreview;
		clone.PreviewOffset = PreviewOffset;
		clone.PreviewScale = PreviewScale;
		clone.UnlockCupLevel = UnlockCupLevel;
		clone.RequiredCup = RequiredCup;

		clone.CupRaces = new List<CupRace>();
		clone.isClone = true;
		
		foreach(var race in CupRaces)
		{
			clone.CupRaces.Add((CupRace)race.Clone());
		}

		// Seeded with the player and kept across all single-opponent races; only substituted
		// characters are added, so an opponent that was left unchanged is not recorded.
		var usedCharacters = new List<Character>();
		usedCharacters.Add(player.Character);

		foreach(var race in clone.CupRaces)
		{
			if(race.Oponents.Count == 1)
			{
				if(usedCharacters.Contains(race.Oponents[0].Character.Character))
				{
					Character next = race.Oponents[0].Character.Character;
					do
					{
						// Steps to the next enum value modulo characters.Count; with 5 characters,
						// a clash on value 4 tries 0, then 1, and so on until a free value is
						// found, which is then looked up by value in characters.
						next = (Character)(((int)next + 1) % characters.Count);
					}
					while(usedCharacters.Contains(next));

					race.Oponents[0].Character = characters.Find(t => t.Character == next);
					usedCharacters.Add(next);
				}
			}
			else
			{
				// Each race with more opponents starts its own list from the player, so characters
				// used in other races do not count here.
				var chrs = new List<Character>();
				chrs.Add(player.Character);
				
				for(int i = 0; i < race.Oponents.Count; i++)
				{
					if(chrs.Contains(race.Oponents[i].Character.Character))
					{
						Character next = race.Oponents[i].Character.Character;
						do
						{
							next = (Character)(((int)next + 1) % characters.Count);
						}
						while(chrs.Contains(next));

						race.Oponents[i].Character = characters.Find(t => t.Character == next);
						chrs.Add(next);
					}
					else
					{
						// Unchanged opponents are recorded as well, so a later opponent with the
						// same character is the one that gets moved.
						chrs.Add(race.Oponents[i].Character.Character);
					}
				}
			}
		}
		return clone;
	}
}
