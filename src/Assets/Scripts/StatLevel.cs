using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class StatLevel
{
	// Levels from LevelRange.x to LevelRange.y; Values[i] is the value at level LevelRange.x + i.
	public Vector2 LevelRange;
	public List<float> Values;

	public float GetStat(int level)
	{
		int index = Mathf.Clamp(level - (int)LevelRange.x, 0, Values.Count - 1);
		return Values[index];
	}

	public int GetLevel(int value)
	{
		int level = (int)LevelRange.x;

		for (int i = (int)LevelRange.x; i <= (int)LevelRange.y; i++)
		{
			if (GetStat(i) <= value)
			{
				level = i;
			}
		}

		return level;
	}
}
