/*
 * Drives one kart's shared behaviour for the human player, AI rivals and power-up objects,
 * choosing each branch from the GameObject tag stored in typeOfPlayer. Start caches components,
 * snapshots the base tuning into the ini fields and fills positionsWaypoints from RaceManager's
 * checkpoints. Waypoints and SubWaypoints then pick the next checkpoint, pass it through
 * ChooseNode to set target, and call SpawnToLastWayPoint when a kart hits checkpoints out of
 * order. Power-up and hit coroutines temporarily change speed, maxSpeed, accelleration, turnSpeed
 * and driveMode, then restore them from the ini snapshots. The shared is* flags let effects block
 * or cut short one another, and almost every timer counts only frames in which
 * RaceManager.gamePaused is false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent( typeof( AudioSource ) )]

public class BaseKart : OptimizedGameObject
{
    #region Variables

    /// <summary>
    /// States the kart can be in. This class sets Start, HardHit, Slide, cohete, Boost and Drive
    /// and compares against End. The other values are only declared here.
    /// </summary>
    public enum DriveMode
    {
        Drive,
        Bounce,
        KartBounce,
        Boost,
        AirBoost,
        Fall,
        Land,
        cohete,
        End,
        Start,
        Slide,
        HardHit,
        BallHit,
        Pause,
        OutOfTrack
    }
    public DriveMode driveMode;
    /// <summary>
    /// Start sets this to Start together with driveMode. Nothing else in this class writes it.
    /// </summary>
    public DriveMode saveState;

    private AIDifficulty aiDifScript;
    public CarYPos yPosScript;
    public SlopeDetection slopeDetectScript;
    public MainCamera mainCamScript;
    public Rank rankScript;
    public PeriodicoContainer perCont;
    public GameObject Player;

    /// <summary>
    /// Copied from the GameObject tag in Start. The code branches on "Player", "AI" and "PowerUp".
    /// Any other tag gets the non-PowerUp setup but none of the player-only or AI-only steps.
    /// </summary>
    protected string typeOfPlayer;
    public Vector3 lastPosition;
    public Quaternion lastRotation;

    /// <summary>
    /// Current forward speed. SpeedControl moves it toward maxSpeed, and the hit and power-up
    /// coroutines also set it directly, for example to 0 on a hard hit or to iniMaxSpeed when a
    /// boost starts.
    /// </summary>
    public float speed = 30;
    public float maxSpeed = 35;
    public float minSpeed = 15;
    public float accelleration = 10.0f;
    public float turnSpeed = 45.0f;
    public float handling = 1;
    public float maxTurnSpeed = 60;
    public float maxBoostSpeed = 40;
    public float minBoostTime = 0.5f;
    public float maxBoostTime = 2.0f;
    public float fallTime = 1.0f;
    public float jumpBoostSpeed = 35;

    public Animation anim;
    public bool animating;
    /// <summary>
    /// Snapshots of the tuning taken once in Start. Every power-up and hit restores maxSpeed and
    /// accelleration from these, so changing speed or maxSpeed after Start does not change the
    /// value the kart returns to.
    /// </summary>
    public float iniMaxSpeed, iniSpeed, iniAccelleraton;
    private float iniHandling;
    /// <summary>
    /// Copied back into turnSpeed by ResetValues for AI karts, by Drift when a drift ends, and at
    /// the end of the algodon and cohete effects.
    /// </summary>
    protected float iniTurnSpeed;
    /// <summary>
    /// HardHitAimation sets this to 16, then 10, and ramps it every unpaused frame while the kart
    /// moves along dir during the bounce.
    /// </summary>
    public float hitForce;

    public bool turnLeft;
    public bool turnRight;
    protected bool drift;
    public bool boost;
    public float wheelTurn;
    /// <summary>
    /// Drift compares this with minBoostTime to decide whether a drift ends in a boost.
    /// ResetValues, SlideAnimation and HardHitAimation zero it.
    /// </summary>
    public float boostTime;

    public ParticleSystem leftDrift;
    public ParticleSystem rightDrift;
    public ParticleSystem boostPart;

    protected float fallTimer;

    public Vector3 dir;
    public Transform colTransform;
    public Transform landingPos;

    public float bounceRayDist = 2.0f;

    public Transform midPoint;

    /// <summary>
    /// Index into positionsWaypoints of the next main checkpoint. Waypoints advances and wraps it,
    /// SpawnToLastWayPoint sets it from checkpoint data, and CheckDirection aims the kart at it.
    /// </summary>
    public int waypointIndex;
    /// <summary>
    /// Position within a split path's path1 or path2 list. SubWaypoints advances it, while
    /// Waypoints and most SpawnToLastWayPoint cases reset it to 0.
    /// </summary>
    public int twoWayIndex;

    /// <summary>
    /// World point the kart steers toward. It is always produced by ChooseNode, from either
    /// Waypoints or SubWaypoints.
    /// </summary>
    public Vector3 target;
    public Vector3 wallHitPoint;

    public float alignmentDir;
    public LayerMask wallLayer;

    public List<Transform> positionsWaypoints = new List<Transform>();
    public List<Transform> nodes = new List<Transform>();

    public Transform waypointPassed;
    public Transform subWaypointPassed;
    public Transform prevWayPoint;
    public Transform currentWayPoint;    // This is the coordinate that kart is following.
    public bool middlePointTravel;       // True if the kart should follow a midpoint to reach currentWayPoint, false if it should aim at currentWayPoint directly.
    public bool fullParticlesOn = true;

    public float driftEnableAngle = 45.0f;     // The AI starts drifting after going this far off the desired driving direction.
    /// <summary>
    /// Seconds the Rank distance must keep shrinking before CheckDirection turns the kart to face
    /// its waypoint. Start copies it into directionTimer.
    /// </summary>
    private float directionTime = 4.0f;

    private float directionTimer;

    /// <summary>
    /// Effect flags. Each is set while this kart is under that effect, and routines check them to
    /// skip, cancel or soften other effects. For example, isAlgodon and isCohete make most hits
    /// return early.
    /// </summary>
    public bool isCorneta;
    public bool isTorta;
    public bool isAlgodon;
    public bool isCanica;
    public bool isPinata;
    public bool isPelota;
    /// <summary>
    /// Cleared at the end of most hits. When it is set, EnableCornet clears it and gives the
    /// power-up back instead of using it.
    /// </summary>
    public bool isCol;

    /// <summary>
    /// Sideways offset used by ChooseNode along each waypoint's local x axis, so karts keep
    /// separate lanes through the same checkpoints.
    /// </summary>
    public float xLanePosition;
    public bool isPowerUpEffect;
    /// <summary>
    /// Copies of turnLeft and turnRight taken in Start. Periodico writes them back for non-AI karts
    /// when the effect ends.
    /// </summary>
    public bool turnRight_PowerUp;
    public bool turnLeft_PowerUp;
    public bool isPeriodico;
    public bool isCohete;

    public GameObject canicas;
    public GameObject cornet;
    public GameObject cohete;
    public GameObject algodon;
    public GameObject pinata;
    public GameObject periodico;
    public GameObject pelota;

    private float distanceToStart;

    private string objectToSpawn;

    public bool withEngineSound = false;
    public GameObject engineSound;
    /// <summary>
    /// Set in Start from the character name as 1, 2 or 3. A name outside those lists keeps the
    /// inspector value. A Player only gets an engine sound for weights 1 to 3.
    /// </summary>
    public int characterWeight;
    /// <summary>
    /// Branch selector for SubWaypoints, where 1 means path1 and any other value means path2.
    /// Waypoints resets it to 0, and EnablePelota copies it to the ball.
    /// </summary>
    public int subPath;
    public GameObject shadow;

    // Power Up
    public bool hasPowerUp;
    /// <summary>
    /// Power-up id returned by PowerUpManager.SetUppowerUp. Each Enable routine sets it back to 0
    /// when the item is used.
    /// </summary>
    public int powerUp;
    public bool inJumpBoost;
    public float supportFloat;
    public bool speedStripBoost;
    public GameObject carMesh;
    public GameObject canicasPart;
    public GameObject pinataPart;
    public GameObject pinataConfetiPart;
    public GameObject pelotaHit;
    public GameObject coheteSound;
    public GameObject coheteSound_End;

    // Effects
    public ParticleSystem wind;
    public ParticleSystem confetti;
    public ParticleSystem landingSparks;

    // Animations
    public bool midLap;
    /// <summary>
    /// Set to true for AI karts when Periodico ends.
    /// </summary>
    public bool perActive;

    /// <summary>
    /// Transform of the last object this kart dropped or launched (canicas, pinata, periodico or
    /// pelota).
    /// </summary>
    public Transform whoPlayerHit;
    public string accelLoop;
    public string idleLoop;
    public string impacto;

    // CheckPoint Info
    public CheckPointInfo c;

    // for waypoints
    private int index;
    /// <summary>
    /// Forward direction captured when a hard hit starts. The last bounce phase rotates the kart
    /// back toward it.
    /// </summary>
    private Vector3 dir2;
    /// <summary>
    /// Local shadow transform captured in Start. HardHitAimation restores the shadow to these
    /// values when it finishes.
    /// </summary>
    public Vector3 shadowPos;
    public Quaternion shadowRot;
    public Vector3 shadowScale;
    /// <summary>
    /// World position, rotation and lossy scale of the shadow captured at the start of a hard hit.
    /// The shadow is pinned to them while the kart bounces.
    /// </summary>
    public Vector3 shadowPos1;
    public Quaternion shadowRot1;
    public Vector3 shadowScale1;
    /// <summary>
    /// Scratch state for HardHitAimation. ini is where the current phase started, FinalPos and rot
    /// are restored at the end, and force is the hitForce ramp rate.
    /// </summary>
    private Vector3 FinalPos;
    private Vector3 ini; 
    private float force;
    private Quaternion rot; 

    private PelotaController pelotaScript;
    private GameObject algSound;

    /// <summary>
    /// Top speed handed to the most recent SpeedStrip call, which copies it into maxSpeed.
    /// </summary>
    private float currentSpeedStripSpeed;
    private GameObject boostSound;

    public string ganarAnim;
    public string perderAnim;
    /// <summary>
    /// Set and cleared only by Pause and UnPause.
    /// </summary>
    public bool paused;

    public PelotaIndicator pelotaInd;
    /// <summary>
    /// Filled at the end of Start from RaceManager.GetCharacterIndex for this GameObject.
    /// </summary>
    public int characterIndex = 0;

    #endregion

    #region Awake
    /// <summary>
    /// Finds the Animation component before any Start runs. Start's anim.Play, Pause and UnPause
    /// all rely on it.
    /// </summary>
    void Awake()
    {
        anim = GetComponentInChildren<Animation>();
    }
    #endregion

    #region variables Start
    /// <summary>
    /// Captures the base tuning, fetches the scene objects this kart needs and sets it to the Start
    /// drive mode. Subclasses that override it must call base.Start, or the ini snapshots,
    /// typeOfPlayer and the waypoints are never filled.
    /// </summary>
    protected virtual void Start()
    {
        iniHandling = handling;
        directionTimer = directionTime;

        iniSpeed = speed;
        iniMaxSpeed = maxSpeed;
        iniAccelleraton = accelleration;
        // Saved here so Periodico can restore the steering flags this kart started with.
        turnLeft_PowerUp = turnLeft;
        turnRight_PowerUp = turnRight;

        typeOfPlayer = tag;
        #region Player/AI Components	
        // PowerUp-tagged objects skip all of the kart-body setup below. They only get rankScript
        // and the waypoint list.
        if ( typeOfPlayer != "PowerUp" )
        {
            if ( name == "Chavo" || name == "Quico" || name == "Popis" )
            {
                characterWeight = 1;
            }
            else if ( name == "Florinda" || name == "Jirafales" || name == "Cleotilde" )
            {
                characterWeight = 2;
            }
            else if ( name == "Ramon" || name == "Barriga" )
            {
                characterWeight = 3;
            }
            // These FindChild lookups expect the kart prefab and the main camera to have children
            // with exactly these names.
            mainCamScript = Camera.main.transform.GetComponent<MainCamera>();
            rankScript = GetComponent<Rank>();
            boostPart = transform.FindChild( "SpeedWave" ).GetComponent<ParticleSystem>();
            leftDrift = transform.FindChild( "LeftDrift" ).GetComponent<ParticleSystem>();
            rightDrift = transform.FindChild( "RightDrift" ).GetComponent<ParticleSystem>();

            perCont = GetComponent<PeriodicoContainer>();
            // The newspaper overlay starts hidden. Periodico shows it for the duration of that
            // hit.
            perCont.periodico.SetActive( false );

            carMesh = perCont.carMesh;
            wind = Camera.main.transform.FindChild( "Wind Particles" ).GetComponent<ParticleSystem>();
            confetti = Camera.main.transform.FindChild( "Confetti" ).GetComponent<ParticleSystem>();
            confetti.gameObject.SetActive( false );
            landingSparks = transform.FindChild( "Landing Sparks" ).GetComponent<ParticleSystem>();

            // Starting at the finish line means the first Waypoints call takes the FinishLine
            // branch rather than an IndexOf lookup.
            currentWayPoint = RaceManager.Instance.finishLine.transform;
            cornet = transform.FindChild( "Cornet" ).gameObject;
            cohete = transform.FindChild( "Cohete" ).gameObject;
            algodon = transform.FindChild( "Algodon" ).gameObject;


            //Animation list
            accelLoop = name + " acelera loop";
            idleLoop = name + " idle";
            impacto = name + " impacto";
            ganarAnim = name + " ganar";
            perderAnim = name + " perder";

            // Caps wind particles by device class. The 100 cap applies to mid-end devices, and to
            // low-end ones only for the player.
            if ( DeviceIDManager.Instance.midEndDevice || ( DeviceIDManager.Instance.lowEndDevice && typeOfPlayer == "Player" ) )
            {
                wind.maxParticles = 100;
            }
            else if ( DeviceIDManager.Instance.toaster )
            {
                wind.maxParticles = 40;
            }
            objectToSpawn = "SoundEffect";
            pelotaInd = GameObject.Find( "PelotaIndicator" ).GetComponent<PelotaIndicator>();
        }
        #endregion
        #region AI Components
        if ( typeOfPlayer == "Player" )
        {
            if ( characterWeight == 1 )
            {
                // The loop is attached to the camera, so it plays at the listener. All three
                // weights currently use the same clip.
                engineSound = SoundManager.Instance.PlaySounds( Camera.main.gameObject, "Motor_Grande_Default", 0.1f, true );
            }
            else if ( characterWeight == 2 )
            {
                engineSound = SoundManager.Instance.PlaySounds( Camera.main.gameObject, "Motor_Grande_Default", 0.1f, true );
            }
            else if ( characterWeight == 3 )
            {
                engineSound = SoundManager.Instance.PlaySounds( Camera.main.gameObject, "Motor_Grande_Default", 0.1f, true );
            }
        }
        else if ( typeOfPlayer != "PowerUp" )
        {
            // AI karts turn off their drift dust and speed-wave objects. This is why most
            // boostPart calls elsewhere are limited to the player.
            rightDrift.transform.FindChild( "Polvo Drift Right" ).gameObject.SetActive( false );
            leftDrift.transform.FindChild( "Polvo Drift Left" ).gameObject.SetActive( false );
            boostPart.gameObject.SetActive( false );
        }
        #endregion

        #region Player/AI Components	
        if ( typeOfPlayer != "PowerUp" )
        {
            // On toaster and low-end devices every guarded particle Play, Stop and Clear call in
            // this class is skipped.
            if ( DeviceIDManager.Instance.toaster || DeviceIDManager.Instance.lowEndDevice )
            {
                fullParticlesOn = false;
            }
            withEngineSound = true;
            shadow = transform.FindChild( "Shadow" ).gameObject;
            driveMode = DriveMode.Start;
            saveState = DriveMode.Start;
            // Plays the idle clip built above, so the name must already be set.
            anim.Play( idleLoop );

            // These local values are the shadow's resting pose. HardHitAimation writes them back
            // after the bounce moves the shadow around.
            shadowPos = shadow.transform.localPosition;
            shadowRot = shadow.transform.localRotation;
            shadowScale = shadow.transform.localScale;
        }
        else
        {
            rankScript = GetComponent<Rank>();
        }
        #endregion

        // Sets a fixed mask in code, which replaces whatever was set in the inspector.
        wallLayer.value = 1024;
        // Only fills the list when it is empty, so a list assigned in the inspector is kept.
        // Calling GetWayPoints again would append a second copy of every checkpoint.
        if ( positionsWaypoints.Count == 0 )
        {
            GetWayPoints();
        }

        characterIndex = RaceManager.Instance.GetCharacterIndex ( this.gameObject );
    }
    #endregion
           
    /// <summary>
    /// Sample applies the current animation pose before the component is disabled, so the kart
    /// freezes in the frame it had reached.
    /// </summary>
    public void Pause ()
    {
        anim.Sample ();
        paused = true;
        anim.enabled = false;
    }

    public void UnPause ()
    {
        paused = false;
        anim.enabled = true;
    }

    /// <summary>
    /// Keeps RaceManager.checkPoints order, which Waypoints depends on. It looks up the array index
    /// of the checkpoint it hit and uses that same number to index positionsWaypoints.
    /// </summary>
    public void GetWayPoints()
    {
        foreach ( GameObject g in RaceManager.Instance.checkPoints )
        {
            positionsWaypoints.Add( g.transform );
        }
    }

    /// <summary>
    /// Runs forever, once per frame. If the Rank distance is smaller than it was last frame, the
    /// timer runs down. After directionTime seconds of that (4 by default), the kart snaps to face
    /// positionsWaypoints[waypointIndex] and the timer restarts. Any frame where the distance does
    /// not shrink resets the timer.
    /// </summary>
    IEnumerator CheckDirection()
    {
        while ( true )
        {
            if ( rankScript != null )
            {
                if ( rankScript.distance < distanceToStart )
                {
                    directionTimer -= Time.deltaTime;

                    if ( directionTimer <= 0.0f )
                    {
                        cachedTransform.rotation = Quaternion.LookRotation( positionsWaypoints[waypointIndex].transform.position - cachedTransform.position );
                        directionTimer = directionTime;
                    }
                }
                else
                {
                    directionTimer = directionTime;
                }
                distanceToStart = rankScript.distance;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Starts the visual and audio side of a boost. The player gets wind, the floor-boost sound and
    /// the speed wave, and every kart cross-fades into its accelerate loop unless it is under
    /// algodon, which has its own visuals. Under algodon the player's speed wave is stopped and
    /// cleared instead.
    /// </summary>
    public void EnableBoostEffect()
    {
        if ( typeOfPlayer == "Player" )
        {
            if ( fullParticlesOn )
            {
                wind.enableEmission = true;
            }

            boostSound = SoundManager.Instance.PlaySounds( Camera.main.gameObject, "Booster_Piso", SoundManager.Instance.lowVolume, false );

            if ( !isAlgodon )
            {
                if ( fullParticlesOn )
                {
                    boostPart.Play();
                }

                if ( !anim.IsPlaying( accelLoop ) )
                {
                    // Checking IsPlaying first stops the 0.9 second cross-fade from restarting on
                    // every boost call.
                    anim.CrossFade( accelLoop, 0.9f, PlayMode.StopSameLayer );
                }
            }
            else
            {
                // player is on algodon
                if ( fullParticlesOn )
                {
                    boostPart.Stop();
                    boostPart.Clear();
                }
            }

        }
        else
        {
            if ( !isAlgodon )
            {
                if ( !anim.IsPlaying( accelLoop ) )
                {
                    anim.CrossFade( accelLoop, 0.9f, PlayMode.StopSameLayer );
                }
            }
        }
    }

    /// <summary>
    /// Stops only the particles. It does not change boost, speed or animation, which callers reset
    /// themselves.
    /// </summary>
    public void DisableBoostEffect()
    {
        if ( typeOfPlayer == "Player" )
        {
            if ( fullParticlesOn )
            {
                wind.enableEmission = false;
            }
        }

        if ( !isAlgodon )
        {
            if ( fullParticlesOn )
            {
                boostPart.Stop();
            }
        }
    }

    /// <summary>
    /// Moves speed one frame's step toward maxSpeed. For example, with speed 30, maxSpeed 35,
    /// accelleration 10 and a 0.02 second frame, speed becomes 30.2.
    /// </summary>
    public void SpeedControl()
    {
        if ( speed != maxSpeed )
        {
            if ( speed < maxSpeed )
            {
                Accelerate( accelleration );
            }
            else
            {
                Deccelerate( accelleration );
            }
        }
    }

    public void Accelerate( float accellerationT )
    {
        // The clamp stops one large frame step from overshooting the cap.
        speed += accellerationT * Time.deltaTime;
        if ( speed > maxSpeed )
        {
            speed = maxSpeed;
        }
    }

    /// <summary>
    /// Lowers speed toward maxSpeed and clamps so it stops exactly at the cap. For example, speed
    /// 40, maxSpeed 35, rate 10 and a 0.02 second frame give 39.8. When speed reaches 35.1, the
    /// next step would give 34.9, and the clamp sets it to 35.
    /// </summary>
    public void Deccelerate( float accellerationT )
    {
        speed -= accellerationT * Time.deltaTime;

        if ( speed < maxSpeed )
        {
            speed = maxSpeed;
        }
    }

    /// <summary>
    /// Rotates part of the way toward targetVector on each call. allignmentSpeed is the Lerp
    /// fraction, so 0.1 closes a tenth of the remaining angle per call, which makes the turn rate
    /// depend on how often it is called.
    /// </summary>
    public void CarAllignment( Vector3 targetVector, float allignmentSpeed )
    {
        cachedTransform.rotation = Quaternion.Lerp( cachedTransform.rotation, Quaternion.LookRotation( targetVector ), allignmentSpeed );
    }

    /// <summary>
    /// Cancels drift and boost state before a hit or respawn, and clears the torta and cohete
    /// flags. The isTorta and isCohete flags are not restored afterwards, so any running
    /// EnableTorta or EnableCohete coroutine skips or changes its own ending.
    /// </summary>
    public void ResetValues()
    {
        #region AI
        if ( typeOfPlayer == "AI" )
        {
            turnSpeed = iniTurnSpeed;
        }
        #endregion

        #region Commun
        DisableBoostEffect();
        boost = false;
        drift = false;
        isTorta = false;
        isCohete = false;

        if ( fullParticlesOn )
        {
            // Clear as well as Stop removes particles already emitted, so no drift sparks stay
            // behind after the reset.
            leftDrift.Stop();
            rightDrift.Stop();
            leftDrift.Clear();
            rightDrift.Clear();
        }
        boostTime = 0;
        if ( fullParticlesOn )
        {
            if ( !isTorta || !isAlgodon || !isCohete )
            {
                if ( typeOfPlayer == "Player" )
                {
                    boostPart.Stop();
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Picks the next target on a split path through checkPointInfo.TwoWayPath and tracks progress
    /// along it. PowerUp objects just step twoWayIndex forward. Karts advance when the list entry
    /// at twoWayIndex is currentWayPoint, or switch branches when the checkpoint's subPath differs
    /// from theirs. If neither that entry nor the one before it matches, the kart is treated as off
    /// its branch and is respawned.
    /// </summary>
    public void SubWaypoints( CheckPointInfo checkPointInfo )
    {
        // This function decides in what direction to aim for.
        if ( typeOfPlayer == "PowerUp" )
        {
            target = ChooseNode( checkPointInfo.TwoWayPath( xLanePosition, twoWayIndex, currentWayPoint.gameObject, gameObject ) );
            twoWayIndex++;
        }
        else
        {
            target = ChooseNode( checkPointInfo.TwoWayPath( xLanePosition, twoWayIndex, currentWayPoint.gameObject, gameObject ) );

            // Progress checks run only on checkpoints that are not themselves a fork.
            if ( !checkPointInfo.twoWays )
            {
                if ( subPath == 1 )
                {
                    if ( checkPointInfo.parentInfo.path1[twoWayIndex].transform == currentWayPoint )
                    {
                        twoWayIndex++;
                    }
                    else if ( checkPointInfo.subPath != subPath )
                    {
                        subPath = checkPointInfo.subPath;
                        twoWayIndex++;
                    }
                    else if ( checkPointInfo.parentInfo.path1[twoWayIndex].transform != currentWayPoint && checkPointInfo.parentInfo.path1[twoWayIndex - 1].transform != currentWayPoint )
                    {
                        SpawnToLastWayPoint( RaceManager.Instance.GetSubCheckPointInfo( currentWayPoint.gameObject ) );
                    }
                }
                else
                {
                    if ( checkPointInfo.parentInfo.path2[twoWayIndex].transform == currentWayPoint )
                    {
                        twoWayIndex++;
                    }
                    else if ( checkPointInfo.subPath != subPath )
                    {
                        subPath = checkPointInfo.subPath;
                        twoWayIndex++;
                    }
                    else if ( checkPointInfo.parentInfo.path2[twoWayIndex].transform != currentWayPoint && checkPointInfo.parentInfo.path2[twoWayIndex - 1].transform != currentWayPoint )
                    {
                        SpawnToLastWayPoint( RaceManager.Instance.GetSubCheckPointInfo( currentWayPoint.gameObject ) );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Puts the kart back at currentWayPoint, stopped and facing the checkpoint's direction, or the
    /// reverse when inverseRot is set. The position comes from currentWayPoint rather than from c,
    /// so callers choose where the kart reappears through currentWayPoint.
    /// </summary>
    public void SpawnToLastWayPoint( CheckPointInfo c )
    {
        // ResetValues is skipped under algodon, so that effect's boost visuals and timer keep
        // running through the respawn.
        if ( !isAlgodon )
        {
            ResetValues();
        }

        speed = 0;
        maxSpeed = iniMaxSpeed;

        if ( !c.inverseRot )
        {
            cachedTransform.rotation = c.transform.rotation;
        }
        else
        {
            cachedTransform.rotation = Quaternion.LookRotation( -c.transform.forward );
        }

        // Sets the indices for the kind of checkpoint. With waypointNumber 5, a fork gives
        // waypointIndex 4 and twoWayIndex 0, and a sub-path point gives 4 and 5. A last sub-point
        // uses its parent's number, and a normal checkpoint gives 5 and 0.
        if ( c.twoWays )
        {
            waypointIndex = c.waypointNumber - 1;
            twoWayIndex = 0;
        }
        else if ( c.isSubPath )
        {
            waypointIndex = c.waypointNumber - 1;
            twoWayIndex = c.waypointNumber;
        }
        else if ( c.isLastSubPoint )
        {
            waypointIndex = c.parentInfo.waypointNumber;
            twoWayIndex = 0;
        }
        else
        {
            waypointIndex = c.waypointNumber;
            twoWayIndex = 0;
        }
        cachedTransform.position = currentWayPoint.transform.position;
        // dir is reset to the new facing so the kart does not keep moving in its pre-respawn
        // direction.
        dir = cachedTransform.forward;
    }

    /// <summary>
    /// Called when a checkpoint has been passed. Resets the split-path state, updates waypointIndex
    /// from the checkpoint's position in the track order, and respawns karts that hit checkpoints
    /// out of order. It then aims at the new waypoint and lets AI karts decide whether to drift.
    /// </summary>
    public void Waypoints()
    { //This function checks the position of the car relative to the waypoints.
        twoWayIndex = 0;
        subPath = 0;

        // Reaching waypoint 10 flags the kart as past mid-lap.
        if ( waypointIndex == 10 )
        {
            midLap = true;
        }

        if ( typeOfPlayer == "PowerUp" )
        {
            // CheckPoint Validation
            c = RaceManager.Instance.GetMainCheckPointInfo( currentWayPoint.gameObject );

            c = RaceManager.Instance.GetMainCheckPointInfo( currentWayPoint.gameObject );
            waypointIndex = c.waypointNumber;

            if ( waypointIndex >= positionsWaypoints.Count )
            {
                waypointIndex = 0;
            }
        }
        else
        {
            index = 0;
            if ( currentWayPoint.name != "FinishLine" )
            {
                // Array.IndexOf returns -1 when currentWayPoint is not in checkPoints.
                index = System.Array.IndexOf( RaceManager.Instance.checkPoints, currentWayPoint.gameObject );
            }

            // CheckPoint Validation
            if ( currentWayPoint.name == "FinishLine" )
            {
                // Hitting the finish line while still heading for waypoint 1 means the kart got
                // there without the lap's checkpoints, so it is sent back to the previous
                // checkpoint.
                if ( waypointIndex == 1 )
                {
                    Debug.Log("last waypoint1");
                    SpawnToLastWayPoint( RaceManager.Instance.GetMainCheckPointInfo( prevWayPoint.gameObject ) );
                }
            }
            else if ( index >= waypointIndex )
            {
                if ( waypointIndex == 0 && index == ( positionsWaypoints.Count - 1 ) )
                {
                    Debug.Log("last waypoint1");
                    SpawnToLastWayPoint( RaceManager.Instance.GetMainCheckPointInfo( prevWayPoint.gameObject ) );
                }
                else
                {
                    waypointIndex = index + 1;
                    if ( waypointIndex >= positionsWaypoints.Count )
                    {
                        Debug.Log( "last waypoint" );
                        waypointIndex = 0;
                    }
                }
            }
            else if ( RaceManager.Instance.GetMainCheckPointInfo( currentWayPoint.gameObject ).isLastSubPoint && waypointIndex == RaceManager.Instance.GetMainCheckPointInfo( currentWayPoint.gameObject ).nextCheckPointInfo1.waypointNumber - 2 )
            {
                // Look forward checkpoints
                Debug.Log( "last waypoint1" );
                waypointIndex++;
            }
            else if ( index < waypointIndex - 1 && typeOfPlayer != "PowerUp" )
            {
                // Look back checkpoints
                Debug.Log( "last waypoint1" );
                SpawnToLastWayPoint( RaceManager.Instance.GetMainCheckPointInfo( prevWayPoint.gameObject ) );
            }
            else if ( typeOfPlayer != "PowerUp" && RaceManager.Instance.GetMainCheckPointInfo ( currentWayPoint.gameObject ).isLastSubPoint && positionsWaypoints [ waypointIndex ].transform == RaceManager.Instance.GetMainCheckPointInfo ( currentWayPoint.gameObject ).nextCheckPointInfo1.transform )
            {
                // Spawn to last point to prevent not detecting left-right checkpoints.
                Debug.Log( "last waypoint1" );
                SpawnToLastWayPoint ( RaceManager.Instance.GetSubCheckPointInfo ( currentWayPoint.gameObject ) );
            }

            // This adjustment is done in case that the player fall off the map
            if ( waypointIndex >= positionsWaypoints.Count )
            {
                waypointIndex = positionsWaypoints.Count - 1;
            }

            target = ChooseNode( positionsWaypoints[waypointIndex].gameObject );
        }

        // AI drift is only considered when the kart is not already drifting, boosting or on
        // cohete.
        if ( typeOfPlayer == "AI" && !drift && !boost && !isCohete )
        {
            Drift( target );
        }
    }

    /// <summary>
    /// AI drift decision. Drift starts when pointToLook is at least driftEnableAngle away from the
    /// kart's facing, and releasing it fires a boost if boostTime reached minBoostTime. For
    /// example, a target 60 degrees off with the default 45 starts a drift at maxTurnSpeed. When
    /// the angle falls below 45 with boostTime 0.7 and minBoostTime 0.5, the kart boosts. Torta,
    /// algodon and speed strips block all of this.
    /// </summary>
    public void Drift( Vector3 pointToLook )
    {
        if ( !isTorta && !boost && !isAlgodon && !speedStripBoost )
        {
            if ( Vector3.Angle( transform.forward, ( pointToLook - transform.position ).normalized ) >= driftEnableAngle )
            {
                // Drift on sharp turns
                turnSpeed = maxTurnSpeed;
                drift = true;
                if ( fullParticlesOn )
                {
                    leftDrift.Play();
                    rightDrift.Play();
                }
            }
            else
            {
                // Stop drifting, enable boost if it's charged
                turnSpeed = iniTurnSpeed;
                drift = false;
                if ( fullParticlesOn )
                {
                    leftDrift.Stop();
                    rightDrift.Stop();
                }
                if ( boostTime >= minBoostTime )
                {
                    boost = true;
                    EnableBoostEffect();
                }
            }
        }
    }

    /// <summary>
    /// Turns a waypoint into a world aim point. During cohete, when middlePointTravel is true, it
    /// returns the waypoint centre. Otherwise it returns the point xLanePosition units along the
    /// waypoint's local x axis. For example, xLanePosition 2 aims 2 units to that checkpoint's
    /// right. An AI under periodico instead picks a fresh random offset between -2 and 2 on each
    /// call, so its line wanders.
    /// </summary>
    public Vector3 ChooseNode( GameObject wayPoint )
    {
        // This function selects the node where to aim for (either currentWayPoint or a midpoint).
        if ( middlePointTravel )
        {
            return wayPoint.transform.position;
        }
        else if ( typeOfPlayer == "AI" && isPeriodico == true )
        {
            return wayPoint.transform.TransformPoint ( Random.Range ( -xLanePosition, xLanePosition ), 0.0f, 0.0f );
        }
        else
        {
            return wayPoint.transform.TransformPoint ( xLanePosition, 0.0f, 0.0f );
        }
    }

    #region Animations
    /// <summary>
    /// Pushes the kart along bounceDir until it is 2 units from the wall contact point. A plain
    /// kart loses its boost and half its speed, so 30 becomes 15. Torta and algodon keep their
    /// power-up top speed and are not slowed. maxSpeed is set back to iniMaxSpeed on exit.
    /// </summary>
    public IEnumerator WallBounceAnimation( Vector3 bounceDir, Vector3 contactPoint, Vector3 rotDir )
    {
        animating = true;
        if ( isTorta == true || isAlgodon == true )
        {
            print ( "wall alg" );
            if ( isTorta == true )
            {
                maxSpeed = PowerUpManager.Instance.tortaSpeed;
            }
            else
            {
                maxSpeed = PowerUpManager.Instance.algodonSpeed;
            }
        }
        else
        {
            print ( "wall " );
            DisableBoostEffect ();
            speedStripBoost = false;
            boost = false;
            if ( fullParticlesOn )
                if ( typeOfPlayer == "Player" )
                {
                    boostPart.Clear ();
                }

            speed = speed * 0.5f;
        }

        // The loop ends only when the kart has moved 2 units away from the contact point. While
        // the game is paused, dir is left unchanged.
        while ( Vector3.Distance( contactPoint, cachedTransform.position ) < 2f )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                if ( Vector3.Distance( contactPoint, cachedTransform.position ) < 2f )
                    dir = bounceDir;
                else
                    dir = cachedTransform.forward;
            }
            yield return null;
        }

        maxSpeed = iniMaxSpeed;
        animating = false;
    }
	
    /// <summary>
    /// Runs in a single frame. It sets speed to 95% of the current cap (35 gives 33.25), turns 5%
    /// of the way toward rotDir, and realigns dir with the new facing.
    /// </summary>
    public IEnumerator KartBounceAnimation( Vector3 rotDir, Vector3 bounceDir )
    {
        animating = true;

        speed = maxSpeed * 0.95f;
        cachedTransform.rotation = Quaternion.Lerp( cachedTransform.rotation, Quaternion.LookRotation( rotDir ), 0.05f );
        dir = cachedTransform.forward;

        maxSpeed = iniMaxSpeed;
        animating = false;
        yield return null;
    }
	
    /// <summary>
    /// Marble hit. maxSpeed becomes 0 with accelleration 20, so a kart at 30 slowed by SpeedControl
    /// stops in 1.5 seconds. The loop ends when speed reaches 0, the drive mode leaves Slide,
    /// isCanica is cleared (for example by SpeedStrip), or a jump boost starts. A jump boost hands
    /// over jumpBoostSpeed instead of the normal cap.
    /// </summary>
    public IEnumerator SlideAnimation( Vector3 tDir, Vector3 contact )
    {
        animating = true;
        if ( typeOfPlayer == "Player" )
        {
            mainCamScript.StartCoroutine( mainCamScript.CameraSlide( 10, 1 ) );
        }
        accelleration = 20;
        maxSpeed = 0;
        boost = false;
        boostTime = 0;
        while ( speed > 0 && driveMode == DriveMode.Slide )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                if ( inJumpBoost )
                {
                    isPowerUpEffect = false;
                    isCanica = false;
                    isCol = false;
                    accelleration = iniAccelleraton;
                    maxSpeed = jumpBoostSpeed;
                    break;
                }
                else if ( !isCanica )
                {
                    break;
                }
            }
            yield return null;
        }
        // Clamps the small overshoot left when the last deceleration step crossed zero.
        if ( speed < 0 )
        {
            speed = 0;
        }

        // In the jump-boost case animating stays true.
        if ( inJumpBoost )
        {
            isPowerUpEffect = false;
            isCanica = false;
            isCol = false;
            accelleration = iniAccelleraton;
            maxSpeed = jumpBoostSpeed;
        }
        else
        {
            isPowerUpEffect = false;
            isCanica = false;
            accelleration = iniAccelleraton;
            maxSpeed = iniMaxSpeed;
            animating = false;
            isCol = false;
        }
        yield return null;
    }

    /// <summary>
    /// Knockback animation in four phases, each ended by distance from its start point: up 4 units,
    /// back 4, up 2, back 2. dir flips between phases, hitForce starts at 16 and then 10 and ramps
    /// by force per second, and the kart tumbles toward set axis mixes. Clearing animating from
    /// outside ends it early. Afterwards the kart is put back at its hit position and rotation with
    /// speed 0.
    /// </summary>
    public IEnumerator HardHitAimation()
    {
        anim.CrossFade( impacto, 0.1f, PlayMode.StopAll );
        DisableBoostEffect();
        if ( boost )
        {
            boost = false;
        }
        boostTime = 0;

        if ( typeOfPlayer == "Player" )
        {
            // For the player this expects engineSound to have been created in Start.
            engineSound.audio.Stop();
        }

        speed = 0;
        maxSpeed = 0;
        drift = false;
        turnLeft = false;
        turnRight = false;

        animating = true;

        dir = cachedTransform.up;
        dir2 = cachedTransform.forward;

        // The shadow's world pose is captured so the shadow stays on the ground while the body
        // rises.
        shadowPos1 = shadow.transform.position;
        shadowRot1 = shadow.transform.rotation;
        shadowScale1 = shadow.transform.lossyScale;

        FinalPos = cachedTransform.position;
        ini = cachedTransform.position;
        force = 14;
        rot = cachedTransform.rotation;
        hitForce = 16;
        // Rise phase. Each unpaused frame the shadow shrinks by a tenth of its captured scale.
        while ( Vector3.Distance( ini, cachedTransform.position ) < 4 && animating )
        {

            if ( RaceManager.Instance.gamePaused == false )
            {
                hitForce -= Time.deltaTime * force;
                cachedTransform.rotation = Quaternion.Lerp( cachedTransform.rotation, Quaternion.LookRotation( cachedTransform.right + cachedTransform.up + -cachedTransform.forward ), 0.3f );

                shadow.transform.localScale -= shadowScale1 * 0.1f;
                shadow.transform.position = shadowPos1;
                shadow.transform.rotation = shadowRot1;
            }

            yield return null;
        }
        // Reversing dir sends the kart back down, and the shadow grows back by the same steps.
        dir = -dir;
        ini = cachedTransform.position;
        while ( Vector3.Distance( ini, cachedTransform.position ) < 4 && animating )
        {

            if ( RaceManager.Instance.gamePaused == false )
            {
                hitForce += Time.deltaTime * force;
                cachedTransform.rotation = Quaternion.Lerp( cachedTransform.rotation, Quaternion.LookRotation( cachedTransform.right + -cachedTransform.up + cachedTransform.forward ), 0.3f );
                shadow.transform.localScale += shadowScale1 * 0.1f;
                shadow.transform.position = shadowPos1;
                shadow.transform.rotation = shadowRot1;
            }

            yield return null;
        }

        // A second, smaller bounce with hitForce 10 and force 8 over 2 units.
        shadow.transform.localScale = shadowScale1;
        cachedTransform.rotation = rot;
        ini = cachedTransform.position;
        dir = -dir;
        hitForce = 10;
        force = 8;
        while ( Vector3.Distance( ini, cachedTransform.position ) < 2 && animating )
        {

            if ( RaceManager.Instance.gamePaused == false )
            {
                hitForce -= Time.deltaTime * force;
                cachedTransform.rotation = Quaternion.Lerp( cachedTransform.rotation, Quaternion.LookRotation( -cachedTransform.right + cachedTransform.up + -cachedTransform.forward ), 0.2f );
                shadow.transform.localScale -= shadowScale1 * 0.1f;
                shadow.transform.position = shadowPos1;
                shadow.transform.rotation = shadowRot1;
            }

            yield return null;
        }
        dir = -dir;
        ini = cachedTransform.position;
        // The last phase turns back toward dir2, the heading the kart had before the hit.
        while ( Vector3.Distance( ini, cachedTransform.position ) < 2 && animating )
        {

            if ( RaceManager.Instance.gamePaused == false )
            {
                hitForce += Time.deltaTime * force;
                cachedTransform.rotation = Quaternion.Lerp( cachedTransform.rotation, Quaternion.LookRotation( dir2 ), 0.2f );
                shadow.transform.localScale += shadowScale1 * 0.1f;
                shadow.transform.position = shadowPos1;
                shadow.transform.rotation = shadowRot1;
            }

            yield return null;
        }

        // Restores the exact pre-hit position, rotation and shadow, then re-runs slope detection
        // so the kart sits correctly on the ground.
        cachedTransform.position = FinalPos;
        cachedTransform.rotation = rot;
        shadow.transform.localScale = shadowScale;
        shadow.transform.localPosition = shadowPos;
        shadow.transform.localRotation = shadowRot;
        slopeDetectScript.SlopeDetectionFunc();

        speed = 0;
        maxSpeed = iniMaxSpeed;
        // A corneta hit ends here, so its flags are cleared by this animation.
        if ( isCorneta )
        {
            isCorneta = false;
            isPowerUpEffect = false;
        }
        isCol = false;
        animating = false;
        yield return null;
    }
    #endregion

    #region PowerUps
    /// <summary>
    /// Waits 0.5 seconds of unpaused time, then asks PowerUpManager which item this kart receives.
    /// </summary>
    public IEnumerator AssignPowerUp()
    {
        float x = 0.5f;
        while ( x > 0f )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                x -= Time.deltaTime;
            }
            yield return null;
        }
        powerUp = PowerUpManager.Instance.SetUppowerUp( transform, typeOfPlayer );
        yield return null;
    }

    /// <summary>
    /// Speed strip: maxSpeed becomes tSpeed for tTime unpaused seconds. It does nothing under
    /// algodon or torta. A marble hit during the strip ends it early and leaves maxSpeed alone,
    /// because SlideAnimation owns the cap from then on.
    /// </summary>
    public IEnumerator SpeedStrip( float tSpeed, float tTime )
    {
        if ( isAlgodon )
        {
            yield break;
        }
        if ( isTorta )
        {
            yield break;
        }
        if ( isCanica )
        {
            isCanica = false;
        }
        boost = false;
        speedStripBoost = true;
        EnableBoostEffect();
        currentSpeedStripSpeed = tSpeed;
        maxSpeed = currentSpeedStripSpeed;
        while ( tTime > 0f )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                tTime -= Time.deltaTime;

                if ( isCanica )
                {
                    break;
                }
            }

            yield return null;
        }
        if ( !isCanica )
        {
            maxSpeed = iniMaxSpeed;
        }
        speedStripBoost = false;
        DisableBoostEffect();
    }

    /// <summary>
    /// Torta power-up on this kart. It jumps speed to iniMaxSpeed, raises the cap to tortaSpeed
    /// with accelleration 20, and for the player shows a pooled "tortazo" object over the head.
    /// After tortaTime unpaused seconds it restores the tuning, but only if isTorta is still set,
    /// because Cornet, ResetValues or DeactivateTorta clearing it means another routine has taken
    /// over.
    /// </summary>
    public IEnumerator EnableTorta()
    {
        isTorta = true;

        //algodon
        if ( isAlgodon )
        {
            if ( fullParticlesOn )
            {
                if ( typeOfPlayer == "Player" )
                {
                    boostPart.Stop();
                    boostPart.Clear();
                }
            }
            yield return null;
        }

        //cohete
        if ( isCohete )
        {
            if ( fullParticlesOn )
            {
                if ( typeOfPlayer == "Player" )
                {
                    boostPart.Stop();
                    boostPart.Clear();
                }
            }
            yield return null;
        }
        if ( isCanica )
        {
            if ( fullParticlesOn )
            {
                if ( typeOfPlayer == "Player" )
                {
                    boostPart.Stop();
                    boostPart.Clear();
                }
            }
            yield return null;
        }
        if ( isPinata )
        {
            if ( fullParticlesOn )
            {
                if ( typeOfPlayer == "Player" )
                {
                    boostPart.Stop();
                    boostPart.Clear();
                }
            }
            yield return null;
        }
        if ( isPeriodico )
        {
            if ( fullParticlesOn )
            {
                if ( typeOfPlayer == "Player" )
                {
                    boostPart.Stop();
                    boostPart.Clear();
                }
            }
            yield return null;
        }
        if ( isPelota )
        {
            if ( fullParticlesOn )
            {
                if ( typeOfPlayer == "Player" )
                {
                    boostPart.Stop();
                    boostPart.Clear();
                }
            }

            yield return null;
        }
        if ( isTorta )
        {
            yield return null;
        }

        // Using the item clears it from the slot before the effect starts.
        hasPowerUp = false;
        powerUp = 0;
        EnableBoostEffect();

        speed = iniMaxSpeed;
        accelleration = 20;
        maxSpeed = PowerUpManager.Instance.tortaSpeed;

        GameObject g = null;

        if ( typeOfPlayer == "Player" )
        {

            // The object height depends on the character, at 2.4 units for three of them, 2.0 for
            // one and 1.6 for the rest, so it sits at head height.
            switch ( name )
            {
                case "Florinda":
                case "Jirafales":
                case "Cleotilde":
                    g = NewObjectPoolerScript.current.GetPooledObject( "tortazo", cachedTransform.TransformPoint( 0, 2.4f, 0 ), Quaternion.identity, true, cachedTransform );
                    break;

                case "Barriga":
                    g = NewObjectPoolerScript.current.GetPooledObject( "tortazo", cachedTransform.TransformPoint( 0, 2.0f, 0 ), Quaternion.identity, true, cachedTransform );
                    break;

                default:
                    g = NewObjectPoolerScript.current.GetPooledObject( "tortazo", cachedTransform.TransformPoint( 0, 1.6f, 0 ), Quaternion.identity, true, cachedTransform );
                    break;
            }
            g.SetActive( true );

        }
        float tTimer = PowerUpManager.Instance.tortaTime;
        while ( tTimer > 0 )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                tTimer -= Time.deltaTime;
            }
            yield return null;
        }
        // The restore block is skipped when the flag was cleared early, which leaves the tortazo
        // object to whatever cleared it.
        if ( isTorta )
        {
            if ( typeOfPlayer == "Player" )
            {
                NewObjectPoolerScript.current.ReturnPooledObject( g );
            }
            DisableBoostEffect();
            accelleration = iniAccelleraton;
            maxSpeed = iniMaxSpeed;
            accelleration = iniAccelleraton;

            if ( fullParticlesOn )
            {
                if ( typeOfPlayer == "Player" )
                {
                    boostPart.Stop();
                    boostPart.Clear();
                }
            }
            isPowerUpEffect = false;
            isTorta = false;
        }
    }

    /// <summary>
    /// Clearing the flag makes a running EnableTorta skip its restore step.
    /// </summary>
    public void DeactivateTorta()
    {
        isTorta = false;
    }

    /// <summary>
    /// Uses the corneta item. If isCol is set, the use is cancelled, the item is kept and isCol is
    /// consumed. Otherwise the horn sound plays (at the camera for the player, at the kart for
    /// others) and the cornet object shows for cornetTime unpaused seconds.
    /// </summary>
    public IEnumerator EnableCornet()
    {
        if ( isCol )
        {
            hasPowerUp = true;
            isCol = false;
        }
        else
        {
            if ( typeOfPlayer == "Player" )
            {
                SoundManager.Instance.PlaySounds( Camera.main.gameObject, "Corneta", 0.8f, false );
            }
            else
            {
                SoundManager.Instance.PlaySounds( gameObject, "Corneta", 0.8f, false );
            }
            cornet.SetActive( true );
            powerUp = 0;
            hasPowerUp = false;
            float x = PowerUpManager.Instance.cornetTime;
            while ( x > 0 )
            {
                if ( !RaceManager.Instance.gamePaused )
                {
                    x -= Time.deltaTime;
                }
                yield return null;
            }
            cornet.SetActive( false );
        }
    }

    /// <summary>
    /// This kart is hit by a corneta. An active torta is cancelled, while algodon or cohete make
    /// the kart immune. Otherwise it gets a full reset and a hard hit, and HardHitAimation clears
    /// the corneta flags at its end.
    /// </summary>
    public IEnumerator Cornet()
    {
        isPowerUpEffect = true;
        isCorneta = true;

        if ( isPowerUpEffect )
        {
            if ( isTorta )
            {
                isTorta = false;
                if ( fullParticlesOn )
                {
                    if ( typeOfPlayer == "Player" )
                    {
                        boostPart.Stop();
                        boostPart.Clear();
                    }
                }
            }

            if ( isAlgodon )
            {
                yield break;
            }

            if ( isCohete )
            {
                yield break;
            }
        }
        ResetValues();
        driveMode = DriveMode.HardHit;
        StartCoroutine( HardHitAimation() );
    }

    /// <summary>
    /// Algodon power-up: a looping sound, the algodon object and boost visuals for algodonTime
    /// unpaused seconds. It sets speed to iniMaxSpeed, the cap to algodonSpeed, turnSpeed to
    /// algodonHandling and accelleration to 20. The end restores all four values and clears
    /// isAlgodon, which unblocks the hits that check it.
    /// </summary>
    public IEnumerator EnableAlgodon()
    {
        isPowerUpEffect = true;
        isAlgodon = true;

        if ( isTorta )
        {
            if ( fullParticlesOn )
            {
                if ( typeOfPlayer == "Player" )
                {
                    boostPart.Stop();
                    boostPart.Clear();
                }
            }
        }

        // isAlgodon was set just above, so this always waits one frame before the effect starts.
        if ( isAlgodon )
        {
            yield return null;
        }

        if ( isCohete )
        {
            yield return null;
        }

        powerUp = 0;

        if ( typeOfPlayer == "Player" )
        {
            algSound = SoundManager.Instance.PlaySounds( Camera.main.gameObject, "Algodon2", SoundManager.Instance.midVolume, true );
        }
        else
        {
            algSound = SoundManager.Instance.PlaySounds( cachedTransform.transform.gameObject, "Algodon2", SoundManager.Instance.midVolume, true );
        }

        EnableBoostEffect();
        hasPowerUp = false;
        algodon.SetActive( true );
        speed = iniMaxSpeed;
        accelleration = 20;
        maxSpeed = PowerUpManager.Instance.algodonSpeed;
        turnSpeed = PowerUpManager.Instance.algodonHandling;

        float x = PowerUpManager.Instance.algodonTime;
        while ( x > 0 )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                x -= Time.deltaTime;
            }
            yield return null;
        }
        // The looping sound has to be removed explicitly, because it was started with looping
        // enabled.
        SoundManager.Instance.RemoveSound( algSound );
        maxSpeed = iniMaxSpeed;
        accelleration = iniAccelleraton;
        turnSpeed = iniTurnSpeed;
        isPowerUpEffect = false;
        algodon.SetActive( false );
        DisableBoostEffect();
        isAlgodon = false;
    }

    /// <summary>
    /// Drops marbles: a pooled "canicas" object 2.2 units behind the kart, parented to it for 0.1
    /// seconds so it moves along, then detached so it stays on the track. Both helper coroutines
    /// grow it, and ScaleObject type 2 finishes it at 1.5.
    /// </summary>
    public IEnumerator EnableCanicas()
    {
        canicas = NewObjectPoolerScript.current.GetPooledObject( "canicas", cachedTransform.TransformPoint( 0, 0, -2.2f ), cachedTransform.rotation, true, cachedTransform );
        canicas.SetActive( true );
        powerUp = 0;
        hasPowerUp = false;
        whoPlayerHit = canicas.transform;

        float x = 0.1f;
        while ( x > 0 )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                x -= Time.deltaTime;
            }
            yield return null;
        }

        canicas.transform.parent = null;

        if ( typeOfPlayer == "Player" )
        {
            SoundManager.Instance.PlaySounds( Camera.main.gameObject, "PowerUps_Swoosh", SoundManager.Instance.midVolume, false );
        }
        else
        {
            SoundManager.Instance.PlaySounds( cachedTransform.gameObject, "PowerUps_Swoosh", SoundManager.Instance.midVolume, false );
        }

        StartCoroutine( DropAnimation( canicas.transform, 0.1f ) );
        StartCoroutine( ScaleObject( canicas.transform, 0.1f, 2 ) );
        // Only the field is cleared. The dropped object stays in the scene, and whoPlayerHit still
        // points at it.
        canicas = null;
    }

    /// <summary>
    /// This kart hits marbles. Algodon or cohete give immunity and clear isCanica. Otherwise the
    /// kart is reset, switched to Slide and runs SlideAnimation, with a hit effect above it that is
    /// hidden after 2 unpaused seconds.
    /// </summary>
    public IEnumerator Canica()
    {
        isPowerUpEffect = true;
        isCanica = true;

        if ( isPowerUpEffect )
        {
            if ( isAlgodon )
            {
                isCanica = false;
                yield break;
            }
            if ( isCohete )
            {
                isCanica = false;
                yield break;
            }
        }

        ResetValues();
        if ( typeOfPlayer == "Player" )
        {
            SoundManager.Instance.PlaySounds( Camera.main.gameObject, "Canicas", SoundManager.Instance.highVolume, false );
        }
        else
        {
            SoundManager.Instance.PlaySounds( cachedTransform.transform.gameObject, "Canicas", SoundManager.Instance.highVolume, false );
        }
        driveMode = DriveMode.Slide;

        canicasPart = NewObjectPoolerScript.current.GetPooledObject( "CanicasHit", cachedTransform.TransformPoint( 0, 2, 0 ), cachedTransform.rotation, false, cachedTransform );
        canicasPart.SetActive( true );

        StartCoroutine( SlideAnimation( cachedTransform.forward, cachedTransform.position ) );
        StartCoroutine( CanicasStill() );

        float x = 2.0f;
        while ( x > 0 )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                x -= Time.deltaTime;
            }
            yield return null;
        }

        canicasPart.SetActive( false );
        canicasPart = null;
    }

    /// <summary>
    /// For 0.3 seconds it keeps the hit effect 2 units above the kart while the kart slides. This
    /// timer keeps running while the game is paused.
    /// </summary>
    public IEnumerator CanicasStill()
    {
        float time = 0.3f;
        while ( time > 0 )
        {
            time -= Time.deltaTime;
            Vector3 canicasPartPosition = cachedTransform.TransformPoint( 0, 2, 0 );
            canicasPart.transform.position = canicasPartPosition;
            yield return null;
        }
    }

    /// <summary>
    /// Drops a piñata 2.2 units behind and 0.5 up, then grows it to a final scale of 1.
    /// WaitForSeconds uses game time and does not check gamePaused, unlike the other waits in this
    /// class.
    /// </summary>
    public IEnumerator EnablePinata()
    {
        pinata = NewObjectPoolerScript.current.GetPooledObject( "pinatas", cachedTransform.TransformPoint( 0, 0.5f, -2.2f ), cachedTransform.rotation, true, cachedTransform );
        pinata.SetActive( true );
        powerUp = 0;
        hasPowerUp = false;
        whoPlayerHit = pinata.transform;

        yield return new WaitForSeconds( 0.1f );

        if ( typeOfPlayer == "Player" )
        {
            SoundManager.Instance.PlaySounds( Camera.main.gameObject, "PowerUps_Swoosh", SoundManager.Instance.midVolume, false );
        }
        else
        {
            SoundManager.Instance.PlaySounds( cachedTransform.gameObject, "PowerUps_Swoosh", SoundManager.Instance.midVolume, false );
        }
        StartCoroutine( DropAnimation( pinata.transform, 0.1f ) );
        StartCoroutine( ScaleObject( pinata.transform, 0.1f, 1 ) );

        pinata.transform.parent = null;
    }

    /// <summary>
    /// This kart hits a piñata. It gets a full reset, HardHit mode and HardHitAimation, with
    /// explosion and confetti effects for 1.5 unpaused seconds. The flags clear 2 seconds later, so
    /// other effects see this kart as hit for about 3.5 seconds in total.
    /// </summary>
    public IEnumerator Pinata()
    {
        isPowerUpEffect = true;
        isPinata = true;

        if ( isCorneta )
        {
            yield return null;
        }
        if ( isAlgodon )
        {
            yield return null;
        }
        if ( isCohete )
        {
            yield return null;
        }

        ResetValues();
        if ( typeOfPlayer == "Player" )
        {
            SoundManager.Instance.PlaySounds( Camera.main.gameObject, "Pinata_Explosion", SoundManager.Instance.highVolume, false );
        }
        driveMode = DriveMode.HardHit;

        pinataPart = NewObjectPoolerScript.current.GetPooledObject( "PinataExplosion", cachedTransform.TransformPoint( 0, 0.5f, 0 ), cachedTransform.rotation, false, cachedTransform );
        pinataConfetiPart = NewObjectPoolerScript.current.GetPooledObject( "PinataConfeti", cachedTransform.TransformPoint( 0, 1.0f, 0 ), cachedTransform.rotation, false, cachedTransform );
        pinataPart.SetActive( true );
        pinataConfetiPart.SetActive( true );

        StartCoroutine( HardHitAimation() );

        float x = 1.5f;
        while ( x > 0 )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                x -= Time.deltaTime;
            }
            yield return null;
        }
        pinataPart.SetActive( false );
        pinataConfetiPart.SetActive( false );
        x = 2.0f;
        while ( x > 0 )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                x -= Time.deltaTime;
            }
            yield return null;
        }
        isPowerUpEffect = false;
        isCol = false;
        isPinata = false;
    }

    /// <summary>
    /// Launches the ball 5 units ahead and 2 up. The kart's waypointIndex, twoWayIndex and subPath
    /// are copied into it, so the ball follows the track from where the kart is. SetController
    /// receives this GameObject.
    /// </summary>
    public void EnablePelota()
    {
        pelota = NewObjectPoolerScript.current.GetPooledObject( "pelotaQuico", cachedTransform.TransformPoint( 0, 2f, 5f ), Quaternion.LookRotation ( cachedTransform.forward, cachedTransform.up ), false, cachedTransform );
        pelotaScript = pelota.GetComponent<PelotaController>();
        pelota.SetActive( true );
        pelotaScript.slopeDetectScript.SlopeDetectionFunc();

        pelotaScript.contIndex = waypointIndex;
        pelotaScript.twoWayIndex = twoWayIndex;
        whoPlayerHit = pelota.transform;
        pelotaScript.subPath = subPath;
        pelotaScript.SetController( gameObject );

        if ( typeOfPlayer == "Player" )
        {
            SoundManager.Instance.PlaySounds( Camera.main.gameObject, "PowerUps_Swoosh", SoundManager.Instance.midVolume, false );
        }

        // The warning indicator only runs when the ball's objective is the human player.
        if ( pelotaScript.objective != null && pelotaScript.objective.CompareTag ( "Player" ) )
        {
            StartCoroutine ( pelotaInd.pelotaImg () );
        }

        powerUp = 0;
        hasPowerUp = false;
    }

    /// <summary>
    /// This kart is hit by the ball. It gets a full reset and hard hit, the player's ball warning
    /// is turned off, and an explosion effect is shown and returned to the pool after 2 seconds.
    /// The flags clear after those same 2 seconds.
    /// </summary>
    public IEnumerator Pelota()
    {
        isPowerUpEffect = true;
        isPelota = true;

        if ( isAlgodon )
        {
            yield return null;
        }
        if ( isCohete )
        {
            yield return null;
        }

        ResetValues();
        if ( typeOfPlayer == "Player" )
        {
            SoundManager.Instance.PlaySounds( Camera.main.gameObject, "Pelota2", SoundManager.Instance.highVolume, false );
        }
        driveMode = DriveMode.HardHit;
        StartCoroutine( HardHitAimation() );
        StartCoroutine ( pelotaInd.PelotaIndicatorDeactivate () );

        pelotaHit = NewObjectPoolerScript.current.GetPooledObject( "PelotaExplosion", cachedTransform.TransformPoint( 0, 1, 0 ), cachedTransform.rotation, false, cachedTransform );
        pelotaHit.SetActive( true );
        NewObjectPoolerScript.current.ReturnPooledObject( pelotaHit, 2.0f );
        yield return new WaitForSeconds( 2 );

        isPelota = false;
        isPowerUpEffect = false;
        isCol = false;
    }

    /// <summary>
    /// Ends cohete at once instead of waiting for EnableCohete's timeline. It lowers the kart back
    /// to height 1, restores maxSpeed, handling and turnSpeed, stops the rocket sound and puts a
    /// player that has not finished into Boost mode.
    /// </summary>
    public void DisableCohete()
    {
        middlePointTravel = false;
        cohete.SetActive( false );
        yPosScript.lerpRate = 0.5f;
        yPosScript.carYPos = 1f;

        if ( typeOfPlayer == "Player" )
        {
            coheteSound_End = SoundManager.Instance.PlaySounds( Camera.main.gameObject, "Cohete_End_2", SoundManager.Instance.lowVolume, false );
        }

        if ( typeOfPlayer == "Player" && coheteSound != null )
        {
            SoundManager.Instance.RemoveSound( coheteSound );
        }

        middlePointTravel = false;
        yPosScript.lerpRate = 1f;
        maxSpeed = iniMaxSpeed;
        handling = iniHandling;
        turnSpeed = iniTurnSpeed;
        isPowerUpEffect = false;
        isCohete = false;
        cohete.SetActive( false );
        middlePointTravel = false;
        if ( typeOfPlayer == "Player" && driveMode != DriveMode.End )
        {
            driveMode = DriveMode.Boost;
        }
    }

    /// <summary>
    /// Cohete power-up. The kart rises to height 3 with speed at iniMaxSpeed, aims at waypoint
    /// centres and uses the cohete speed, handling and turn rate. Without a jump boost the timeline
    /// is 0.1 s, then the loop sound, 2 s, 3 s until the descent, 0.2 s until the rocket hides and
    /// 0.9 s until the restore, about 6.2 unpaused seconds in total. The player then returns to
    /// Drive mode.
    /// </summary>
    public IEnumerator EnableCohete()
    {
        float x = 0f;
        if ( !inJumpBoost )
        {
            isCohete = true;

            if ( typeOfPlayer == "Player" )
            {
                driveMode = DriveMode.cohete;
            }

            if ( isAlgodon )
            {
                isCohete = false;
                yield return null;
            }

            powerUp = 0;
            hasPowerUp = false;

            if ( typeOfPlayer == "Player" )
            {
                SoundManager.Instance.PlaySounds( Camera.main.gameObject, "Cohete_End", SoundManager.Instance.lowVolume, false );
            }

            // A lower lerpRate gives a slower climb to carYPos. At 1.0 the height follows faster.
            yPosScript.lerpRate = 0.4f;
            yPosScript.carYPos = 3;
            maxSpeed = PowerUpManager.Instance.coheteSpeed;
            speed = iniMaxSpeed;
            accelleration = 20;
            middlePointTravel = true;
            handling = PowerUpManager.Instance.coheteHandling;
            turnSpeed = PowerUpManager.Instance.coheteTurnSpeed;
            cohete.SetActive( true );

            x = 0.1f;
            while ( x > 0 )
            {
                if ( !RaceManager.Instance.gamePaused )
                {
                    x -= Time.deltaTime;
                }
                yield return null;
            }

            if ( typeOfPlayer == "Player" )
            {

                coheteSound = SoundManager.Instance.PlaySounds( Camera.main.gameObject, "Cohete", SoundManager.Instance.lowVolume, true );
            }

            x = 2;
            while ( x > 0 )
            {
                if ( !RaceManager.Instance.gamePaused )
                {
                    x -= Time.deltaTime;
                }
                yield return null;
            }
            if ( !inJumpBoost )
            {
                yPosScript.lerpRate = 1f;
            }
            else
            {
                yield return null;
            }

            x = 3;
            while ( x > 0 )
            {
                if ( !RaceManager.Instance.gamePaused )
                {
                    x -= Time.deltaTime;
                }
                yield return null;
            }
            // The descent only starts if no jump boost began in the meantime.
            if ( !inJumpBoost )
            {
                middlePointTravel = false;
                yPosScript.lerpRate = 0.4f;
                yPosScript.carYPos = 1;
                if ( typeOfPlayer == "Player" )
                {
                    // The looping rocket sound is swapped for its end clip, played once, instead
                    // of being stopped.
                    SoundManager.Instance.ReplaceClip( coheteSound, "Cohete_End_2", false, SoundManager.Instance.lowVolume );
                }
            }
        }
        else
        {
            yield return null;
        }
        x = 0.2f;
        while ( x > 0 )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                x -= Time.deltaTime;
            }
            yield return null;
        }
        cohete.SetActive( false );
        x = 0.9f;
        while ( x > 0 )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                x -= Time.deltaTime;
            }
            yield return null;
        }
        // The full restore also depends on inJumpBoost being false.
        if ( !inJumpBoost )
        {
            if ( typeOfPlayer == "Player" )
            {
                SoundManager.Instance.RemoveSound( coheteSound );
            }
            middlePointTravel = false;
            yPosScript.lerpRate = 1f;
            maxSpeed = iniMaxSpeed;
            accelleration = iniAccelleraton;
            handling = iniHandling;
            turnSpeed = iniTurnSpeed;
            isPowerUpEffect = false;
            isCohete = false;
            cohete.SetActive( false );
            middlePointTravel = false;
            if ( typeOfPlayer == "Player" && driveMode != DriveMode.End )
            {
                driveMode = DriveMode.Drive;
            }
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// Drops a newspaper 2 units behind and 0.5 up, then grows it to a final scale of 2
    /// (ScaleObject type 3).
    /// </summary>
    public IEnumerator EnablePeriodico()
    {
        objectToSpawn = "periodico";
        periodico = NewObjectPoolerScript.current.GetPooledObject( "periodico", cachedTransform.TransformPoint( new Vector3( 0, 0.5f, -2 ) ), cachedTransform.rotation, true, cachedTransform );
        periodico.SetActive( true );
        whoPlayerHit = periodico.transform;
        powerUp = 0;
        hasPowerUp = false;

        yield return new WaitForSeconds( 0.1f );

        if ( typeOfPlayer == "Player" )
        {
            SoundManager.Instance.PlaySounds( Camera.main.gameObject, "PowerUps_Swoosh", SoundManager.Instance.midVolume, false );
        }
        StartCoroutine( DropAnimation( periodico.transform, 0.1f ) );
        StartCoroutine( ScaleObject( periodico.transform, 0.1f, 3 ) );

        periodico.transform.parent = null;
    }

    /// <summary>
    /// This kart is hit by a newspaper. It gets a full reset and the overlay shows for peridicoTime
    /// in total: 0.2 seconds, then a second sound, then the rest. For example, a time of 3 gives
    /// 0.2 plus 2.8. AI karts also lose 2 from maxSpeed, and ChooseNode gives them random lanes
    /// while isPeriodico is set.
    /// </summary>
    public IEnumerator Periodico()
    {
        isPowerUpEffect = true;
        isPeriodico = true;

        if ( isAlgodon )
        {
            yield return null;
        }
        if ( isCohete )
        {
            yield return null;
        }

        ResetValues();
        if ( typeOfPlayer == "Player" )
        {
            SoundManager.Instance.PlaySounds( Camera.main.gameObject, "Periodico_Inicio", SoundManager.Instance.highVolume, false );
        }
        if ( typeOfPlayer == "AI" )
        {
            maxSpeed -= 2;
        }
        perCont.periodico.SetActive( true );
        isCol = false;

        float x = 0.2f;
        while ( x > 0 )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                x -= Time.deltaTime;
            }
            yield return null;
        }
        if ( typeOfPlayer == "Player" )
        {
            SoundManager.Instance.PlaySounds( Camera.main.gameObject, "Periodico_Activo", SoundManager.Instance.highVolume, false );
        }
        x = PowerUpManager.Instance.peridicoTime - 0.2f;
        while ( x > 0 )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                x -= Time.deltaTime;
            }
            yield return null;
        }

        // At the end, AI karts are marked perActive, and other karts get back the steering flags
        // saved in Start. Both get maxSpeed from iniMaxSpeed.
        perCont.periodico.SetActive( false );
        if ( typeOfPlayer == "AI" )
        {
            perActive = true;
        }
        else
        {
            turnLeft = turnLeft_PowerUp;
            turnRight = turnRight_PowerUp;
        }
        maxSpeed = iniMaxSpeed;
        isPeriodico = false;
        isPowerUpEffect = false;
    }

    /// <summary>
    /// After a short delay, adds 0.09 to each axis per unpaused frame for timerScale seconds, then
    /// sets a fixed final size. Type 1 gives 1.0, type 2 gives 1.5, and any other value gives 2.0.
    /// </summary>
    IEnumerator ScaleObject( Transform objectTransform, float timerScale, int type )
    {
        yield return new WaitForSeconds( 0.01f );
        while ( timerScale > 0 )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                timerScale -= Time.deltaTime;
                objectTransform.localScale += new Vector3( 0.09f, 0.09f, 0.09f );
            }
            yield return null;
        }

        if ( type == 1 )
        {
            objectTransform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
        }
        else if ( type == 2 )
        {
            objectTransform.localScale = new Vector3( 1.5f, 1.5f, 1.5f );
        }
        else
        {
            objectTransform.localScale = new Vector3( 2.0f, 2.0f, 2.0f );
        }
    }

    /// <summary>
    /// Runs alongside ScaleObject and also grows the object's scale, by 0.04 per unpaused frame for
    /// timerDrop seconds. ScaleObject's final size replaces the result once it finishes.
    /// </summary>
    IEnumerator DropAnimation( Transform trans, float timerDrop )
    {
        yield return new WaitForSeconds( 0.01f );
        while ( timerDrop > 0 )
        {
            if ( !RaceManager.Instance.gamePaused )
            {
                timerDrop -= Time.deltaTime;
                trans.localScale += new Vector3( 0.04f, 0.04f, 0.04f );
            }
            yield return null;
        }
    }
    #endregion

}
