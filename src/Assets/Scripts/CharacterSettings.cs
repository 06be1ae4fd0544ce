/*
 * Per-character asset holding the preview model, unlock requirements, three stat curves and an
 * upgrade-cost curve. Stat values and costs are read at the character's saved level, which is
 * looked up in GameDataManager.Data on every call.
 */
using UnityEngine;
using UI;

public class CharacterSettings : ScriptableObject
{
	public Character Character;
	public string Name;
	public Sprite CharacterIcon;

	public GameObject ModelPreview;
	public Vector3 PreviewOffset;
	public Vector3 PreviewScale;

	public int RequiredLevel;
	public int UnlockCost;
	public Currency UnlockCurrency;

	public StatLevel Speed;
	public StatLevel Handle;
	public StatLevel Acceleration;

	// The cost of raising a stat to each level.
	public StatLevel UpgradeCost;
	public Currency UpgradeCurrency;

	public float GetStat(Stat stat)
	{
		return GetStat(stat, GetStatLevel(stat));
	}

	public float GetStat(Stat stat, int level)
	{
		switch (stat)
		{
		case Stat.Speed:
			return Speed.GetStat(level);
		case Stat.Handle:
			return Handle.GetStat(level);
		default:
			// Every stat other than Speed and Handle falls through to Acceleration.
			return Acceleration.GetStat(level);
		}
	}

	public float GetStatCost(Stat stat)
	{
		// The cost is that of the next level, e.g. saved level 2 reads the cost at level 3; past
		// the curve's end StatLevel clamps to the last entry.
		return UpgradeCost.GetStat(GetStatLevel(stat) + 1);
	}

	public Currency GetStatCurrency(Stat stat)
	{
		// The stat is ignored: every upgrade uses the one UpgradeCurrency.
		return UpgradeCurrency;
	}

	public Material GetLockedMaterial()
	{
		return Resources.Load<Material>("Materials/LockedMaterial");
	}

	protected int GetStatLevel(Stat stat)
	{
		var data = GameDataManager.Data.CharactersData[Character];

		switch (stat)
		{
		case Stat.Speed:
			return data.SpeedLevel;
		case Stat.Handle:
			return data.HandelingLevel;
		default:
			return data.AccelerationLevel;
		}
	}
}
