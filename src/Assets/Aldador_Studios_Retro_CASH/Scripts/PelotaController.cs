/*
 * Drives a homing ball that a kart launches. SetController takes the launching kart, copies its
 * waypoint progress and race rank, and picks an objective, normally the racer one place ahead.
 * Each Update then steers toward a target chosen by the current state: in WithObjective it follows
 * the objective's route and, once both share a waypoint segment, the objective itself; in
 * NoObjective it follows the plain checkpoint chain. Trigger callbacks move the ball along the
 * waypoints, take the same branch as the objective at split checkpoints, and return the ball to
 * the pool with an explosion when it enters a JumpBoost trigger. SetController must run before the
 * first Update, because the objective, waypoint index and starting direction are set there.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PelotaController : BaseKart
{
    /// <summary>
    /// WithObjective chases a chosen racer; NoObjective follows the checkpoint chain onward from
    /// currentWayPoint.
    /// </summary>
    private enum PelotaState
    {
        WithObjective,
        NoObjective
    };

    private PelotaState pelotaState;
    public KartControl kartScript;
    public AIControl aiScript;
    /// <summary>
    /// Waypoint index copied from the launching kart in SetController and used as the ball's
    /// starting waypointIndex.
    /// </summary>
    public int contIndex;
    public int contSubIndex;
    public int path;
    public GameObject objective;
    public GameObject controller;
    private Vector3 pc;
    /// <summary>
    /// Snapshot of the competitor list taken in SetController; SetObjective searches only this
    /// copy, so racers added later are not considered.
    /// </summary>
    private GameObject[] raceComp;
    /// <summary>
    /// Cached once after SetObjective; OnTriggerEnter checks it first so that it never reads the
    /// objective's sub-path choice when there is no objective.
    /// </summary>
    private bool noObjective;
    private bool attack;
    private GameObject tTarget;
    /// <summary>
    /// Set on entering a branching or sub-path checkpoint and cleared on the next ordinary
    /// waypoint; while set, Update picks targets through SubPathTarget instead of the main waypoint
    /// list.
    /// </summary>
    private bool inSubPath;
    private bool launchAnimation;
    /// <summary>
    /// Set on leaving a JumpBoost trigger; in the NoObjective state it stops Update from
    /// overwriting the landing target.
    /// </summary>
    private bool jumpBoost;
    private Transform landTransform;

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Prepares a freshly launched ball from the kart that fired it. The steps run in a fixed
    /// order: raceComp must be filled before SetObjective loops over it, and the ball's transform
    /// must already be placed because SetObjective tests who is in front using that transform.
    /// </summary>
    public void SetController(GameObject tempController)
    {
        raceComp = MonoSingleton<RaceManager>.Instance.competitors.ToArray();
        // Waypoints are loaded lazily, once, so a ball reused from the pool keeps the list it
        // already has.
        if (positionsWaypoints.Count == 0)
        {
            GetWayPoints();
        }
        controller = tempController;

        // The Player is read through kartScriptMain and an AI through its AIControl; with any
        // other tag contIndex keeps whatever value it held before.
        if (controller.CompareTag("Player"))
        {
            contIndex = MonoSingleton<RaceManager>.Instance.kartScriptMain.waypointIndex;
        }
        else if (controller.tag == "AI")
        {
            contIndex = MonoSingleton<RaceManager>.Instance.GetAicontrolScript(controller).waypointIndex;
        }

        middlePointTravel = true;
        speed = 45.0f;

        waypointIndex = contIndex;
        target = ChooseNode(positionsWaypoints[waypointIndex].gameObject);

        // The objective is chosen from the launcher's rank, e.g. a launcher in third place looks
        // for the racer in second.
        SetObjective(MonoSingleton<RaceManager>.Instance.GetRankScript(controller).racePosition);
        noObjective = pelotaState == PelotaState.NoObjective;
        Debug.Log("pelota set up");

        slopeDetectScript.SlopeDetectionFunc();

        MonoSingleton<RaceManager>.Instance.activeBalls.Add(this);

        // Seeds dir with the current facing so the first SetDirection blends from where the ball
        // points rather than from a zero vector.
        dir = cachedTransform.forward;

    }

    void Update()
    {
        // While paused the ball neither retargets nor moves.
        if (MonoSingleton<RaceManager>.Instance.gamePaused)
            return;

        switch (pelotaState)
        {
            case PelotaState.WithObjective:

                // Waypoint targets are refreshed only outside a jump boost, so the landing point
                // set elsewhere is not replaced mid-air.
                if (!inJumpBoost)
                {
                    if (inSubPath)
                    {
                        SubPathTarget();
                    }
                    else
                    {
                        SetNodeTarget();
                    }
                    // Runs after the waypoint target is chosen so that, once the objective is on
                    // the same waypoint segment, its position overrides the waypoint target.
                    ShouldAttack();
                }

                SetDirection(target);
                Move(speed);
                break;
            case PelotaState.NoObjective:
                // Each frame retargets to the first next checkpoint after currentWayPoint, unless
                // a jump boost has fixed the target on the landing point.
                if (!jumpBoost)
                {
                    c = MonoSingleton<RaceManager>.Instance.GetMainCheckPointInfo(currentWayPoint.gameObject);
                    target = ChooseNode(c.nextCheckPointInfo1.gameObject);
                }
                SetDirection(target);
                Move(speed);
                break;
        }
    }

    /// <summary>
    /// Coroutine that swings the ball around the launching kart at 480 degrees per second about the
    /// kart's up axis (about 8 degrees a frame at 60 fps) until its forward lies within 23 degrees
    /// of pc, then clears launchAnimation. It must be started with StartCoroutine, and controller
    /// must already be set.
    /// </summary>
    public IEnumerator rotatePelota()
    {
        pc = cachedTransform.position - controller.transform.position;
        // pc is the horizontal offset from the kart to the ball, with its height replaced by the
        // ball's own forward.y; it is computed once, before the loop, and not updated while the
        // ball orbits.
        pc = new Vector3(pc.x, cachedTransform.forward.y, pc.z);
        while (Vector3.Angle(cachedTransform.forward, pc) > 23.0f)
        {
            transform.RotateAround(controller.transform.position, controller.transform.up, 480.0f * Time.deltaTime);
            yield return null;
        }
        launchAnimation = false;
    }

    void SetNodeTarget()
    {
        target = ChooseNode(positionsWaypoints[waypointIndex].gameObject);
    }

    /// <summary>
    /// Rank 1 has nobody ahead, so it goes straight to NoObjective. Any other rank searches
    /// raceComp for the racer at rank - 1 and, for that racer, sets objective, the matching control
    /// script and currentWayPoint.
    /// </summary>
    void SetObjective(int rank)
    {
        if (rank != 1)
        {
            for (int i = 0; i < raceComp.Length; i++)
            {
                if (MonoSingleton<RaceManager>.Instance.GetRankScript(raceComp[i]).racePosition == rank - 1)
                {

                    Debug.Log("obj :: " + raceComp[i]);
                    Debug.Log("obj rank :: " + MonoSingleton<RaceManager>.Instance.GetRankScript(raceComp[i]).racePosition + "rank :: " + rank);
                    objective = raceComp[i];

                    // A local z of zero or less means the chosen racer is beside or behind the
                    // ball, so it tries to pick a different target.
                    if (cachedTransform.InverseTransformPoint(objective.transform.position).z <= 0)
                    {
                        // If that racer is the leader, nobody is further ahead to chase, so the
                        // ball inherits the launcher's current waypoint and just follows the
                        // track.
                        if (MonoSingleton<RaceManager>.Instance.GetRankScript(raceComp[i]).racePosition == 1)
                        {
                            if (controller.CompareTag("Player"))
                            {
                                currentWayPoint = MonoSingleton<RaceManager>.Instance.kartScriptMain.currentWayPoint;
                            }
                            else
                            {
                                currentWayPoint = MonoSingleton<RaceManager>.Instance.GetAicontrolScript(controller).currentWayPoint;
                            }
                            pelotaState = PelotaState.NoObjective;
                            return;
                        }


                        // Scans every racer ranked better than the one behind and keeps the last
                        // one in rankScripts order that lies in front of the ball; if none is in
                        // front, the racer behind stays the objective.
                        foreach (Rank rankScript in MonoSingleton<RaceManager>.Instance.rankScripts)
                        {
                            if (rankScript.racePosition < MonoSingleton<RaceManager>.Instance.GetRankScript(raceComp[i]).racePosition)
                            {
                                if (cachedTransform.InverseTransformPoint(rankScript.transform.position).z > 0)
                                {
                                    objective = rankScript.gameObject;
                                }
                            }
                        }
                    }

                    // The objective's current waypoint becomes the ball's own, so waypoint and
                    // sub-path targeting start from where the objective is.
                    if (objective.CompareTag("Player"))
                    {
                        kartScript = MonoSingleton<RaceManager>.Instance.kartScriptMain;
                        currentWayPoint = kartScript.currentWayPoint;

                    }
                    else if (objective.CompareTag("AI"))
                    {
                        kartScript = MonoSingleton<RaceManager>.Instance.kartScriptMain;
                        aiScript = MonoSingleton<RaceManager>.Instance.GetAicontrolScript(objective);
                        currentWayPoint = aiScript.currentWayPoint;
                    }
                }
            }
            // Reached after the search whether or not a racer at rank - 1 was found.
            pelotaState = PelotaState.WithObjective;
        }
        else
        {
            // Same fallback as a rank-1 launch: copy the launcher's current waypoint and enter
            // NoObjective.
            kartScript = MonoSingleton<RaceManager>.Instance.kartScriptMain;
            if (controller.CompareTag("Player"))
            {
                currentWayPoint = MonoSingleton<RaceManager>.Instance.kartScriptMain.currentWayPoint;
            }
            else
            {
                currentWayPoint = MonoSingleton<RaceManager>.Instance.GetAicontrolScript(controller).currentWayPoint;
            }
            pelotaState = PelotaState.NoObjective;
            return;
        }
    }

    /// <summary>
    /// Switches from waypoint steering to direct chasing when the objective's waypointIndex equals
    /// the ball's. It relies on kartScript or aiScript having been set by SetObjective for the
    /// objective's tag.
    /// </summary>
    private void ShouldAttack()
    {
        if (objective.CompareTag("Player"))
        {
            if (kartScript.waypointIndex == waypointIndex)
            {
                attack = true;
                target = objective.transform.position;
            }
        }
        else if (objective.CompareTag("AI"))
        {
            if (aiScript.waypointIndex == waypointIndex)
            {
                Debug.Log("attack");
                attack = true;
                target = objective.transform.position;
            }
        }
    }

    /// <summary>
    /// Blends dir 20% of the way toward the target each frame, then renormalizes. Example: dir
    /// (1,0,0) with the target straight along +z gives (0.8,0,0.2), normalized to about
    /// (0.970,0,0.243). The blend is per frame, so the turn rate depends on frame rate.
    /// </summary>
    void SetDirection(Vector3 target)
    {
        dir = Vector3.Lerp(dir, (target - cachedTransform.position).normalized, 0.2f);
        dir.Normalize();
    }

    void Move(float speed)
    {
        // Moves in world space at speed units per second, e.g. 45 × 0.02 s = 0.9 units in a 50 fps
        // frame, and then faces along dir.
        transform.Translate(dir * speed * Time.deltaTime, Space.World);
        transform.rotation = Quaternion.LookRotation(dir);
        // Slope detection runs after the move so it sees the ball's new position.
        slopeDetectScript.SlopeDetectionFunc();
    }

    /// <summary>
    /// Mirrors the objective's branch choice at the current checkpoint: sub-path 2 takes the second
    /// branch when the checkpoint splits two ways, and every other case takes the first branch. Any
    /// objective not tagged Player is read through aiScript.
    /// </summary>
    void SubPathTarget()
    {
        c = MonoSingleton<RaceManager>.Instance.GetMainCheckPointInfo(currentWayPoint.gameObject);
        if (objective.CompareTag("Player"))
        {
            if (kartScript.subPath == 1)
            {
                target = ChooseNode(c.nextCheckPointInfo1.gameObject);
            }
            else if (kartScript.subPath == 2)
            {
                if (c.twoWays)
                {
                    target = ChooseNode(c.nextCheckPointInfo2.gameObject);
                }
                else
                {
                    target = ChooseNode(c.nextCheckPointInfo1.gameObject);
                }
            }
            else
            {
                target = ChooseNode(c.nextCheckPointInfo1.gameObject);
            }
        }
        else
        {
            if (aiScript.subPath == 1)
            {
                target = ChooseNode(c.nextCheckPointInfo1.gameObject);
            }
            else if (aiScript.subPath == 2)
            {
                if (c.twoWays)
                {
                    target = ChooseNode(c.nextCheckPointInfo2.gameObject);
                }
                else
                {
                    target = ChooseNode(c.nextCheckPointInfo1.gameObject);
                }
            }
            else
            {
                target = ChooseNode(c.nextCheckPointInfo1.gameObject);
            }
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.name == "JumpBoost")
        {
            // Halves the speed on each exit, e.g. 45 becomes 22.5, and aims at the Landing child
            // of the boost trigger.
            speed *= 0.5f;
            jumpBoost = true;
            landTransform = col.transform.FindChild("Landing").transform;
            target = landTransform.position;
        }
    }

    /// <summary>
    /// Advances the ball through the course on each waypoint it enters and removes it from play
    /// when it enters a JumpBoost trigger.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {

        if (col.CompareTag("WayPoint"))
        {
            if (col.name != "FinishLine")
            {
                c = MonoSingleton<RaceManager>.Instance.GetMainCheckPointInfo(col.gameObject);

                // Split, sub-path and last-sub-path checkpoints are tracked separately from the
                // main list: twoWayIndex and subWaypointPassed advance, and the next target
                // follows the objective's sub-path choice just as SubPathTarget does.
                if (c.twoWays || c.isSubPath || c.isLastSubPoint)
                {
                    inSubPath = true;
                    // Without an objective there is no branch to copy, so the first next
                    // checkpoint is taken.
                    if (noObjective)
                    {
                        twoWayIndex++;
                        subWaypointPassed = col.transform;
                        currentWayPoint = subWaypointPassed;

                        target = ChooseNode(c.nextCheckPointInfo1.gameObject);
                    }
                    else if (objective.CompareTag("Player"))
                    {
                        if (kartScript.subPath == 1)
                        {
                            twoWayIndex++;
                            subWaypointPassed = col.transform;
                            currentWayPoint = subWaypointPassed;

                            target = ChooseNode(c.nextCheckPointInfo1.gameObject);
                        }
                        else if (kartScript.subPath == 2)
                        {
                            if (c.twoWays)
                            {
                                twoWayIndex++;
                                subWaypointPassed = col.transform;
                                currentWayPoint = subWaypointPassed;
                                target = ChooseNode(c.nextCheckPointInfo2.gameObject);
                            }
                            else
                            {
                                twoWayIndex++;
                                subWaypointPassed = col.transform;
                                currentWayPoint = subWaypointPassed;
                                target = ChooseNode(c.nextCheckPointInfo1.gameObject);
                            }
                        }
                        else
                        {
                            twoWayIndex++;
                            subWaypointPassed = col.transform;
                            currentWayPoint = subWaypointPassed;
                            target = ChooseNode(c.nextCheckPointInfo1.gameObject);
                        }
                    }
                    else if (aiScript.subPath == 1)
                    {
                        twoWayIndex++;
                        subWaypointPassed = col.transform;
                        currentWayPoint = subWaypointPassed;
                        target = ChooseNode(c.nextCheckPointInfo1.gameObject);
                    }
                    else if (aiScript.subPath == 2)
                    {
                        if (c.twoWays)
                        {
                            twoWayIndex++;
                            subWaypointPassed = col.transform;
                            currentWayPoint = subWaypointPassed;
                            target = ChooseNode(c.nextCheckPointInfo2.gameObject);
                        }
                        else
                        {
                            twoWayIndex++;
                            subWaypointPassed = col.transform;
                            currentWayPoint = subWaypointPassed;
                            target = ChooseNode(c.nextCheckPointInfo1.gameObject);
                        }
                    }
                    else
                    {
                        twoWayIndex++;
                        subWaypointPassed = col.transform;
                        currentWayPoint = subWaypointPassed;
                        target = ChooseNode(c.nextCheckPointInfo1.gameObject);
                    }
                }
                else
                {
                    // An ordinary waypoint ends any sub-path and hands progress to the base class
                    // through Waypoints.
                    inSubPath = false;
                    waypointPassed = col.transform;
                    currentWayPoint = waypointPassed;
                    Waypoints();
                }
            }
            else
            {
                // The finish line is counted as an ordinary waypoint whether it is matched by the
                // WayPoint tag or, below, by its name.
                waypointPassed = col.transform;
                currentWayPoint = waypointPassed;
                Waypoints();
            }
        }
        else if (col.name == "FinishLine")
        {
            waypointPassed = col.transform;
            currentWayPoint = waypointPassed;
            Waypoints();
        }

        if (col.name == "JumpBoost")
        {
            // The explosion is taken from the pool at the ball's pose, handed back to the pool
            // after 2 seconds, and the ball itself goes back to the pool at once.
            GameObject tempexpl = NewObjectPoolerScript.current.GetPooledObject("PelotaExplosion", cachedTransform.position, cachedTransform.rotation, false, cachedTransform);
            tempexpl.SetActive(true);
            NewObjectPoolerScript.current.ReturnPooledObject(tempexpl, 2.0f);
            NewObjectPoolerScript.current.ReturnPooledObject(gameObject);
        }
    }
}
