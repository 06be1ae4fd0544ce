/*
 * Cycles four lightning strikes in a fixed loop, 1 to 2 to 3 to 4 and back to 1, each staying on
 * for timerMax seconds. Update runs the active stage only while the race isn't paused, so pausing
 * freezes the shared timer. Each stage turns on its own child collider and particle emission and
 * switches off the previous stage's pair. On each handoff it resets the timer and passes control
 * to the next flag.
 */
using UnityEngine;

public class LightningCloud : MonoBehaviour {
	public GameObject lightSound;
	
	float timer;
	float timerMax;
	
	ParticleSystem light1;
	ParticleSystem light2;
	ParticleSystem light3;
	ParticleSystem light4;
	
	GameObject LightCol1;
	GameObject LightCol2;
	GameObject LightCol3;
	GameObject LightCol4;
	
	/// <summary>
	/// Exactly one flag is true at a time; each stage clears its own flag and sets the next one.
	/// </summary>
	bool firstLight;
	bool secondLight;
	bool thirdLight;
	bool fourthLight;
	
	void Start () {
		timerMax = 3;
		
		firstLight = true;
		secondLight = false;
		thirdLight = false;
		fourthLight = false;
		
		LightCol1 = transform.FindChild("Light1").gameObject;
		LightCol2 = transform.FindChild("Light2").gameObject;
		LightCol3 = transform.FindChild("Light3").gameObject;
		LightCol4 = transform.FindChild("Light4").gameObject;
		
		light1 = GameObject.Find("Nubes rio_electricas/rayo1").particleSystem;
		light2 = GameObject.Find("Nubes rio_electricas/rayo2").particleSystem;
		light3 = GameObject.Find("Nubes rio_electricas/rayo3").particleSystem;
		light4 = GameObject.Find("Nubes rio_electricas/rayo4").particleSystem;
	}
	
	void Update () {
		if(!MonoSingleton<RaceManager>.Instance.gamePaused) {
			if(firstLight) {
				FirstLightEnable();
			}
			if(secondLight) {
				SecondLightEnable();
			}
			if(thirdLight) {
				ThirdLightEnable();
			}
			if(fourthLight) {
				FourthLightEnable();
			}
		}
	}
	
	void FirstLightEnable() {
		timer += Time.deltaTime;
		LightCol1.collider.enabled = true;
		light1.enableEmission = true;
		DisableObjects(light4, LightCol4);
		// With timerMax 3 at 60 fps (deltaTime about 0.0167), a stage lasts about 180 frames; any
		// overshoot is dropped when timer resets to 0.
		if( timer >= timerMax) {
			timer = 0; 
			firstLight = false;
			secondLight = true;
		}
	}
	
	void SecondLightEnable() {
		timer += Time.deltaTime;
		LightCol2.collider.enabled = true;
		light2.enableEmission = true;
		DisableObjects(light1, LightCol1);
		if( timer >= timerMax) {
			timer = 0; 
			secondLight = false;
			thirdLight = true;
			// Handoffs out of stages 2, 3 and 4 play the thunder sound; the handoff out of stage 1
			// plays none.
			MonoSingleton<SoundManager>.Instance.PlaySounds(this.transform.gameObject, "Rayo", MonoSingleton<SoundManager>.Instance.midVolume, false);
		}
	}
	
	void ThirdLightEnable() {
		timer += Time.deltaTime;
		LightCol3.collider.enabled = true;
		light3.enableEmission = true;
		DisableObjects(light2, LightCol2);
		if( timer >= timerMax) {
			timer = 0; 
			thirdLight = false;
			fourthLight = true;
			MonoSingleton<SoundManager>.Instance.PlaySounds(this.transform.gameObject, "Rayo", MonoSingleton<SoundManager>.Instance.midVolume, false);
		}
	}
	
	void FourthLightEnable() {
		timer += Time.deltaTime;
		LightCol4.collider.enabled = true;
		light4.enableEmission = true;
		DisableObjects(light3, LightCol3);
		if( timer >= timerMax) {
			timer = 0; 
			fourthLight = false;
			firstLight = true;
			MonoSingleton<SoundManager>.Instance.PlaySounds(this.transform.gameObject, "Rayo", MonoSingleton<SoundManager>.Instance.midVolume, false);
		}
	}
	
	void DisableObjects(ParticleSystem lights, GameObject lightsCol) {
		lights.enableEmission = false;
		lightsCol.collider.enabled = false;
	}
}
