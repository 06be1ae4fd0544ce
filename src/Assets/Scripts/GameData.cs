/*
 * Holds the state that the game serializes: currency, options, equipment, per-character and
 * per-cup records, and cup progress, all gathered in GameData. Each public GameData setter raises
 * a dirty flag that GameDataManager checks before saving. The two list wrappers look up records by
 * enum key and create a default, locked record the first time a key is read, so a read by key
 * never returns null but can grow the list. Verify repairs fields left null or zero after loading,
 * and lives refill over time from a stored due time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// Per-character upgrade levels, unlock flag and lives; lives range from 0 to 3 and come back
	/// one at a time every 15 minutes.
	/// </summary>
	[Serializable]
	public class CharacterData
	{
		public Character Character;
		
		public int HandelingLevel;
		public int SpeedLevel;
		public int AccelerationLevel;

		public bool Locked;
		
		[SerializeField]
		protected int _lifes;
		[SerializeField]
		protected DateTime? _nextLife;

		/// <summary>
		/// The parameterless constructor defaults to Chavo; the indexer always passes its key
		/// instead.
		/// </summary>
		public CharacterData(): this(Character.Chavo)
		{
			
		}

		/// <summary>
		/// A new record starts at level 1 in each stat, with 3 lives, and locked; callers unlock
		/// the starting character.
		/// </summary>
		public CharacterData(Character character)
		{
			this.Character = character;

			HandelingLevel = 1;
			SpeedLevel = 1;
			AccelerationLevel = 1;

			_lifes = 3;
			_nextLife = null;

			Locked = true;
		}

		/// <summary>
		/// Setting the value clamps it to 0..3. Below full it starts the refill timer through
		/// LoseLife, which keeps any timer already running, and at full it clears the timer. For
		/// example, setting 5 stores 3 and clears the timer, while setting 2 with no timer starts
		/// one due in 15 minutes.
		/// </summary>
		public int Lifes
		{
			get {return _lifes;}
			set {
				_lifes = Mathf.Clamp(value, 0, 3);

				if(_lifes < 3)
				{
					LoseLife();
				}
				else
				{
					_nextLife = null;
				}
			}
		}

		/// <summary>
		/// Reading this property is what grants refills. Once the due time has passed, it adds one
		/// life, moves the due time 15 minutes past the old due time (not past now) if lives are
		/// still below 3, and returns null for that read. Otherwise it returns the time left, or
		/// null when no timer is set. Each read adds at most one life.
		/// </summary>
		public TimeSpan? NextLife
		{
			get {
				var expectedLifeDate = _nextLife;

				if(expectedLifeDate != null && DateTime.Now >= expectedLifeDate.Value)
				{
					_lifes++;
					if(_lifes < 3)
					{
						_nextLife = _nextLife.Value.AddMinutes(15);
					}
					else
					{
						_nextLife = null;
					}
					return null;
				}
				else
				{
					return expectedLifeDate - DateTime.Now;
				}
			}
		}

		/// <summary>
		/// Only starts the 15-minute timer if none is running; it does not take a life away.
		/// </summary>
		public void LoseLife()
		{
			if(!_nextLife.HasValue)
				_nextLife = DateTime.Now.AddMinutes(15);
		}
	}

	[Serializable]
	public class CharactersDataList
	{
		[SerializeField]
		protected List<CharacterData> _charactersData;

		public CharactersDataList()
		{
			_charactersData = new List<CharacterData>();
		}

		/// <summary>
		/// Reading an unknown key appends a new locked record and returns it.
		/// </summary>
		public CharacterData this[Character key]
		{
			get{
				var characterData = _charactersData.Find(t => t.Character == key);
				if(characterData == null)
				{
					characterData = new CharacterData(key);
					_charactersData.Add(characterData);
				}

				return characterData;
			}
			set{
				var index = _charactersData.FindIndex(t => t.Character == key);
				_charactersData[index] = value;
			}
		}
	}

	/// <summary>
	/// Which cup and which race index the player is on; CupSettings.GetCurrentRace uses Progress as
	/// its index into the races.
	/// </summary>
	[Serializable]
	public class CupProgressData
	{
		public Cup Cup;
		public int Progress;
		public Character Character;
		public bool Pending;

		public CupProgressData()
		{
			this.Cup = Cup.Cup01;
			this.Progress = 0;
			this.Character = Character.Chavo;
			this.Pending = false;
		}
	}

	/// <summary>
	/// Per-cup level, the characters that have completed it, and the lock and server-sync flags.
	/// </summary>
	[Serializable]
	public class CupData
	{
		public Cup Cup;
		public int Level;
		public List<Character> Completed;
		public bool PendingServerSync;
		public bool Locked;
		
		
		public CupData(): this(Cup.Cup01)
		{
			
		}
		
		public CupData(Cup cup)
		{
			this.Cup = cup;
			this.Level = 0;
			this.Completed = new List<Character>();
			this.Locked = true;
			this.PendingServerSync = false;
		}
	}

	[Serializable]
	public class CupsDataList
	{
		[SerializeField]
		protected List<CupData> _cupsData;
			
		public CupsDataList()
		{
			_cupsData = new List<CupData>();
		}

		/// <summary>
		/// Counts only the records created so far, because the key indexer adds entries lazily.
		/// </summary>
		public int Count
		{
			get {return _cupsData.Count;}
		}

		/// <summary>
		/// Uses the same lazy creation as the character list: an unknown cup is added locked, at
		/// level 0.
		/// </summary>
		public CupData this[Cup key]
		{
			get{
				var cupData = _cupsData.Find(t => t.Cup == key);
				if(cupData == null)
				{
					cupData = new CupData(key);
					_cupsData.Add(cupData);
				}

				return cupData;
			}
			set{
				var index = _cupsData.FindIndex(t => t.Cup == key);
				_cupsData[index] = value;
			}
		}

		/// <summary>
		/// Positional access that creates nothing; the index must be below Count.
		/// </summary>
		public CupData this[int index]
		{
			get {return _cupsData[index];}

		}
	}

	[Serializable]
	public class GameData{
		[SerializeField]
		protected int _coins;
		[SerializeField]
		protected int _popsicles;

		[SerializeField]
		protected int _xp;

		[SerializeField]
		protected float _soundVolume;
		[SerializeField]
		protected DriftType _driftSettings;
		[SerializeField]
		protected LanguageCode _langSettings;

		[SerializeField]
		protected int _equipmentSlots;
		[SerializeField]
		protected List<PowerUp> _equipment;
		[SerializeField]
		protected List<PowerUp> _powerUps;
		[SerializeField]
		protected CharactersDataList _charactersData;

		[SerializeField]
		protected CupsDataList _cupsData;
		[SerializeField]
		protected CupProgressData _cupProgress;

		[SerializeField]
		protected bool _fbReward;

		[SerializeField]
		protected Character _lastPlayed;

		[SerializeField]
		protected bool _tutorial;

		/// <summary>
		/// Set to true by the constructor and by each public setter; GameDataManager saves on pause
		/// or quit only while it is true.
		/// </summary>
		protected bool _isDirty;

		/// <summary>
		/// Defaults for a new player are 500 coins, 5 popsicles, and only Chavo and Cup01 unlocked;
		/// indexing the new lists creates those two records as a side effect.
		/// </summary>
		public GameData()
		{
			_coins = 500;
			_popsicles = 5;
			_xp = 0;

			_soundVolume = 1.0f;
			_lastPlayed = Character.Chavo;
			_driftSettings = DriftType.Automatic;
			_langSettings = Language.CurrentLanguage();

			_equipmentSlots = 1;
			_equipment = new List<PowerUp>();
			_powerUps = new List<PowerUp>();
			_charactersData = new CharactersDataList();
			_charactersData[Character.Chavo].Locked = false;


			_cupsData = new CupsDataList();
			_cupsData[Cup.Cup01].Locked = false;
			_cupProgress = new CupProgressData();

			_fbReward = false;

			_tutorial = false;

			_isDirty = true;
		}

		public bool isDirty
		{
			get {return _isDirty;}
			protected set {_isDirty = value;}
		}

		public int Coins{
			get{
				return _coins;
			}
			set {
				_coins = value;
				isDirty = true;
			}
		}

		public int Popsicles{
			get{
				return _popsicles;
			}
			set {
				_popsicles = value;
				isDirty = true;
			}
		}

		public int Xp{
			get{
				return _xp;
			}
			set {
				_xp = value;
				isDirty = true;
			}
		}
		
		public float SoundVolume{
			get {return _soundVolume;}
			// Also applies the volume to AudioListener at once.
			set {_soundVolume = value; AudioListener.volume = _soundVolume; isDirty = true;}
		}
		
		public DriftType DriftSettings{
			get {return _driftSettings;}
			set {_driftSettings = value; isDirty = true;}
		}
		
		public LanguageCode LangSettings{
			get {return _langSettings;}
			set {_langSettings = value; isDirty = true;}
		}
		
		public int EquipmentSlots{
			get {return _equipmentSlots;}
			set {_equipmentSlots = value; isDirty = true;}
		}
		
		/// <summary>
		/// Adding or removing through the returned list does not raise the dirty flag; only
		/// assigning a new list does.
		/// </summary>
		public List<PowerUp> Equipment{
			get {return _equipment;}
			set {_equipment = value; isDirty = true;}
		}
		
		public List<PowerUp> PowerUps{
			get {return _powerUps;}
			set {_powerUps = value; isDirty = true;}
		}
		
		public CharactersDataList CharactersData
		{
			get {return _charactersData;} 
			set {_charactersData = value; isDirty = true;}
		}

		/// <summary>
		/// Null until a player character is selected; otherwise the record for that character,
		/// created if it is missing.
		/// </summary>
		public CharacterData CurrentCharacterData
		{
			get {
				if(GameDataManager.Settings.Player == null)
					return null;

				return _charactersData[GameDataManager.Settings.Player.Character];
			}
		}

		public CupsDataList CupsData
		{
			get {return _cupsData;} 
			set {_cupsData = value; isDirty = true;}
		}

		public CupProgressData CupProgress
		{
			get {return _cupProgress;}
			set {_cupProgress = value; isDirty = true;}
		}

		/// <summary>
		/// Null until a cup is selected; otherwise that cup's record, created if it is missing.
		/// </summary>
		public CupData CurrentCupData
		{
			get {
				if(GameDataManager.Settings.Cup == null)
					return null;
				
				return _cupsData[GameDataManager.Settings.Cup.Cup];
			}
		}
		
		public bool FBReward
		{
			get {return _fbReward;}
			set {_fbReward = value; isDirty = true;}
		}
		
		public Character LastPlayed
		{
			get {return _lastPlayed;}
			set {_lastPlayed = value; isDirty = true;}
		}

		public bool Tutorial
		{
			get {return _tutorial;}
			set {_tutorial = value; isDirty = true;}
		}
		
		/// <summary>
		/// Runs after loading and fills fields that came back null or zero, for example from a save
		/// file that lacks them, with the same defaults and unlocks the constructor gives.
		/// </summary>
		public void Verify()
		{
			if(_equipmentSlots == 0)
				_equipmentSlots = 1;
			
			if(_equipment == null)
			{
				_equipment = new List<PowerUp>();
			}
			
			if(_powerUps == null)
			{
				_powerUps = new List<PowerUp>();
			}
			
			if(_charactersData == null)
			{
				_charactersData = new CharactersDataList();
				_charactersData[Character.Chavo].Locked = false;
			}
			
			
			if(_cupsData == null)
			{
				_cupsData = new CupsDataList();
				_cupsData[Cup.Cup01].Locked = false;
			}
			
			if(_cupProgress == null)
			{
				_cupProgress = new CupProgressData();
			}
		}
	}
}
