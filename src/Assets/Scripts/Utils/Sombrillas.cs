using UnityEngine;

public class Sombrillas : MonoBehaviour {

	public float speed = 35;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(Vector3.forward*Time.deltaTime * speed);
	}
}
