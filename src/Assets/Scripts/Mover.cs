using UnityEngine;

public class Mover : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The arrow keys slide the object along its own right axis at 10 units per second.
		if(Input.GetKey(KeyCode.RightArrow))
		{
			transform.Translate(transform.right * Time.deltaTime * 10,Space.World);
		}
		if(Input.GetKey(KeyCode.LeftArrow))
		{
			transform.Translate(-transform.right * Time.deltaTime * 10,Space.World);
		}
	}
}
