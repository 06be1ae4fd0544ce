using UnityEngine;

public class SpeedStripInfo : MonoBehaviour {

	public float boostSpeed;
	public float boostTime;
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
