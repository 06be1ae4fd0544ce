/*
 * Chooses and activates power-ups for the player and AI karts. SetUppowerUp is called with a kart
 * and its tag; if the kart already holds a power-up it returns that one, otherwise it marks the
 * kart as holding one and asks AssignPowerUp for a type number. AssignPowerUp picks one of eight
 * inspector-set percentage tables from the kart's rank and its gap to the racer one place ahead,
 * through AssignProbabilities, then rolls against that table; each table choice also rewrites
 * powerUpsArrangement, which maps table slots to power-up types 1 to 8. EnablePowerUp later turns
 * a type number into the matching effect on the kart's control script.
 */
using UnityEngine;
using System.Collections.Generic;


public class PowerUpManager : MonoSingleton<PowerUpManager>
{

    private KartControl kartScript;
    private Rank rankScript;
    private GameObject finishLine;
    private CheckPointInfo finishLineCheckPoint;
    public GameObject canicas;
    public GameObject pinatas;
    public GameObject pelotaQuico;
    public GameObject cohete;
    public GameObject periodico;

    private Transform Cornet;
    private Transform Torta;
    private Transform Algodon;
    private Transform Canicas;
    private Transform Pinata;
    private Transform Pelota;
    private Transform Cohete;
    private Transform Periodico;
    public string objectToSpawn;

    private KartControl kartPow;
    private AIControl aiControlPow;
    private List<GameObject> canica_list;

    public int pooledAmount = 20;
    public float cornetTime = 1.0f;
    public float tortaSpeed = 40.0f;
    public float tortaAccell = 20.0f;
    public float tortaTime = 4.0f;
    public float algodonSpeed = 42.0f;
    public float algodonHandling = 90.0f;
    public float algodonTime = 5.0f;
    public float canicasTime = 5.0f;
    public float peridicoTime = 2.0f;
    public float coheteSpeed = 45.0f;
    public float coheteHandling = 30.0f;
    public float coheteTurnSpeed = 120.0f;

    /// <summary>
    /// Gap thresholds checked in array order; the first one larger than the gap to the racer ahead
    /// selects the table.
    /// </summary>
    public float[] distances;
    /// <summary>
    /// Percentage weights per slot; AssignPowerUp sums them in order against a roll of 0 to 99, and
    /// slot i yields powerUpsArrangement[i].
    /// </summary>
    public int[] probabilities1;
    public int[] probabilities2;
    public int[] probabilities3;
    public int[] probabilities4;
    public int[] probabilities5;
    public int[] probabilities6;
    public int[] probabilities7;
    public int[] probabilities8;
    /// <summary>
    /// Table picked by the latest call; it persists between calls, so a call that finds no racer
    /// ahead reuses the previous table, or falls back to a fully random type when none was ever
    /// set.
    /// </summary>
    private int[] currentProbabilities;
    /// <summary>
    /// Slot-to-type map rewritten on every table choice; its values 1 to 8 match the cases of
    /// EnablePowerUp.
    /// </summary>
    private Dictionary<int, int> powerUpsArrangement;

    private PelotaController pelotaScript;

    /// <summary>
    /// Start stores probabilities1 to probabilities8 here in that order, so index k holds the same
    /// array object as the named field k + 1; AssignProbabilities relies on this when it compares
    /// currentProbabilities with the named arrays by reference.
    /// </summary>
    public int[][] probabilities = new int[8][];

    // Use this for initialization
    void Start()
    {
        // Needs a Player-tagged object with KartControl and an object named FinishLine that
        // carries CheckPointInfo; that CheckPointInfo's distanceToStart is used in
        // AssignProbabilities as the distance added per lap of difference.
        kartScript = GameObject.FindGameObjectWithTag("Player").GetComponent<KartControl>();
        finishLine = GameObject.Find("FinishLine").gameObject;
        finishLineCheckPoint = finishLine.GetComponent<CheckPointInfo>();
        canica_list = new List<GameObject>();

        powerUpsArrangement = new Dictionary<int, int>(8);

        probabilities[0] = probabilities1;
        probabilities[1] = probabilities2;
        probabilities[2] = probabilities3;
        probabilities[3] = probabilities4;
        probabilities[4] = probabilities5;
        probabilities[5] = probabilities6;
        probabilities[6] = probabilities7;
        probabilities[7] = probabilities8;

    }

    /// <summary>
    /// Computes the gap to the racer ahead and picks a table from it. Example: distance1 = 100,
    /// distance2 = 30, lap1 = 1, lap2 = 2, distanceToStart = 500 gives 30 + 500 - 100 = 430. With
    /// distances {200, 500}, 430 first falls under 500 at i = 1, so a mid-pack racer gets
    /// probabilities[2], which is probabilities3.
    /// </summary>
    private void AssignProbabilities(float distance1, float distance2, int lap1, int lap2, int pos)
    {
        float calculatedDistance = distance2 + (lap2 - lap1) * (finishLineCheckPoint.distanceToStart) - distance1;
        // If the gap reaches or exceeds every threshold, the last table stays selected.
        currentProbabilities = probabilities[7];
        for (int i = 0; i < distances.Length; i++)
        {
            if (calculatedDistance < distances[i])
            {
                // Once a threshold matches, last place always gets the last table and first place
                // the first, whatever the gap.
                if (pos == MonoSingleton<RaceManager>.Instance.competitors.Count)
                {
                    currentProbabilities = probabilities[7];
                }
                else if (pos == 1)
                {
                    currentProbabilities = probabilities[0];
                }
                else
                {
                    // Shifting by one keeps index 0 for the leader; the check stops the shift from
                    // running past the eight tables.
                    if (i + 1 < probabilities.Length)
                    {
                        currentProbabilities = probabilities[i + 1];
                    }
                    else
                    {
                        currentProbabilities = probabilities[i];
                    }
                }
                break;
            }
        }
        // Each table has its own slot order, so the same slot weight maps to a different power-up
        // type depending on the chosen table.
        if (currentProbabilities == probabilities1)
        {
            powerUpsArrangement[0] = 3;
            powerUpsArrangement[1] = 7;
            powerUpsArrangement[2] = 2;
            powerUpsArrangement[3] = 6;
            powerUpsArrangement[4] = 1;
            powerUpsArrangement[5] = 5;
            powerUpsArrangement[6] = 8;
            powerUpsArrangement[7] = 4;
        }
        else if (currentProbabilities == probabilities2)
        {
            powerUpsArrangement[0] = 3;
            powerUpsArrangement[1] = 7;
            powerUpsArrangement[2] = 2;
            powerUpsArrangement[3] = 6;
            powerUpsArrangement[4] = 1;
            powerUpsArrangement[5] = 5;
            powerUpsArrangement[6] = 8;
            powerUpsArrangement[7] = 4;
        }
        else if (currentProbabilities == probabilities3)
        {
            powerUpsArrangement[0] = 3;
            powerUpsArrangement[1] = 7;
            powerUpsArrangement[2] = 2;
            powerUpsArrangement[3] = 4;
            powerUpsArrangement[4] = 8;
            powerUpsArrangement[5] = 6;
            powerUpsArrangement[6] = 5;
            powerUpsArrangement[7] = 1;
        }
        else if (currentProbabilities == probabilities4)
        {
            powerUpsArrangement[0] = 3;
            powerUpsArrangement[1] = 7;
            powerUpsArrangement[2] = 4;
            powerUpsArrangement[3] = 8;
            powerUpsArrangement[4] = 5;
            powerUpsArrangement[5] = 1;
            powerUpsArrangement[6] = 2;
            powerUpsArrangement[7] = 6;
        }
        else if (currentProbabilities == probabilities5)
        {
            powerUpsArrangement[0] = 4;
            powerUpsArrangement[1] = 8;
            powerUpsArrangement[2] = 5;
            powerUpsArrangement[3] = 1;
            powerUpsArrangement[4] = 3;
            powerUpsArrangement[5] = 7;
            powerUpsArrangement[6] = 2;
            powerUpsArrangement[7] = 6;
        }
        else if (currentProbabilities == probabilities6)
        {
            powerUpsArrangement[0] = 4;
            powerUpsArrangement[1] = 8;
            powerUpsArrangement[2] = 5;
            powerUpsArrangement[3] = 1;
            powerUpsArrangement[4] = 3;
            powerUpsArrangement[5] = 7;
            powerUpsArrangement[6] = 6;
            powerUpsArrangement[7] = 2;
        }
        else if (currentProbabilities == probabilities7)
        {
            powerUpsArrangement[0] = 4;
            powerUpsArrangement[1] = 8;
            powerUpsArrangement[2] = 5;
            powerUpsArrangement[3] = 1;
            powerUpsArrangement[4] = 6;
            powerUpsArrangement[5] = 2;
            powerUpsArrangement[6] = 3;
            powerUpsArrangement[7] = 7;
        }
        else if (currentProbabilities == probabilities8)
        {
            powerUpsArrangement[0] = 4;
            powerUpsArrangement[1] = 8;
            powerUpsArrangement[2] = 5;
            powerUpsArrangement[3] = 1;
            powerUpsArrangement[4] = 6;
            powerUpsArrangement[5] = 2;
            powerUpsArrangement[6] = 7;
            powerUpsArrangement[7] = 3;
        }

    }

    //assign powerup using distance to assign the probability, then retrieves the random powerup in the assigned powerup
    private int AssignPowerUp(Transform transfromTemp)
    {
        // The leader takes the first table directly; every other kart is sent to
        // AssignProbabilities with its own and the next-better racer's distance, lap and position.
        Rank tRank = MonoSingleton<RaceManager>.Instance.GetRankScript(transfromTemp.gameObject);
        float tDistance = tRank.distance;
        if (tRank.racePosition == 1)
        {
            currentProbabilities = probabilities1;
            powerUpsArrangement[0] = 3;
            powerUpsArrangement[1] = 7;
            powerUpsArrangement[2] = 2;
            powerUpsArrangement[3] = 6;
            powerUpsArrangement[4] = 1;
            powerUpsArrangement[5] = 5;
            powerUpsArrangement[6] = 8;
            powerUpsArrangement[7] = 4;
        }
        else
        {
            // If no racer holds the position just ahead, the table and arrangement from the
            // previous call stay in place.
            for (int i = 0; i < MonoSingleton<RaceManager>.Instance.competitors.Count; i++)
            {
                if (MonoSingleton<RaceManager>.Instance.GetRankScript(MonoSingleton<RaceManager>.Instance.competitors[i]).racePosition == tRank.racePosition - 1)
                {
                    Rank tRank2 = MonoSingleton<RaceManager>.Instance.GetRankScript(MonoSingleton<RaceManager>.Instance.competitors[i]);
                    AssignProbabilities(tDistance, tRank2.distance, tRank.lap, tRank2.lap, tRank.racePosition);
                    break;
                }
            }
        }

        int currentProb = 0;
        // Integer Random.Range excludes its upper bound, so the roll is 0 to 99. Example: weights
        // {10, 20, 30, ...} give running sums 10, 30, 60; a roll of 25 first falls under 30 at
        // slot 1 and returns powerUpsArrangement[1].
        int roll = Random.Range(0, 100);

        if (currentProbabilities != null && currentProbabilities.Length != 0)
        {
            for (int i = 0; i < currentProbabilities.Length; i++)
            {
                currentProb += currentProbabilities[i];
                if (roll < currentProb)
                {
                    return powerUpsArrangement[i];
                }
                else
                {
                    continue;
                }
            }
        }

        // Used when no table is set or the weights sum to 100 or less than the roll; integer
        // Random.Range(1, 9) gives a type from 1 to 8.
        return Random.Range(1, 9);
    }

    /// <summary>
    /// Returns the power-up type for a kart that hits a pickup: a kart already holding one gets its
    /// current powerUp back with no new roll. Tags other than Player and AI get 0.
    /// </summary>
    public int SetUppowerUp(Transform col, string tTag)
    {
        int rand = 0;

        if (tTag == "Player" || tTag == "AI")
        {
            if (tTag == "Player")
            {
                kartPow = MonoSingleton<RaceManager>.Instance.kartScriptMain;
                if (kartPow.hasPowerUp == true)
                {
                    return kartPow.powerUp;
                }
                // The holding flag is set before rolling, so the next call for this kart returns
                // its stored powerUp instead of rolling again.
                kartPow.hasPowerUp = true;
            }
            else
            {
                aiControlPow = MonoSingleton<RaceManager>.Instance.GetAicontrolScript(col.gameObject);
                if (aiControlPow.hasPowerUp == true)
                {
                    return aiControlPow.powerUp;
                }
                aiControlPow.hasPowerUp = true;
            }

            //choose random power up
            //# of power ups:8
            rand = AssignPowerUp(col);

            // Only the Player's pick is shown on the HUD.
            if (tTag == "Player")
            {
                //update HUD RandomPowerUp
                UIHUDView.Instance.PickItem(rand);
            }
            return rand;
        }
        return 0;
    }

    /// <summary>
    /// Maps type 1 to 8 onto the kart's effect methods; any other number does nothing. The Player
    /// is resolved through kartScriptMain and any other tag through GetAicontrolScript.
    /// </summary>
    public void EnablePowerUp(Transform col, int powerUpType, string tTag)
    {
        switch (powerUpType)
        {
            case 1:
                if (tTag == "Player")
                {
                    // The coroutine is started on this manager, so it runs under this object's
                    // lifetime rather than the kart's.
                    this.StartCoroutine(MonoSingleton<RaceManager>.Instance.kartScriptMain.EnableCornet());
                }
                else
                {
                    this.StartCoroutine(MonoSingleton<RaceManager>.Instance.GetAicontrolScript(col.gameObject).EnableCornet());
                }
                break;
            case 2:
                if (tTag == "Player")
                {
                    this.StartCoroutine(MonoSingleton<RaceManager>.Instance.kartScriptMain.EnableTorta());
                }
                else
                {
                    this.StartCoroutine(MonoSingleton<RaceManager>.Instance.GetAicontrolScript(col.gameObject).EnableTorta());
                }
                break;
            case 3:
                if (tTag == "Player")
                {
                    this.StartCoroutine(MonoSingleton<RaceManager>.Instance.kartScriptMain.EnableAlgodon());
                }
                else
                {
                    this.StartCoroutine(MonoSingleton<RaceManager>.Instance.GetAicontrolScript(col.gameObject).EnableAlgodon());
                }
                break;
            case 4:
                if (tTag == "Player")
                {
                    this.StartCoroutine(MonoSingleton<RaceManager>.Instance.kartScriptMain.EnableCanicas());
                }
                else
                {
                    this.StartCoroutine(MonoSingleton<RaceManager>.Instance.GetAicontrolScript(col.gameObject).EnableCanicas());
                }
                break;
            case 5:
                if (tTag == "Player")
                {
                    this.StartCoroutine(MonoSingleton<RaceManager>.Instance.kartScriptMain.EnablePinata());
                }
                else
                {
                    this.StartCoroutine(MonoSingleton<RaceManager>.Instance.GetAicontrolScript(col.gameObject).EnablePinata());
                }
                break;
            case 6:
                if (tTag == "Player")
                {
                    // Type 6 is a direct call rather than a coroutine.
                    MonoSingleton<RaceManager>.Instance.kartScriptMain.EnablePelota();
                }
                else
                {
                    MonoSingleton<RaceManager>.Instance.GetAicontrolScript(col.gameObject).EnablePelota();
                }
                break;
            case 7:
                if (tTag == "Player")
                {
                    this.StartCoroutine(MonoSingleton<RaceManager>.Instance.kartScriptMain.EnableCohete());
                }
                else
                {
                    this.StartCoroutine(MonoSingleton<RaceManager>.Instance.GetAicontrolScript(col.gameObject).EnableCohete());
                }
                break;
            case 8:
                if (tTag == "Player")
                {
                    this.StartCoroutine(MonoSingleton<RaceManager>.Instance.kartScriptMain.EnablePeriodico());
                }
                else
                {
                    this.StartCoroutine(MonoSingleton<RaceManager>.Instance.GetAicontrolScript(col.gameObject).EnablePeriodico());
                }
                break;
        }
    }
}
