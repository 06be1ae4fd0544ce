// The asset values of the game, as the Unity asset files hold them: the eight characters, the cups with their
// races and opponents, the shop's items, the XP and slot-cost curves. Art is a blank placeholder.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UI;
using UnityEngine;

/// <summary>
/// Static asset tables filled by Reset and read by the scene builders, for example Characters and
/// Cups.
/// </summary>
public static class GameAssets
{
	public static List<CharacterSettings> Characters;
	public static List<CupSettings> Cups;
	public static List<ItemSettings> Items;
	public static StatLevel PlayerXP;
	public static StatLevel SlotsCost;
	public static GameObject[] BarrelIcons;

	public static StatLevel Curve(int first, params float[] values)
	{
		// The range runs from first to first plus the count minus one. For example, Curve(1, 0,
		// 500, 1500) gives LevelRange (1, 3) with the values [0, 500, 1500].
		return new StatLevel { LevelRange = new Vector2(first, first + values.Length - 1), Values = values.ToList() };
	}

	// Made anew for each run of the host, outside any scene.
	public static void Reset()
	{
		// Everything is made inside Build.Prefab, so none of it belongs to a scene. The lambda
		// returns 0 only because Prefab needs a result.
		Build.Prefab(() =>
		{
			// Twelve XP values give levels 1 to 12.
			PlayerXP = Curve(1, 0, 100, 250, 450, 700, 1000, 1400, 1900, 2500, 3200, 4000, 5000);
			SlotsCost = Curve(1, 0, 500, 1500);
			// Makes twelve parentless icons named "Barrel 1" to "Barrel 12", each showing the
			// sprite of the same name.
			BarrelIcons = Enumerable.Range(1, 12).Select(level =>
			{
				var icon = Build.Image("Barrel " + level, null, "Barrel " + level).gameObject;
				return icon;
			}).ToArray();
			Characters = new[]
			{
				MakeCharacter(UI.Character.Chavo, "Chavo", 1, 0, Currency.Coins, 34, 1.1f, 10),
				MakeCharacter(UI.Character.Quico, "Quico", 1, 300, Currency.Coins, 33, 1.2f, 10),
				MakeCharacter(UI.Character.Popis, "Popis", 3, 1500, Currency.Coins, 32, 1.3f, 11),
				MakeCharacter(UI.Character.Florinda, "Florinda", 4, 2000, Currency.Coins, 34, 1.0f, 11),
				MakeCharacter(UI.Character.Jirafales, "Jirafales", 5, 2500, Currency.Coins, 36, 0.9f, 10),
				MakeCharacter(UI.Character.Cleotilde, "Cleotilde", 6, 3000, Currency.Coins, 33, 1.2f, 12),
				MakeCharacter(UI.Character.Ramon, "Ramon", 8, 15, Currency.Popsicles, 36, 1.1f, 11),
				MakeCharacter(UI.Character.Barriga, "Barriga", 10, 20, Currency.Popsicles, 37, 0.9f, 12),
			}.ToList();
			// Must come after Characters, because MakeCup picks its opponents from that list.
			Cups = Enumerable.Range(0, 8).Select(MakeCup).ToList();
			Items = new List<ItemSettings>();
			// Packs and prices are paired by index: 10 popsicles for 0.99, up to 150 for 7.99. The
			// Google Play ids are "01" to "04".
			var packs = new[] { 10, 25, 60, 150 };
			var prices = new[] { 0.99f, 1.99f, 3.99f, 7.99f };
			for (var i = 0; i < packs.Length; i++)
				Items.Add(Item(ItemType.InApp, PowerUp.Unknown, prices[i], Currency.Popsicles, packs[i], "0" + (i + 1)));
			// Power-ups 1 to 8 cost 100 times their number in coins, one each; for example, p = 3
			// costs 300 coins.
			for (var p = 1; p <= 8; p++)
				Items.Add(Item(ItemType.PowerUp, (PowerUp)p, 100 * p, Currency.Coins, 1, ""));
			return 0;
		});
	}

	static CharacterSettings MakeCharacter(Character character, string name, int level, int cost, Currency currency, float speed, float handle, float acceleration)
	{
		var settings = ScriptableObject.CreateInstance<CharacterSettings>();
		settings.name = name;
		settings.Character = character;
		settings.Name = name;
		settings.CharacterIcon = Build.Sprite("Icon " + name);
		var model = Build.Obj(name + " Preview");
		Build.Add<MeshRenderer>(Build.Obj("Body", model.transform));
		settings.ModelPreview = model;
		settings.PreviewOffset = Vector3.zero;
		settings.PreviewScale = Vector3.one;
		settings.RequiredLevel = level;
		settings.UnlockCost = cost;
		settings.UnlockCurrency = currency;
		// Each stat gets a five-level curve from level 1. Speed rises by 1.5 per level, Handle by
		// 0.1 and Acceleration by 1; for example, Chavo's speed of 34 gives 34, 35.5, 37, 38.5 and
		// 40.
		settings.Speed = Curve(1, speed, speed + 1.5f, speed + 3f, speed + 4.5f, speed + 6f);
		settings.Handle = Curve(1, handle, handle + 0.1f, handle + 0.2f, handle + 0.3f, handle + 0.4f);
		settings.Acceleration = Curve(1, acceleration, acceleration + 1f, acceleration + 2f, acceleration + 3f, acceleration + 4f);
		// Every character shares the same coin upgrade cost curve.
		settings.UpgradeCost = Curve(1, 0, 100, 250, 500, 1000);
		settings.UpgradeCurrency = Currency.Coins;
		return settings;
	}

	static readonly Stage[] stages = { Stage.Chapultepec, Stage.Rio, Stage.Castillo, Stage.Feria, Stage.Chavopulco };

	static CupSettings MakeCup(int index)
	{
		var cup = ScriptableObject.CreateInstance<CupSettings>();
		cup.name = "Cup0" + (index + 1);
		cup.Cup = (Cup)index;
		cup.Icon = Build.Sprite("Cup Icon " + (index + 1));
		cup.ModelPreview = MakeCupModel();
		cup.PreviewOffset = Vector3.zero;
		cup.PreviewScale = Vector3.one;
		// Cup 0 needs cup level 0, and every other cup needs level 1 of the cup before it. The Max
		// keeps cup 0's required cup at itself.
		cup.UnlockCupLevel = index == 0 ? 0 : 1;
		cup.RequiredCup = (Cup)System.Math.Max(index - 1, 0);
		cup.CupRaces = new List<CupRace>();
		for (var r = 0; r < 4; r++)
		{
			// XP is 100 + 50·index + 25·r, rewards are 1, 1, 2, 2, and the stage rotates through
			// the five stages. For example, cup index 2 and race 3 give 275 XP, 2 rewards and
			// stage (2 + 3) % 5 = 0, Chapultepec.
			var race = new CupRace { XP = 100 + 50 * index + 25 * r, RewardCount = 1 + r / 2, Stage = stages[(index + r) % stages.Length], Oponents = new List<CupOponent>() };
			// The first three races have one opponent each, and the fourth has five.
			var count = r < 3 ? 1 : 5;
			for (var o = 0; o < count; o++)
				race.Oponents.Add(Oponent(Characters[(index + r + o + 1) % Characters.Count], 1 + index + r, r % 3, 1 + (index + r) / 3));
			cup.CupRaces.Add(race);
		}
		return cup;
	}

	static CupOponent Oponent(CharacterSettings character, int level, int difficulty, int statLevel)
	{
		// The level is capped at 12, and each of the three stat levels is capped at 5.
		var oponent = new CupOponent { Character = character, Level = System.Math.Min(level, 12), Dificulty = difficulty };
		// The stat fields are private and looked up by name. A renamed field makes GetField return
		// null and SetValue throw.
		foreach (var stat in new[] { "HandleLevel", "SpeedLevel", "AccelerationLevel" })
			typeof(CupOponent).GetField(stat, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(oponent, System.Math.Min(statLevel, 5));
		return oponent;
	}

	// The trophy: its metal and gems, and the extra gems of the even levels (their renderer is a gem renderer too).
	static CupModel MakeCupModel()
	{
		var cup = Build.Add<CupModel>(Build.Obj("Cup Model"));
		cup.ExtraGems = Build.Obj("ExtraGems", cup.transform);
		cup.MetalRenderers = new Renderer[] { Build.Add<MeshRenderer>(Build.Obj("Metal", cup.transform)) };
		// The ExtraGems object's renderer is listed among GemRenderers beside the main Gems one.
		cup.GemRenderers = new Renderer[] { Build.Add<MeshRenderer>(Build.Obj("Gems", cup.transform)), Build.Add<MeshRenderer>(cup.ExtraGems) };
		return cup;
	}

	static ItemSettings Item(ItemType type, PowerUp powerUp, float price, Currency currency, int quantity, string googlePlayId)
	{
		var item = ScriptableObject.CreateInstance<ItemSettings>();
		// In-app items are named "InApp 01" to "InApp 04"; power-ups use their enum name.
		item.name = type == ItemType.InApp ? "InApp " + googlePlayId : powerUp.ToString();
		item.Type = type;
		item.PowerUp = powerUp;
		item.Icon = Build.Sprite(type == ItemType.InApp ? "Popsicles " + quantity : "PowerUp " + powerUp);
		item.Price = price;
		item.Currency = currency;
		item.Quantity = quantity;
		item.GooglePlayItemId = googlePlayId;
		item.IAPSamsungGroupId = "";
		item.IAPSamsungItemId = "";
		return item;
	}
}
