/*
 * Places the object a set distance above a track hit point, along the line from that point to the
 * object, easing toward that spot by lerpRate on each call. It also keeps the Shadow child under
 * it.
 */
using UnityEngine;

public class CarYPos : OptimizedGameObject {

	private KartControl kartScript;
	private AIControl aiScript;
	private string typeOfPlayer; 

	public float rayDist = 1f;
	public bool onGround = true;
	public LayerMask track;
	
	public float carYPos = 0.5f;
	public float minDistance = 0.1f;
	public float lerpRate;
	
	public float curYPos;
	private Vector3 referenceVec; 
	
	public Vector3 pos;
	private Vector3 dir;
	
	GameObject shadow; 
	
	public Vector3 LastTrackPos;
	
	void Start()
	{
		typeOfPlayer = tag; 
		if(typeOfPlayer != "PowerUp")
		{
			// Every object not tagged PowerUp needs a child named Shadow, or this line throws.
			shadow = transform.FindChild("Shadow").gameObject; 
		}

		if(typeOfPlayer == "Player")
		{
			kartScript = GetComponent<KartControl>(); 
		}
		else if(typeOfPlayer == "AI")
		{
			aiScript = GetComponent<AIControl>(); 
		}
	}
	
	public void YPos(Transform hitTransform, Vector3 hitnormal, Vector3 hitPoint)
	{
		pos = cachedTransform.position; 
		dir = (cachedTransform.position - hitPoint).normalized;
		
		dir = dir * carYPos;
		
		// With lerpRate 0.5 and carYPos 0.5, each call moves the object halfway toward the point
		// 0.5 units from the hit.
		dir = Vector3.Lerp(pos,hitPoint + dir,lerpRate); 
        
        
		LastTrackPos = dir; 
			
		
		
		cachedTransform.position = dir; 
		
		
		pos = dir;
		
		curYPos = Vector3.Distance(cachedTransform.position, hitPoint);
		
		if(shadow != null)
		{
			// Keeps the shadow near the hit point: at a height of 1 it sits at local y 0, and at
			// 1.5 it sits at -0.5.
			shadow.transform.localPosition = new Vector3(0f,-(curYPos-1),0f); 
		}
	
	
	}
	
	

}
