/*
 * Drives the player's kart once per frame through a state machine on driveMode, whose state and
 * most motion fields (dir, speed, maxSpeed, turnSpeed, the boost and drift flags) come from
 * BaseKart and are shared with the other states. In Drive, InputCheck turns keys or touches into
 * the turn and drift flags. Boost and SpeedControl then set the speed cap, Turn or Forward sets
 * the travel direction and turn rate, and Movement applies both. Drifting stores seconds in
 * boostTime, and ending the drift converts enough stored time into a boost that Boost ramps up and
 * back down. Jump, fall, respawn, rocket and end-of-race states aim dir at scene transforms or
 * waypoints and return to Drive when their animation flag or timer ends.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Player-side kart; everything used here but not declared here is inherited from BaseKart.
/// </summary>
public class KartControl : BaseKart 
{
    //enums
    public typeOfControl control=typeOfControl.pro;
    /// <summary>
    /// Whatever is set on control in the Inspector is replaced every frame in Update by a cast of
    /// the saved drift setting.
    /// </summary>
    public enum typeOfControl
    {
        simple,
        pro
    }

    public Pathfinder pathScript;
    /// <summary>
    /// When true, Movement skips the yaw rotation even while a turn flag is set; Forward clears it
    /// when steering ends.
    /// </summary>
    public bool lockRot;
    /// <summary>
    /// Set by Boost once the boost has held top speed and its countdown is spent; the next Boost
    /// call restores normal speed and clears it again.
    /// </summary>
    private bool boostDown;
    /// <summary>
    /// True while no turn is in progress. Turn captures initialRotation and clears it on the first
    /// frame of a turn, and Forward uses it being false to detect the frame steering ends, then
    /// sets it back.
    /// </summary>
    private bool iniRot = true;
    /// <summary>
    /// Heading captured at the start of a turn; automatic drift measures how far the kart has swung
    /// away from it.
    /// </summary>
    public Vector3 initialRotation;

    /// <summary>
    /// Set by Turn to -1 while turning right and 1 while turning left; it keeps its last value
    /// after steering ends.
    /// </summary>
    public float turnRotation;

    private float lockTime;

    public Vector3 curPos;
    public Vector3 prevPos;

    private ObjectEvasion objectEvasionScript;

    /// <summary>
    /// Set by Rotation: true while the kart is still more than minRotAngle degrees off its target
    /// heading.
    /// </summary>
    private bool turning;
    //=================================
    // driftsettings
    //=================================
    public float clampAngle = 80.0f;
    /// <summary>
    /// Yaw offset in degrees between dir and the kart's facing during a drift. It grows by 0.2 per
    /// frame while driftOpen and drops by 1 per frame after an auto-boost, and Forward resets it to
    /// 15.
    /// </summary>
    public float driftDirChager = 15.0f;
    /// <summary>
    /// Cleared when a drift auto-fires a boost so the drift offset starts shrinking instead of
    /// growing; Forward reopens it.
    /// </summary>
    private bool driftOpen = true;
    /// <summary>
    /// Cap for turnSpeed while drifting; the normal turn uses maxTurnSpeed instead.
    /// </summary>
    public float driftTurnSpeed = 100.0f;

    /// <summary>
    /// Degrees the heading must swing from initialRotation before automatic drift starts.
    /// </summary>
    public float maxRotation = 40.0f;
    /// <summary>
    /// Position of the first touch, used only by the automatic touch steering.
    /// </summary>
    private Vector2 input;
    /// <summary>
    /// Latch so the end-of-race setup (EndScreen call, finishDir, dir) runs once, not every frame
    /// of End.
    /// </summary>
    private bool finish;
    /// <summary>
    /// Reverse of the kart's facing when the race ended; the kart slowly yaws toward it while
    /// coasting to a stop.
    /// </summary>
    private Vector3 finishDir;

    /// <summary>
    /// Heading error in degrees under which Rotation stops yawing toward its target.
    /// </summary>
    public float minRotAngle = 10.0f;
    /// <summary>
    /// Seconds to wait after the kart has stopped before showing the result view; Start sets it to
    /// 2.
    /// </summary>
    private float endScreenTimer;
    private bool endScreenShown;

    /// <summary>
    /// Scratch points used by the jump states to aim at a spot across a pad or landing transform
    /// rather than its exact centre.
    /// </summary>
    private Vector3 colEntryPoint;
    private Vector3 colLandingPoint;

    /// <summary>
    /// Sets initial values
    /// </summary>
    protected override void Start () 
    {
        base.Start();

        // Both helpers are fetched from the same GameObject; GetComponent returns null if one is
        // missing, and the states that call lerpRate or SlopeDetectionFunc would then throw.
        yPosScript = GetComponent<CarYPos>();
        slopeDetectScript = GetComponent<SlopeDetection>();

        // Time scale and target frame rate are global engine settings, so this resets them for the
        // whole game, not just this kart.
        Time.timeScale = 1f;
        // fallTimer starts full; OutOfTrack counts it down and refills it after respawning.
        fallTimer = fallTime;
        Application.targetFrameRate = 60;
        initialRotation=Vector3.zero;
        // Baseline turn speed that Forward restores when steering ends, since Turn keeps raising
        // turnSpeed while a turn is held.
        iniTurnSpeed = turnSpeed;
        // The kart starts moving the way it faces.
        dir = cachedTransform.forward;
        Input.multiTouchEnabled = true;

        curPos = cachedTransform.position;
        prevPos = curPos;
        // Initial target comes from the current waypoint; the cohete state steers toward it
        // through Rotation.
        target = ChooseNode(positionsWaypoints[waypointIndex].gameObject);

        endScreenTimer = 2f;

        // HUD power-up requests reach the kart through HandleUsePowerUp.
        UIHUDView.Instance.UsePowerUp += HandleUsePowerUp;

    }

    /// <summary>
    /// Uses the item only when the kart is not colliding and is in Drive, so nothing fires while
    /// jumping, sliding, falling or after the race. The item's PowerUp enum is passed as its
    /// integer index, tagged as coming from "Player".
    /// </summary>
    private void HandleUsePowerUp (ItemSettings obj)
    {
        if(!isCol && driveMode == DriveMode.Drive)
        {
            UIHUDView.Instance.UseItem();
            MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, (int)obj.PowerUp, "Player");
        }
    }

    /// <summary>
    /// Decides which movement to use.
    /// </summary>
    void Update()
    {
        // Space enables power-up index 4 directly, without the HUD and without the Drive check
        // that HandleUsePowerUp applies.
        if(Input.GetKeyDown(KeyCode.Space))
        {
            Debug.LogError("Use power up");
            MonoSingleton<PowerUpManager>.Instance.EnablePowerUp(transform, 4, "Player");
        }


        // Q asks the race manager to leave its paused state.
        if(Input.GetKeyDown(KeyCode.Q))
        {
            MonoSingleton<RaceManager>.Instance.UnPauseState();
        }
        // The cast maps the saved drift setting onto typeOfControl by its integer value.
        control=(typeOfControl)GameDataManager.Data.DriftSettings;
        switch(driveMode)
        {
            //end
            case DriveMode.End:

                // The won and lost branches run the same stop sequence. They differ only in the
                // animation, the confetti and which HUD view they show at the end.
                if(MonoSingleton<RaceManager>.Instance.raceWon)
                {
                    // Starting the cross-fade only when the clip is not already playing keeps it
                    // from restarting every frame.
                    if (!anim.IsPlaying(ganarAnim))
                    {
                        anim.CrossFade(ganarAnim , .5f, PlayMode.StopAll);
                    }

                    // On the first End frame, EndScreen is called and finishDir is taken as the
                    // reverse of the current facing. dir is pinned to the facing so the kart keeps
                    // coasting straight while it turns around.
                    if(!finish)
                    {
                        MonoSingleton<RaceManager>.Instance.EndScreen();
                    finishDir = -cachedTransform.forward;
                    dir = cachedTransform.forward;
                    finish =true;
                    }

                    yPosScript.lerpRate = 1f;
                    DisableBoostEffect();
                    if(isCohete){
                        Debug.Log("end disable cohete");
                        DisableCohete();
                    }
                    // Dropping the speed cap to zero lets the kart coast down. The moving branch
                    // runs until speed reads exactly 0f, and only then does the countdown branch
                    // start.
                    maxSpeed = 0f;
                    accelleration = 10f;
                    if(speed != 0f)
                    {
                        // Using Time.deltaTime as the lerp factor turns the kart a small fraction
                        // of the remaining angle each frame; at 60 fps that is about 1.7 percent
                        // per frame, so it eases toward finishDir without snapping.
                        cachedTransform.rotation = Quaternion.Lerp(cachedTransform.rotation, Quaternion.LookRotation(finishDir, cachedTransform.up), Time.deltaTime);
                        slopeDetectScript.SlopeDetectionFunc();
                        SpeedControl();

                        // Confetti switches on once, the first frame speed falls under 30 after a
                        // win.
                        if(speed < 30 && !confetti.gameObject.activeSelf)
                        {
                            confetti.gameObject.SetActive(true);
                        }

                        Movement();
                    }
                    else
                    {
                        // Counts the endScreenTimer down after the stop. At 60 fps the 2 seconds
                        // set in Start last about 120 frames, then the engine sound is removed and
                        // the view shown exactly once.
                        if(endScreenTimer > 0)
                            endScreenTimer -=Time.deltaTime;

                        if(endScreenTimer <= 0 && !endScreenShown )
                        {
                            endScreenShown = true;
                            MonoSingleton<SoundManager>.Instance.RemoveSound(engineSound);
                            UIHUDView.Instance.VictoryView.ShowNotification(null);
                        }
                    }
                }

                if(MonoSingleton<RaceManager>.Instance.raceLost)
                {

                    if (!anim.IsPlaying(perderAnim))
                    {
                        anim.CrossFade(perderAnim, .5f, PlayMode.StopAll);
                    }
                    if(!finish)
                    {
                        MonoSingleton<RaceManager>.Instance.EndScreen();

                        //rotation
                        finishDir = -cachedTransform.forward;
                        dir = cachedTransform.forward;
                        finish =true;
                    }

                    yPosScript.lerpRate = 1f;
                    DisableBoostEffect();
                    if(isCohete){
                        DisableCohete();
                    }
                    maxSpeed = 0f;
                    accelleration = 10f;
                    if(speed != 0f)
                    {
                        cachedTransform.rotation = Quaternion.Lerp(cachedTransform.rotation, Quaternion.LookRotation(finishDir, cachedTransform.up), Time.deltaTime);
                        slopeDetectScript.SlopeDetectionFunc();
                        SpeedControl();
                        Movement();
                    }
                    else
                    {
                        if(endScreenTimer > 0)
                            endScreenTimer -=Time.deltaTime;

                        if(endScreenTimer <= 0 && !endScreenShown )
                        {
                            endScreenShown = true;
                            MonoSingleton<SoundManager>.Instance.RemoveSound(engineSound);
                            UIHUDView.Instance.GameOverView.ShowNotification(null);
                        }
                    }

                }

                // The shadow's local transform is rewritten from stored values every End frame, so
                // any change made to it elsewhere does not persist.
                shadow.transform.localPosition = shadowPos;
                shadow.transform.localRotation = shadowRot;
                shadow.transform.localScale = shadowScale;
            break;
            // si el driver recibe un hit por bola
            case DriveMode.BallHit:
                // A ball hit coasts the kart along its current dir at its current speed without
                // SpeedControl. It returns to Drive as soon as the hit animation flag clears.
                cachedTransform.Translate(dir * Time.deltaTime * speed, Space.World);
                if(!animating)
                {
                    driveMode = DriveMode.Drive;
                }
            break;
            // si el driver recibe un hit por obstaculo duro
            case DriveMode.HardHit:
                // A hard hit pushes the kart along dir at hitForce instead of speed. The push
                // lasts exactly as long as the animation flag stays set.
                cachedTransform.Translate(dir * Time.deltaTime * hitForce, Space.World);

                if(!animating)
                {
                    driveMode=DriveMode.Drive;
                }
            break;
            //se utiliza tambien para los ballhits
            case DriveMode.Slide:
                // Unlike the hit states, a slide keeps speed control and slope alignment running.
                // It restores the normal speed cap before handing back to Drive, since other
                // states may have changed maxSpeed.
                SpeedControl();

                slopeDetectScript.SlopeDetectionFunc();
                cachedTransform.Translate(dir * speed * Time.deltaTime, Space.World);
                if(!animating)
                {
                    maxSpeed = iniMaxSpeed;
                    driveMode=DriveMode.Drive;
                }
            break;
            case DriveMode.Drive:

                // Wind particles follow the boost-like flags: they are turned off when none is set
                // and on when any is set. The full-particles setting must be on in both cases.
                if(!isAlgodon && !boost && !isTorta && !speedStripBoost && wind.enableEmission)
                {
                    if(fullParticlesOn)
                    {
                        wind.enableEmission = false;
                    }
                }
                else if(isAlgodon || boost || isTorta || speedStripBoost)
                {
                    if(!wind.enableEmission && fullParticlesOn)
                    {
                        wind.enableEmission = true;
                    }
                }

                if(!shadow.activeSelf)
                    shadow.SetActive(true);

                // Collision flag is cleared every Drive frame, which is what re-enables HUD
                // power-ups after a hit.
                isCol=false;
                // yposscript lerpea la y de la cam para que cuando un coche se venga hacia arriba no se vea mal como se mueve la cam
                yPosScript.lerpRate = 1f;
                // InputCheck runs first so this frame's keys or touches decide the turn and drift
                // flags. Forward is the path that ends a drift and releases stored boost, so
                // letting go of steering converts drift time into a boost.
                InputCheck();
                Boost();
                SpeedControl();
                if(turnLeft || turnRight)
                {
                    Turn();
                }
                else
                {
                    Forward();
                }
                Movement();
                shadow.transform.localPosition = shadowPos;
                shadow.transform.localRotation = shadowRot;
                shadow.transform.localScale = shadowScale;

            break;
            case DriveMode.KartBounce:
                // A kart-to-kart bounce moves at a constant speed because SpeedControl is not
                // called. The plain Bounce below also runs speed control.
                Movement();
                if(!animating && driveMode != DriveMode.End)
                {
                    driveMode = DriveMode.Drive;
                }

            break;

            case DriveMode.Bounce:
                SpeedControl();
                Movement();
                if(!animating && driveMode != DriveMode.End)
                {
                    driveMode = DriveMode.Drive;
                }

            break;
            case DriveMode.Boost:
                //se hacen un monton de cosas para cuando te tocas un boost

                if(!inJumpBoost)
                {
                    if(isCohete)
                    {
                        DisableCohete();
                    }
                    // Runs only on the first Boost frame, while inJumpBoost is still false. The
                    // kart's position is projected onto the pad's local X axis and clamped to ±5,
                    // and dir aims at that point. Entering 8 units right of the pad centre gives
                    // local x 8, clamped to 5, so the kart heads for the pad's edge rather than
                    // its centre.
                    dir = colTransform.position - cachedTransform.position;
                    dir.Normalize();

                    colEntryPoint = colTransform.InverseTransformPoint(cachedTransform.position);
                    colEntryPoint.x = Mathf.Clamp(colEntryPoint.x, -5, 5);
                    colEntryPoint.y = 0;
                    colEntryPoint.z = 0;

                    dir = colTransform.TransformPoint(colEntryPoint) - cachedTransform.position;
                    dir.Normalize();

                    // Boost particles start here if wind is off; the check below starts them again
                    // on any frame where full particles are on and wind has been turned off.
                    if(!wind.enableEmission)
                    {
                        EnableBoostEffect();
                    }
                }

                if(fullParticlesOn && !wind.enableEmission)
                {
                    EnableBoostEffect();
                }


                // If the drift loop is still on the engine when a boost pad is hit, the engine
                // goes back to the default clip; all three weights use the same clip here.
                if(engineSound.audio.isPlaying && engineSound.audio.clip.name == "Derrape_Loop")
                {
                    if(characterWeight == 1)
                    {
                        MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                         MonoSingleton<SoundManager>.Instance.lowVolume);
                    }
                    else if(characterWeight == 2)
                    {
                        MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                         MonoSingleton<SoundManager>.Instance.lowVolume);
                    }
                    else if(characterWeight == 3)
                    {
                        MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                         MonoSingleton<SoundManager>.Instance.lowVolume);
                    }
                }

                // A pad boost cancels any drift boost in progress: the stored drift time, the
                // boost flag, the drift flag and the drift particles are all cleared.
                boostTime = 0;
                boost=false;
                if(drift)
                {
                    drift=false;
                }
                if(fullParticlesOn && leftDrift.isPlaying)
                {
                    leftDrift.Stop();
                    rightDrift.Stop();
                }

                // Setting inJumpBoost keeps the aiming block above from running again on later
                // frames of this state. The turn flags are cleared so Movement adds no yaw while
                // on the pad.
                inJumpBoost=true;
                maxSpeed = jumpBoostSpeed;
                turnLeft = false;
                turnRight = false;

                CarAllignment(colTransform.forward, 0.1f);

                // Lateral offset from the pad's centre line. Within 1 unit on either side (0.4,
                // say) the kart just goes straight along its facing. Further out (3, say) it keeps
                // heading for the clamped edge point.
                supportFloat =colTransform.InverseTransformPoint(cachedTransform.position).x;
                if(supportFloat > -1f && supportFloat < 1f)
                    dir = cachedTransform.forward;

                SpeedControl();
                Movement();

            break;
            case DriveMode.AirBoost:
                maxSpeed = jumpBoostSpeed;

                // The ground shadow is hidden for the whole time the kart is in the air.
                shadow.SetActive(false);

                // If an accelerate clip is playing, the jump start is cross-faded in at once and
                // the jump loop is queued behind it.
                if(anim.IsPlaying(gameObject.name + " acelera") || anim.IsPlaying(gameObject.name + " acelera loop"))
                {
                    anim.CrossFadeQueued(gameObject.name + " salto inicio", .3f, QueueMode.PlayNow, PlayMode.StopAll);
                    anim.PlayQueued(gameObject.name + " salto loop", QueueMode.CompleteOthers, PlayMode.StopAll);
                }

                // Switches to Fall once the kart is no farther from landingPos than midPoint is.
                // With midPoint 20 units from the landing and the kart 19 units away, Fall starts,
                // though the rest of this state still runs this frame.
                if(Vector3.Distance(midPoint.position, landingPos.position) >= Vector3.Distance(transform.position, landingPos.position))
                {
                    driveMode= DriveMode.Fall;
                }

                dir= midPoint.position - cachedTransform.position + (landingPos.position-cachedTransform.position);

                // Both midPoint and landingPos get a target clamped to ±5 on their local X. dir is
                // the sum of the vectors to those two points, so it points between them. A kart
                // right between the two targets gets a dir that points along the line to the
                // landing point.
                colEntryPoint = midPoint.InverseTransformPoint(cachedTransform.position);
                colEntryPoint.x = Mathf.Clamp(colEntryPoint.x, -5, 5);
                colEntryPoint.y = 0;
                colEntryPoint.z = 0;
                colEntryPoint = midPoint.TransformPoint(colEntryPoint);

                colLandingPoint = landingPos.InverseTransformPoint(cachedTransform.position);
                colLandingPoint.x = Mathf.Clamp(colLandingPoint.x, -5, 5);
                colLandingPoint.y = 0;
                colLandingPoint.z= 0;
                colLandingPoint = landingPos.TransformPoint(colLandingPoint);

                dir= colEntryPoint - cachedTransform.position + (colLandingPoint - cachedTransform.position);

                dir.Normalize();

                SpeedControl();
                Movement();

            break;
            case DriveMode.Fall:
                maxSpeed = jumpBoostSpeed;

                // While falling, only the clamped landing point is aimed at, so the kart drops
                // toward the same lateral spot it was steering for in the air.
                dir = landingPos.position -cachedTransform.position;

                colLandingPoint = landingPos.InverseTransformPoint(cachedTransform.position);
                colLandingPoint.x = Mathf.Clamp(colLandingPoint.x, -5, 5);
                colLandingPoint.y = 0;
                colLandingPoint.z = 0;
                colLandingPoint = landingPos.TransformPoint(colLandingPoint);

                dir = colLandingPoint - cachedTransform.position;
                dir.Normalize();

                SpeedControl();
                Movement();

            break;
            case DriveMode.Land:
                // The landing runs only when not in rocket mode; with isCohete set this state does
                // nothing and the kart stays in Land.
                if(!isCohete){
                    maxSpeed = iniMaxSpeed;
                    yPosScript.lerpRate = 1f;
                    slopeDetectScript.SlopeDetectionFunc();
                    // dir takes the forward of colTransform, so the kart leaves the landing
                    // pointing the way that transform faces.
                    dir = colTransform.forward;
                    SpeedControl();
                    Movement();

                    anim.CrossFadeQueued(gameObject.name + " salto final",.2f, QueueMode.PlayNow, PlayMode.StopSameLayer);

                    if(fullParticlesOn)
                        boostPart.Stop();

                    MonoSingleton<SoundManager>.Instance.PlaySounds(Camera.main.gameObject, "Caida_Coche",
                                                                    MonoSingleton<SoundManager>.Instance.midVolume, false);

                    // inJumpBoost is cleared so the next boost pad runs its first-frame aiming
                    // again.
                    inJumpBoost = false;
                    landingSparks.Play();
                    DisableBoostEffect();
                    if(driveMode!= DriveMode.End)
                    {
                        // Pickup and equipment HUD views come back, and driving resumes unless the
                        // race has already ended.
                        UIHUDView.Instance.ShowPickupView();
                        UIHUDView.Instance.ShowEquipmentView();
                        driveMode= DriveMode.Drive;
                    }
                }

            break;
            //Caida del circuito
            case DriveMode.OutOfTrack:
                // The nose is tilted toward forward-minus-up a little each frame, so the kart
                // pitches downward as it falls off the track.
                cachedTransform.rotation = Quaternion.Lerp(cachedTransform.rotation, Quaternion.LookRotation(cachedTransform.forward+-cachedTransform.up), Time.deltaTime);

                shadow.SetActive(false);

                DisableBoostEffect();
                // Falling cancels any boost or drift in progress and clears their particles so
                // none carry over to the respawn.
                if(boost)
                {
                    boostTime =0;
                    if(fullParticlesOn)
                    {
                        boostPart.Stop();
                        boostPart.Clear();
                    }
                    boost=false;
                }
                if(drift)
                {
                    if(fullParticlesOn)
                    {
                        leftDrift.Stop();
                        leftDrift.Clear();
                        rightDrift.Stop();
                        rightDrift.Clear();
                    }
                    drift=false;
                }

                // Once 20 percent of fallTime has passed, dir follows the tilted nose downward;
                // with fallTime 3 that starts after 0.6 seconds.
                fallTimer-=Time.deltaTime;

                if(fallTimer < fallTime*.8f)
                {
                    dir = cachedTransform.forward+-cachedTransform.up;
                }

                // 10 velocidad a la que baja poco a poco
                speed = 10;
                // 10 velocidad que usará para controlar
                maxSpeed=10;

                SpeedControl();
                Movement();
                // When the timer runs out the kart respawns 2 units above the current waypoint. It
                // faces along the waypoint, or the reverse when that waypoint's inverseRot is set.
                // At waypoint index 0 it uses positionsWaypoints[0] instead.
                if(fallTimer <= 0)
                {
                    Vector3 spawnPoint;
                    spawnPoint = new Vector3();
                    CheckPointInfo cpInfo = currentWayPoint.GetComponent<CheckPointInfo>();
                    if(waypointIndex > 0)
                    {
                        spawnPoint = currentWayPoint.transform.position;
                        cachedTransform.position = new Vector3(spawnPoint.x, spawnPoint.y+ 2, spawnPoint.z);
                        if(cpInfo.inverseRot)
                        {
                            cachedTransform.rotation = Quaternion.LookRotation(-currentWayPoint.transform.forward);
                        }
                        else
                        {
                            cachedTransform.rotation = currentWayPoint.transform.rotation;
                        }
                    }
                    else
                    {
                        spawnPoint = positionsWaypoints[0].transform.position;
                        cachedTransform.position = new Vector3(spawnPoint.x, spawnPoint.y+ 2, spawnPoint.z);
                        if(positionsWaypoints[0].GetComponent<CheckPointInfo>().inverseRot)
                        {
                            cachedTransform.rotation = Quaternion.LookRotation(-positionsWaypoints[0].transform.forward);
                        }
                        else
                        {
                            cachedTransform.rotation = positionsWaypoints[0].transform.rotation;
                        }
                    }
                    // After the respawn teleport, the kart is realigned to the slope and its speed
                    // set to 0. The speed cap and the camera distance and height are reset before
                    // driving resumes.
                    slopeDetectScript.SlopeDetectionFunc();
                    speed=0;
                    maxSpeed=iniMaxSpeed;
                    mainCamScript.distance = mainCamScript.minDistance;
                    mainCamScript.height = mainCamScript.defualtHeight;

                    UIHUDView.Instance.ShowPickupView();
                    UIHUDView.Instance.ShowEquipmentView();
                    driveMode=DriveMode.Drive;

                    // Refilling fallTimer makes the next fall start its full countdown.
                    fallTimer = fallTime;
                }

            break;
            case DriveMode.cohete:
                // In rocket mode the speed cap comes from the power-up manager. Rotation both
                // steers and translates the kart, so Movement is not called here.
                if(maxSpeed != MonoSingleton<PowerUpManager>.Instance.coheteSpeed)
                {
                    maxSpeed = MonoSingleton<PowerUpManager>.Instance.coheteSpeed;
                }

                SpeedControl();
                Rotation(target);

           	break;
        }
        prevPos = curPos;
    }

    /// <summary>
    /// Steers toward a point in yaw only. The target's local height is swapped for
    /// transform.forward.y before measuring, so height difference barely affects the angle. Above
    /// minRotAngle the kart yaws at turnSpeed, made negative when the target lies to the left
    /// (local x below 0); otherwise it stops turning. Either way it then moves along its facing at
    /// speed.
    /// </summary>
    void Rotation(Vector3 pointToLookAt)
    {

        turning = true;
        // turnSpeed is made positive first, because Turn may have left it negative, so only this
        // frame's target side decides the sign below.
        if(turnSpeed < 0)
        {
            turnSpeed *= -1;
        }
        Vector3 wpPos = new Vector3();
        wpPos = transform.InverseTransformPoint(pointToLookAt);
        wpPos = new Vector3(wpPos.x, transform.forward.y, wpPos.z);
        wpPos = transform.TransformPoint(wpPos);
        wpPos -= transform.position;
        wpPos.Normalize();

        if(Vector3.Angle(transform.forward,wpPos) > minRotAngle)
        {
            Vector3 rotV = transform.InverseTransformPoint(pointToLookAt);
            if(rotV.x < 0.0f)
            {
                turnSpeed *= -1;
            }

            transform.Rotate(transform.up, turnSpeed * Time.deltaTime, Space.World);
        }
        else
        {
            turning = false;
        }

        dir = cachedTransform.forward;
        cachedTransform.Translate(dir * Time.deltaTime * speed, Space.World);
    }

    /// <summary>
    /// Does nothing unless boost is set. While ramping, maxSpeed rises by 2 per frame until it
    /// reaches maxBoostSpeed; with a base of 40 and a cap of 50 that takes 5 frames. At the cap
    /// boostTime counts down, and boostDown is set once it is spent and speed equals maxSpeed
    /// exactly. The next call restores the normal cap, stops the boost effects and resets the
    /// engine clip.
    /// </summary>
    void Boost()
    {
        if(boost)
        {
            if(!boostDown)
            {
                maxSpeed+=2;
                if(maxSpeed >= maxBoostSpeed)
                {

                    maxSpeed= maxBoostSpeed;

                    boostTime-=Time.deltaTime;
                    if(boostTime <= 0 && speed == maxSpeed)
                    {
                        boostTime=0;
                        boostDown=true;
                    }
                }

            }
            else
            {
                maxSpeed =iniMaxSpeed;

                if(fullParticlesOn)
                    wind.enableEmission = false;

                boostTime=0;
                boostDown=false;
                maxSpeed=iniMaxSpeed;
                boost=false;

                if(fullParticlesOn){
                    boostPart.Stop();
                    boostPart.Clear();
                }

                if(characterWeight == 1)
                {
                    MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                     MonoSingleton<SoundManager>.Instance.lowVolume);
                }
                else if(characterWeight == 2)
                {
                    MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                     MonoSingleton<SoundManager>.Instance.lowVolume);
                }
                else if(characterWeight == 3)
                {
                    MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                     MonoSingleton<SoundManager>.Instance.lowVolume);
                }

            }
        }
    }

    /// <summary>
    /// Handles one frame of steering. If a drift is active and no boost is running, it builds drift
    /// time and sets dir at an angle to the facing. Otherwise it does a plain turn with dir along
    /// the facing. It ends by giving turnSpeed the sign of the turn direction for Movement.
    /// </summary>
    void Turn()
    {
        // Starts from a positive turnSpeed so the sign fixed at the end reflects only the current
        // direction.
        if(turnSpeed <0)
        {
            turnSpeed *= -1;
        }
        // On the first frame of a turn, the heading is recorded for the automatic drift angle
        // test.
        if(iniRot)
        {
            iniRot=false;
            initialRotation = cachedTransform.forward;
            dir=cachedTransform.forward;
        }
        // While drifting without a boost, boostTime counts drift seconds and turnSpeed grows 0.125
        // per frame, capped at driftTurnSpeed.
        if(!boost && EnableDrift())
        {
            boostTime+=Time.deltaTime;

            turnSpeed += 0.125f;
            // Holding a drift until maxBoostTime fires the boost by itself. boostTime is set to
            // maxBoostTime plus 2, and Boost later counts that down at top speed; with
            // maxBoostTime 3 the boost holds for 5 seconds. The turn flags are cleared so Movement
            // adds no yaw this frame, and driftOpen is closed so the drift offset starts
            // shrinking.
            if(boostTime >= maxBoostTime)
            {
                if(fullParticlesOn)
                {
                    leftDrift.Stop();
                    rightDrift.Stop();

                    leftDrift.Clear();
                    rightDrift.Clear();
                }


                if(characterWeight == 1)
                {
                    MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Chico_Boost" , false,
                                                                     MonoSingleton<SoundManager>.Instance.lowVolume);
                }
                else if(characterWeight == 2)
                {
                    MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Medio_Boost" , false,
                                                                     MonoSingleton<SoundManager>.Instance.lowVolume);
                }
                else if(characterWeight == 3)
                {
                    MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Boost" , false, MonoSingleton<SoundManager>.Instance.lowVolume);
                }

                boostTime = maxBoostTime;
                boostTime+=2;
                driftOpen = false;
                turnLeft = false;
                turnRight = false;
                MonoSingleton<SoundManager>.Instance.PlaySounds(Camera.main.gameObject, gameObject.name + "_REBASE",
                                                                MonoSingleton<SoundManager>.Instance.lowVolume, false);
                boost = true;

                EnableBoostEffect();
                drift =false;
            }
            // Offset grows while the drift is open and shrinks by 1 per frame after an auto-boost;
            // it is not clamped here, so it can go below zero.
            if(driftOpen)
            {
                driftDirChager+=.2f;
            }
            else
            {
                driftDirChager--;
            }

            // dir is the facing rotated about world Y against the turn. Turning right with a 15°
            // offset sends the kart 15° to the left of its nose, so it slides outward while the
            // nose swings in.
            if(turnRight)
            {
                dir = Quaternion.Euler(0,-driftDirChager,0) * cachedTransform.forward;
            }
            else
            {
                dir = Quaternion.Euler(0,driftDirChager,0) * cachedTransform.forward;
            }

            if(turnSpeed > driftTurnSpeed)
            {
                turnSpeed = driftTurnSpeed;
            }
        }
        else
        {
            // A plain turn raises turnSpeed by handling each frame, up to maxTurnSpeed. It also
            // steps wheelTurn by 1 toward ±30 for the wheel animation.
            turnSpeed += handling;
            if(turnRight && wheelTurn < 30)
            {
                wheelTurn+=1;

            }
            else if(turnLeft && wheelTurn >-30)
            {
                wheelTurn-=1;

            }

            if(turnSpeed > maxTurnSpeed)
            {
                turnSpeed = maxTurnSpeed;

            }

            dir = cachedTransform.forward;
        }

        dir.Normalize();

            // A right turn leaves turnSpeed positive and a left turn makes it negative; Movement
            // rotates by turnSpeed, so the sign is the direction. The lean animations are skipped
            // during boost-like effects.
            if(turnRight && !turnLeft)
            {
                if(!isTorta && !boost && !speedStripBoost)
                {
                anim.CrossFade(gameObject.name +" veloz1 der", .7f, PlayMode.StopSameLayer);
                }
                turnRotation = -1;
                if(turnSpeed < 0)
                {
                    turnSpeed*=-1;
                }

            }
            else if(!turnRight && turnLeft)
            {
                if(!isTorta && !boost && !speedStripBoost)
                {
                anim.CrossFade(gameObject.name + " veloz1 izq", .7f, PlayMode.StopSameLayer);
                }
                turnRotation = 1;
                if(turnSpeed > 0)
                {
                    turnSpeed*=-1;
                }
            }
    }

    /// <summary>
    /// Handles one frame of driving straight. If the previous frame was a turn, it fires a stored
    /// drift boost when enough time was built up and resets every drift and turn value. Otherwise
    /// it keeps easing dir back toward the facing.
    /// </summary>
    void Forward()
    {
        // animatio
        if(wheelTurn > 0)
        {
            // wheelTurn steps back toward 0 by 1 per frame, so from ±30 it centres in 30 frames.
            wheelTurn--;
        }
        else if(wheelTurn < 0)
        {
            wheelTurn++;
        }
        else
        {
            wheelTurn =0;
        }

        // After a landing or reverse-jump clip the idle loop is queued to follow it. Otherwise it
        // is cross-faded in unless a boost-like effect is active.
        if(!anim.IsPlaying(idleLoop))
        {
            if(anim.IsPlaying(gameObject.name + " salto final") || anim.IsPlaying(gameObject.name + " salto inicioReversa"))
            {

                anim.CrossFadeQueued(idleLoop, .7f, QueueMode.CompleteOthers,PlayMode.StopAll);
            }
            else if(!isTorta && !speedStripBoost && !boost)
            {
                anim.CrossFade(idleLoop, .7f, PlayMode.StopAll);
            }
        }

        // iniRot is false only if a turn ran on the previous frame, so this branch runs once when
        // steering is released. Stored drift time of at least minBoostTime fires a boost.
        // Otherwise the stored time is dropped unless a boost is already running.
        if(!iniRot)
        {
            if(!boost && boostTime >= minBoostTime)
            {
                boost=true;

                MonoSingleton<SoundManager>.Instance.PlaySounds(Camera.main.gameObject, gameObject.name + "_REBASE",
                                                                MonoSingleton<SoundManager>.Instance.lowVolume, false);
                EnableBoostEffect();
                if(characterWeight == 1)
                {
                    MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false, MonoSingleton<SoundManager>.Instance.lowVolume);
                }
                else if(characterWeight == 2)
                {
                    MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false, MonoSingleton<SoundManager>.Instance.lowVolume);
                }
                else if(characterWeight == 3)
                {
                    MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false, MonoSingleton<SoundManager>.Instance.lowVolume);
                }
            }
            else
            {
                if(!boost)
                {
                    boostTime = 0;
                }
                if(characterWeight == 1)
                {
                    MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false, MonoSingleton<SoundManager>.Instance.lowVolume);
                }
                else if(characterWeight == 2)
                {
                    MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false, MonoSingleton<SoundManager>.Instance.lowVolume);
                }
                else if(characterWeight == 3)
                {
                    MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false, MonoSingleton<SoundManager>.Instance.lowVolume);
                }
            }
            // Resets the drift state for the next turn: reopens the drift offset at its starting
            // 15°, unlocks rotation, marks no turn in progress and stops the drift particles.
            driftOpen = true;
            driftDirChager=15.0f;
            lockRot =false;
            iniRot=true;
            turnLeft = false;
            turnRight = false;
            if(fullParticlesOn)
            {
                if(leftDrift.isPlaying)
                {
                    leftDrift.Stop();
                    rightDrift.Stop();

                    leftDrift.Clear();
                    rightDrift.Clear();
                }
            }

            turnSpeed = iniTurnSpeed;
            drift = false;
            //movement
            turnSpeed=iniTurnSpeed;

        }
        else
        {
            // While steering is released, dir is moved halfway toward dir plus the facing each
            // frame and renormalized. A dir 30° off the facing comes out about 20° off after one
            // frame, so a slide straightens out over a few frames.
            if(!boost )
            {
                boostTime = 0;
            }
            dir = Vector3.Lerp(dir, dir + cachedTransform.forward, .5f);
            dir.Normalize();
        }

    }

    /// <summary>
    /// dir sets where the kart travels and turnSpeed how fast it yaws in degrees per second. The
    /// two can differ, which is what makes a drift slide sideways.
    /// </summary>
    void Movement()
    {
            cachedTransform.Translate(dir * Time.deltaTime * speed, Space.World);
            if(turnLeft&& !lockRot || turnRight&& !lockRot)
            {
                cachedTransform.Rotate(cachedTransform.up, turnSpeed * Time.deltaTime, Space.World);
            }

    }

    /// <summary>
    /// Turns keys or touches into turnLeft, turnRight and drift, depending on the saved drift type
    /// and whether the device is a touch device. isPeriodico swaps left and right everywhere.
    /// Manual mode also ends drifts here and fires the boost when enough drift time is stored.
    /// </summary>
    void InputCheck()
    {
        switch(GameDataManager.Data.DriftSettings)
        {
        case UI.DriftType.Automatic:
            switch(MonoSingleton<DeviceIDManager>.Instance.OnTouchDevice)
            {
            case true:
                // Lifting all fingers stops steering in automatic touch mode.
                if(Input.touchCount == 0)
                {
                    turnLeft = false;
                    turnRight = false;
                }
                else
                {
                    input = Input.GetTouch(0).position;
                    // Only a single touch changes the flags; with two or more fingers the flags
                    // stay as they were.
                    if(Input.touchCount == 1)
                    {


                        // Touching the right half while turning left only clears both flags. The
                        // right turn is set on the next frame, so switching sides always passes
                        // through one frame of straight driving.
                        if (input.x >= Screen.width * .5f)
                        {
                            if(turnLeft)
                            {
                                turnLeft = false;
                                turnRight = false;
                            }
                            else
                            {
                                if(isPeriodico)
                                {
                                    turnRight = false;
                                    turnLeft = true;
                                }
                                else
                                {
                                    turnRight = true;
                                    turnLeft = false;
                                }
                            }
                        }
                        else if (input.x < Screen.width*.5f)
                        {
                            if(turnRight)
                            {
                                turnLeft = false;
                                turnRight = false;
                            }
                            else
                            {
                                if(isPeriodico)
                                {
                                    turnRight = true;
                                    turnLeft = false;
                                }
                                else
                                {
                                    turnRight = false;
                                    turnLeft = true;
                                }
                            }
                        }
                    }
                }
                break;
            case false:
                // Releasing the held arrow or pressing the opposite one clears both flags for that
                // frame. Otherwise a single arrow sets its side, and holding both arrows sets
                // nothing.
                if(turnRight && !Input.GetKey(KeyCode.RightArrow))
                {
                    turnRight = false;
                    turnLeft = false;
                }
                else if(turnLeft && !Input.GetKey(KeyCode.LeftArrow))
                {
                    turnLeft = false;
                    turnRight = false;
                }
                else if(turnRight && Input.GetKey(KeyCode.LeftArrow))
                {
                    turnLeft = false;
                    turnRight = false;
                }
                else if(turnLeft && Input.GetKey(KeyCode.RightArrow))
                {
                    turnLeft = false;
                    turnRight = false;
                }
                else
                {
                    if(Input.GetKey(KeyCode.RightArrow)  && !Input.GetKey(KeyCode.LeftArrow))
                    {
                        if(isPeriodico)
                        {
                            turnRight = false;
                            turnLeft = true;
                        }
                        else
                        {
                            turnRight = true;
                            turnLeft = false;
                        }
                    }
                    if(Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.RightArrow))
                    {
                        if(isPeriodico)
                        {
                            turnRight = true;
                            turnLeft = false;
                        }
                        else
                        {

                            turnRight = false;
                            turnLeft = true;
                        }
                    }
                }
                break;
            }
            break;
        case UI.DriftType.Manual:
            switch(MonoSingleton<DeviceIDManager>.Instance.OnTouchDevice)
            {
            case false:
                #region
                // Each turn flag is cleared as soon as its own arrow is released.
                if(turnRight && !Input.GetKey(KeyCode.RightArrow))
                {
                    turnRight= false;

                }
                if(turnLeft && !Input.GetKey(KeyCode.LeftArrow))
                {
                    turnLeft=false;
                }

                // turn without drift
                if(Input.GetKey(KeyCode.RightArrow) && !Input.GetKey(KeyCode.LeftArrow))
                {
                    if(isPeriodico)
                    {
                        turnRight = false;
                        turnLeft = true;
                    }
                    else
                    {
                        turnRight = true;
                        turnLeft = false;
                    }
                }
                else if(Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.RightArrow))
                {
                    if(isPeriodico)
                    {
                        turnRight = true;
                        turnLeft = false;
                    }
                    else
                    {

                        turnRight = false;
                        turnLeft = true;
                    }
                }
                // A drift starts by pressing the opposite arrow while already turning. It is
                // blocked during a boost, isTorta, isAlgodon, a speed strip or isPeriodico. The
                // drift loop replaces the engine sound only if the engine is silent or on the
                // default clip.
                if(turnRight && !boost && !isTorta && !isAlgodon && !speedStripBoost)
                {
                    if(Input.GetKey(KeyCode.LeftArrow) && !isPeriodico)
                    {
                        drift = true;
                        if(!engineSound.audio.isPlaying || engineSound.audio.clip.name == "Motor_Grande_Default")
                        {
                            MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Derrape_Loop" , false,
                                                                             MonoSingleton<SoundManager>.Instance.lowVolume);
                        }

                    }
                }
                else if(turnLeft && !boost && !isTorta && !isAlgodon && !speedStripBoost && Input.GetKey(KeyCode.RightArrow) && !isPeriodico)
                {
                    drift = true;
                    if(!engineSound.audio.isPlaying || engineSound.audio.clip.name == "Motor_Grande_Default")
                    {
                        MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Derrape_Loop" ,
                                                                         false, MonoSingleton<SoundManager>.Instance.lowVolume);
                    }

                }

                // Releasing the opposite arrow ends the drift. Stored time at or over minBoostTime
                // fires a boost; otherwise the stored time is dropped. The drift particles are
                // stopped either way.
                if(drift)
                {
                    if(turnRight && !Input.GetKey(KeyCode.LeftArrow))
                    {
                        drift=false;
                        if(boostTime >= minBoostTime)
                        {
                            MonoSingleton<SoundManager>.Instance.PlaySounds(Camera.main.gameObject, gameObject.name + "_REBASE",
                                                                            MonoSingleton<SoundManager>.Instance.lowVolume, false);
                            boost = true;

                            EnableBoostEffect();

                            if(characterWeight == 1)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                            else if(characterWeight == 2)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                            else if(characterWeight == 3)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                        }
                        else
                        {
                            boostTime = 0;

                            if(characterWeight == 1)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                            else if(characterWeight == 2)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                            else if(characterWeight == 3)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                        }

                        if(fullParticlesOn)
                        {
                            leftDrift.Stop();
                            rightDrift.Stop();

                            leftDrift.Clear();
                            rightDrift.Clear();
                        }

                    }
                    if(turnLeft && !Input.GetKey(KeyCode.RightArrow))
                    {
                        drift=false;
                        if(boostTime > minBoostTime)
                        {
                            MonoSingleton<SoundManager>.Instance.PlaySounds(Camera.main.gameObject, gameObject.name + "_REBASE",MonoSingleton<SoundManager>.Instance.lowVolume,
                                                                            false);
                            boost = true;
                            EnableBoostEffect();

                            if(characterWeight == 1)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                            else if(characterWeight == 2)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                            else if(characterWeight == 3)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                        }
                        else
                        {
                            boostTime = 0;

                            if(characterWeight == 1)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                            else if(characterWeight == 2)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                            else if(characterWeight == 3)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                        }
                        if(fullParticlesOn)
                        {
                            leftDrift.Stop();
                            rightDrift.Stop();

                            leftDrift.Clear();
                            rightDrift.Clear();
                        }
                    }
                }
                #endregion
                break;
            case true:
                // Multi-touch is switched on every frame in manual touch mode, since the drift
                // needs a second finger.
                Input.multiTouchEnabled = true;


                Vector2 fingerTouch0;
                fingerTouch0 = new Vector2();
                Vector2 fingerTouch1;
                fingerTouch1 = new Vector2();

                if(Input.touchCount == 0)
                {
                    turnRight = false;
                    turnLeft = false;
                }
                // One finger picks the turn side from the half of the screen it is on.
                if(Input.touchCount == 1)
                {
                    fingerTouch0 = Input.GetTouch(0).position;
                    if(fingerTouch0.x >= Screen.width*.5f)
                    {
                        if(isPeriodico)
                        {
                            turnRight=false;
                            turnLeft=true;
                        }
                        else
                        {
                            turnLeft = false;
                            turnRight = true;
                        }
                    }
                    else if (fingerTouch0.x < Screen.width*.5f)
                    {
                        if(isPeriodico)
                        {
                            turnLeft = false;
                            turnRight = true;
                        }
                        else
                        {
                            turnRight = false;
                            turnLeft = true;
                        }
                    }
                }
                // While turning, a second finger on the opposite half starts a drift; the same
                // boost-like effects that block the keyboard drift block it here.
                if(Input.touchCount == 2 && !boost && !isTorta && !isAlgodon && !speedStripBoost)
                {
                    fingerTouch1 = Input.GetTouch(1).position;
                    if(turnRight)
                    {
                        if(fingerTouch1.x < Screen.width*.5f)
                        {
                            drift = true;
                            if(!engineSound.audio.isPlaying || engineSound.audio.clip.name == "Motor_Grande_Default")
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Derrape_Loop" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }

                        }
                    }
                    else if(turnLeft)
                    {
                        if(fingerTouch1.x >= Screen.width*.5f)
                        {
                            drift =true;
                            if(!engineSound.audio.isPlaying || engineSound.audio.clip.name == "Motor_Grande_Default")
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Derrape_Loop" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }

                        }
                    }
                }

                 if(drift)
                {

                    // Lifting every finger ends the drift and fires a boost if at least
                    // minBoostTime was stored.
                    if(Input.touchCount == 0)
                    {
                        drift=false;
                        if(boostTime >= minBoostTime)
                        {
                            MonoSingleton<SoundManager>.Instance.PlaySounds(Camera.main.gameObject, gameObject.name + "_REBASE",MonoSingleton<SoundManager>.Instance.lowVolume,
                                                                            false);
                            boost = true;
                            EnableBoostEffect();

                            if(characterWeight == 1)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                            else if(characterWeight == 2)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                            else if(characterWeight == 3)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Default" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                        }
                        else
                        {
                            boostTime = 0;
                        }
                        if(fullParticlesOn)
                        {
                            rightDrift.Stop();
                            leftDrift.Stop();

                            leftDrift.Clear();
                            rightDrift.Clear();
                        }
                    }
                    // Lifting back to one finger also ends the drift. Here a fired boost switches
                    // to the weight-specific boost engine clip, whereas lifting every finger
                    // switches to the default clip.
                    if(Input.touchCount == 1)
                    {
                        drift=false;
                        if(boostTime >= minBoostTime)
                        {
                            MonoSingleton<SoundManager>.Instance.PlaySounds(Camera.main.gameObject,
                                                                            gameObject.name + "_REBASE",
                                                                            MonoSingleton<SoundManager>.Instance.lowVolume, false);
                            boost = true;
                            EnableBoostEffect();
                            if(characterWeight == 1)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Chico_Boost" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                            else if(characterWeight == 2)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Medio_Boost" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                            else if(characterWeight == 3)
                            {
                                MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Motor_Grande_Boost" , false,
                                                                                 MonoSingleton<SoundManager>.Instance.lowVolume);
                            }
                        }
                        else
                        {
                            boostTime = 0;
                        }
                        if(fullParticlesOn)
                        {
                            rightDrift.Stop();
                            leftDrift.Stop();

                            leftDrift.Clear();
                            rightDrift.Clear();
                        }

                    }
                }

                break;
            }
            break;
        }
    }

    /// <summary>
    /// Returns whether Turn should drive as a drift this frame. In automatic mode it can start a
    /// drift itself; in manual mode it only reports the drift flag that InputCheck set.
    /// </summary>
    bool EnableDrift()
    {
        switch(GameDataManager.Data.DriftSettings)
        {
        case UI.DriftType.Automatic:
            //bloquea automaticamente la posiscion 1f, 2f, 3f cuando quieres detenerte del drift
            if(!drift && !isTorta && !isAlgodon)
            {
                // In automatic mode a drift starts once the heading has swung more than
                // maxRotation from where the turn began. With maxRotation 40, a 41° swing starts
                // it and 39° does not. It cannot start during isTorta or isAlgodon. Once drift is
                // set, every later call returns true without checking the angle.
                float angle = Vector3.Angle(initialRotation, cachedTransform.forward);

                if (angle > maxRotation)
                {
                    drift=true;
                    if(fullParticlesOn)
                    {
                        leftDrift.Play();
                        rightDrift.Play();
                    }

                    if(!engineSound.audio.isPlaying || engineSound.audio.clip.name == "Motor_Grande_Default")
                    {
                        MonoSingleton<SoundManager>.Instance.ReplaceClip(engineSound, "Derrape_Loop" , false,
                                                                         MonoSingleton<SoundManager>.Instance.lowVolume);
                    }

                    return true;
                }
            }
            else
            {
                return true;
            }
            break;
        case UI.DriftType.Manual:
            // Drift particles restart here if they were stopped while the manual drift flag is
            // still set.
            if(drift)
            {
                if(fullParticlesOn && !leftDrift.isPlaying)
                {
                    leftDrift.Play();
                    rightDrift.Play();
                }
                return true;
            }
            break;
        }
        return false;
    }

    /// <summary>
    /// Starts the left drift particles, waits timeDif seconds, then starts the right ones; it must
    /// run through StartCoroutine to pause between them.
    /// </summary>
    IEnumerator ParticlePlayer(float timeDif)
    {
        leftDrift.Play();
        yield return new WaitForSeconds(timeDif);
        rightDrift.Play();
    }
}
