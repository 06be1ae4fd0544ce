/*
 * Shows a UI image while the indicator flag is set and an object named pelotaQuico exists. The
 * image shifts right of its start position when the main camera lies on the object's local
 * positive x side, and left otherwise. pelotaImg and PelotaIndicatorDeactivate are coroutines that
 * set and clear that flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PelotaIndicator : MonoBehaviour {
	
	GameObject pelota;
	GameObject kart;
	bool pelotaWillHit;
	
	Image imagePelota;
	Vector3 imagePelotaPos;
	Vector3 imagePosInitial;
	
	public Transform cam;
	public Vector3 cameraRelative;	
	
	float x;
	float y;
	float z;
	Vector3 tempVector;
	
	void Start () {
		pelotaWillHit = false;
		imagePelota = GetComponent<Image>();
		imagePelota.enabled = false;
		imagePosInitial = imagePelota.transform.position;
	}
	
	void Update () {
		// The assignment inside the condition caches the found object. If it is missing, the image
		// is hidden while the flag stays set.
		if(pelotaWillHit && (pelota = GameObject.Find ("pelotaQuico")) != null) {
			PelIndicator();
		}
		else {
			imagePelota.enabled = false;	
		}
	}
	
	public IEnumerator pelotaImg () {
		pelotaWillHit = true;
		imagePelota.transform.position = imagePosInitial;
		yield return null;
	}
	
	public IEnumerator PelotaIndicatorDeactivate () {
		pelotaWillHit = false;
		yield return null;
	}
	
	void PelIndicator () {
		pelota = GameObject.Find ("pelotaQuico");
		kart = GameObject.FindGameObjectWithTag("Player");
		
		imagePelota.enabled = true;
		
		cam = Camera.main.transform;
      cameraRelative = pelota.transform.InverseTransformPoint(cam.position);
		
		if(cameraRelative.x > 0){
			Debug.LogWarning(" :: " + cameraRelative.x);
			// The position is rebuilt from imagePosInitial every frame, so the +5 or -6 shift
			// never accumulates.
			tempVector = imagePosInitial;
			tempVector.x += 5;
			imagePelota.transform.position = tempVector;
		}
		else {
			Debug.LogWarning(" :: " + cameraRelative.x);
			tempVector = imagePosInitial;
			tempVector.x -= 6;
			imagePelota.transform.position = tempVector;
		}
	}
}
