/*
 * Drives a computer-controlled kart each frame by switching on the inherited driveMode. In normal
 * driving the kart steers toward target with Rotation, builds and spends drift boost, and moves
 * along dir with MoveCar. Hit, slide and bounce modes keep moving along the last dir until the
 * animating flag clears, then return to Drive. Jump modes aim dir at points on colTransform,
 * midPoint and landingPos, each clamped to within 5 units sideways. OutOfTrack counts down
 * fallTimer, then places the kart above a waypoint. Start must run before Update, because it
 * caches the helper components and the first target that every mode relies on.
 */
using UnityEngine;
using System.Collections;

public class AIControl : BaseKart {
	
	/// <summary>
	/// Found among the children in Start. Rotation reads its tempTarget flag to decide whether to
	/// skip the angle check.
	/// </summary>
	ObjectEvasion            objectEvasionScript;
	
	/// <summary>
	/// Angle in degrees between the forward axis and the direction to the target. Below it,
	/// Rotation stops turning and ends any drift.
	/// </summary>
	public float             minRotAngle = 10;
	public float             rotationTime = 10;
	/// <summary>
	/// Drift thresholds in seconds. Drifting until boostTimer reaches the max starts a boost at
	/// once. A drift that ends after at least the min also starts one. Shorter drifts reset the
	/// timer.
	/// </summary>
	public float             boostTimerMinTime = 1.0f;
	public float             boostTimerMaxTime = 3.0f;
	
	public Pathfinder        	pathScript;
	public bool              	turning;
	/// <summary>
	/// Grows while drifting through BoostCounter. Boost drains it once maxSpeed is capped, so it
	/// also sets how long the boost lasts.
	/// </summary>
	float 					boostTimer;
	
	public bool 				avoid;
	/// <summary>
	/// Only used when isPeriodico is set. Each time it runs out, MoveCar picks a new target and
	/// refills it from stoptime.
	/// </summary>
	public float				stopTimer;
	public float				stoptime;
	public GameObject 			marker;
	
	Vector3						t;
	
	/// <summary>
	/// Scratch points for jump steering. The kart's position is taken into a transform's local
	/// space, x is clamped to ±5 and y, z are zeroed, then it is turned back to world space. The
	/// result lies on that transform's local x axis, e.g. local x 8 becomes 5.
	/// </summary>
	Vector3 					colEntryPoint;
	Vector3 					colLandingPoint;
	Vector3 					p;
	
	/// <summary>
	/// Resets stopTimer and fallTimer to their full lengths. Stores the starting turnSpeed so drift
	/// and boost code can restore it. Aims at the node chosen from the first position waypoint.
	/// </summary>
	protected override void Start () {
		base.Start();
		
		stoptime = 1;
		stopTimer = stoptime;
		
		fallTimer = fallTime; 
		
		yPosScript = GetComponent<CarYPos>();
		slopeDetectScript = GetComponent<SlopeDetection>();
		
		objectEvasionScript = transform.GetComponentInChildren<ObjectEvasion>();
		
		waypointIndex = 0;
		
		iniTurnSpeed = turnSpeed;
		target = ChooseNode(positionsWaypoints[waypointIndex].gameObject);
		
		anim.CrossFade(name + " idle", 0.5f);
	}
	
	void Update () {
			switch(driveMode) {
			// After the race ends, the kart keeps steering toward target at iniSpeed, with drift
			// turned off every frame.
			case DriveMode.End : 
				middlePointTravel = true;
				yPosScript.lerpRate = 1;
				//ParticlesDisable
				if (fullParticlesOn && !drift && leftDrift.isPlaying){
					leftDrift.Stop();
					rightDrift.Stop();
					leftDrift.Clear();
					rightDrift.Clear();
				}
				maxSpeed = iniSpeed;
				
				slopeDetectScript.SlopeDetectionFunc();
				SpeedControl();
				Rotation(target);
				drift = false;
				dir = transform.forward;
				MoveCar(speed);
				
				break;
			// The knocked modes translate along the dir held when the hit began: by speed for a
			// ball hit and by hitForce for a hard hit. They leave only once animating drops.
			case DriveMode.BallHit : 
				cachedTransform.Translate(dir * Time.deltaTime * speed, Space.World);
				if(!animating) {
					driveMode = DriveMode.Drive;
				}
				break;
			case DriveMode.HardHit :	
				cachedTransform.Translate(dir * Time.deltaTime * hitForce, Space.World);
				if(!animating) {
					driveMode = DriveMode.Drive;
				}
				break;
			case DriveMode.Slide :
				SpeedControl();
				
				slopeDetectScript.SlopeDetectionFunc();
				
				cachedTransform.Translate(dir * speed * Time.deltaTime, Space.World);
				
				if(!animating) {
					driveMode = DriveMode.Drive;
				}
				break;
			case DriveMode.Drive :
	          yPosScript.lerpRate = 1;
			
				if(fullParticlesOn && !drift && leftDrift.isPlaying){
					leftDrift.Stop();
					rightDrift.Stop();
					leftDrift.Clear();
					rightDrift.Clear();
				}
				
				SpeedControl();
				Rotation(target);
				
				// Rotation clears turning when the kart is within minRotAngle of the target, so
				// the idle loop only plays when the kart already points roughly at it.
				if(!turning) {
					anim.CrossFade(idleLoop, 0.5f);
				}
				
				if(drift) {
					// A kart with the rocket effect cannot drift-boost; its drift is cancelled and
					// its particles cleared.
					if (isCohete){
						drift = false;
						if (fullParticlesOn){
							leftDrift.Stop();
							rightDrift.Stop();
							leftDrift.Clear();
							rightDrift.Clear();
						}
					}
					else{
						BoostCounter();
						// With the default 3 s max, holding a drift for 3 s starts the boost
						// immediately and restores the normal turnSpeed.
						if(boostTimer >= boostTimerMaxTime) {
							drift = false;
							turnSpeed = iniTurnSpeed;
							boost = true;
							EnableBoostEffect();
						}
					}
				}
				else if(!isCohete){
					// The drift was ended by Rotation. A drift of at least boostTimerMinTime (1 s
					// by default) still earns a boost; otherwise the timer resets so short drifts
					// do not add up.
					if(boostTimer >= boostTimerMinTime && !boost) {	
						boost = true;
						EnableBoostEffect();
					}
					else if(!boost) {
						boostTimer = 0;
					}
				}
				
				// Runs every Drive frame but only acts while boost is true.
				Boost();
				dir = transform.forward;
				MoveCar(speed);
				break;
			case DriveMode.KartBounce :
				SpeedControl();
				MoveCar(speed);
				
				if(!animating) {
					driveMode = DriveMode.Drive;
				}
				break;
			case DriveMode.Bounce :
				SpeedControl();
				MoveCar(speed);
				
				if(!animating) {
					driveMode = DriveMode.Drive;
				}
				break;
			case DriveMode.Boost :
				// Only the first Boost frame sets the heading, toward the nearest clamped point on
				// colTransform's x axis. Later frames keep that dir because inJumpBoost is now
				// true.
				if(!inJumpBoost) {
					if(isCohete) {
						DisableCohete();	
					}
					
					colEntryPoint = colTransform.InverseTransformPoint(cachedTransform.position);
					colEntryPoint.x = Mathf.Clamp(colEntryPoint.x, -5, 5);
					colEntryPoint.y = 0;
					colEntryPoint.z = 0;
					dir = colTransform.TransformPoint(colEntryPoint) - cachedTransform.position;
					dir.Normalize();
				}
				
				boostTime = 0;
				boost = false;
				
				if(drift) {
					drift = false;
				}
				
				if(fullParticlesOn && leftDrift.isPlaying) {
					leftDrift.Stop();
					rightDrift.Stop();
				}
				
				inJumpBoost = true;
				
				maxSpeed = jumpBoostSpeed;
				
				turnLeft = false;
				turnRight = false;
				
				CarAllignment(colTransform.forward, 0.1f);
				
				// Once the kart is within 3 units of the ramp's center sideways, it follows its
				// own forward axis, which CarAllignment turns toward colTransform.forward.
				supportFloat = colTransform.InverseTransformPoint(cachedTransform.position).x;
				if(supportFloat > -3 && supportFloat < 3) {
					dir = cachedTransform.forward;
				}
				
				SpeedControl();
				MoveCar(speed);
				break;
			case DriveMode.AirBoost :
				maxSpeed = jumpBoostSpeed;
					
				shadow.SetActive(false);
				
				// Swaps the accelerate clips for the jump start clip with the jump loop queued
				// behind it, only while an accelerate clip is still playing.
				if(anim.IsPlaying(name + " acelera") || anim.IsPlaying(name + " acelera loop")) {
					anim.CrossFadeQueued(name + " salto inicio", 0.3f, QueueMode.PlayNow, PlayMode.StopAll);
					anim.PlayQueued(name + " salto loop", QueueMode.CompleteOthers, PlayMode.StopAll);
				}
				
				// Moves to Fall once the kart is no farther from landingPos than midPoint is.
				if(Vector3.Distance(midPoint.position, landingPos.position) >= Vector3.Distance(transform.position, landingPos.position)) {
						driveMode = DriveMode.Fall;
					}
				
				colEntryPoint = midPoint.InverseTransformPoint(cachedTransform.position);
				colEntryPoint.x = Mathf.Clamp(colEntryPoint.x, -5, 5);
				colEntryPoint.y = 0;
				colEntryPoint.z = 0;
				colEntryPoint = midPoint.TransformPoint(colEntryPoint);
					
				colLandingPoint = landingPos.InverseTransformPoint(cachedTransform.position);
				colLandingPoint.x = Mathf.Clamp(colLandingPoint.x, -5, 5);
				colLandingPoint.y = 0;
				colLandingPoint.z = 0;
				colLandingPoint = landingPos.TransformPoint(colLandingPoint);
					
				// Summing the two offsets steers between the midpoint line and the landing line.
				// Normalizing keeps only the direction, so speed alone sets the pace.
				dir = (colEntryPoint - cachedTransform.position) + (colLandingPoint - cachedTransform.position);
				dir.Normalize();
				
				SpeedControl();
				MoveCar(speed);
				break;
			case DriveMode.Fall :
				maxSpeed = jumpBoostSpeed;
				
				colLandingPoint = landingPos.InverseTransformPoint(cachedTransform.position);
				colLandingPoint.x = Mathf.Clamp(colLandingPoint.x, -5, 5);
				colLandingPoint.y = 0;
				colLandingPoint.z = 0;
				colLandingPoint = landingPos.TransformPoint(colLandingPoint);
				
				dir = colLandingPoint - cachedTransform.position;
				dir.Normalize();
				
				SpeedControl();
				MoveCar(speed);
				break;
			case DriveMode.Land :
				yPosScript.lerpRate = 1;
				
				maxSpeed = iniMaxSpeed;
				
				slopeDetectScript.SlopeDetectionFunc();
				
				dir = colTransform.forward;
				SpeedControl();
				MoveCar(speed);
				
				// Landing completes when CarYPos has brought the current height to within 0.1 of
				// the resting height. The jump-end clip then plays, the shadow returns and Drive
				// resumes.
				if(yPosScript.curYPos <= yPosScript.carYPos + 0.1f) {
					anim.CrossFadeQueued(name + " salto final", 0.2f, QueueMode.PlayNow, PlayMode.StopSameLayer);
					inJumpBoost = false;
					shadow.SetActive(true);
					driveMode = DriveMode.Drive;
				}
				break;
			case DriveMode.OutOfTrack :
				// Eases the rotation toward a look direction halfway between forward and down,
				// pitching the nose down over time.
				cachedTransform.rotation = Quaternion.Lerp(cachedTransform.rotation, Quaternion.LookRotation(cachedTransform.forward + -cachedTransform.up), Time.deltaTime);
				
				shadow.SetActive(false);
				
				DisableBoostEffect();
				
				if(boost) {
					boostTime = 0;
					boost = false;
				}
				
				if(drift) {
					//Disable Drift particles
					if(fullParticlesOn) {
						leftDrift.Stop();
						leftDrift.Clear();
						rightDrift.Stop();
						rightDrift.Clear();
					}
					drift = false;
				}
				
				fallTimer -= Time.deltaTime;
				
				// For the first 20% of fallTime the kart keeps its previous dir; after that it
				// moves forward and down. With fallTime 2, the downward path starts below 1.6.
				if(fallTimer < fallTime * 0.8f) {
					dir = cachedTransform.forward + -cachedTransform.up;
				}
				
				speed = 10;
				maxSpeed = 10;
				SpeedControl();
				MoveCar(speed);
				
				// Respawns 2 units above currentWayPoint, or above the first position waypoint
				// when waypointIndex is 0. The kart faces the waypoint's forward, or its reverse
				// when inverseRot is set, and restarts from rest.
				if(fallTimer <= 0) {
					c = MonoSingleton<RaceManager>.Instance.GetMainCheckPointInfo(currentWayPoint.gameObject);
					if(waypointIndex > 0) {
						t = currentWayPoint.transform.position;
						t.y = t.y + 2;
						cachedTransform.position = t;
						if (c.inverseRot){
							cachedTransform.rotation = Quaternion.LookRotation(-currentWayPoint.transform.forward);
						}
						else{
							cachedTransform.rotation = currentWayPoint.transform.rotation;
						}
					}
					else {
						t = positionsWaypoints[0].transform.position;
						t.y = t.y + 2;
						cachedTransform.position = t;
						if (positionsWaypoints[0].GetComponent<CheckPointInfo>().inverseRot){
							cachedTransform.rotation = Quaternion.LookRotation(-positionsWaypoints[0].transform.forward);
						}
						else{
							cachedTransform.rotation = positionsWaypoints[0].transform.rotation;
						}
					}
					
					slopeDetectScript.SlopeDetectionFunc();
					speed = 0;
					maxSpeed = iniMaxSpeed;
					shadow.SetActive(true);
					driveMode = DriveMode.Drive;
					fallTimer = fallTime;
				}
				break;
			}
	}
	
	/// <summary>
	/// Yaws the kart at turnSpeed degrees per second. turnSpeed is made positive first, then
	/// negated when the target lies left (local x below 0), so its sign chooses the side each
	/// frame. The target is given a fixed local height before the angle is measured.
	/// </summary>
	void Rotation(Vector3 pointToLookAt) {
		turning = true;
		
		if(turnSpeed < 0) {
			turnSpeed *= -1;
		}
		
		p = cachedTransform.InverseTransformPoint(pointToLookAt);
		p.y = cachedTransform.forward.y;
		p = cachedTransform.TransformPoint(p);
		p = p - cachedTransform.position;
		p.Normalize();
		
		// While the evasion script holds a temporary target, the kart keeps turning in the current
		// turnSpeed direction with no angle check.
		if(!objectEvasionScript.tempTarget) {
			if(Vector3.Angle(transform.forward, p) > minRotAngle) {
				if(transform.InverseTransformPoint(pointToLookAt).x < 0 && !isPeriodico) {
					turnSpeed *= -1;
				}
				transform.Rotate(transform.up, turnSpeed * Time.deltaTime, Space.World);
			}
			else {
				turning = false;
				
				if(drift) {
					turnSpeed = iniTurnSpeed;
					drift = false;
				}
			}
		}
		else {
			transform.Rotate(transform.up, turnSpeed * Time.deltaTime, Space.World);
		}
	}
	
	void BoostCounter() {
		boostTimer += Time.deltaTime;
	}
	
	/// <summary>
	/// Raises maxSpeed by 2 per frame (not scaled by deltaTime) up to maxBoostSpeed, then drains
	/// boostTimer. The boost ends only when the timer is spent and speed equals the cap, which
	/// restores iniMaxSpeed.
	/// </summary>
	void Boost() {
		if(boost) {
			maxSpeed += 2;
			
			if(maxSpeed >= maxBoostSpeed) {
				maxSpeed =  maxBoostSpeed;
				
				boostTimer -= Time.deltaTime;
				
				if(boostTimer <= 0 && speed == maxSpeed) {
					boostTimer = 0;
					maxSpeed = iniMaxSpeed;
					boostTime = 0;
					boost = false;
				}
			}
		}
	}
	
	/// <summary>
	/// The parameter speed shadows the field; dir comes from the current mode. For isPeriodico
	/// karts, this also re-picks the target every stoptime seconds.
	/// </summary>
	void MoveCar(float speed) {
		if (isPeriodico){
			stopTimer-= Time.deltaTime;
			
			if (stopTimer <= 0){
				stopTimer = stoptime;
				StartCoroutine(moveDirP());
			}
		}
		cachedTransform.Translate(dir * Time.deltaTime * speed, Space.World);
		
		slopeDetectScript.SlopeDetectionFunc();
	}
	
	/// <summary>
	/// Re-chooses target from the node of the current waypointIndex.
	/// </summary>
	IEnumerator moveDirP (){
		target = ChooseNode(positionsWaypoints[waypointIndex].gameObject);
		
		
		
		yield return new WaitForSeconds(1);
		
		
	}
	
	/// <summary>
	/// Mirrors dir on the world x axis.
	/// </summary>
	IEnumerator moveDirN (){
		dir.x = -dir.x;
		
		yield return new WaitForSeconds(1);

	}
}
