using UnityEngine;

public class GravityBehavior : MonoBehaviour {

    [SerializeField]
    public LayerMask track;
    public Vector3 kartGravity; 

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    //jalar hacia el suelo en una direccion perpendicular a la superficie
    //del mapa
    void FixedUpdate()
    {
        RaycastHit hit;
        Ray downRay = new Ray(transform.position, -transform.up);
       Physics.Raycast(downRay, out hit, Mathf.Infinity, track);

        if(hit.transform != null && hit.transform.tag == "Track")
        {
            kartGravity = -hit.normal * -Physics.gravity.y;
            rigidbody.AddForce(kartGravity);
        }        
    }

}
