/*
 * Holds a public speed value that can be set in the Inspector.
 */
using UnityEngine;

public class RotateEngine : MonoBehaviour {
	
	public float speed;
	
	void Start () {
		
	}
	
	void Update () {
	
	}
}
