/*
 * Tunes an AI kart every frame from its race position relative to the player, and decides when to
 * fire its held power-up. Karts behind the player get defaultSpeed plus a percentage, extra turn
 * speed and difficulty 3. Karts ahead are held to 80% of the main kart's initial max speed, and
 * may play a voice line when just ahead of the player. Nothing runs while the game is paused, the
 * race is over, the kart is in Start mode or one of the listed effects is active. After a 3 or 4 s
 * delay in Drive, PowerUpUse applies a per-item rule, and powerUpUsed then blocks use for 1 s.
 */
using UnityEngine;

public class AIDifficulty : MonoBehaviour {
	
	AIControl aiControlScript;
	Rank rankScript;
	RaceManager raceManagerScript;
	
	GameObject player;
	Rank playerRankScript;
	
	public float attackDistance = 40;
	/// <summary>
	/// Fraction added to defaultSpeed while behind the player. With 0.15 and a default of 20, the
	/// kart gets 23.
	/// </summary>
	public float speedIncrementPercentage = 0.15f;
	
	float defaultSpeed;
	float defaultHandling;
	
	public int difficulty;
	public int defaultDifficulty;
	
	public float cornetUseDistance = 3;
	float cornetaSaveTime = 5;
	float tortaUseTime = 5;
	float dropTimer;
	float fireTimer;
	float useTimer;
	bool powerUpUsed;
	bool canTalk;
	float EnablePowerUpTimer;
	float cornetaSaveTimer;
	float tortaUseTimer;
	
	void Start () {
		rankScript = GetComponent<Rank>();
		aiControlScript = GetComponent<AIControl>();
		
		raceManagerScript = GameObject.Find("Manager").GetComponent<RaceManager>();
		player = GameObject.FindGameObjectWithTag("Player").gameObject;
		playerRankScript = player.GetComponent<Rank>();
		
		// The baselines are captured once, so the catch-up speed is always computed from them
		// rather than compounding.
		defaultSpeed = aiControlScript.maxSpeed;
		defaultHandling = aiControlScript.turnSpeed;
		
		difficulty = defaultDifficulty;
		
		cornetaSaveTimer = cornetaSaveTime;
		// Random.Range with int arguments excludes the upper bound, so dropTimer is 2–9 and
		// fireTimer 4–9. tortaUseTime is a float, so the torta wait is any value from 0 to 5.
		tortaUseTimer = Random.Range(0, tortaUseTime);
		dropTimer = Random.Range(2, 10);
		useTimer = 1;
		fireTimer = Random.Range(4, 10);
		
		EnablePowerUpTimer = Random.Range(3, 5);
	}
	
	void Update () {
		if(!MonoSingleton<RaceManager>.Instance.gamePaused && aiControlScript.driveMode != BaseKart.DriveMode.Start && !aiControlScript.isTorta && !aiControlScript.isAlgodon && !aiControlScript.isCohete && !aiControlScript.isCanica && !aiControlScript.speedStripBoost && !MonoSingleton<RaceManager>.Instance.raceOver) {
			
			// powerUpUsed stays set for one second after a use, which stops the release countdown
			// and PowerUpUse from running.
			if(powerUpUsed) {
				useTimer -= Time.deltaTime;
				if(useTimer <= 0) {
					powerUpUsed = false;
					useTimer = 1;
				}
			}
			
			if(LowerPosition()) {
				aiControlScript.maxSpeed = defaultSpeed + speedIncrementPercentage * defaultSpeed;
				aiControlScript.turnSpeed = defaultHandling + 30;
				difficulty = 3;
			}
			else {
				// The kart is ahead of or level with the player, so max speed is 80% of the main
				// kart's initial max, e.g. 25 becomes 20.
				aiControlScript.maxSpeed = raceManagerScript.kartScriptMain.iniMaxSpeed - raceManagerScript.kartScriptMain.iniMaxSpeed * 0.2f;
				
				// Local z of this kart in the player's frame. A value between 2 and 10 means it is
				// just ahead of the player.
				float playerDistance = (player.transform.InverseTransformPoint (transform.position)).z;
				
				// Voice lines are limited globally through canSpeak and the cooldown coroutine.
				// The flag clears only when PlayAIRandomVoice returns true.
				if(MonoSingleton<RaceManager>.Instance.canSpeak && playerDistance < 10 && playerDistance > 2 && MonoSingleton<SoundManager>.Instance.PlayAIRandomVoice(aiControlScript.characterIndex)) {
					MonoSingleton<RaceManager>.Instance.canSpeak = false;
					MonoSingleton<RaceManager>.Instance.StartCoroutine(MonoSingleton<RaceManager>.Instance.VoiceCoolDownCounter());
				}
			}
			
			if(aiControlScript.driveMode == BaseKart.DriveMode.Drive && aiControlScript.hasPowerUp && !powerUpUsed) {
				EnablePowerUpTimer -= Time.deltaTime;
				if(EnablePowerUpTimer <= 0) {
					PowerUpUse(aiControlScript.powerUp);
					// If the rule held the item back, the timer stays at or below zero, so
					// PowerUpUse is tried again next frame.
					if(powerUpUsed) EnablePowerUpTimer = Random.Range(3, 5);
				}
			}
		}
	}
	
	/// <summary>
	/// Each case either fires through PowerUpManager and sets powerUpUsed, or only advances its own
	/// countdown. Codes 3 and 7 fire at once.
	/// </summary>
	public void PowerUpUse(int powerUp) {
		switch(powerUp) {
			// The cornet fires when the player or another kart is within cornetUseDistance in
			// track distance, or a ball targeting this kart is within cornetUseDistance + 15
			// units. Otherwise it waits for cornetaSaveTimer, which the race leader only honors on
			// lap 2.
			case 1 ://Cornet
				cornetaSaveTimer -= Time.deltaTime;
				if(GetDistanceToPlayer(player) < cornetUseDistance) {
					powerUpUsed = true;
					MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
				}
				else {
					for(int i = 0; i < MonoSingleton<RaceManager>.Instance.rankScripts.Length; ++i) {
						// Absolute gap in track distance. A gap of exactly 0 is skipped, which
						// excludes this kart's own entry.
						float dist = rankScript.distance - MonoSingleton<RaceManager>.Instance.rankScripts[i].distance;
						if( dist < 0) {
							dist *= -1;
						}
						if(dist != 0 && dist <= cornetUseDistance) {
							powerUpUsed = true;
							MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
							break;
						}
					}
					
					if(rankScript.racePosition == 1) {
						for(int i = 0; i < MonoSingleton<RaceManager>.Instance.activeBalls.Count; ++i) {
							if(MonoSingleton<RaceManager>.Instance.activeBalls[i].objective != null && MonoSingleton<RaceManager>.Instance.activeBalls[i].objective.transform == transform && Vector3.Distance(transform.position, MonoSingleton<RaceManager>.Instance.activeBalls[i].transform.position) < cornetUseDistance + 15) {
								powerUpUsed = true;
								MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
								break;
							}
						}
						
						if(rankScript.lap == 2 && cornetaSaveTimer <= 0) {
							powerUpUsed = true;
							MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
							cornetaSaveTimer = cornetaSaveTime;
							break;
						}
					}
					else {
						for(int i = 0; i < MonoSingleton<RaceManager>.Instance.activeBalls.Count; ++i) {
							if(MonoSingleton<RaceManager>.Instance.activeBalls[i].objective != null && MonoSingleton<RaceManager>.Instance.activeBalls[i].objective.transform == transform && Vector3.Distance(transform.position, MonoSingleton<RaceManager>.Instance.activeBalls[i].transform.position) < cornetUseDistance + 15) {
								powerUpUsed = true;
								MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
								break;
							}
						}
						
						if(cornetaSaveTimer <= 0) {
							powerUpUsed = true;
							MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
							cornetaSaveTimer = cornetaSaveTime;
							break;
						}
					}
				}
			break;
		case 2 ://Torta
			// Fires after the random wait, then draws a new one.
			tortaUseTimer -= Time.deltaTime;
			if(tortaUseTimer <= 0) {
				tortaUseTimer = Random.Range(0, tortaUseTime);
				powerUpUsed = true;
				MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
			}
			break;
		case 3://Ralentizadora
			powerUpUsed = true;
			MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
			break;
		case 4://Cascaron
			// Items 4, 5 and 8 share dropTimer. Each fires at once when another competitor is
			// within 2 units sideways, or else when the timer runs out.
			dropTimer -= Time.deltaTime;
				if(GetCompetitorLocalPosition()) {
					powerUpUsed = true;
					MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
					dropTimer = Random.Range(2, 10);
				}
				else if(dropTimer <= 0) {
					powerUpUsed = true;
					MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
					dropTimer = Random.Range(2, 10);
				}
			break;
		case 5 ://Banana
			dropTimer -= Time.deltaTime;
				if(GetCompetitorLocalPosition()) {
					powerUpUsed = true;
					MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
					dropTimer = Random.Range(2, 10);
				}
				else if(dropTimer <= 0) {
					powerUpUsed = true;
					MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
					dropTimer = Random.Range(2, 10);
				}
			break;
		case 6 ://Fuego
			fireTimer -= Time.deltaTime;
			// Used when the player is exactly one place ahead, or else when fireTimer expires.
			if(playerRankScript.racePosition == rankScript.racePosition - 1) {
				powerUpUsed = true;
				fireTimer = Random.Range(4, 10);
				MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
			}
			else if(fireTimer <= 0) {
				powerUpUsed = true;
				fireTimer = Random.Range(4, 10);
				MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
			}
			break;
		case 7 ://Inyeccion
			powerUpUsed = true;
			MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
			break;
		case 8 ://Cohete
			dropTimer -= Time.deltaTime;
				if(GetCompetitorLocalPosition()) {
					powerUpUsed = true;
					MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
					dropTimer = Random.Range(2, 10);
				}
				else if(dropTimer <= 0) {
					powerUpUsed = true;
					MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, powerUp, "AI");
					dropTimer = Random.Range(2, 10);
				}
			break;
		}
	}
	
	/// <summary>
	/// True when any other competitor's local x is between -2 and 2, however far ahead or behind it
	/// is.
	/// </summary>
	bool GetCompetitorLocalPosition() {
		GameObject[] carsArray = MonoSingleton<RaceManager>.Instance.competitors.ToArray();
		for(int i = 0; i < carsArray.Length; ++i) {
			if(carsArray[i].transform != transform) {
				float dir = transform.InverseTransformPoint(carsArray[i].transform.position).x;
				if(dir > -2 && dir < 2) {
					return true;	
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the max speed of the kart one place ahead. If none is found, it resets this kart's
	/// maxSpeed to iniMaxSpeed and returns defaultSpeed.
	/// </summary>
	float GetNextCompetitorSpeed() {
		for(int i = 0; i < raceManagerScript.rankScripts.Length; ++i) {
			if(raceManagerScript.rankScripts[i].racePosition == rankScript.racePosition - 1) {
				return raceManagerScript.rankScripts[i].gameObject.transform.GetComponent<AIControl>().maxSpeed;
			}
		}
		aiControlScript.maxSpeed = aiControlScript.iniMaxSpeed;
		return defaultSpeed;
	}
	
	bool LowerPosition() {
		if(rankScript.racePosition > playerRankScript.racePosition) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Signed: positive when the player's track distance exceeds this kart's.
	/// </summary>
	float GetDistanceToPlayer() {
		return playerRankScript.distance - rankScript.distance;
	}
	
	/// <summary>
	/// Absolute gap between this kart's Rank distance and the given competitor's.
	/// </summary>
	float GetDistanceToPlayer(GameObject competitor) {
		float dist = rankScript.distance - MonoSingleton<RaceManager>.Instance.GetRankScript(competitor).distance;
		if(dist < 0) {
			dist *= -1;
		}
		return dist;
	}
}
