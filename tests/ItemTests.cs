/*
 * Exercises the item system in a race: barrels that spin the HUD reel, the place-based draw in
 * PowerUpManager, each power-up's effect on the player or a rival, pooled traps, the ball warning,
 * the shop-equipped item, rival item use and coins. Helpers build the common setups. Park stops
 * chosen rivals behind the start. UsePicked gives the player an item the way a barrel does and
 * fires it with two reel clicks. Out finds the active pooled copy of a prefab. RivalOnTrap drops
 * the player's trap and puts a rival on it. Assertions read kart flags, drive modes, pooled
 * objects, playing sounds and the Show dump.
 */
using System;
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Races;

public class ItemTests
{
	/// <summary>
	/// The reel button's path, used both to click it and to pick out the Show lines listed under
	/// its Mask.
	/// </summary>
	const string Reel = "HUD/Pickup/UsePickedItem";

	static AIControl Rival(int i) { return RaceManager.Instance.aiControlScripts[i]; }

	// Rivals out of a test's way: stopped behind the start, a lap down.
	static void Park(params int[] rivals)
	{
		foreach (var i in rivals)
		{
			// x = -95 + 5i gives each rival its own spot; rival 2, for example, stands at x = -85.
			Place(Rival(i), new Vector3(-95 + 5 * i, 1, -30), 0);
			Rival(i).driveMode = BaseKart.DriveMode.Pause;
			Rival(i).rankScript.lap = 0;
		}
	}

	// The item as a barrel hands it to the player: held, and spun on the reel; a tap stops the reel, the next uses it.
	static void UsePicked(Game game, PowerUp item)
	{
		Player.hasPowerUp = true;
		Player.powerUp = (int)item;
		// hasPowerUp and powerUp are set directly, and PickItem gets the same number, so the kart
		// and the reel agree on the item.
		UIHUDView.Instance.PickItem((int)item);
		game.Run("click " + Reel, "click " + Reel, "frames 1");
	}

	// The pooled copy of a prefab that is out in the race.
	static GameObject Out(string name)
	{
		// Returns null when no copy with that name is active, which lets tests assert that nothing
		// is out.
		return NewObjectPoolerScript.current.pooledObjects[name].FirstOrDefault(g => g.activeSelf);
	}

	// The player's trap dropped behind it; a rival is put on it once the player has pulled ahead.
	static AIControl RivalOnTrap(Game game, PowerUp item, string name)
	{
		Park(1, 2, 3, 4);
		// The other rivals are parked, and the player starts at (62,1,35) heading south.
		Place(Player, new Vector3(62, 1, 35), 180);
		UsePicked(game, item);
		var trap = Out(name);
		Assert.Equal(Player.transform, trap.transform.parent);
		// The trap first rides on the player, about 2 units behind it: local z between -2.3 and
		// -1.9.
		Assert.InRange(Player.transform.InverseTransformPoint(trap.transform.position).z, -2.3f, -1.9f);
		game.Run("frames 6");
		// Six frames later the trap has been let go and lies on the road.
		Assert.Null(trap.transform.parent);
		var rival = Rival(0);
		// Rival 0, placed on the trap with the same heading, sets it off within two frames; the
		// trap goes inactive and a hit voice plays.
		Place(rival, trap.transform.position, 180);
		game.Run("frames 2");
		Assert.False(trap.activeSelf);
		Assert.Contains(Playing(), c => c.StartsWith("Chavo_golpeVoice"));
		return rival;
	}

	[Fact]
	public void DrivingThroughABarrelSpinsTheReelToTheDrawnItem()
	{
		using (var game = Started())
		{
			Place(Player, new Vector3(12, 1, 71), 90);
			// The player and rival 0 are 16 units apart in z, both heading east, so both pass
			// through barrels.
			Place(Rival(0), new Vector3(12, 1, 87), 90);
			game.Run("frames 12");
			var barrel = Host.Find("Items/Barrel#2");
			// A taken barrel hides its mesh, turns off its collider and plays its particles.
			Assert.False(barrel.GetComponent<MeshRenderer>().enabled || barrel.GetComponent<BoxCollider>().enabled);
			Assert.True(barrel.GetComponentInChildren<ParticleSystem>().isPlaying);
			// The hit time is kept so the wait for the barrel's return can be worked out later.
			var hit = Time.time;
			Assert.Contains("Tomar_Item_Barril", Playing());
			game.Run("frames 15");
			Assert.True(Player.hasPowerUp && Rival(0).hasPowerUp);
			var item = (PowerUp)Player.powerUp;
			Assert.Contains("Ruleta_Poderes", Playing());
			// While spinning, the reel lists 8 items under its Mask.
			Assert.Equal(8, game.Show().Split('\n').Count(l => l.StartsWith(Reel + "/Mask/")));
			// Steps one frame at a time, at most 130, until the reel can be used.
			for (var f = 0; f < 130 && !UIHUDView.Instance.Spiner.CanBeUsed; f++) game.Run("frames 1");
			var show = game.Show();
			Assert.Equal(new[] { Reel + "/Mask/" + item + ": (PowerUp " + item + ")" }, show.Split('\n').Where(l => l.StartsWith(Reel + "/Mask/")));
			Assert.Contains(Reel + ": (Item Usable)", show);
			Assert.Contains(Reel + " [on]", show);
			Assert.DoesNotContain("Ruleta_Poderes", Playing());

			// Holding an item, the next barrel gives nothing; five seconds on, the first barrel is back.
			Place(Player, new Vector3(-20, 1, -71), 270);
			game.Run("frames 30");
			Assert.False(Host.Find("Items/Barrel#6").GetComponent<MeshRenderer>().enabled);
			Assert.Equal(item, (PowerUp)Player.powerUp);
			Assert.Equal(new[] { Reel + "/Mask/" + item + ": (PowerUp " + item + ")" }, game.Show().Split('\n').Where(l => l.StartsWith(Reel + "/Mask/")));
			// Runs the frames left until 5 s after the hit at 30 a second; for example, 3.2 s
			// already gone leaves 1.8 s, which is 54 frames. Max keeps the count from going
			// negative.
			game.Run("frames " + Math.Max(0, Mathf.CeilToInt((hit + 5 - Time.time) * 30)));
			Assert.True(barrel.GetComponent<MeshRenderer>().enabled && barrel.GetComponent<BoxCollider>().enabled);
		}
	}

	[Fact]
	public void TheDrawFollowsThePlace()
	{
		using (var game = Started())
		{
			var items = PowerUpManager.Instance;
			RaceManager.Instance.PauseState();
			var ranks = RaceManager.Instance.competitors.Select(k => k.GetComponent<Rank>()).ToArray();
			// The player at a place, a gap behind the kart one place ahead; a new barrel each time.
			Func<int, float, PowerUp> draw = (position, gap) =>
			{
				// Rivals fill every place except the player's: rival i takes place i below the
				// player's place and i + 1 from it on, at distance 1000 - 100 × place. With the
				// player third and five rivals, they sit at places 1, 2, 4, 5, 6 with distances
				// 900, 800, 600, 500, 400.
				for (var i = 1; i < ranks.Length; i++)
				{
					ranks[i].racePosition = i < position ? i : i + 1;
					ranks[i].distance = 1000 - 100 * ranks[i].racePosition;
				}
				ranks[0].racePosition = position;
				// The player trails the kart one place ahead by gap; third with a gap of 30 gives
				// 1000 - 200 - 30 = 770, against that kart's 800.
				ranks[0].distance = 1000 - 100 * (position - 1) - gap;
				// hasPowerUp is cleared so that SetUppowerUp draws again on every call.
				Player.hasPowerUp = false;
				return (PowerUp)items.SetUppowerUp(Player.transform, "Player");
			};
			// Each odds list sure of its fifth slot, which each list gives to an item of its own.
			foreach (var odds in new[] { items.probabilities1, items.probabilities4, items.probabilities8 })
				for (var i = 0; i < odds.Length; i++) odds[i] = i == 4 ? 100 : 0;
			Assert.Equal(PowerUp.Corneta, draw(1, 0));
			Assert.Equal(PowerUp.Pinata, draw(3, 30));
			// Each list gives a different item, so these three draws show which list the place and
			// gap chose.
			Assert.Equal(PowerUp.Pelota, draw(6, 5));
			// A gap past the farthest distance takes the last place's odds, not those of the last draw.
			Assert.Equal(PowerUp.Corneta, draw(1, 0));
			Assert.Equal(PowerUp.Pelota, draw(3, 200));
			// The reel shows the first item drawn until it is used.
			game.Run("click " + Reel);
			Assert.Equal(new[] { Reel + "/Mask/Corneta: (PowerUp Corneta)" }, game.Show().Split('\n').Where(l => l.StartsWith(Reel + "/Mask/")));

			// One roll against the list: the leader's first three slots at a quarter, a quarter and a half.
			for (var i = 0; i < items.probabilities1.Length; i++) items.probabilities1[i] = new[] { 25, 25, 50 }.ElementAtOrDefault(i);
			// Over 400 draws about 100, 100 and 200 are expected; each range allows 30 either way.
			var drawn = Enumerable.Range(0, 400).Select(n => draw(1, 0)).ToList();
			Assert.InRange(drawn.Count(p => p == PowerUp.Algodon), 70, 130);
			Assert.InRange(drawn.Count(p => p == PowerUp.Cohete), 70, 130);
			Assert.InRange(drawn.Count(p => p == PowerUp.Torta), 170, 230);
		}
	}

	[Fact]
	public void Corneta_HornsAwayATrap()
	{
		using (var game = Started())
		{
			Park(1, 2, 3, 4);
			Place(Rival(0), new Vector3(-75, 1, 30), 0);
			// Rival 0 lays marbles through EnablePowerUp as an AI kart would, and five frames let
			// them settle behind it.
			PowerUpManager.Instance.EnablePowerUp(Rival(0).transform, (int)PowerUp.Canicas, "AI");
			game.Run("frames 5");
			var trap = Out("canicas");
			UsePicked(game, PowerUp.Corneta);
			Assert.True(Player.cornet.activeSelf);
			Assert.Contains("Corneta", Playing());
			Assert.False(Player.hasPowerUp);
			// The player is put 4 units south of the marbles, heading north into them.
			Place(Player, trap.transform.position - new Vector3(0, 0, 4), 0);
			game.Run("frames 6");
			Assert.False(trap.activeSelf);
			Assert.Equal(BaseKart.DriveMode.Drive, Player.driveMode);
			Assert.False(Player.isCanica);
			// The marbles are cleared and their hit effect shows, yet the player neither slides
			// nor gets isCanica.
			Assert.NotNull(Out("CanicasHit"));
			game.Run("seconds 1");
			Assert.False(Player.cornet.activeSelf);
		}
	}

	[Fact]
	public void Torta_BoostsWithAPieOnTheHead()
	{
		using (var game = Started())
		{
			// Alone up the left straight, then put back before the top road's speed strip: no wall or kart stops the cake, and the
			// strip leaves its speed be.
			Park(0, 1, 2, 3, 4);
			Place(Player, new Vector3(-62, 1, 5), 0);
			UsePicked(game, PowerUp.Torta);
			game.Run("frames 2");
			Assert.True(Player.isTorta);
			// The cake sets maxSpeed to 40 and the kart's speed to at least iniMaxSpeed.
			Assert.Equal(40, Player.maxSpeed);
			Assert.True(Player.speed >= Player.iniMaxSpeed);
			var pie = Out("tortazo");
			Assert.Equal(Player.transform, pie.transform.parent);
			// The pie sits 1.6 units above the kart's origin, checked to two decimals.
			Assert.Equal(1.6f, pie.transform.localPosition.y, 2);
			game.Run("seconds 2");
			// After two seconds the kart is moved to (-40,1,75) heading east.
			Place(Player, new Vector3(-40, 1, 75), 90);
			game.Run("seconds 1.8");
			Assert.True(Player.transform.position.x > -15);
			Assert.True(Player.isTorta);
			Assert.Equal(40, Player.maxSpeed);
			game.Run("seconds 0.2");
			// Counting the three frames of UsePicked at 30 a second, the cake ends between about
			// 3.9 s and 4.1 s after use.
			Assert.False(Player.isTorta);
			Assert.False(pie.activeSelf);
			Assert.Equal(Player.iniMaxSpeed, Player.maxSpeed);
		}
	}

	[Fact]
	public void Algodon_BoostsAndShrugsOffATrap()
	{
		using (var game = Started())
		{
			Park(1, 2, 3, 4);
			UsePicked(game, PowerUp.Algodon);
			Assert.True(Player.isAlgodon && Player.algodon.activeSelf);
			Assert.Equal(42, Player.maxSpeed);
			Assert.Equal(90, Player.turnSpeed);
			Assert.Contains("Algodon2", Playing());
			Place(Rival(0), Player.transform.position + new Vector3(0, 0, 12), 0);
			// Rival 0, 12 units ahead, drops a piñata as an AI kart, then is moved off to
			// (-90,1,30), leaving the player to drive on alone.
			PowerUpManager.Instance.EnablePowerUp(Rival(0).transform, (int)PowerUp.Pinata, "AI");
			game.Run("frames 5");
			Place(Rival(0), new Vector3(-90, 1, 30), 0);
			game.Run("frames 10");
			// The piñata is used up, yet the player stays in Drive.
			Assert.Null(Out("pinatas"));
			Assert.Equal(BaseKart.DriveMode.Drive, Player.driveMode);
			game.Run("seconds 5");
			Assert.False(Player.isAlgodon || Player.algodon.activeSelf);
			Assert.DoesNotContain("Algodon2", Playing());
		}
	}

	[Fact]
	public void Canicas_TheRivalThatDrivesOverThemSkidsToAStop()
	{
		using (var game = Started())
		{
			var rival = RivalOnTrap(game, PowerUp.Canicas, "canicas");
			Assert.Equal(BaseKart.DriveMode.Slide, rival.driveMode);
			Assert.True(rival.isCanica);
			Assert.NotNull(Out("CanicasHit"));
			// Waits out the slide for at most 60 frames; the rival ends back in Drive, with a
			// speed under 3.
			for (var f = 0; f < 60 && rival.driveMode == BaseKart.DriveMode.Slide; f++) game.Run("frames 1");
			Assert.Equal(BaseKart.DriveMode.Drive, rival.driveMode);
			Assert.True(rival.speed < 3);
		}
	}

	[Fact]
	public void Canicas_DroppedWithEveryPooledTrapOutStillFallBehindTheKart()
	{
		using (var game = Started())
		{
			// The player drops marbles along the top road until the pool's ten are all out.
			Park(0, 1, 2, 3, 4);
			// The pool list for marbles; the assert below shows it growing by one when every copy
			// is out.
			var pool = NewObjectPoolerScript.current.pooledObjects["canicas"];
			for (var i = 0; i < pool.Count; i++)
			{
				// Drops are spaced 8 units apart along z = 55 so that each one falls on fresh
				// road.
				Place(Player, new Vector3(-30 + 8 * i, 1, 55), 90);
				PowerUpManager.Instance.EnablePowerUp(Player.transform, (int)PowerUp.Canicas, "Player");
				game.Run("frames 6");
			}
			Assert.All(pool, t => Assert.True(t.activeSelf));
			Place(Player, new Vector3(-40, 1, -55), 270);
			PowerUpManager.Instance.EnablePowerUp(Player.transform, (int)PowerUp.Canicas, "Player");
			var trap = pool.Last();
			// With all ten copies out, one more drop adds an eleventh copy to the end of the list,
			// and it still starts on the player, 2 units behind.
			Assert.Equal(11, pool.Count);
			Assert.Equal(Player.transform, trap.transform.parent);
			Assert.InRange(Player.transform.InverseTransformPoint(trap.transform.position).z, -2.3f, -1.9f);
			// Driven over, it is marbles like the others.
			game.Run("frames 6");
			// The player is moved 4 units east of the trap, heading west, so it drives onto it.
			Place(Player, trap.transform.position + new Vector3(4, 0, 0), 270);
			game.Run("frames 6");
			Assert.False(trap.activeSelf);
			Assert.Equal(BaseKart.DriveMode.Slide, Player.driveMode);
		}
	}

	[Fact]
	public void Pinata_TheRivalThatDrivesIntoItFlips()
	{
		using (var game = Started())
		{
			var rival = RivalOnTrap(game, PowerUp.Pinata, "pinatas");
			Assert.Equal(BaseKart.DriveMode.HardHit, rival.driveMode);
			Assert.True(rival.isPinata && rival.anim.IsPlaying(rival.name + " impacto"));
			Assert.NotNull(Out("PinataExplosion"));
			Assert.NotNull(Out("PinataConfeti"));
			for (var f = 0; f < 60 && rival.driveMode == BaseKart.DriveMode.HardHit; f++) game.Run("frames 1");
			Assert.Equal(BaseKart.DriveMode.Drive, rival.driveMode);
			game.Run("seconds 3");
			// isPinata clears within three seconds after the kart is back in Drive.
			Assert.False(rival.isPinata);
		}
	}

	[Fact]
	public void Periodico_CoversTheVictimsViewAndTurnsThePlayersSteering()
	{
		using (var game = Started())
		{
			var rival = RivalOnTrap(game, PowerUp.Periodico, "periodico");
			// The player's own newspaper on rival 0 sets isPeriodico and shows the paper on it.
			Assert.True(rival.isPeriodico && rival.perCont.periodico.activeSelf);

			// A rival's newspaper in the player's way: for two seconds a touch on the right turns left.
			Place(rival, new Vector3(85, 1, 30), 180);
			PowerUpManager.Instance.EnablePowerUp(rival.transform, (int)PowerUp.Periodico, "AI");
			game.Run("frames 5");
			// Rival 0 fires a newspaper at (85,1,30) heading south and is then parked out of the
			// way.
			Park(0);
			// The player is put 3 units north of the paper, heading south into it.
			Place(Player, Out("periodico").transform.position + new Vector3(0, 0, 3), 180);
			game.Run("frames 4");
			Assert.True(Player.isPeriodico && Player.perCont.periodico.activeSelf);
			Assert.Contains("Periodico_Inicio", Playing());
			game.Run("touch right", "frames 6", "touch none");
			// From a heading of 180, a right touch under the newspaper turns the kart to between
			// 120 and 178, that is to the left.
			Assert.InRange(Player.transform.eulerAngles.y, 120, 178);
			game.Run("seconds 2");
			// Two seconds later every newspaper effect on both karts is gone.
			Assert.False(Player.isPeriodico || Player.perCont.periodico.activeSelf || rival.isPeriodico);
		}
	}

	[Fact]
	public void Pelota_ChasesTheRacerAhead()
	{
		using (var game = Started())
		{
			// Quico leads, the player is second, Florinda third; the rest are out of the way.
			Place(Player, new Vector3(-62, 1, 14), 0);
			Place(Rival(0), new Vector3(-75, 1, 34), 0);
			Place(Rival(2), new Vector3(-72, 1, 5), 0);
			Park(1, 3, 4);
			// Four frames let the ranks update, with the player in second place.
			game.Run("frames 4");
			Assert.Equal(2, Player.rankScript.racePosition);
			UsePicked(game, PowerUp.Pelota);
			var ball = Out("pelotaQuico").GetComponent<PelotaController>();
			Assert.Equal(Rival(0).gameObject, ball.objective);
			Assert.Equal("PowerUp", ball.tag);
			// The warning stays hidden because this ball is not aimed at the player.
			Assert.False(GameObject.Find("HUD/PelotaIndicator").GetComponent<Image>().enabled);
			for (var f = 0; f < 60 && Rival(0).driveMode != BaseKart.DriveMode.HardHit; f++) game.Run("frames 1");
			Assert.Equal(BaseKart.DriveMode.HardHit, Rival(0).driveMode);
			Assert.True(Rival(0).isPelota);
			Assert.False(ball.gameObject.activeSelf);
			// After the hit, the ball is deactivated and removed from activeBalls.
			Assert.Empty(RaceManager.Instance.activeBalls);
		}
	}

	[Fact]
	public void Pelota_FiredByTheLeaderRunsOnThroughTheEndOfASplitRoad()
	{
		using (var game = Started())
		{
			// The player leads; the second checkpoint is where a split road joins the main one again, and the ball goes on past it.
			Park(0, 1, 2, 3, 4);
			Place(Player, new Vector3(-62, 1, 14), 0);
			game.Run("frames 4");
			Assert.Equal(1, Player.rankScript.racePosition);
			var join = RaceManager.Instance.checkPoints[1];
			// Marking checkpoint 1 as the last sub-point makes it the join of a split road for
			// this test.
			join.GetComponent<CheckPointInfo>().isLastSubPoint = true;
			UsePicked(game, PowerUp.Pelota);
			var ball = Out("pelotaQuico").GetComponent<PelotaController>();
			Assert.Null(ball.objective);
			Assert.NotSame(join.transform, ball.currentWayPoint);
			// The ball does not stop at the join; it heads for checkpoint 2 within the limit.
			Assert.True(Until(game, () => ball.currentWayPoint == RaceManager.Instance.checkPoints[2].transform, 60));
		}
	}

	[Fact]
	public void Pelota_AimedAtThePlayerShowsTheWarningUntilItHits()
	{
		using (var game = Started())
		{
			// Florinda right behind the player, the rest out of the way: her ball is for the player.
			var florinda = Rival(2);
			var warning = GameObject.Find("HUD/PelotaIndicator").transform;
			// x is where the warning stands before any ball is fired.
			var x = warning.position.x;
			Park(0, 1, 3, 4);
			Place(Player, new Vector3(-62, 1, 14), 0);
			Place(florinda, new Vector3(-66, 1, 5), 0);
			game.Run("frames 4");
			florinda.hasPowerUp = true;
			florinda.powerUp = (int)PowerUp.Pelota;
			// PowerUpUse fires the item the way the AI does, which clears hasPowerUp.
			florinda.GetComponent<AIDifficulty>().PowerUpUse(florinda.powerUp);
			Assert.False(florinda.hasPowerUp);
			var ball = Out("pelotaQuico").GetComponent<PelotaController>();
			Assert.Equal(Player.gameObject, ball.objective);
			game.Run("frames 2");
			Assert.True(GameObject.Find("HUD/PelotaIndicator").GetComponent<Image>().enabled);
			// It stands a step to the side the ball comes from.
			game.Run("frames 2");
			Assert.InRange(warning.position.x, x - 6, x + 5);
			for (var f = 0; f < 60 && Player.driveMode != BaseKart.DriveMode.HardHit; f++) game.Run("frames 1");
			Assert.True(Player.isPelota);
			Assert.Contains("Pelota2", Playing());
			Assert.NotNull(Out("PelotaExplosion"));
			game.Run("frames 1");
			// One frame after the hit the warning is hidden again.
			Assert.False(GameObject.Find("HUD/PelotaIndicator").GetComponent<Image>().enabled);
		}
	}

	[Fact]
	public void Cohete_LiftsTheKartAndDrivesItRoundTheTrack()
	{
		using (var game = Started())
		{
			// Facing the wall, the rocket still takes the kart on to the checkpoints.
			Park(0, 1, 2, 3, 4);
			Place(Player, new Vector3(-62, 1, 14), 270);
			UsePicked(game, PowerUp.Cohete);
			Assert.Equal(BaseKart.DriveMode.cohete, Player.driveMode);
			Assert.True(Player.isCohete && Player.cohete.activeSelf);
			Assert.Equal(45, Player.maxSpeed);
			game.Run("seconds 1.5");
			Assert.True(Player.transform.position.y > 2);
			// Facing the wall, the rocket still lifts the kart above y = 2 and brings it to at
			// least waypoint 1.
			Assert.True(Player.waypointIndex >= 1);
			game.Run("seconds 5");
			Assert.False(Player.isCohete || Player.cohete.activeSelf);
			Assert.Equal(BaseKart.DriveMode.Drive, Player.driveMode);
			// Five more seconds outlast the rocket, and the kart is back to Drive at its normal
			// top speed.
			Assert.Equal(Player.iniMaxSpeed, Player.maxSpeed);
		}
	}

	[Fact]
	public void AnItemEquippedInTheShopIsUsedFromTheHudAndLeavesTheSavedEquipment()
	{
		// This Game is passed to Started for the race, and its Data folder is opened again at the
		// end.
		var shop = new Game("Home");
		// Buying and then equipping the second item box in the power-ups tab equips the cake.
		shop.Run("frames 1", "click Canvas/Home/Shop", "frames 2", "click Canvas/Shop/Tabs/PowerUpsTab",
			"click Canvas/Shop/PowerUps/Items/PowerUpItemBox(Clone)#2/Buy", "click Canvas/Shop/PowerUps/Items/PowerUpItemBox(Clone)#2/Equip", "frames 1");
		Assert.Equal(new[] { PowerUp.Torta }, GameDataManager.Data.Equipment);
		using (var game = Started(null, shop))
		{
			var show = game.Show();
			Assert.Contains("HUD/Equipment/CurrentPowerUp: (PowerUp Torta)", show);
			Assert.Contains("HUD/Equipment/UseEquipItem [on]", show);
			// Only while driving: the flipped kart cannot use it.
			Player.driveMode = BaseKart.DriveMode.HardHit;
			// Clicked while the kart is in HardHit, the button does nothing.
			game.Run("click HUD/Equipment/UseEquipItem");
			Assert.False(Player.isTorta);
			Player.driveMode = BaseKart.DriveMode.Drive;
			game.Run("click HUD/Equipment/UseEquipItem", "frames 2");
			Assert.True(Player.isTorta);
			show = game.Show();
			Assert.DoesNotContain("HUD/Equipment/CurrentPowerUp", show);
			Assert.Contains("HUD/Equipment/UseEquipItem [off]", show);
			Assert.Empty(GameDataManager.Data.Equipment);
			Assert.Empty(GameDataManager.Data.PowerUps);
			// Quitting saves, so the Home opened below reads the state left by the race.
			game.Run("quit");
		}
		using (var again = new Game("Home", shop.Data))
		{
			again.Run("frames 1");
			Assert.Equal(300, GameDataManager.Data.Coins);
			// Reloaded from disk, the used item is gone from both the data's and the settings'
			// equipment lists.
			Assert.Empty(GameDataManager.Data.Equipment);
			Assert.Empty(GameDataManager.Settings.Equipment);
		}
	}

	[Fact]
	public void ARivalUsesItsItemWithinFiveSeconds()
	{
		using (var game = Started())
		{
			var rival = Rival(0);
			rival.hasPowerUp = true;
			rival.powerUp = (int)PowerUp.Algodon;
			// Allows up to 150 frames, five seconds at 30 a second, for the AI to fire its item.
			for (var f = 0; f < 150 && rival.hasPowerUp; f++) game.Run("frames 1");
			Assert.False(rival.hasPowerUp);
			Assert.True(rival.isAlgodon && rival.algodon.activeSelf);
			Assert.Equal(42, rival.maxSpeed);
			Assert.Contains("Algodon2", Playing());
			// 5.2 s outlasts the cotton candy's effect and its sound.
			game.Run("seconds 5.2");
			Assert.False(rival.isAlgodon);
			Assert.DoesNotContain("Algodon2", Playing());
		}
	}

	[Fact]
	public void ARivalEatsAHeldCakeWithinTenSeconds()
	{
		using (var game = Started())
		{
			var rival = Rival(0);
			rival.hasPowerUp = true;
			rival.powerUp = (int)PowerUp.Torta;
			// The limit of 300 frames is the ten seconds named in the test, at 30 frames a second.
			Assert.True(Until(game, () => rival.isTorta, 300));
		}
	}

	[Fact]
	public void CoinsDrivenThroughAreCountedAndBankedAfterTheRace()
	{
		using (var game = Started())
		{
			var coins = GameDataManager.Data.Coins;
			var line = GameObject.Find("Items").transform;
			// At (75,1,34), heading south, the player drives along the coin line, children 8 to 12
			// of Items.
			Place(Player, new Vector3(75, 1, 34), 180);
			game.Run("frames 6");
			// Child 12 is the first coin the player meets.
			Assert.False(line.GetChild(12).gameObject.activeSelf);
			Assert.Contains("HUD/Coins: 1", game.Show());
			Assert.Contains("Moneda", Playing());
			Assert.NotNull(Out("coin pickup"));
			game.Run("frames 24");
			// After 24 more frames all five coins have been counted.
			Assert.Contains("HUD/Coins: 5", game.Show());
			game.Run("seconds 1");
			// A second later every one of the five coins is back.
			Assert.True(Enumerable.Range(8, 5).All(i => line.GetChild(i).gameObject.activeSelf));

			Player.rankScript.lap = 3;
			Player.midLap = true;
			Place(Player, new Vector3(-75, 1, -5), 0);
			// On lap 3 with midLap set, and placed before the line at (-75,1,-5) heading north,
			// the player finishes; six seconds bring up the victory view.
			game.Run("frames 4", "seconds 6");
			Assert.Contains("HUD/VictoryView/Panel/Coins: 5", game.Show());
			// The five coins taken in the race are added to the saved total.
			Assert.Equal(coins + 5, GameDataManager.Data.Coins);
		}
	}

	[Fact]
	public void Pelota_FiredOffTheNorthAxisHitsTheRacerAhead()
	{
		using (var game = Started())
		{
			// East down the top straight, Quico leading ahead and to the right.
			Place(Player, new Vector3(-15, 1, 75), 90);
			Place(Rival(0), new Vector3(5, 1, 70), 90);
			Park(1, 2, 3, 4);
			game.Run("frames 4");
			UsePicked(game, PowerUp.Pelota);
			// Heading east rather than north, the ball still hits Quico within 45.
			Assert.True(Until(game, () => Rival(0).isPelota, 45));
		}
	}
}
