/*
 * Keeps a kart or power-up lying flat on the track surface below it, and reacts when there is no
 * track under it. Start picks components by the object's tag, snaps the object so the surface sits
 * one unit below the bottom of its collider, and tilts it to the surface normal. Update itself
 * runs the per-frame check only for Player-tagged objects in driving modes. Each check casts a ray
 * down the object's up axis against the track layer. A miss sends a driver off track or returns a
 * power-up to the pool; a hit tilts the object to the normal and hands the hit to CarYPos.YPos.
 */
using UnityEngine;

public class SlopeDetection : OptimizedGameObject {

	public KartControl     kartScript;
	public AIControl       aiControlScript;
	private CarYPos        carYPosScript;
	/// <summary>
	/// Tag cached in Start; it selects the branch in Update and SlopeDetectionFunc, and an object
	/// with any other tag matches no case.
	/// </summary>
	private string         tagTemp;
	private BoxCollider    boxCollider;
	private SphereCollider sphereCollider;
	private Vector3        slope1;
	private Vector3        slope2;
	private Vector3        slope3;
	private Vector3        slope4;
	private Vector3        slope;
	/// <summary>
	/// Used as the Slerp factor, which Unity clamps to 0..1, so any value of 1 or more turns the
	/// object fully to the target in one call.
	/// </summary>
	public float           smoothSlope = 5f;
	public float           detectTime  = 1f;
	/// <summary>
	/// Only set from detectTime in Start.
	/// </summary>
	private float          detectTimer;
	
	/// <summary>
	/// Overwritten with 10 in Start, so an inspector value is replaced.
	/// </summary>
	public float      rayDist     = 10f;
	public float      threshold   = 0.009f;
	/// <summary>
	/// Layer filter for the per-frame ray; the ray in Start uses no filter.
	/// </summary>
	public LayerMask  track;

	private RaycastHit h1;
	/// <summary>
	/// Null marks a miss; hitNormal and hitPoint then keep the values of the last hit.
	/// </summary>
	private Transform  hitTransform;
	private Vector3    hitNormal;
	private Vector3    hitPoint;

	/// <summary>
	/// Animation clip names built from the object's name, set only for Player and AI.
	/// </summary>
	private string idle;
	private string fall;

	private void Start()
	{
		// Stays at the world origin if the tag matches no case.
		Vector3    raystart = new Vector3();
		
		tagTemp = tag;

		switch (tagTemp) {
			case "Player":
			kartScript = GetComponent <KartControl>();
			boxCollider = GetComponent <BoxCollider>();
			// Ray starts at the bottom of the box bounds, directly under the pivot.
			raystart = new Vector3(cachedTransform.position.x, cachedTransform.position.y - boxCollider.bounds.extents.y, cachedTransform.position.z);
			idle = name + " idle";
			fall = name + " perder";
			break;

			case "AI":
			aiControlScript = GetComponent <AIControl>();
			boxCollider = GetComponent <BoxCollider>();
			raystart = new Vector3(cachedTransform.position.x, cachedTransform.position.y - boxCollider.bounds.extents.y, cachedTransform.position.z);
			idle = name + " idle";
			fall = name + " perder";
			break;

			case "PowerUp":
			sphereCollider = GetComponent <SphereCollider>();
			// Uses the raw radius, not the scaled bounds as the box cases do.
			raystart = new Vector3(cachedTransform.position.x, cachedTransform.position.y - sphereCollider.radius, cachedTransform.position.z);	
			break;
		}

		RaycastHit h;      
		carYPosScript = GetComponent <CarYPos>();

		detectTimer = detectTime;

		rayDist = 10f;
		
		// Unfiltered ray of unlimited length; if nothing is hit, position and rotation stay as
		// placed.
		if (Physics.Raycast(raystart, -cachedTransform.up, out h, Mathf.Infinity)) {

			// Example: a hit 3 units away moves the object down by 2, leaving the surface 1 unit
			// below the ray start. The offset goes into localPosition, which matches world space
			// only under an unrotated, unscaled parent.
			if (h.distance > 1) {
				
				Vector3 offset = new Vector3(0, h.distance - 1, 0);            
				cachedTransform.localPosition -= offset;
			}
			else if (h.distance < 1) {
				
				Vector3 offset = new Vector3(0, 1 - h.distance, 0);
				cachedTransform.localPosition += offset;
			}

			// Drops the part of forward that runs along the normal, projecting it onto the surface
			// plane. Example: forward (0,0,1) and normal (0,0.6,0.8) give dot 0.8 and dir
			// (0,-0.48,0.36), which LookRotation then pairs with the normal as up.
			Vector3 dir = cachedTransform.forward - (Vector3.Dot(cachedTransform.forward, h.normal) * h.normal);
			cachedTransform.rotation = Quaternion.LookRotation(dir, h.normal);
		}
	}

	private void Update()
	{
		// AI and PowerUp objects get no per-frame check here.
		switch (tagTemp) {

			case "Player":
			if (kartScript.driveMode == BaseKart.DriveMode.Drive || kartScript.driveMode == BaseKart.DriveMode.Bounce ||
			    kartScript.driveMode == BaseKart.DriveMode.cohete || kartScript.driveMode == BaseKart.DriveMode.KartBounce ||
			    kartScript.driveMode == BaseKart.DriveMode.Boost || kartScript.driveMode == BaseKart.DriveMode.Slide)
				{
					SlopeDetectionFunc();	
				}
			break;
		}
	}

	public void SlopeDetectionFunc()
	{

		// Starts at the pivot, not the collider bottom, and only reaches rayDist on the track
		// layer.
		if (Physics.Raycast(cachedTransform.position, -cachedTransform.up, out h1, rayDist, track))
		{
			hitTransform = h1.transform;
			hitNormal    = h1.normal;
			hitPoint     = h1.point;
		}
		else {
			hitTransform = null;
		}

		switch(tagTemp)
		{
			case "Player":				
				// Off track the Player is handled by drive mode. Rocket mode only has its handling
				// changed to 120. Drive and Slide hide the HUD pickup and equipment views, play
				// the fall clip and switch to OutOfTrack. Other modes, such as Bounce or Boost,
				// stay as they are.
				if (hitTransform == null) {

					if (kartScript.driveMode == BaseKart.DriveMode.cohete) { // Cambiar handling cohete si está fuera de la pista.
						kartScript.turnSpeed = 120;
						kartScript.handling  = 120;
					}

					if (kartScript.driveMode == BaseKart.DriveMode.Drive || kartScript.driveMode == BaseKart.DriveMode.Slide) {
						UIHUDView.Instance.HidePickupView();
						UIHUDView.Instance.HideEquipmentView();
						kartScript.dir.Normalize();
						kartScript.anim.CrossFade(fall, 0.2f, PlayMode.StopAll);
						kartScript.driveMode = BaseKart.DriveMode.OutOfTrack;
					}

					// A finished kart is stopped.
					if (kartScript.driveMode == BaseKart.DriveMode.End) {
						kartScript.speed = 0;
					}
				}
				else if (kartScript.driveMode == BaseKart.DriveMode.Drive || kartScript.driveMode == BaseKart.DriveMode.Bounce ||
				         kartScript.driveMode == BaseKart.DriveMode.cohete || kartScript.driveMode == BaseKart.DriveMode.KartBounce ||
				         kartScript.driveMode == BaseKart.DriveMode.Boost || kartScript.driveMode == BaseKart.DriveMode.Slide ||
				         kartScript.driveMode == BaseKart.DriveMode.End) {
				
					if (kartScript.driveMode != BaseKart.DriveMode.OutOfTrack) {

						// A rocket kart back on track gets the PowerUpManager values again. The
						// turnSpeed check skips this write when they are already set.
						if (kartScript.driveMode == BaseKart.DriveMode.cohete && kartScript.turnSpeed != MonoSingleton<PowerUpManager>.Instance.coheteTurnSpeed) { // Reset handling al estar de vuelta en la pista
							kartScript.turnSpeed = MonoSingleton<PowerUpManager>.Instance.coheteTurnSpeed;
							kartScript.handling = MonoSingleton<PowerUpManager>.Instance.coheteHandling;
						}

						// On a TrackSlow surface, a kart without the algodon, torta or cohete
						// flags loses its boost and is held at half its initial top speed each
						// frame, e.g. 40 gives 20. A rocket kart only gets handling 120.
						if (hitTransform != null && hitTransform.CompareTag ("TrackSlow")) {

							if ((!kartScript.isAlgodon && !kartScript.isTorta && !kartScript.isCohete)) {
								kartScript.boost = false;
								kartScript.boostTime = 0;
								kartScript.DisableBoostEffect();
								kartScript.speed = kartScript.iniMaxSpeed * 0.5f;
								kartScript.anim.CrossFade (idle, 0.2f, PlayMode.StopAll);
							} else if (kartScript.isCohete) {
								kartScript.turnSpeed = 120;
								kartScript.handling = 120;
							}
						}

						// While sliding, the main camera is tilted to the same surface normal.
						if (kartScript.driveMode == BaseKart.DriveMode.Slide) {
							Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, Quaternion.LookRotation(Camera.main.transform.forward - (Vector3.Dot(Camera.main.transform.forward, hitNormal) * hitNormal), hitNormal), smoothSlope);
						}

						// Same projection as in Start, then YPos adjusts height from the hit.
						cachedTransform.rotation = Quaternion.Slerp(cachedTransform.rotation, Quaternion.LookRotation(cachedTransform.forward - (Vector3.Dot(cachedTransform.forward, hitNormal) * hitNormal), hitNormal), smoothSlope);
						carYPosScript.YPos(hitTransform, hitNormal, hitPoint);
					}
				}
			break;

			// Mirrors the Player branch. Off track the rocket gets handling 80, and no HUD is
			// touched. End mode is not stopped. Land also counts as an on-track mode.
			case "AI":
				if (hitTransform == null) {

					if (aiControlScript.driveMode == BaseKart.DriveMode.cohete) { // Cambiar handling cohete si está fuera de la pista.
						aiControlScript.turnSpeed = 120;
						aiControlScript.handling = 80;
					}

					if (aiControlScript.driveMode == BaseKart.DriveMode.Drive || aiControlScript.driveMode == BaseKart.DriveMode.Slide) {
						aiControlScript.dir.Normalize();
						aiControlScript.anim.CrossFade(fall, 0.2f, PlayMode.StopAll);
						aiControlScript.driveMode = BaseKart.DriveMode.OutOfTrack;
					}
				}
				else if (aiControlScript.driveMode == BaseKart.DriveMode.Drive || aiControlScript.driveMode == BaseKart.DriveMode.Bounce ||
				         aiControlScript.driveMode == BaseKart.DriveMode.cohete || aiControlScript.driveMode == BaseKart.DriveMode.KartBounce ||
				         aiControlScript.driveMode == BaseKart.DriveMode.Boost || aiControlScript.driveMode == BaseKart.DriveMode.Land ||
				         aiControlScript.driveMode == BaseKart.DriveMode.Slide || aiControlScript.driveMode == BaseKart.DriveMode.End) {

					if (aiControlScript.driveMode != BaseKart.DriveMode.OutOfTrack) {

						if (aiControlScript.driveMode == BaseKart.DriveMode.cohete && aiControlScript.turnSpeed != MonoSingleton<PowerUpManager>.Instance.coheteTurnSpeed) { // Reset handling al estar de vuelta en la pista
							aiControlScript.turnSpeed = MonoSingleton<PowerUpManager>.Instance.coheteTurnSpeed;
							aiControlScript.handling = MonoSingleton<PowerUpManager>.Instance.coheteHandling;
						}

						if (hitTransform != null && hitTransform.CompareTag("TrackSlow")) {

							if ((!aiControlScript.isAlgodon && !aiControlScript.isTorta && !aiControlScript.isCohete)) {
								aiControlScript.boost = false;
								aiControlScript.boostTime = 0;
								aiControlScript.DisableBoostEffect();
								aiControlScript.anim.CrossFade(idle, 0.2f, PlayMode.StopAll);
								aiControlScript.speed = aiControlScript.iniMaxSpeed * 0.5f;
							} else if (aiControlScript.isCohete) {
								aiControlScript.turnSpeed = 120;
								aiControlScript.handling = 120;
							}
						}

						cachedTransform.rotation = Quaternion.Slerp(cachedTransform.rotation, Quaternion.LookRotation(cachedTransform.forward - (Vector3.Dot(cachedTransform.forward, hitNormal) * hitNormal), hitNormal), smoothSlope);
						carYPosScript.YPos(hitTransform, hitNormal, hitPoint);

					}
				}
			break;

			case "PowerUp":
				// With no track below, a pooled PelotaExplosion is spawned at the power-up's pose
				// and returned after 2 seconds, and the power-up itself goes back to the pool.
				if (hitTransform == null) {
					GameObject a = NewObjectPoolerScript.current.GetPooledObject ("PelotaExplosion", cachedTransform.position, cachedTransform.rotation, false, cachedTransform);
					a.SetActive (true);
					NewObjectPoolerScript.current.ReturnPooledObject (a, 2f);
					NewObjectPoolerScript.current.ReturnPooledObject (gameObject);
				}
				else {
				cachedTransform.rotation = Quaternion.Slerp(cachedTransform.rotation, Quaternion.LookRotation(cachedTransform.forward - (Vector3.Dot(cachedTransform.forward, hitNormal) * hitNormal), hitNormal), smoothSlope);
				carYPosScript.YPos(hitTransform, hitNormal, hitPoint);
				}
			break;
		
		}
	}
}
