using UnityEngine;

/// <summary>
/// Toggles the geyser every timerMax seconds. The collider and the particle emission are always
/// switched together. Start leaves the geyser off with enableGeiser set, so the first timeout runs
/// disableGeiserTimer again. It first erupts after 2 * timerMax, which is 6 s at the default.
/// </summary>
public class GeiserBehaviour : MonoBehaviour {

	public float timer;		// --> Used to count the seconds passed before the geiser activates again or deactivate 
	
	public float timerMax = 3f;		// --> This variable is used to access the time in which the geiser activates and deactivates
	public ParticleSystem geiserPart;	// --> This variable accesses the Particle System that is attached to the gameobject that we want to manipulate
	private bool enableGeiser = true;	// --> When set, the next timeout triggers 'disableGeiserTimer()'
	private bool disableGeiser;			// --> When set, the next timeout triggers 'enableGeiserTimer()'
	private GameObject geiser;			// --> Geyser compoent used to access gameObjects based on this script.
	public GameObject[] geiserPuff;		// --> Used as array, to access smoke particles that are used when the geyser appears
	private Vector3 pos;				// --> Stores the initial position of the geyser smoke in local space
	// Use this for initialization
	void Start () {
		geiser = this.gameObject;
		geiser.collider.enabled = false;
		// Any array assigned in the Inspector is replaced by the two named children. If "geiser",
		// "Smoke" or "Smoke Puff" is missing, Start throws.
		geiserPuff = new GameObject[2];
		geiserPuff[0] = transform.FindChild("geiser").transform.FindChild("Smoke").gameObject;
		geiserPuff[1] = transform.FindChild("geiser").transform.FindChild("Smoke Puff").gameObject;

		geiserPart = geiser.GetComponentInChildren<ParticleSystem> ();
		geiserPart.enableEmission = false;
		// Captured before any move, so enableGeiserTimer can restore the puffs to this local
		// offset.
		pos = geiserPuff[0].transform.localPosition;
	}
	// Update is called once per frame
	void Update () {

		// The timer does not advance while the race is paused.
		if (!RaceManager.Instance.gamePaused) {
			timer += Time.deltaTime;

			if(timer >= timerMax){
				timer = 0;
				
				if(disableGeiser){
					enableGeiser = true;
					disableGeiser = false;
					enableGeiserTimer ();
				} else if(enableGeiser){
					enableGeiser = false;
					disableGeiser = true;
					disableGeiserTimer ();
				}
			}
		}
	}

	void disableGeiserTimer(){
		audio.Play ();
		geiser.collider.enabled = false;
		geiserPart.enableEmission = false;
		for(int i = 0; i < geiserPuff.Length; ++i){
			// Parks the puffs at the geyser root's world position. enableGeiserTimer puts them
			// back at pos.
			geiserPuff[i].transform.position = this.transform.position;
		}
	}

	void enableGeiserTimer(){
		audio.Play ();
		geiser.collider.enabled = true;
		geiserPart.enableEmission = true;
		for(int i = 0; i < geiserPuff.Length; ++i){
			geiserPuff[i].transform.localPosition = pos;
		}
	}
}
