/*
 * Rocks the object about its x axis on each unpaused frame at speed degrees per second, swinging
 * left first and reversing when the x angle passes two degrees either side of zero; changeSpeed is
 * true while it swings right.
 */
using UnityEngine;

public class ShipBehaviour : OptimizedGameObject {

	public float speed;
	public float iniSpeed;
	public Vector3 currentRotation;
	public bool turnLeft;
	public bool turnRight;
	public bool changeSpeed;

	// Use this for initialization
	void Start () {
		currentRotation = transform.rotation.eulerAngles;
		turnLeft = true;
		speed = iniSpeed;
	}
	
	// Update is called once per frame
	void Update () {
		if(!MonoSingleton<RaceManager>.Instance.gamePaused){
			behaviour();
		}
	}

	void behaviour(){
		if(turnLeft){
			cachedTransform.Rotate(Vector3.left * Time.deltaTime * speed);
			// Euler x reads 0 to 360, so tilting to -2.1 degrees reads 357.9, which falls between
			// 180 and 358 and triggers the reversal.
			if(cachedTransform.rotation.eulerAngles.x < 358 && cachedTransform.rotation.eulerAngles.x > 180){
				turnLeft = false;
				turnRight = true;
				changeSpeed = true;
			}
		}
		if(turnRight){
			cachedTransform.Rotate(Vector3.right * Time.deltaTime * speed);
			if(cachedTransform.rotation.eulerAngles.x > 2 && cachedTransform.rotation.eulerAngles.x < 180){
				turnLeft = true;
				turnRight = false;
				changeSpeed = false;
			}
		}
	}
}
