using UnityEngine;

public class Orientation : MonoBehaviour {

    Transform pos;
	// Use this for initialization
	void Start () {
        pos = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	// Update is called once per frame
	void Update () {
	
        this.transform.position = pos.position;
        this.transform.eulerAngles =new Vector3(this.transform.eulerAngles.x, pos.eulerAngles.y,this.transform.eulerAngles.z);
	}
}
