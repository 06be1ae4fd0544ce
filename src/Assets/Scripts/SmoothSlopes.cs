/*
 * Tilts the object every frame so that its up axis matches the normal of track-layer geometry
 * found just ahead of it, setting the rotation directly rather than easing toward it.
 */
using UnityEngine;

public class SmoothSlopes : MonoBehaviour
{

    Vector3 desiredUp;
    BoxCollider collider;
    [SerializeField]
    public LayerMask track;
    public float smooth = 10;
    bool aligning;
    Vector3 targetSlope;



	void Start ()
	{
	    collider = GetComponent<BoxCollider>() ;
        targetSlope = transform.up;
	}

	void Update () 
	{	   
       if(!aligning)
        {
            SlopeDetection();
            GetSlopes();
        }
        else
        {
            SlopeAlignment();
        }	
	}

    void SlopeAlignment()
    {

    }

    void GetSlopes()
    {       
        // Cross(right, up) gives a forward vector perpendicular to both, so the current right axis
        // is kept while pitching onto the slope; for example right (1,0,0) and targetSlope (0,1,0)
        // give forward (0,0,1).
        Quaternion rot =  Quaternion.LookRotation(Vector3.Cross(transform.right, targetSlope), targetSlope);
        transform.rotation = rot;
    }
    

    void SlopeDetection()
    {
        RaycastHit hit;
        // Local point at the bottom, front edge of the collider, built from the bounds'
        // half-sizes, so the ray starts at the nose of the object near the ground.
        Vector3 front = new Vector3(0, -collider.bounds.extents.y ,collider.bounds.extents.z);
        front = transform.TransformPoint(front);
        Ray checkRay = new Ray(front, transform.forward);

        if (Physics.Raycast(checkRay, out hit, Mathf.Infinity, track))
        {
            // Hits farther than 10 units are ignored, and targetSlope keeps the last normal found.
            if(hit.distance <= 10)
            {

                Debug.DrawRay(hit.point, hit.normal);
                targetSlope = hit.normal;
            }            
        }
    }
}
