/*
 * Builds and runs a kart race from a Unity scene. In Start it spawns the player and the AI karts
 * from the prefab list, using either the quick-race settings, the tournament cup or a
 * dash-separated name string. It then caches the track's checkpoints and starts a coroutine that
 * ranks every kart ten times a second. Each kart is scored by lap and by a distance along the
 * track, and that score drives the HUD position. The competitors list and the rankScripts and
 * aiControlScripts arrays are filled in spawn order, with the player always first at index 0. The
 * lookup, pause and start-boost methods all rely on that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Controls;
using Timer;
using PowerUps;
using UI;

public class RaceManager : MonoSingleton<RaceManager>
{
    public float defaultFarPlane;
    /// <summary>
    /// Searched by GetActiveBall, which matches entries by their transform.
    /// </summary>
    public List<PelotaController> activeBalls = new List<PelotaController>();
    /// <summary>
    /// Filled in Start with every SpeedStripInfo in the scene, so strips spawned later are not
    /// found by GetSpeedStripInfo.
    /// </summary>
    public SpeedStripInfo[] speedStripsInfo;
    /// <summary>
    /// Every spawned kart in spawn order. Index 0 is the player, and StartRacing, BoosterStart and
    /// the ranking loop all depend on that.
    /// </summary>
    public List<GameObject> competitors = new List<GameObject>();
    public List<GameObject> aiCompetitors = new List<GameObject>();
    public bool raceOver = false;
    public bool raceWon = false;
    public bool raceLost = false;
    private CheckPointManager checkpointScript;
    public GameObject[] checkPoints;
    private CheckPointInfo[] checkPointsInfo;
    private GameObject[] subCheckPoints;
    private CheckPointInfo[] subCheckPointInfo;
    private GameObject lastCheckPoint;
    private CheckPointInfo lastCheckPointInfo;
    public CheckPointInfo finishLineInfo;
    public GameObject finishLine;
    /// <summary>
    /// Parallel to competitors: rankScripts[i] is the Rank of competitors[i], because each setup
    /// method rebuilds it in competitors order.
    /// </summary>
    public Rank[] rankScripts;
    public KartControl kartScriptMain;
    public AIControl[] aiControlScripts;
    public AIDifficulty[] aiDifficultyScripts;
    private Rank rankPlayerScript;
    public GameObject[] startPositions;
    public bool difficultyTest = false;
    public float maxSpeed;
    public float handling;
    public float acceleration;
    public int testDifficulty;
    public string testString = "Chavo-Jirafales-Quico-Popis-Florinda-Cleotilde";
    public List<GameObject> characters = new List<GameObject>();
    /// <summary>
    /// Added to each kart's maxSpeed for the start boost in BoosterStart.
    /// </summary>
    private float iniBoostSpeed = 15.0f;
    public int raceLaps = 3;
    /// <summary>
    /// Number of karts spawned so far. It also serves as the index of the next start slot, so
    /// startPositions needs at least as many entries as there are karts.
    /// </summary>
    private int count;
    public int difficulty;

    /// <summary>
    /// Start of the script
    /// </summary>
    void Start()
    {
        // Overrides the field initializer of 15, so the first cooldown lasts 5 seconds, the same
        // as every later reset.
        voiceCoolDown = 5.0f;
        endScreen = GameObject.Find("EndScreen").GetComponent<EndScreenContrller>();
        speedStripsInfo = FindObjectsOfType<SpeedStripInfo>();
        if (GameDataManager.Settings.Player != null && GameDataManager.Settings.Mode == UI.GameMode.QuickRace)
        {
            SetUpPlayer(GameDataManager.Settings.Player);
            // Spawns three AI karts and skips the player's prefab. With 6 prefabs and the player
            // at index 1: k=0 spawns prefab 0; k=1 matches the player, so iPlayers drops to 2, k
            // becomes 2 and prefab 2 spawns; k=3 is below the new bound 6-2=4 and spawns prefab 3;
            // k=4 ends the loop.
            for (int iPlayers = 3, k = 0; k < (characters.Count-iPlayers); k++)
            {
                if (characters[k].name != kartScriptMain.name)
                {
                    SetUpOponents(characters[k].name);
                }
                else
                {
                    iPlayers -= 1;
                    k += 1;
                    SetUpOponents(characters[k].name);
                }
            }
            raceLaps = 3;
        }
        else if (GameDataManager.Settings.Player != null && GameDataManager.Settings.Mode == GameMode.Tournament)
        {
            Debug.Log("tournament");
            SetUpPlayer(GameDataManager.Settings.Player);
            for (int k = 0; k < GameDataManager.Settings.Cup.GetRaceOponents().Count; k++)
            {
                Debug.Log("oponent :: " + GameDataManager.Settings.Cup.GetRaceOponents()[k].Character.Name);
                SetUpOponents(GameDataManager.Settings.Cup.GetRaceOponents()[k]);
            }
            // Laps scale with the field size: 1–2 opponents race 1 lap, 3–4 race 2 and 5 race 3.
            // Any other count keeps the current raceLaps value.
            int enemies = GameDataManager.Settings.Cup.GetRaceOponents().Count;
            Debug.Log("enemies :: " + enemies);
            if(enemies == 1 || enemies == 2)
            {
                raceLaps = 1;
            }else if(enemies == 3 || enemies == 4)
            {
                raceLaps = 2;
            }
            else if (enemies == 5)
            {
                raceLaps = 3;
            }
            Debug.Log("race laps :: " + raceLaps);
        }
        else
        {
            // Fallback when no player is configured: every name in testString is spawned in order,
            // and the first one becomes the player.
            RaceSetUpParser(testString);
            raceLaps = 3;
        }
        // Runs after kart setup, because the lines below use kartScriptMain, which the setup
        // methods assign.
        checkpointScript = GameObject.FindGameObjectWithTag("Checkpoint").transform.GetComponent<CheckPointManager>();
        checkPoints = checkpointScript.checkPoints;
        checkPointsInfo = checkpointScript.checkPointsInfo;
        subCheckPoints = checkpointScript.subCheckpoints;
        subCheckPointInfo = checkpointScript.subCheckPointsInfo;
        // The last main checkpoint. Together with the finish line it gives the direction used to
        // score karts that have not finished a lap yet.
        lastCheckPoint = checkPoints[checkPoints.Length - 1].gameObject;
        finishLine = GameObject.Find("FinishLine").gameObject;
        finishLineInfo = finishLine.GetComponent<CheckPointInfo>();
        lastCheckPointInfo = GetMainCheckPointInfo(lastCheckPoint);
        rankPlayerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<Rank>();
        kartScriptMain.driveMode = BaseKart.DriveMode.Start;
        // Position 1 is set after the coroutine starts. While karts are still in Start mode no
        // ranking is done, so the HUD shows 1 until the race begins.
        StartCoroutine(CheckPosiotions());
        rankPlayerScript.racePosition = 1;
    }
    public bool canSpeak = true;
    float voiceCoolDown = 15.0f;
    
    /// <summary>
    /// Does nothing unless canSpeak is already false. It then counts 5 seconds of unpaused time,
    /// one frame at a time, before allowing speech again and rearming the cooldown.
    /// </summary>
    public IEnumerator VoiceCoolDownCounter()
    {
        if(canSpeak == false)
        {
            while(voiceCoolDown > 0)
            {
                if (gamePaused == false)
                {
                    voiceCoolDown -= Time.deltaTime;
                }
                yield return null;
            }

            canSpeak = true;
            voiceCoolDown = 5.0f;
        }
        yield return null;
    }

    List<ParticleSystem> activeParticles = new List<ParticleSystem>();
    ParticleSystem[] currentPartciles;
    
    /// <summary>
    /// Matches by name, so spawned clones match because their names are copied from the prefab. A
    /// miss returns 0, which is also the player's index.
    /// </summary>
    public int GetCharacterIndex(GameObject character)
    {
        for(int i=0; i < competitors.Count; i++)
        {
            if (competitors[i].name == character.name)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Adds only systems that are playing right now, so PlayParticleSystems later resumes just
    /// those. The list is cleared only by PlayParticleSystems.
    /// </summary>
    public void FillCurrentParticleSystemsList()
    {
        currentPartciles = FindObjectsOfType(typeof(ParticleSystem)) as ParticleSystem[];
        for (int i = 0; i < currentPartciles.Length; i++)
        {
            if (currentPartciles[i].isPlaying)
            {
                activeParticles.Add(currentPartciles[i]);
            }
        }
        currentPartciles = null;
    }

    private void PauseParticleSystems()
    {
        for(int i=0; i < activeParticles.Count; i++)
        {
            activeParticles[i].Pause();
        }
    }

    /// <summary>
    /// Resumes the systems captured at pause time and then empties the list, ready for the next
    /// PauseState.
    /// </summary>
    private void PlayParticleSystems()
    {
        for (int i = 0; i < activeParticles.Count; i++)
        {
            Debug.Log("name :: " + activeParticles[i].name);
            activeParticles[i].Play();
        }
        activeParticles.Clear();
    }
    private EndScreenContrller endScreen;
    public void EndScreen()
    {
        endScreen.SetEndScreen();
    }

    /// <summary>
    /// Linear search by transform identity. Returns null when the list is empty or the object is
    /// not registered.
    /// </summary>
    public PelotaController GetActiveBall(GameObject ball)
    {
        if(activeBalls.Count != 0)
        {
            for (int i = 0; i < activeBalls.Count; i++)
            {
                if (ball.transform == activeBalls[i].transform)
                {
                    return activeBalls[i];
                }
            }
        }
        return null;
    }
    
    public SpeedStripInfo GetSpeedStripInfo(GameObject speedStrip)
    {
        for(int i = 0; i < speedStripsInfo.Length; i++)
        {
            if(speedStrip.transform == speedStripsInfo[i].transform)
            {
                return speedStripsInfo[i];
            }
        }
        return null;
    }

    public AIDifficulty GetAiDifficultyScritp(GameObject ai)
    {
        for (int i = 0; i < aiDifficultyScripts.Length; i++)
        {
            if (ai.transform == aiDifficultyScripts[i].transform)
            {
                return aiDifficultyScripts[i];
            }
        }
        return null;
    }

    public AIControl GetAicontrolScript(GameObject ai)
    {
        for (int i = 0; i < aiControlScripts.Length; i++)
        {
            if(ai.transform == aiControlScripts[i].transform)
            {
                return aiControlScripts[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Checks sub-checkpoints first, then the finish line. It returns null for anything else, so
    /// GetMainCheckPointInfo ends here when nothing matches.
    /// </summary>
    public CheckPointInfo GetSubCheckPointInfo(GameObject tSubCheckPoint)
    {
        if (subCheckPointInfo.Length != 0)
        {
            for (int i = 0; i < subCheckPointInfo.Length; i++)
            {
                if (tSubCheckPoint.transform == subCheckPointInfo[i].transform)
                {
                    return subCheckPointInfo[i];
                }
            }
        }

        if (tSubCheckPoint == finishLine)
        {
            return finishLineInfo;
        }
        return null;
    }

    public bool gamePaused = false;

    /// <summary>
    /// Each kart's current driveMode is stored in saveState before it is replaced with Pause, so
    /// UnPauseState can restore it. Reversing those two lines would save Pause itself.
    /// </summary>
    public void PauseState()
    {
        gamePaused = true;
        FillCurrentParticleSystemsList();
        PauseParticleSystems();
        SoundManager.Instance.PauseSounds();
        kartScriptMain.Pause();
        kartScriptMain.saveState = kartScriptMain.driveMode;
        kartScriptMain.driveMode = BaseKart.DriveMode.Pause;
        for (int iAI = 0; iAI < aiControlScripts.Length; iAI++)
        {
            aiControlScripts[iAI].Pause();
            aiControlScripts[iAI].saveState = aiControlScripts[iAI].driveMode;
            aiControlScripts[iAI].driveMode = BaseKart.DriveMode.Pause;
        }
    }

    /// <summary>
    /// Undoes PauseState: resumes the captured particles and sounds and puts back each kart's saved
    /// driveMode.
    /// </summary>
    public void UnPauseState()
    {
        gamePaused = false;
        PlayParticleSystems();
        SoundManager.Instance.UnPauseSounds();
        kartScriptMain.driveMode = kartScriptMain.saveState;
        kartScriptMain.UnPause();
        for (int iAI = 0; iAI < aiControlScripts.Length; iAI++)
        {
            aiControlScripts[iAI].UnPause();
            aiControlScripts[iAI].driveMode = aiControlScripts[iAI].saveState;
        }
    }

    /// <summary>
    /// Main checkpoints are matched on their cachedTransform. A miss falls through to
    /// sub-checkpoints and then to the finish line.
    /// </summary>
    public CheckPointInfo GetMainCheckPointInfo(GameObject tCheckPoint)
    {
        for (int i = 0; i < checkPointsInfo.Length; i++)
        {
            if (tCheckPoint.transform == checkPointsInfo[i].cachedTransform)
            {
                return checkPointsInfo[i];
            }
        }

        return GetSubCheckPointInfo(tCheckPoint);
    }

    public Rank GetRankScript(GameObject tGameObject)
    {
        for (int i = 0; i < rankScripts.Length; i++)
        {
            if (tGameObject.transform == rankScripts[i].transform)
            {
                return rankScripts[i];
            }
        }
        return null;
    }
    /// <summary>
    /// With a single kart the position is fixed at 1 and the loop never starts. Otherwise it runs
    /// every 0.1 s of scaled time and stops once the player reaches End mode. While paused it only
    /// waits.
    /// </summary>
    private IEnumerator CheckPosiotions()
    {
        if(competitors.Count == 1)
        {
            rankPlayerScript.racePosition = 1;
            UIHUDView.Instance.SetPosition(rankPlayerScript.racePosition);
            yield break;
        }
        while (true)
        {
            if (gamePaused == false)
            { 
                if (kartScriptMain.driveMode == BaseKart.DriveMode.End)
                {
                    yield break;
                }
                if (kartScriptMain.driveMode != BaseKart.DriveMode.Start)
                {
                    for (int i = 0; i <= competitors.Count-1; i++)
                    {
                        // Refreshes every kart's Rank.distance first, so the comparisons below all
                        // use values from the same tick.
                        DistanceToStartPoint(competitors[i], rankScripts[i]);
                    }
                    for (int i = 0; i <= competitors.Count-1; i++)
                    {
                        Rank r = competitors[i].GetComponent<Rank>();
                        // Starts at last place and moves up one place for each other kart this one
                        // beats: more laps, or the same lap and a greater distance. Example with 4
                        // karts: lap 2 against three on lap 1 gives 4-3=1. Two karts with equal
                        // lap and distance both keep the same number.
                        int rank = competitors.Count;
                        for (int j = 0; j <= competitors.Count - 1; j++)
                        {
                            // Relies on rankScripts[j] belonging to competitors[j], while r is
                            // fetched straight from the kart.
                            Rank rTemp = rankScripts[j];
                            if (competitors[j] != competitors[i])
                            {
                                if (r.lap > rTemp.lap) rank -= 1;
                                else if (r.lap == rTemp.lap && r.distance > rTemp.distance) rank -= 1;
                            }
                            // Written on every inner pass; the value left after the last j is the
                            // final position.
                            r.racePosition = rank;
                        }
                    }
                }
                UIHUDView.Instance.SetPosition(rankPlayerScript.racePosition);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    int index;
    int subIndex;
    int path;
    /// <summary>
    /// Scratch fields shared by the calls in DistanceToStartPoint. sum keeps its value between
    /// calls.
    /// </summary>
    KartControl k; AIControl a; CheckPointInfo c;
    float sum, zPos;
    string s;
    /// <summary>
    /// Writes a track-progress score to the kart's Rank.distance. The player's data comes from
    /// kartScriptMain and an AI's from its AIControl. If the kart has no current waypoint it
    /// returns early, and the previous distance stays in place.
    /// </summary>
    private void DistanceToStartPoint(GameObject kart, Rank rankScript)
    {
        s = kart.tag;
        if (s == "Player")
        {
            k = kartScriptMain;
            if (k.currentWayPoint == null)
            {
                return;
            }
            // Seeds the previous waypoint with the current one so the fallback branch below always
            // has a transform to measure from.
            if (k.prevWayPoint == null)
            {
                k.prevWayPoint = k.currentWayPoint;
            }
            c = GetMainCheckPointInfo(k.currentWayPoint.gameObject);
            path = k.subPath;
            index = k.waypointIndex;
            subIndex = k.twoWayIndex;
            // Local z in the current waypoint's frame. Its sign tells whether the kart has passed
            // that waypoint along the waypoint's facing.
            zPos = k.currentWayPoint.transform.InverseTransformPoint(kart.transform.position).z;
            if (GetRankScript(kart).lap != 0)
            {
                // Once past the waypoint, the score is the length of the offset projected on
                // checkPointLink1 plus that checkpoint's distanceToStart. Before reaching it, the
                // previous waypoint is used instead. inverseRot flips which sign of z counts as
                // past.
                if (c.inverseRot == false)
                {
                    if (zPos >= 0)
                    {
                        sum = Vector3.Project((kart.transform.position - k.currentWayPoint.transform.position), c.checkPointLink1).magnitude + c.distanceToStart;
                    }
                    else
                    {
                        c = GetMainCheckPointInfo(k.prevWayPoint.gameObject);
                        sum = Vector3.Project((kart.transform.position - k.prevWayPoint.transform.position), c.checkPointLink1).magnitude + c.distanceToStart;
                    }
                }
                else
                {
                    if (zPos <= 0)
                    {
                        sum = Vector3.Project((kart.transform.position - k.currentWayPoint.transform.position), c.checkPointLink1).magnitude + c.distanceToStart;
                    }
                    else
                    {
                        c = GetMainCheckPointInfo(k.prevWayPoint.gameObject);
                        sum = Vector3.Project((kart.transform.position - k.prevWayPoint.transform.position), c.checkPointLink1).magnitude + c.distanceToStart;
                    }
                }
            }
            else
            {
                // On lap 0 the score is negative: the distance to the finish line, measured along
                // the direction from the finish line to the last checkpoint. Being 12 units short
                // gives -12, which outranks -20.
                sum = -Vector3.Project(finishLine.transform.position - kart.transform.position, (lastCheckPoint.transform.position - finishLine.transform.position).normalized).magnitude;
            }
        }
        else if (s == "AI")
        {
            // AI karts follow the same scoring as the player, but their waypoint state comes from
            // their own AIControl.
            a = GetAicontrolScript(kart);
            if (a.currentWayPoint == null)
            {
                return;
            }
            if (a.prevWayPoint == null)
            {
                a.prevWayPoint = a.currentWayPoint;
            }
            c = GetMainCheckPointInfo(a.currentWayPoint.gameObject);
            path = a.subPath;
            index = a.waypointIndex;
            subIndex = a.twoWayIndex;
            zPos = a.currentWayPoint.transform.InverseTransformPoint(kart.transform.position).z;
            if (GetRankScript(kart).lap != 0)
            {
                if (c.inverseRot == false)
                {
                    if (zPos >= 0)
                    {
                        sum = Vector3.Project((kart.transform.position - a.currentWayPoint.transform.position), c.checkPointLink1).magnitude + c.distanceToStart;
                    }
                    else
                    {
                        c = GetMainCheckPointInfo(a.prevWayPoint.gameObject);
                        sum = Vector3.Project((kart.transform.position - a.prevWayPoint.transform.position), c.checkPointLink1).magnitude + c.distanceToStart;
                    }
                }
                else
                {
                    if (zPos <= 0)
                    {
                        sum = Vector3.Project((kart.transform.position - a.currentWayPoint.transform.position), c.checkPointLink1).magnitude + c.distanceToStart;
                    }
                    else
                    {
                        c = GetMainCheckPointInfo(a.prevWayPoint.gameObject);
                        sum = Vector3.Project((kart.transform.position - a.prevWayPoint.transform.position), c.checkPointLink1).magnitude + c.distanceToStart;
                    }
                }
            }
            else
            {
                sum = -Vector3.Project(finishLine.transform.position - kart.transform.position, (lastCheckPoint.transform.position - finishLine.transform.position).normalized).magnitude;
            }
        }
        GetRankScript(kart).distance = sum;
    }

    

    //FUNCTIONS TO SET UP RACE:
    private void RaceSetUpParser(string stringToParse)
    {
        // The string is split on '-', and each name is spawned in turn. The first one to spawn
        // becomes the player, because count is still 0.
        string[] characters = stringToParse.Split('-');
        for(int i =0; i < characters.Length; i++)
        {
            SetUpTestRace(characters[i]);
        }
    }

    /// <summary>
    /// Every prefab whose name matches is cloned at the next start slot. The player gets the
    /// inspector stats, layer 9 and the "Player" tag. AI karts get layer 19, the "AI" tag and a
    /// random difficulty from 1 to 3, since the int Range excludes its upper bound.
    /// </summary>
    private void SetUpTestRace(string character)
    {
        foreach(GameObject c in characters)
        {
            if(c.name == character)
            {
                GameObject c2 = Instantiate(c, startPositions[count].transform.position, startPositions[count].transform.rotation) as GameObject;
                c2.name = c.name;
                if(count == 0)
                {
                    c2.AddComponent<KartControl>();
                    KartControl k = c2.GetComponent<KartControl>();
                    c2.GetComponent<SlopeDetection>().smoothSlope = 0.1f;
                    kartScriptMain = k;
                    k.speed = 10.0f;
                    k.maxSpeed = maxSpeed;
                    k.handling = handling;
                    k.accelleration = acceleration;
                    c2.tag = "Player";
                    c2.layer = 9;
                    c2.GetComponent<ObjectEvasion>().enabled = false;
                }
                else
                {
                    c2.AddComponent<AIControl>();
                    c2.AddComponent<AIDifficulty>();
                    c2.tag = "AI";
                    c2.layer = 19;
                    AIControl a = c2.GetComponent<AIControl>();
                    AIDifficulty d = c2.GetComponent<AIDifficulty>();
                    a.speed = 10.0f;
                    d.difficulty = UnityEngine.Random.Range(1, 4);
                    a.maxSpeed = maxSpeed;
                    a.handling = handling;
                    a.accelleration = acceleration;
                    // The test difficulty replaces the random one before lane setup, and
                    // defaultDifficulty records whichever value was used.
                    if(difficultyTest == true)
                    {
                        d.difficulty = testDifficulty;
                    }
                    DifficultySetUp(d.difficulty, c2);
                    d.defaultDifficulty = d.difficulty;
                    aiCompetitors.Add(c2);
                }
                count += 1;
                competitors.Add(c2);
            }
        }
        // The AI and rank arrays are rebuilt from the lists on every call, so after the last call
        // they cover every spawned kart.
        aiControlScripts = new AIControl[aiCompetitors.Count];
        for (int i = 0; i < aiCompetitors.Count; i++)
        {
            aiControlScripts[i] = aiCompetitors[i].GetComponent<AIControl>();
        }
        aiDifficultyScripts = new AIDifficulty[aiCompetitors.Count];
        for (int i = 0; i < aiCompetitors.Count; i++)
        {
            aiDifficultyScripts[i] = aiCompetitors[i].GetComponent<AIDifficulty>();
        }
        rankScripts = new Rank[count];
        for (int i = 0; i < competitors.Count; i++)
        {
            rankScripts[i] = competitors[i].GetComponent<Rank>();
        }
    }




    /// <summary>
    /// Sets up the main character with it's stats
    /// </summary>
    /// <param name="character"> character selected by the player</param>
    private void SetUpPlayer(string character)
    {
        foreach (GameObject c in characters)
        {
            if (c.name == character)
            {
                GameObject c2 = Instantiate(c, startPositions[count].transform.position, startPositions[count].transform.rotation) as GameObject;
                c2.name = c.name;
                c2.AddComponent<KartControl>();
                kartScriptMain = c2.GetComponent<KartControl>();
                c2.GetComponent<SlopeDetection>().smoothSlope = 0.1f;
                kartScriptMain.speed = 10.0f;
                kartScriptMain.maxSpeed = GameDataManager.Settings.Player.GetStat(Stat.Speed);
                kartScriptMain.handling = GameDataManager.Settings.Player.GetStat(Stat.Handle);
                kartScriptMain.accelleration = GameDataManager.Settings.Player.GetStat(Stat.Acceleration);
                c2.tag = "Player";
                c2.layer = 9;
                c2.GetComponent<ObjectEvasion>().enabled = false;
                count += 1;
                competitors.Add(c2);
                break;
            }
        }
    }

    /// <summary>
    /// Sets up the main character with it's stats
    /// </summary>
    /// <param name="character"></param>
    private void SetUpPlayer(CharacterSettings character)
    {
        foreach (GameObject c in characters)
        {
            if (c.name == character.Character.ToString())
            {
                GameObject c2 = Instantiate(c, startPositions[count].transform.position, startPositions[count].transform.rotation) as GameObject;
                c2.name = c.name;
                c2.AddComponent<KartControl>();
                KartControl k = c2.GetComponent<KartControl>();
                kartScriptMain = k;
                c2.GetComponent<SlopeDetection>().smoothSlope = 0.1f;
                k.speed = 10.0f;
                k.maxSpeed = character.GetStat(Stat.Speed);
                k.handling = character.GetStat(Stat.Handle);
                k.accelleration = character.GetStat(Stat.Acceleration);
                c2.tag = "Player";
                c2.layer = 9;
                c2.GetComponent<ObjectEvasion>().enabled = false;
                count += 1;
                competitors.Add(c2);
                break;
            }
        }
    }

    /// <summary>
    /// Registers the clone as an AI kart only when a kart already exists, so the player must be set
    /// up first. Difficulty is drawn from 0 to 3, and DifficultySetUp has no case for 0. Stats are
    /// 1.1 times the player's: a player speed of 20 gives the AI a maxSpeed of 22.
    /// </summary>
    private void SetUpOponents(string character)
    {
        foreach (GameObject cha in characters)
        {
            if(cha.name == character)
            {
                GameObject c = Instantiate(cha, startPositions[count].transform.position, startPositions[count].transform.rotation) as GameObject;
                c.name = cha.name;
                if (count != 0)
                {
                    c.AddComponent<AIControl>();
                    c.AddComponent<AIDifficulty>();
                    c.tag = "AI";
                    c.layer = 19;
                    AIControl a = c.GetComponent<AIControl>();
                    AIDifficulty d = c.GetComponent<AIDifficulty>();
                    a.speed = 20.0f;
                    d.difficulty = UnityEngine.Random.Range(0, 4);
                    a.maxSpeed = GameDataManager.Settings.Player.GetStat(Stat.Speed)*1.1f;
                    a.handling = GameDataManager.Settings.Player.GetStat(Stat.Handle)*1.1f;
                    a.accelleration = GameDataManager.Settings.Player.GetStat(Stat.Acceleration)*1.1f;
                    if (difficultyTest == true)
                    {
                        d.difficulty = testDifficulty;
                    }
                    DifficultySetUp(d.difficulty, c);
                    d.defaultDifficulty = d.difficulty;
                    aiCompetitors.Add(c);
                    count += 1;
                    competitors.Add(c);
                }
            }
        }
        aiControlScripts = new AIControl[aiCompetitors.Count];
        for(int i = 0; i < aiCompetitors.Count; i++)
        {
            aiControlScripts[i] = aiCompetitors[i].GetComponent<AIControl>();
        }
        aiDifficultyScripts = new AIDifficulty[aiCompetitors.Count];
        for (int i = 0; i < aiCompetitors.Count; i++)
        {
            aiDifficultyScripts[i] = aiCompetitors[i].GetComponent<AIDifficulty>();
        }
        rankScripts = new Rank[count];
        for (int i = 0; i < competitors.Count; i++)
        {
            rankScripts[i] = competitors[i].GetComponent<Rank>();
        }
    }

    /// <summary>
    /// Spawns the AI kart named by the cup entry, using that entry's difficulty and stats. If the
    /// entry names the player's prefab, or a prefab already racing, it switches to the first prefab
    /// not yet among the competitors.
    /// </summary>
    private void SetUpOponents(CupOponent character)
    {
        foreach (GameObject cha in characters)
        {
            GameObject co = cha;
            if (co.name == character.Character.Character.ToString())
            {
                // The substitute must be unused and must differ from the requested prefab, so the
                // player's character is never spawned twice.
                if (kartScriptMain.name == co.name)
                {
                    Debug.Log("same character");
                    foreach (GameObject c in characters)
                    {
                        bool isSelected = false;
                        foreach (GameObject com in competitors)
                        {
                            if (com.name == c.name)
                            {
                                isSelected = true;
                            }
                        }
                        if (isSelected == false && cha.name != c.name)
                        {
                            co = c;
                            break;
                        }
                    }
                }
                else {
                    // This branch handles a prefab already taken by another opponent. The inner
                    // scan picks the first prefab whose name is absent from competitors.
                    foreach (GameObject com in competitors)
                    {
                        if (com.name == co.name)
                        {
                            foreach (GameObject c in characters)
                            {
                                bool isSelected = false;
                                foreach (GameObject c3 in competitors)
                                {
                                    if (c3.name == c.name)
                                    {
                                        isSelected = true;
                                    }
                                }
                                if (isSelected == false && co.name != c.name)
                                {
                                    co = c;
                                    break;
                                }
                            }
                        }
                    }
                }
                GameObject c2 = Instantiate(co, startPositions[count].transform.position, startPositions[count].transform.rotation) as GameObject;
                c2.name = co.name;
                if (count != 0)
                {
                    c2.AddComponent<AIControl>();
                    c2.AddComponent<AIDifficulty>();
                    c2.tag = "AI";
                    c2.layer = 19;
                    AIControl a = c2.GetComponent<AIControl>();
                    AIDifficulty d = c2.GetComponent<AIDifficulty>();
                    a.speed = 10.0f;

                    d.difficulty = character.Dificulty;
                    a.maxSpeed = character.Speed;
                    a.handling = character.Handling;
                    a.accelleration = character.Acceleration;
                    if (difficultyTest == true)
                    {
                        d.difficulty = testDifficulty;
                    }
                    DifficultySetUp(d.difficulty, c2);
                    d.defaultDifficulty = d.difficulty;
                    aiCompetitors.Add(c2);
                    count += 1;
                    competitors.Add(c2);
                }
            }
        }
        aiControlScripts = new AIControl[aiCompetitors.Count];
        for (int i = 0; i < aiCompetitors.Count; i++)
        {
            aiControlScripts[i] = aiCompetitors[i].GetComponent<AIControl>();
        }
        aiDifficultyScripts = new AIDifficulty[aiCompetitors.Count];
        for (int i = 0; i < aiCompetitors.Count; i++)
        {
            aiDifficultyScripts[i] = aiCompetitors[i].GetComponent<AIDifficulty>();
        }
        rankScripts = new Rank[count];
        for (int i = 0; i < competitors.Count; i++)
        {
            rankScripts[i] = competitors[i].GetComponent<Rank>();
        }
    }
    //Sets up the difficulty of a competitor
    private void DifficultySetUp(int d, GameObject t)
    {
        switch (d)
        {
            case 1:
                t.GetComponent<AIControl>().xLanePosition = -5f;
                break;

            case 2:
                t.GetComponent<AIControl>().xLanePosition = 0f;
                break;

            case 3:
                t.GetComponent<AIControl>().xLanePosition = 5f;
                break;
        }
    }

    //starts the player and AI
    public void StartRacing()
    {
        for (int i = 0; i < competitors.Count; i++)
        {
            if (i == 0)
                kartScriptMain.driveMode = BaseKart.DriveMode.Drive;
            else {
                GetAicontrolScript(competitors[i]).driveMode = BaseKart.DriveMode.Drive;
            }
        }
        
        //currently does the same for IA, because the difference on speed is a bit overwhelming in the beginning
        BoosterStart();
    }

    //intanciates the initial boost speed
    public void BoosterStart()
    {
        for (int i = 0; i < competitors.Count; i++)
        {
            if (i == 0)
            {
                if (kartScriptMain.fullParticlesOn)
                {
                    kartScriptMain.leftDrift.Stop();
                    kartScriptMain.rightDrift.Stop();
                }
                // The coroutine runs on the kart's own component, so it is tied to that kart's
                // lifetime rather than to this manager's.
                kartScriptMain.StartCoroutine(kartScriptMain.SpeedStrip(kartScriptMain.maxSpeed + iniBoostSpeed, kartScriptMain.accelleration * 0.1f));
            }
            else
            {
                AIControl ai = GetAicontrolScript(competitors[i]);
                if (ai.fullParticlesOn)
                {
                    ai.rightDrift.Stop();
                    ai.leftDrift.Stop();
                }
                ai.StartCoroutine(ai.SpeedStrip(ai.maxSpeed + iniBoostSpeed, ai.accelleration * 0.1f));
            }
        }
    }
}
