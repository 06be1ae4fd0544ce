/*
 * Keeps the camera behind and above a followed target each frame.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

    public Transform target;
	// Use this for initialization
	void Start () {
	
	}

    void LateUpdate()
    {
        if(target!=null)
        {
            // Offsets follow the target's own axes.
            this.transform.position = target.position + target.forward * -10.0f + target.up * 3;
        }
    }
}
