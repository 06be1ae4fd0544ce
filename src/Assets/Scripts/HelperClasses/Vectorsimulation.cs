/*
 * Draws debug lines from this object each frame: its forward direction in yellow and, once Space
 * stores that direction, the stored vector in grey.
 */
using UnityEngine;

public class Vectorsimulation : MonoBehaviour {
	
	private NewCamera camScript;
	public Vector3 vectorOne;
	public Vector3 vectorTwo;
	public Vector3 vectorThree;
	public Transform origin;
	
	// Use this for initialization
	void Start () {
		origin = transform;
	}
	//Draw vectors
	void Update () {
		
		DrawVector(transform.forward, Color.yellow);
		
		if(vectorOne != Vector3.zero){
			DrawVector(vectorOne, Color.grey);			
			vectorTwo = vectorOne;			
			// The blue line keeps the stored x and z but takes the current forward y.
			DrawVector(new Vector3(vectorTwo.x, transform.forward.y, vectorTwo.z), Color.blue);
		}
		
		if(Input.GetKeyDown(KeyCode.Space)){
			vectorOne = transform.forward;
		}
	}
	
	private void DrawVector(Vector3 v, Color c){
		Debug.DrawLine(origin.position, origin.position + v, c, Time.deltaTime);
	}
}
