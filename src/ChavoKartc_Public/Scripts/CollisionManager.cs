/*
 * Detects and reacts to collisions and trigger contacts for one kart, which is either the player's
 * kart (tag "Player") or an AI kart (tag "AI"). Unity's OnCollisionEnter/Stay and
 * OnTriggerEnter/Exit callbacks pass the hit transform, tag, contact point and normal to
 * CollisionDetectionFunc, TriggerDetectFunc or TriggerExitFunc. Those switch on temTag and change
 * the matching control script: its driveMode, its speed, its waypoint bookkeeping, and the bounce,
 * hit and item coroutines. A per-frame raycast between the positions seen in Update and LateUpdate
 * also catches walls the kart moved through between frames. Shared singletons (RaceManager,
 * SoundManager, UIHUDView, NewObjectPoolerScript) carry race state, audio, HUD and pooled effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollisionManager : OptimizedGameObject {

private AudioSource source;
public float maxForce = 20f;  // Max Force of the power of the collision
public float minforce = 5f;
public List<float> lapTimes = new List<float>();
private GameObject audCoin;

/// <summary>
/// Only one of kartScript and aiControlScript is assigned in Start, depending on the tag. Every
/// branch under a temTag case uses only the script that matches that case.
/// </summary>
private KartControl kartScript;
private AIControl aiControlScript;
private Rank rankScript;
private CarYPos carYScript;
/// <summary>
/// Bit mask used by the late raycast. Only colliders on the layers whose bits are set can be hit.
/// </summary>
LayerMask collisionMask;
private int laps;
/// <summary>
/// Seconds left in the current obstacle immunity window. ObstacleTimer counts it down and then
/// resets it to 4.
/// </summary>
private float obstacleTimer = 4f;
public float averageLap;
public ParticleSystem wallCrashPart;
/// <summary>
/// Copy of the tag taken in Start. It stays null for any other tag, so the handler switches fall
/// through and do nothing for such objects.
/// </summary>
private string temTag;
/// <summary>
/// currentPosition is sampled in Update and previousPosition is copied from it in LateUpdate. The
/// late raycast therefore spans from last frame's sample to this frame's sample.
/// </summary>
private Vector3 currentPosition;
private Vector3 previousPosition;
private RaycastHit lateHit;

/// <summary>
/// Scratch direction reused by the late raycast and by the bounce code. It is overwritten before
/// each use, so its value is never carried between calls.
/// </summary>
private Vector3 dir;
/// <summary>
/// Checkpoint info most recently fetched from RaceManager. It is reassigned on every wall bounce
/// and on every waypoint trigger.
/// </summary>
private CheckPointInfo c;
private Vector3 localContact;
private SpeedStripInfo s;

private PelotaController p;

private string choqueAnimIzq;
private string choqueAnimDer;
private string accel;
private string accelLoop;

private string punch1;
private string punch2;
private string jumpVoice;
private string cruceMeta2;
private string cruceMeta3;
private string hitVoice;

private GameObject coin;
private GameObject impactWallSound;
private GameObject carImpactSound;

/// <summary>
/// True while ObstacleTimer runs. The ObstacleStage and Light checks test it, so a kart cannot be
/// hard-hit again during the window.
/// </summary>
private bool noObstacleCollision;

/// <summary>
/// Last voice index used for each voice group. Each one is passed back as the exclude argument so
/// the same clip index does not play twice in a row.
/// </summary>
private int saltoIndex;
private int punchedIndex;
private int punchIndex;
private int collisionIndex;

// Use this for initialization
void Start () {

// The tag decides which control script is cached. A kart is expected to carry exactly one of the
// two tags.
carYScript = GetComponent<CarYPos>();
		if (tag == "Player") {
				temTag = tag;
				kartScript = GetComponent<KartControl>();
				
		}
		if (tag == "AI") {
				temTag = tag;
				aiControlScript = GetComponent<AIControl>();
				
		}
// Seeds previousPosition so the first late raycast starts from where the kart spawned.
previousPosition = cachedTransform.position;
rankScript = GetComponent<Rank>();
  
  collisionMask.value = 1024;
  // Animation clip names are built from this object's name, so the animation clips must follow
  // that naming pattern.
  choqueAnimIzq = name + " choquesuave izq";
  choqueAnimDer = name + " choquesuave der";
  accel = name + " acelera";
  accelLoop = name + " acelera loop";

	// Voice clip names come from the main kart's name. The BR case adds a "Por_" prefix. For any
	// other language these six fields keep their previous values.
	switch(GameDataManager.Data.LangSettings){
		case LanguageCode.ES:
          punch1 = RaceManager.Instance.kartScriptMain.name +"_golpe_1";
          punch2 = RaceManager.Instance.kartScriptMain.name +"_golpe_2";
          jumpVoice = RaceManager.Instance.kartScriptMain.name +"_saltoVoice";
          cruceMeta2 = RaceManager.Instance.kartScriptMain.name +"_cruceVoice2";
          cruceMeta3 = RaceManager.Instance.kartScriptMain.name +"_cruceVoice3";
          hitVoice = RaceManager.Instance.kartScriptMain.name +"_golpeVoice";
		break;
		case LanguageCode.BR:		
          punch1 = "Por_" + RaceManager.Instance.kartScriptMain.name +"_golpe_1";
          punch2 = "Por_" + RaceManager.Instance.kartScriptMain.name +"_golpe_2";
          jumpVoice = "Por_" + RaceManager.Instance.kartScriptMain.name +"_saltoVoice";
          cruceMeta2 = "Por_" + RaceManager.Instance.kartScriptMain.name +"_cruceVoice2";
          cruceMeta3 = "Por_" + RaceManager.Instance.kartScriptMain.name +"_cruceVoice3";
          hitVoice = "Por_" + RaceManager.Instance.kartScriptMain.name +"_golpeVoice";
		break;
	}

	SetExclusiveIndex(0, 0, 5);
}

/// <summary>
/// Returns a random int in [min, max) that differs from exclude when exclude lies in that range.
/// Random.Range with ints excludes max. A draw equal to exclude is bumped by one, and a bump that
/// reaches max wraps to min. Example with (2, 0, 5): a draw of 2 becomes 3. With (4, 0, 5): a draw
/// of 4 becomes 5, and 5 is not below 5, so the result is 0. Because of the bump, exclude+1 (or min
/// when wrapping) is twice as likely as the other values.
/// </summary>
private int SetExclusiveIndex(int exclude, int min, int max)
{
	int rand = Random.Range(min, max);
			rand = (rand != exclude) ? rand : exclude + 1;
			rand = (rand < max) ? rand : min; 
			return rand;
}
// Update is called once per frame
void Update () {
currentPosition = cachedTransform.position;
// Runs after currentPosition is sampled. LateUpdate then copies it to previousPosition, so this
// order must be kept for the ray to cover the movement between samples.
LateCollisionDetection();
}
void LateUpdate () {

previousPosition = currentPosition;

}
/// <summary>
/// Casts a ray along the kart's movement since the last frame, limited to the distance travelled
/// and to collisionMask. This catches contacts that the physics callbacks missed. Physics.Raycast
/// writes a default RaycastHit on a miss, so the null transform check skips frames with no hit.
/// </summary>
void LateCollisionDetection(){
dir = currentPosition - previousPosition;
dir.Normalize();
Physics.Raycast(previousPosition, dir, out lateHit, Vector3.Distance(previousPosition, currentPosition), collisionMask);
// Debug ray in red, kept on screen for 100 seconds.
Debug.DrawRay(previousPosition, dir * Vector3.Distance(previousPosition, currentPosition), Color.red, 100);
if(lateHit.transform != null){
Debug.Log("Late ray hit :: " + lateHit.transform.name);
if(tag == "Player"){
// A late hit during a jump boost that is not in cohete mode stops the kart dead.
if(kartScript.driveMode != BaseKart.DriveMode.cohete && kartScript.inJumpBoost)
{
	Debug.Log("Latehit");
	kartScript.speed = 0;
}

	// The position is restored and the hit handled only while the kart is already in Bounce mode.
	// Every other mode returns here, after the optional speed stop.
	if(kartScript.driveMode != BaseKart.DriveMode.Bounce)
	{
		return;
	}
}
if(tag == "AI"){
if(aiControlScript.driveMode != BaseKart.DriveMode.cohete && aiControlScript.inJumpBoost)
{
	aiControlScript.speed = 0;
}

	if(aiControlScript.driveMode != BaseKart.DriveMode.Bounce)
	{
		return;
	}
}

// Snaps the kart back to the last sampled position before the hit, then handles the hit like a
// normal collision.
cachedTransform.position = previousPosition;

CollisionDetectionFunc(lateHit.transform, lateHit.point, lateHit.transform.tag, lateHit.normal);
}
}

/// <summary>
/// Central collision handler, also called with raycast data by LateCollisionDetection. temTag picks
/// the Player or AI block. Inside each block the other object's tag picks the reaction: "Muro" wall
/// bounce, kart-to-kart bounce, "ObstacleStage" hard hit, or "Track" realignment. Each tag check is
/// a separate if, so at most the block matching that one tag runs.
/// </summary>
void CollisionDetectionFunc(Transform col, Vector3 contactPoint, string tTag, Vector3 tNormal){
switch(temTag){
case "Player":
Debug.Log("drive mode :: " + kartScript.driveMode);
if(tTag == "Muro") {
// A wall bounce starts only when the kart is moving, is not already bouncing or hard-hit, and is
// not boosting or in cohete. This stops repeated wall contacts from restarting the bounce.
if(kartScript.driveMode != BaseKart.DriveMode.Bounce && kartScript.speed != 0 && !kartScript.inJumpBoost && !kartScript.isCohete && kartScript.driveMode != BaseKart.DriveMode.HardHit){
kartScript.driveMode = BaseKart.DriveMode.Bounce;
kartScript.wallHitPoint = contactPoint;
// The contact point is converted to kart-local space, so its x sign tells which side was hit. A
// negative x (left side) gives alignmentDir 1 and a positive x gives -1.
kartScript.wallHitPoint = cachedTransform.InverseTransformPoint(kartScript.wallHitPoint);
if(kartScript.wallHitPoint.x < 0)
{
kartScript.alignmentDir = 1;
}
else
{
kartScript.alignmentDir = -1;
}
kartScript.ResetValues();

// Picks the direction the kart should face after bouncing, based on the current checkpoint's
// layout. On a two-way sub path it aims at the entry twoWayIndex of the parent's path1 or path2,
// chosen by subPath. On a plain sub path it aims at the current waypoint. At a split it decides
// which side of the waypoint the kart is on and aims at the first node of the path on that side.
c = RaceManager.Instance.GetMainCheckPointInfo(kartScript.currentWayPoint.gameObject);

	if(c.twoWays || c.isSubPath)
	{
		if(c.isSubPath && c.isTwoWayPath){
							if(kartScript.subPath == 1){
								dir = (c.parentInfo.path1[kartScript.twoWayIndex].transform.position)-cachedTransform.position;	
							}else{
								dir = (c.parentInfo.path2[kartScript.twoWayIndex].transform.position)-cachedTransform.position;	
							}
		}else{	
							if(c.isSubPath){
								dir = kartScript.positionsWaypoints[kartScript.waypointIndex].position - cachedTransform.position;
							}else{
								// The kart's position in the waypoint's local space. A positive x
								// means the kart is on the waypoint's +x side. inverseRot swaps
								// which path belongs to that side.
								dir = kartScript.positionsWaypoints[kartScript.waypointIndex].InverseTransformPoint(cachedTransform.position);

								if(dir.x > 0){
								if(c.inverseRot){
									dir = (c.path2[0].transform.position)-cachedTransform.position;		
								}else{
									dir = (c.path1[0].transform.position)-cachedTransform.position;	
								}
		
								}else{
								if(c.inverseRot){
									dir = (c.path1[0].transform.position)-cachedTransform.position;		
								}else{
									dir = (c.path2[0].transform.position)-cachedTransform.position;	
								}
									
								}
						}
		}
		
	}else{

		// Without a split or a sub path, the kart simply aims back at its current waypoint.
		dir = kartScript.positionsWaypoints[kartScript.waypointIndex].transform.position - cachedTransform.position;

	}

StartCoroutine(kartScript.WallBounceAnimation(tNormal, contactPoint, dir.normalized));

	// The wall crash clip plays on the main camera only when that camera's audio source is idle,
	// so overlapping hits do not restart it.
	if(!Camera.main.transform.audio.isPlaying){
		SoundManager.Instance.ReplaceClip(Camera.main.gameObject, "Crash_Impact_Wall", false, SoundManager.Instance.highVolume);
	}

}
}
// Player hit by an AI kart. It is skipped during a jump boost, a hard hit, or while isAlgodon is
// set.
if(tTag == "AI") {
if(!kartScript.inJumpBoost && kartScript.driveMode != BaseKart.DriveMode.HardHit && !kartScript.isAlgodon){
kartScript.driveMode = BaseKart.DriveMode.KartBounce;
kartScript.ResetValues();
// Direction is the kart's forward plus a unit vector pointing away from the other kart. Example:
// forward (0,0,1) with the other kart directly to the right gives (0,0,1) + (-1,0,0) = (-1,0,1),
// which veers left and away.
dir = cachedTransform.forward + (cachedTransform.position-col.position).normalized;

// The sign of the local contact x picks the right-side or left-side soft-crash animation.
localContact = cachedTransform.InverseTransformPoint(contactPoint);
if(localContact.x > 0)
{
kartScript.anim.CrossFade(choqueAnimDer, 0.1f, PlayMode.StopAll);
}
else
{
kartScript.anim.CrossFade(choqueAnimIzq, 0.1f, PlayMode.StopAll);
}
// The second argument reflects the direction toward the other kart about the contact normal.
kartScript.StartCoroutine(kartScript.KartBounceAnimation(dir, Vector3.Reflect((col.position - cachedTransform.position).normalized, tNormal)));

	if(!Camera.main.transform.audio.isPlaying){
		SoundManager.Instance.ReplaceClip(Camera.main.gameObject, "Crash_Impact_Wall", false, SoundManager.Instance.highVolume);
	}
	
	// A new collision voice starts only when none is stored or the last one has finished. The
	// random index avoids repeating the previous clip.
	if(impactWallSound == null || !impactWallSound.audio.isPlaying){
	collisionIndex = SetExclusiveIndex(collisionIndex, 0, 5);
	impactWallSound = SoundManager.Instance.PlayVoices(Camera.main.gameObject, "Collision", SoundManager.Instance.highVolume, collisionIndex);	
	}
}
}
// A hard hit triggers only outside an immunity window and only without cohete or isAlgodon.
// ObstacleTimer then blocks further hard hits for about 4 seconds.
if(tTag == "ObstacleStage" && kartScript.driveMode != BaseKart.DriveMode.HardHit && !noObstacleCollision && !kartScript.isCohete && !kartScript.isAlgodon){
punchedIndex = SetExclusiveIndex(punchedIndex, 0, 5);
	SoundManager.Instance.PlayVoices(Camera.main.gameObject, "Golpeado", SoundManager.Instance.midVolume, punchedIndex);
	SoundManager.Instance.ReplaceClip(Camera.main.gameObject, "Crash_Impact_Wall", false, SoundManager.Instance.highVolume);
  kartScript.StartCoroutine(kartScript.HardHitAimation());
  kartScript.driveMode = BaseKart.DriveMode.HardHit;
  StartCoroutine(ObstacleTimer());
 
}
if(tTag == "Track"){
Debug.Log("track hit :: ");
kartScript.speed = 0;
// Projects forward onto the plane of the surface normal and looks along it with the normal as up.
// Slerp with t = 1 returns that target directly. Example: normal (0,1,0) and forward (0,0.6,0.8)
// give the projected forward (0,0,0.8), so the kart is levelled facing +z.
cachedTransform.rotation = Quaternion.Slerp(cachedTransform.rotation, Quaternion.LookRotation(cachedTransform.forward - Vector3.Dot(cachedTransform.forward, tNormal) * tNormal, tNormal), 1);
// After the rotation, carYScript adjusts the kart's height against the hit collider.
carYScript.YPos(col, tNormal, contactPoint);

}
break;
case "AI":
if(tTag == "Muro") {
// Same wall bounce as the player's, except there is no speed check. The direction is also
// normalized before the call instead of inside it.
if(aiControlScript.driveMode != BaseKart.DriveMode.Bounce && !aiControlScript.inJumpBoost && !aiControlScript.isCohete && aiControlScript.driveMode != BaseKart.DriveMode.HardHit){
aiControlScript.driveMode = BaseKart.DriveMode.Bounce;
aiControlScript.wallHitPoint = contactPoint;
aiControlScript.wallHitPoint = cachedTransform.InverseTransformPoint(aiControlScript.wallHitPoint);
if(aiControlScript.wallHitPoint.x < 0)
{
aiControlScript.alignmentDir = 1;
}
else
{
aiControlScript.alignmentDir = -1;
}
aiControlScript.ResetValues();

c = RaceManager.Instance.GetMainCheckPointInfo(aiControlScript.currentWayPoint.gameObject);

	if(c.twoWays || c.isSubPath)
	{
		if(c.isSubPath && c.isTwoWayPath){
							if(aiControlScript.subPath == 1){
								dir = (c.parentInfo.path1[aiControlScript.twoWayIndex].transform.position)-cachedTransform.position;	
							}else{
								dir = (c.parentInfo.path2[aiControlScript.twoWayIndex].transform.position)-cachedTransform.position;	
							}
		}else{	
							if(c.isSubPath){
								dir = aiControlScript.positionsWaypoints[aiControlScript.waypointIndex].position - cachedTransform.position;
							}else{
								dir = aiControlScript.positionsWaypoints[aiControlScript.waypointIndex].InverseTransformPoint(cachedTransform.position);
								if(dir.x > 0){
								if(c.inverseRot){
									dir = (c.path2[0].transform.position)-cachedTransform.position;		
								}else{
									dir = (c.path1[0].transform.position)-cachedTransform.position;	
								}
		
								}else{
								if(c.inverseRot){
									dir = (c.path1[0].transform.position)-cachedTransform.position;		
								}else{
									dir = (c.path2[0].transform.position)-cachedTransform.position;	
								}
									
								}
						}
		}

	}else{
		dir = aiControlScript.positionsWaypoints[aiControlScript.waypointIndex].transform.position - cachedTransform.position;
	}

	dir.Normalize();
StartCoroutine(aiControlScript.WallBounceAnimation(tNormal, contactPoint, dir));

}
}
// An AI kart bounces off both AI and Player karts in the same way. The two branches below pass the
// same arguments.
if(tTag == "AI" || tTag == "Player") {
if(!aiControlScript.inJumpBoost && aiControlScript.driveMode != BaseKart.DriveMode.HardHit  && !aiControlScript.isAlgodon){
aiControlScript.driveMode = BaseKart.DriveMode.KartBounce;
aiControlScript.ResetValues();
dir = cachedTransform.forward + (cachedTransform.position-col.position).normalized;
localContact = cachedTransform.InverseTransformPoint(contactPoint);
if(localContact.x > 0)
{
aiControlScript.anim.CrossFade(choqueAnimDer, 0.1f, PlayMode.StopAll);
}
else
{
aiControlScript.anim.CrossFade(choqueAnimIzq, 0.1f, PlayMode.StopAll);
}
if(tTag == "AI"){
aiControlScript.StartCoroutine(aiControlScript.KartBounceAnimation(dir.normalized, Vector3.Reflect((col.position - cachedTransform.position).normalized, tNormal)));
}else{
aiControlScript.StartCoroutine(aiControlScript.KartBounceAnimation(dir.normalized, Vector3.Reflect((col.position - cachedTransform.position).normalized, tNormal)));
}

}
}
if(tTag == "ObstacleStage" && aiControlScript.driveMode != BaseKart.DriveMode.HardHit && !noObstacleCollision && !aiControlScript.isCohete && !aiControlScript.isAlgodon){
aiControlScript.StartCoroutine(aiControlScript.HardHitAimation());
aiControlScript.driveMode = BaseKart.DriveMode.HardHit;
StartCoroutine(ObstacleTimer());
}
// AI track hits are ignored in cohete mode. Otherwise the kart stops, is restored to the last
// sampled position, and is then realigned to the surface.
if(tTag == "Track" && aiControlScript.driveMode != BaseKart.DriveMode.cohete){
aiControlScript.speed = 0;
cachedTransform.position = previousPosition;
cachedTransform.rotation = Quaternion.Slerp(cachedTransform.rotation, Quaternion.LookRotation(cachedTransform.forward - Vector3.Dot(cachedTransform.forward, tNormal) * tNormal, tNormal), 1);
carYScript.YPos(col, tNormal, contactPoint);

}
break;
}


}

/// <summary>
/// Leaving a JumpBoost trigger moves the kart into AirBoost. The object's name, not its tag,
/// identifies the trigger.
/// </summary>
void TriggerExitFunc(Transform tTransform, string tTag){
switch(temTag){
case "Player":
if(tTransform.name == "JumpBoost")
{
kartScript.driveMode = BaseKart.DriveMode.AirBoost;
}
break;
case "AI":
if(tTransform.name == "JumpBoost")
{
aiControlScript.driveMode = BaseKart.DriveMode.AirBoost;
}
break;
}
}
/// <summary>
/// Trigger handler for the two kart kinds. Jump ramps, landings, waypoints, the finish line, item
/// hazards, coins, speed strips and lights are told apart by object name or tag. Several checks can
/// match the same trigger because each is a separate if.
/// </summary>
void TriggerDetectFunc(Transform tTransform, string tTag){
switch(temTag){
case "Player":
// Entering a jump ramp, unless the kart is OutOfTrack. The ramp needs a child named "Landing",
// which in turn has a child named "EndPoint". These become the landing target and the midpoint of
// the jump.
if(tTransform.name == "JumpBoost" && kartScript.driveMode != BaseKart.DriveMode.OutOfTrack)
{
UIHUDView.Instance.HidePickupView();
UIHUDView.Instance.HideEquipmentView();
kartScript.isCol = false;
kartScript.colTransform = tTransform;
kartScript.landingPos =kartScript.colTransform.FindChild("Landing").transform;
kartScript.midPoint = kartScript.landingPos.FindChild("EndPoint").transform;

kartScript.driveMode = BaseKart.DriveMode.Boost;
if(kartScript.fullParticlesOn){
kartScript.boostPart.Play();
}
// The acceleration clip crossfades in, and its loop is queued with PlayNow so it starts right
// away.
kartScript.anim.CrossFade(accel, 0.1f, PlayMode.StopSameLayer);
kartScript.anim.CrossFadeQueued(accelLoop, 0.1f, QueueMode.PlayNow);



saltoIndex = SetExclusiveIndex(saltoIndex, 0, 5);
SoundManager.Instance.PlayVoices(Camera.main.gameObject, "Salto", SoundManager.Instance.midVolume, saltoIndex);

}
// Landing is accepted only while the kart is falling, which ends the jump.
if(kartScript != null && kartScript.driveMode == BaseKart.DriveMode.Fall && tTransform.name == "Landing")
{
kartScript.driveMode = BaseKart.DriveMode.Land;

}
if(tTag == "WayPoint")
{
	// The previous waypoint is kept only when one was already set, so the first waypoint does not
	// overwrite it with null.
	if(kartScript.currentWayPoint != null)
kartScript.prevWayPoint = kartScript.currentWayPoint;

c = RaceManager.Instance.GetMainCheckPointInfo(tTransform.gameObject);
// ClipPlaneSet runs only for the player's kart. The AI branch does not call it.
c.ClipPlaneSet();
kartScript.currentWayPoint = tTransform;

		if(c.twoWays || c.isSubPath)
		{
			// The player always asks for lane 3. AI karts pass their difficulty instead.
			kartScript.xLanePosition = c.UseProposedXLane(3,false);
			if(c.isSubPath)
			kartScript.subWaypointPassed = tTransform;
			else
			kartScript.waypointPassed = tTransform;

			kartScript.SubWaypoints(c);
		}else{
			kartScript.xLanePosition = c.UseProposedXLane(3,false);


			kartScript.waypointPassed = tTransform;
			kartScript.Waypoints();
		}
}
if(tTransform.name == "FinishLine")
{

	if(kartScript.currentWayPoint != null)
	kartScript.prevWayPoint = kartScript.currentWayPoint;

			kartScript.currentWayPoint = tTransform;
			kartScript.waypointPassed = tTransform;

			// A finish crossing counts as a lap only when midLap is set or no lap has been counted
			// yet. midLap is then cleared, so crossing twice in a row does not add two laps.
			// Example for 3 laps: crossings take lap to 1, 2, 3, 4. Lap 2 plays Meta2, lap 3 plays
			// MetaFinal and Final_Lap, and lap 4 ends the race.
			if(kartScript.midLap || rankScript.lap == 0){
			rankScript.lap++;
				if(rankScript.lap == RaceManager.Instance.raceLaps -1 && RaceManager.Instance.raceLaps == 3){
				SoundManager.Instance.PlayVoices(Camera.main.gameObject, "Meta2", SoundManager.Instance.midVolume, 0);
				} else if(RaceManager.Instance.raceLaps != 1 &&  rankScript.lap == RaceManager.Instance.raceLaps){
				Debug.Log("ultima :: " + RaceManager.Instance.raceLaps);
				SoundManager.Instance.PlayVoices(Camera.main.gameObject, "MetaFinal", SoundManager.Instance.midVolume, 0);
				}

			kartScript.midLap = false;
			
				// The HUD lap counter stops at raceLaps and never shows the lap that ends the
				// race.
				if(rankScript.lap <= RaceManager.Instance.raceLaps)
				UIHUDView.Instance.SetLap(rankScript.lap);
			}
			if(rankScript.lap > RaceManager.Instance.raceLaps)
			{

			RaceManager.Instance.raceOver = true;

			// The race is won only when the player's racePosition is 1. Any other position marks
			// it lost.
			if(rankScript.racePosition == 1){
			SoundManager.Instance.StopLevelMusic();
			SoundManager.Instance.PlaySounds(Camera.main.gameObject, "ChavoKart_FinCarrera", 	SoundManager.Instance.midVolume, false);
			RaceManager.Instance.raceWon = true;
			RaceManager.Instance.raceLost = false;
			}else{

			RaceManager.Instance.raceLost = true;
			RaceManager.Instance.raceWon = false;
			}
			
			SoundManager.Instance.ReplaceClip(kartScript.engineSound, "Motor_Grande_Default", false, SoundManager.Instance.lowVolume);
			kartScript.ResetValues();


				// Every AI kart is put into End together with the player when the player finishes.
				for(int i = 0; i < RaceManager.Instance.aiControlScripts.Length; i++){
				RaceManager.Instance.aiControlScripts[i].driveMode = BaseKart.DriveMode.End;
				}

				// maxSpeed 0 with speed 30 leaves the kart coasting from 30 in End mode.
				kartScript.maxSpeed = 0;
				kartScript.speed = 30;
				kartScript.DisableCohete();

				UIHUDView.Instance.HidePickupView();
				UIHUDView.Instance.HideEquipmentView();
				kartScript.driveMode = BaseKart.DriveMode.End;
			
			}else if(RaceManager.Instance.raceLaps != 1 &&  rankScript.lap == RaceManager.Instance.raceLaps ){
			SoundManager.Instance.PlaySounds(Camera.main.gameObject, "Final_Lap", 	SoundManager.Instance.highVolume, false);
			}
}
// Canicas are ignored while a canica or pinata effect is active. When cornet, cohete or isAlgodon
// is active, the item is returned to the pool and a hit effect is shown 1 unit up and 10 ahead for
// 2 seconds. Otherwise the kart takes the Canica effect.
if(tTransform.name == "canicas" && !kartScript.isCanica && ! kartScript.isPinata){

kartScript.isCol = true;
	if(kartScript.isCohete || kartScript.isAlgodon || kartScript.cornet.activeSelf) {
	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject, true);
	kartScript.canicasPart = NewObjectPoolerScript.current.GetPooledObject("CanicasHit", cachedTransform.TransformPoint(0f, 1f, 10f), Quaternion.identity, false, cachedTransform);
	kartScript.canicasPart.SetActive(true);
	NewObjectPoolerScript.current.ReturnPooledObject(kartScript.canicasPart, 2f);
	}else{
	
	punchedIndex = SetExclusiveIndex(punchedIndex, 0, 5);
	SoundManager.Instance.PlayVoices(Camera.main.gameObject, "Golpeado", SoundManager.Instance.midVolume, punchedIndex);

	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject, true);

	StartCoroutine(kartScript.Canica());
	}
}
// Pinata hit, with the same protection rule as canicas. Protected karts get an explosion and
// confetti effect and a sound instead of the Pinata effect.
if(tTransform.name == "pinatas" && !kartScript.isPinata && !kartScript.isCanica){

kartScript.isCol = true;
	if(kartScript.cornet.activeSelf || kartScript.isCohete || kartScript.isAlgodon){
	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject, true);
	SoundManager.Instance.PlaySounds(Camera.main.gameObject, "Pinata_Explosion", SoundManager.Instance.highVolume, false);
	kartScript.pinataPart = NewObjectPoolerScript.current.GetPooledObject("PinataExplosion", cachedTransform.TransformPoint(0f, 1f, 10f), Quaternion.identity, false, cachedTransform);
	kartScript.pinataConfetiPart = NewObjectPoolerScript.current.GetPooledObject("PinataConfeti", cachedTransform.TransformPoint(0f, 1f, 10f), Quaternion.identity, false, cachedTransform);
	kartScript.pinataPart.SetActive(true);
	kartScript.pinataConfetiPart.SetActive(true);
	NewObjectPoolerScript.current.ReturnPooledObject(kartScript.pinataPart, 2f);
	NewObjectPoolerScript.current.ReturnPooledObject(kartScript.pinataConfetiPart, 2f);


	}else{
	
	punchedIndex = SetExclusiveIndex(punchedIndex, 0, 5);
	SoundManager.Instance.PlayVoices(Camera.main.gameObject, "Golpeado", SoundManager.Instance.midVolume, punchedIndex);
	StartCoroutine(kartScript.Pinata());
	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject, true);

	}
}
// Periodico hits are ignored only during a canica effect, unlike the other items.
if(tTransform.name == "periodico" && !kartScript.isCanica){

	if(kartScript.cornet.activeSelf || kartScript.isCohete || kartScript.isAlgodon){
	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject, true);
	}else{
		
	punchedIndex = SetExclusiveIndex(punchedIndex, 0, 5);
	SoundManager.Instance.PlayVoices(Camera.main.gameObject, "Golpeado", SoundManager.Instance.midVolume, punchedIndex);

	StartCoroutine(kartScript.Periodico());
	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject, true);

	}
}
// A ball hits only when it is registered as active and belongs to another kart. In both outcomes
// it is removed from activeBalls so it cannot hit again.
if(tTransform.name == "pelotaQuico"){
p = RaceManager.Instance.GetActiveBall(tTransform.gameObject);
if(p != null && p.controller.transform != cachedTransform){

	kartScript.isCol = true;
	if(kartScript.cornet.activeSelf || kartScript.isCohete || kartScript.isAlgodon) {
	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject);
	SoundManager.Instance.PlaySounds(Camera.main.gameObject, "Pelota2", SoundManager.Instance.highVolume, false);
	kartScript.pelotaHit = NewObjectPoolerScript.current.GetPooledObject("PelotaExplosion", cachedTransform.TransformPoint(0f, 0.5f, 10f), cachedTransform.rotation, false, cachedTransform);
	kartScript.pelotaHit.SetActive(true);
	NewObjectPoolerScript.current.ReturnPooledObject(kartScript.pelotaHit, 2f);
	}else{
		
	punchedIndex = SetExclusiveIndex(punchedIndex, 0, 5);
	SoundManager.Instance.PlayVoices(Camera.main.gameObject, "Golpeado", SoundManager.Instance.midVolume, punchedIndex);
	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject);
	StartCoroutine(kartScript.Pelota());
	}
	
RaceManager.Instance.activeBalls.Remove(p);
}
}
if(tTransform.name == "Coin") {
SoundManager.Instance.PlaySounds(Camera.main.gameObject, "Moneda", SoundManager.Instance.lowVolume, false);
// The coin is hidden rather than returned to the pool. CoinTimer reactivates it after 1 second.
// This local c is separate from the checkpoint field c.
tTransform.gameObject.SetActive(false);
GameObject c = NewObjectPoolerScript.current.GetPooledObject("coin pickup", cachedTransform.TransformPoint(0f, 1.5f, 0f), Quaternion.identity, true, cachedTransform);
c.SetActive(true);
UIHUDView.Instance.Coins++;
StartCoroutine(CoinTimer(c, tTransform));
}
// Speed strips are ignored during isAlgodon or cohete. Boost speed and duration come from the
// strip's registered info.
if(tTransform.CompareTag("Speedstrip") && !kartScript.isAlgodon && !kartScript.isCohete) {
s = RaceManager.Instance.GetSpeedStripInfo(tTransform.gameObject);
StartCoroutine(kartScript.SpeedStrip(s.boostSpeed, s.boostTime));
}
// Light triggers use the same hard-hit rule and immunity window as ObstacleStage collisions.
if(tTag == "Light" && kartScript.driveMode != BaseKart.DriveMode.HardHit && !noObstacleCollision && !kartScript.isCohete && !kartScript.isAlgodon){
punchedIndex = SetExclusiveIndex(punchedIndex, 0, 5);
	SoundManager.Instance.PlayVoices(Camera.main.gameObject, "Golpeado", SoundManager.Instance.midVolume, punchedIndex);
  StartCoroutine(kartScript.HardHitAimation());
  kartScript.driveMode = BaseKart.DriveMode.HardHit;
  StartCoroutine(ObstacleTimer());
 
}
break;
case "AI":
if(tTransform.name == "JumpBoost" && aiControlScript.driveMode != BaseKart.DriveMode.OutOfTrack)
{
aiControlScript.isCol = false;
aiControlScript.colTransform = tTransform;
aiControlScript.landingPos =aiControlScript.colTransform.FindChild("Landing").transform;
aiControlScript.midPoint = aiControlScript.landingPos.FindChild("EndPoint").transform;
aiControlScript.driveMode = BaseKart.DriveMode.Boost;

// AI karts use a 0.7 second crossfade and queue the loop with CompleteOthers, so the loop waits
// for the acceleration clip to finish.
aiControlScript.anim.CrossFade(accel, 0.7f, PlayMode.StopSameLayer);
aiControlScript.anim.CrossFadeQueued(accelLoop, 0.1f, QueueMode.CompleteOthers);
}
if(aiControlScript != null && aiControlScript.driveMode == BaseKart.DriveMode.Fall && tTransform.name == "Landing")
{
aiControlScript.driveMode = BaseKart.DriveMode.Land;

}

if(tTag == "WayPoint")
{

		if(aiControlScript.currentWayPoint != null)
		aiControlScript.prevWayPoint = aiControlScript.currentWayPoint;

c = RaceManager.Instance.GetMainCheckPointInfo(tTransform.gameObject);

aiControlScript.currentWayPoint = tTransform;

		if(c.twoWays || c.isSubPath)
		{
			aiControlScript.xLanePosition = c.UseProposedXLane(RaceManager.Instance.GetAiDifficultyScritp(gameObject).difficulty, false);
			if(c.isSubPath)
			aiControlScript.subWaypointPassed = tTransform;
			else
			aiControlScript.waypointPassed = tTransform;

			aiControlScript.SubWaypoints(c);
		}else{
			aiControlScript.xLanePosition = c.UseProposedXLane(RaceManager.Instance.GetAiDifficultyScritp(gameObject).difficulty, false);
			// At a plain checkpoint flagged as the last sub point, the waypoint is stored as the
			// sub waypoint passed.
			if(c.isLastSubPoint)
			aiControlScript.subWaypointPassed = tTransform;
			else
			aiControlScript.waypointPassed = tTransform;
			aiControlScript.Waypoints();
		}
}
if(tTransform.name == "FinishLine")
{

		if(aiControlScript.currentWayPoint != null)
		aiControlScript.prevWayPoint = aiControlScript.currentWayPoint;

				aiControlScript.currentWayPoint = tTransform;
				aiControlScript.waypointPassed = tTransform;
			
				if(aiControlScript.midLap || rankScript.lap == 0){

				rankScript.lap++;
				aiControlScript.midLap = false;
				}

			// Both branches choose a finish-line lane and advance waypoints. Only past the last
			// lap is the AI also put into End.
			if(rankScript.lap <= RaceManager.Instance.raceLaps)
			{
				aiControlScript.xLanePosition = RaceManager.Instance.finishLineInfo.UseProposedXLane(RaceManager.Instance.GetAiDifficultyScritp(gameObject).difficulty, false);
				aiControlScript.Waypoints();
			}
			else
			{
				aiControlScript.xLanePosition = RaceManager.Instance.finishLineInfo.UseProposedXLane(RaceManager.Instance.GetAiDifficultyScritp(gameObject).difficulty, false);
				aiControlScript.Waypoints();
			aiControlScript.driveMode = BaseKart.DriveMode.End;

				// When the race is still running and this AI finishes with racePosition equal to
				// the competitor count minus one, the player's race ends as lost. Example: with 4
				// competitors, an AI finishing at position 3 does this.
				if(RaceManager.Instance.raceOver == false && rankScript.racePosition == RaceManager.Instance.competitors.Count - 1){
				RaceManager.Instance.kartScriptMain.maxSpeed = 0;
				RaceManager.Instance.kartScriptMain.speed = 30;
				RaceManager.Instance.kartScriptMain.DisableCohete();
				RaceManager.Instance.raceOver = true;
				RaceManager.Instance.kartScriptMain.ResetValues();

				UIHUDView.Instance.HidePickupView();
				UIHUDView.Instance.HideEquipmentView();
				RaceManager.Instance.kartScriptMain.driveMode = BaseKart.DriveMode.End;
				RaceManager.Instance.raceLost = true;
				RaceManager.Instance.raceWon = false;
				}
			}
			
			
}
if(tTransform.name == "canicas" && !aiControlScript.isCanica && !aiControlScript.isPinata){

aiControlScript.isCol = true;
	if(aiControlScript.cornet.activeSelf || aiControlScript.isCohete|| aiControlScript.isAlgodon){
	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject, true);
	aiControlScript.canicasPart = NewObjectPoolerScript.current.GetPooledObject("CanicasHit", cachedTransform.TransformPoint(0f, 1f, 10f), Quaternion.identity, false, cachedTransform);
	aiControlScript.canicasPart.SetActive(true);
	NewObjectPoolerScript.current.ReturnPooledObject(aiControlScript.canicasPart, 2f);
	}else{
	
	// For AI victims, the punch voice plays only when the player's kart has recorded this item as
	// whoPlayerHit.
	if(RaceManager.Instance.kartScriptMain.whoPlayerHit != null && RaceManager.Instance.kartScriptMain.whoPlayerHit == tTransform){
	punchIndex = SetExclusiveIndex(punchIndex, 0, 5);
	SoundManager.Instance.PlayVoices(Camera.main.gameObject, "Golpe", SoundManager.Instance.midVolume, punchIndex);
	}

	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject, true);

	StartCoroutine(aiControlScript.Canica());
	}
}
if(tTransform.name == "pinatas" && !aiControlScript.isCanica && !aiControlScript.isPinata){

aiControlScript.isCol = true;
	if(aiControlScript.cornet.activeSelf || aiControlScript.isCohete || aiControlScript.isAlgodon){
	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject, true);
	aiControlScript.pinataPart = NewObjectPoolerScript.current.GetPooledObject("PinataExplosion", cachedTransform.TransformPoint(0f, 1f, 10f), Quaternion.identity, false, cachedTransform);
	aiControlScript.pinataConfetiPart = NewObjectPoolerScript.current.GetPooledObject("PinataConfeti", cachedTransform.TransformPoint(0f, 1f, 10f), Quaternion.identity, false, cachedTransform);
	aiControlScript.pinataPart.SetActive(true);
	aiControlScript.pinataConfetiPart.SetActive(true);
	NewObjectPoolerScript.current.ReturnPooledObject(aiControlScript.pinataPart, 2f);
	NewObjectPoolerScript.current.ReturnPooledObject(aiControlScript.pinataConfetiPart, 2f);

	}else{
	
			if(RaceManager.Instance.kartScriptMain.whoPlayerHit != null && RaceManager.Instance.kartScriptMain.whoPlayerHit == tTransform){
			punchIndex = SetExclusiveIndex(punchIndex, 0, 5);
			SoundManager.Instance.PlayVoices(Camera.main.gameObject, "Golpe", SoundManager.Instance.midVolume, punchIndex);
			}

	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject, true);
	StartCoroutine(aiControlScript.Pinata());

	}
}
if(tTransform.name == "periodico" && !aiControlScript.isCanica){
Debug.Log("periodico1");

	if(aiControlScript.cornet.activeSelf || aiControlScript.isCohete || aiControlScript.isAlgodon){
	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject, true);
	}else{
	
	if(RaceManager.Instance.kartScriptMain.whoPlayerHit != null && RaceManager.Instance.kartScriptMain.whoPlayerHit == tTransform){
	punchIndex = SetExclusiveIndex(punchIndex, 0, 5);
	SoundManager.Instance.PlayVoices(Camera.main.gameObject, "Golpe", SoundManager.Instance.midVolume, punchIndex);
	}


	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject, true);
	StartCoroutine(aiControlScript.Periodico());

	}
}
if(tTransform.name == "pelotaQuico"){
p = RaceManager.Instance.GetActiveBall(tTransform.gameObject);
if(p != null && p.controller.transform != cachedTransform){

	aiControlScript.isCol = true;
	if(aiControlScript.cornet.activeSelf || aiControlScript.isCohete || aiControlScript.isAlgodon) {
	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject);
	SoundManager.Instance.PlaySounds(cachedTransform.gameObject, "Pelota2", SoundManager.Instance.highVolume, false);
	aiControlScript.pelotaHit = NewObjectPoolerScript.current.GetPooledObject("PelotaExplosion", cachedTransform.TransformPoint(0f, 0.5f, 10f), cachedTransform.rotation, false, cachedTransform);
	aiControlScript.pelotaHit.SetActive(true);
	NewObjectPoolerScript.current.ReturnPooledObject(aiControlScript.pelotaHit, 2f);
	}else{
	// When the player's ball hits an unprotected AI kart, the sound and the punch voice are played
	// and an explosion is taken from the pool.
	if(RaceManager.Instance.kartScriptMain.whoPlayerHit != null && RaceManager.Instance.kartScriptMain.whoPlayerHit == tTransform.transform){
			SoundManager.Instance.PlaySounds(cachedTransform.gameObject, "Pelota2", SoundManager.Instance.highVolume, false);
			aiControlScript.pelotaHit = NewObjectPoolerScript.current.GetPooledObject("PelotaExplosion", cachedTransform.TransformPoint(0f, 0.5f, 10f), cachedTransform.rotation, false, cachedTransform);
			punchIndex = SetExclusiveIndex(punchIndex, 0, 5);
			SoundManager.Instance.PlayVoices(Camera.main.gameObject, "Golpe", SoundManager.Instance.midVolume, punchIndex);
		}
	NewObjectPoolerScript.current.ReturnPooledObject(tTransform.gameObject);
	StartCoroutine(aiControlScript.Pelota());
	}
RaceManager.Instance.activeBalls.Remove(p);

}
}
if(tTransform.CompareTag("Speedstrip") && !aiControlScript.isAlgodon && !aiControlScript.isCohete) {
s = RaceManager.Instance.GetSpeedStripInfo(tTransform.gameObject);
StartCoroutine(aiControlScript.SpeedStrip(s.boostSpeed, s.boostTime));
}
if(tTag == "Light" && aiControlScript.driveMode != BaseKart.DriveMode.HardHit && !noObstacleCollision && !aiControlScript.isCohete  && !aiControlScript.isAlgodon){
	
  StartCoroutine(aiControlScript.HardHitAimation());
  aiControlScript.driveMode = BaseKart.DriveMode.HardHit;
  StartCoroutine(ObstacleTimer());
 
}
break;
}
}

/// <summary>
/// Runs only for the player after the race is over. A wall hit turns the kart along the wall
/// normal. Speed above 8 is halved and anything else is set to 8. Example: 20 becomes 10 and 6
/// becomes 8.
/// </summary>
void EndCollsiionDetection(Transform col, Vector3 contactPoint, string tTag, Vector3 tNormal) {
if(col.CompareTag("Muro")) {
			kartScript.dir = tNormal;

			if(kartScript.speed > 8){
			kartScript.speed = kartScript.speed * 0.5f;
			}else{
			kartScript.speed = 8;
			}
}
}

void OnTriggerExit(Collider col)
{
TriggerExitFunc(col.transform, col.tag);
}
/// <summary>
/// Collisions are ignored while paused. After the race ends, the player uses the reduced end
/// handler, while AI karts keep full collision handling.
/// </summary>
void OnCollisionEnter(Collision col) {
if(RaceManager.Instance.gamePaused == false)
		{
			if(RaceManager.Instance.raceOver == false){
				// Only the first contact point and its normal are used.
				CollisionDetectionFunc(col.transform, col.contacts[0].point, col.transform.tag, col.contacts[0].normal);
			}else{
				if(temTag == "Player"){
					EndCollsiionDetection(col.transform, col.contacts[0].point, col.transform.tag, col.contacts[0].normal);
				}else{
				CollisionDetectionFunc(col.transform, col.contacts[0].point, col.transform.tag, col.contacts[0].normal);
				}
			}
		}
}

/// <summary>
/// Declared as a coroutine. During the race, contact with Player, AI or Muro objects is handled
/// again each time Unity reports it. The wait of five frame times comes after the handling, so it
/// only delays the end of the coroutine. After the race, only AI karts keep handling stays.
/// </summary>
IEnumerator OnCollisionStay(Collision col) {
			if(RaceManager.Instance.gamePaused == false)
			{
			if(RaceManager.Instance.raceOver == false){
				if(col.transform.CompareTag("Player") || col.transform.CompareTag("AI") || col.transform.CompareTag("Muro"))
				{
				CollisionDetectionFunc(col.transform, col.contacts[0].point, col.transform.tag, col.contacts[0].normal);
				}

			yield return new WaitForSeconds(Time.deltaTime*5);
			}else{
				if(temTag == "AI"){
					CollisionDetectionFunc(col.transform, col.contacts[0].point, col.transform.tag, col.contacts[0].normal);
				yield return new WaitForSeconds(Time.deltaTime*5);
				}
			}
			}
			
}
void OnTriggerEnter(Collider col)
{
TriggerDetectFunc(col.transform, col.transform.tag);
}


/// <summary>
/// Re-enables the collected coin after 1 second and returns the pickup effect to the pool.
/// </summary>
IEnumerator CoinTimer(GameObject g, Transform t){
yield  return new  WaitForSeconds(1f);
	t.gameObject.SetActive(true);
	NewObjectPoolerScript.current.ReturnPooledObject(g);
}
/// <summary>
/// Counts obstacleTimer down by the frame time each frame while noObstacleCollision is true. It
/// then restores the 4 second value and clears the flag.
/// </summary>
IEnumerator ObstacleTimer(){
noObstacleCollision = true;
while(obstacleTimer > 0){
obstacleTimer -= Time.deltaTime;
yield return null;
}
obstacleTimer = 4f;
noObstacleCollision = false;
}
}
