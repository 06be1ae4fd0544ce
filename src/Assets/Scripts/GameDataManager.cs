/*
 * A scene component that owns the game's static state: the current selections in GameSettings and
 * the saved GameData, both reached through static properties. Awake creates the settings, loads
 * the save file from the persistent data path with BinaryFormatter, and rebuilds the equipped
 * ItemSettings from the saved power-up list. The file is written back on pause or quit when the
 * data is dirty. The static helpers read the instance's Inspector fields, so they need Awake to
 * have run first.
 */
using UnityEngine;
using UI;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;

public class GameDataManager : MonoBehaviour {
	private static GameDataManager _instance;

	private static GameSettings _settings;
	private static GameData _data;

    public StatLevel PlayerXP;	
	public GameObject[] BarrelSprites;
	[SerializeField]
	protected List<ItemSettings> Items;

	public static GameSettings Settings
	{
		get{return _settings;}
	}

	public static GameData Data
	{
		get {return _data;}
	}

	public static int PlayerLevel
	{
        get { return _instance.PlayerXP.GetLevel(Data.Xp); }
	}
	
	/// <summary>
	/// Lower bound of the current level's XP bar; at the top of the level range it reports one less
	/// than that level's threshold.
	/// </summary>
	public static float PlayerLevelMinXP
	{
		get { 
			var playerLevel = PlayerLevel;
            if (playerLevel == _instance.PlayerXP.LevelRange.y)
				return _instance.PlayerXP.GetStat(playerLevel) - 1;

            return _instance.PlayerXP.GetStat(playerLevel); 
		}
	}

	/// <summary>
	/// Threshold of the next level, so the bar runs from PlayerLevelMinXP up to this value.
	/// </summary>
	public static float PlayerLevelMaxXP
	{
		get {
			var playerLevel = PlayerLevel;
            return _instance.PlayerXP.GetStat(playerLevel + 1);
		}
	}

	void Awake()
	{
        _settings = new GameSettings();
        _instance = this;

		PlayGamesPlatform.Activate();
		Load();	

		// Maps each saved power-up back to its ItemSettings, so Settings.Equipment mirrors
		// Data.Equipment in order; Find gives null for a power-up that has no item.
		foreach(var powerup in Data.Equipment)
		{
			_settings.Equipment.Add(Items.Find(t=>t.PowerUp == powerup));
		}
			
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if(_data.isDirty)
			Save();
	}

	void OnApplicationQuit()
	{
		if(_data.isDirty)
			Save();
	}
	
	/// <summary>
	/// Also records the character as last played, which raises the dirty flag.
	/// </summary>
	public static void SelectCharacter(CharacterSettings character)
	{
		_settings.Player = character;
		_data.LastPlayed = character.Character;
	}
	
	public static void SelectStage(Stage stage)
	{
		_settings.Stage = stage;
	}

	public static void SelectCup(CupSettings cup)
	{
		_settings.Cup = cup;
	}

	public static void SelectGameMode(GameMode mode)
	{
		_settings.Mode = mode;
	}

	/// <summary>
	/// Refuses once the equipped count equals the slot count; otherwise appends to both the saved
	/// power-up list and the runtime item list, keeping the two parallel.
	/// </summary>
	public static void EquipItem(ItemSettings item)
	{
		if(_data.Equipment.Count == _data.EquipmentSlots)
		{
			Debug.LogWarning("You dont have enough slots to equip more items!");
			return;
		}

		_data.Equipment.Add(item.PowerUp);
		_settings.Equipment.Add(item);
	}

	/// <summary>
	/// Removes from both lists together, and only if the power-up is equipped.
	/// </summary>
	public static void RemoveItem(ItemSettings item)
	{
		if(_data.Equipment.Contains(item.PowerUp))
		{
			_data.Equipment.Remove(item.PowerUp);
			_settings.Equipment.Remove(item);
		}
	}

	public static void BuyPowerUp(PowerUp powerup)
	{
		_data.PowerUps.Add(powerup);
	}

	/// <summary>
	/// Uses up the first equipped item: it is unequipped, and one matching power-up is removed from
	/// the owned list if present.
	/// </summary>
	public static void UsePowerUp()
	{
		if(_settings.Equipment.Count > 0)
		{
			var powerup = _settings.Equipment[0];
			RemoveItem(powerup);

			if(_data.PowerUps.Contains(powerup.PowerUp))
			{
				_data.PowerUps.Remove(powerup.PowerUp);
			}
		}
	}

	public static GameObject GetBarrelIcon(int level)
	{
		// Clamps to 1..12 and shifts to a zero-based index, so level 0 gives the first sprite and
		// level 20 the twelfth; BarrelSprites needs at least 12 entries.
		return _instance.BarrelSprites[Mathf.Clamp(level, 1, 12) - 1];
	}

	public static string GetLevelName(int level)
	{
		return Language.Get("CHARACTER_LEVEL_" + Mathf.Clamp(level, 0, 12));
	}

	public static ItemSettings GetItem(PowerUp powerup)
	{
		return _instance.Items.Find(t=>t.PowerUp == powerup);
	}

	public static ItemSettings GetRandomItem()
	{
		// Ordering by a new Guid for each item shuffles the list, and the first item is taken; the
		// result is null when Items is empty.
		var sorted = from i in _instance.Items orderby Guid.NewGuid() select i;
		return sorted.FirstOrDefault();
	}

	public static float GetLevelMinXP(int level)
	{
		return _instance.PlayerXP.GetStat(level);
	}

	public static float GetLevelMaxXP(int level)
	{
		return _instance.PlayerXP.GetStat(level + 1);
	}

	protected void Save()
	{
		FileStream fs = new FileStream(Application.persistentDataPath + "/gamedata.dat", 
		                               FileMode.OpenOrCreate, 
		                               FileAccess.Write);
		try
		{
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Serialize (fs, GameDataManager._data);
		}
		catch (System.Runtime.Serialization.SerializationException se)
		{
			Debug.Log("Failed to load stats: " + se.Message);
		}
		finally
		{
			fs.Close();
		}
	}

	/// <summary>
	/// OpenOrCreate creates an empty file on the first run; deserializing it raises
	/// SerializationException, which falls back to a new GameData. Verify then runs on whichever
	/// data ends up loaded.
	/// </summary>
	protected void Load()
	{
		FileStream fs = new FileStream(Application.persistentDataPath + "/gamedata.dat", 
		                               FileMode.OpenOrCreate, 
		                               FileAccess.Read);
		try
		{
			BinaryFormatter formatter = new BinaryFormatter();
			GameDataManager._data = (GameData)formatter.Deserialize(fs);
		}
		catch (System.Runtime.Serialization.SerializationException se)
		{
			GameDataManager._data = new GameData();
			Debug.Log("Failed to load stats: " + se.Message);
		}
		finally
		{
			fs.Close();
		}
		Data.Verify();
	}

	/// <summary>
	/// Replaces the data in memory only; the new object starts dirty, so it is written on the next
	/// pause or quit.
	/// </summary>
	public static void ClearData()
	{
		_data = new GameData();
	}
}
