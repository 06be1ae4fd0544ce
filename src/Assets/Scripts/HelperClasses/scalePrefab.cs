/*
 * Shows a centered GUI button scaled to screen height, and a coroutine that grows the object's
 * scale by 0.1 per axis, then clears the scale flag.
 */
using UnityEngine;
using System.Collections;

public class scalePrefab : MonoBehaviour {

	public bool scale;
	public float screenScale;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator scaleObject(){
		yield return new WaitForSeconds(0.1f);
		transform.localScale = transform.localScale + new Vector3(0.1f,0.1f,0.1f);
		yield return new WaitForSeconds(0.1f);
		scale = false;

	}

	void OnGUI(){
		// At 1536 pixels high the factor is 2, so the button is 512 by 252.
		screenScale = Screen.height / 768f;

		if(GUI.Button(new Rect(Screen.width * 0.5f - 130 * screenScale, Screen.height * 0.5f - 256 * screenScale, 
		                       256 * screenScale, 126 * screenScale)," hola" )){

		}
	}
}
