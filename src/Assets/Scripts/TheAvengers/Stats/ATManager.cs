/*
 * Keeps one integer counter per ATStatID in a dictionary, built on the first Instance access and
 * loaded from atstats.dat in the persistent data path. Each SetValue or AddValue call rewrites the
 * whole dictionary with BinaryFormatter.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

// The stats tracker: counters for unlocks, wins per track and cup levels, kept beside the game data.
public class ATManager
{
	private static ATManager _instance;

	public Dictionary<ATStatID, ATStatValue> StatsValues;

	public static ATManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ATManager();
			}

			return _instance;
		}
	}

	protected string FilePath
	{
		get { return Application.persistentDataPath + "/atstats.dat"; }
	}

	protected ATManager()
	{
		StatsValues = new Dictionary<ATStatID, ATStatValue>();

		if (File.Exists(FilePath))
		{
			using (FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
			{
				try
				{
					// If deserializing throws a SerializationException, the empty dictionary stays
					// and the loop below fills in defaults.
					StatsValues = (Dictionary<ATStatID, ATStatValue>)new BinaryFormatter().Deserialize(fs);
				}
				catch (System.Runtime.Serialization.SerializationException se)
				{
					Debug.Log("Failed to load stats: " + se.Message);
				}
			}
		}

		// Adds any ID missing from the file, including ones added to the enum after the last save,
		// so the indexing in SetValue and AddValue always finds an entry.
		foreach (ATStatID id in System.Enum.GetValues(typeof(ATStatID)))
		{
			if (!StatsValues.ContainsKey(id))
			{
				StatsValues[id] = new ATStatValue();
			}
		}
	}

	public void SetValue(ATStatID id, int value)
	{
		SetValue(id, value, true);
	}

	// report: send the value to Google Play as the achievement's progress.
	public void SetValue(ATStatID id, int value, bool report)
	{
		StatsValues[id].TotalValue = value;
		Save();

		if (report && Social.localUser.authenticated)
		{
			// Reports progress of 100 under the enum name as the achievement ID, whatever value
			// was set.
			Social.ReportProgress(id.ToString(), 100.0, null);
		}
	}

	public void AddValue(ATStatID id, int delta)
	{
		// Unlike SetValue, adding never reports to Google Play.
		StatsValues[id].TotalValue += delta;
		Save();
	}

	protected void Save()
	{
		using (FileStream fs = new FileStream(FilePath, FileMode.Create, FileAccess.Write))
		{
			new BinaryFormatter().Serialize(fs, StatsValues);
		}
	}
}
