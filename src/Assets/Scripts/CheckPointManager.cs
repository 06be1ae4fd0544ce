/*
 * Gathers this object's children as checkpoints and numbers them from 1, with the finish line as
 * 0. It stores on each checkpoint a running distance back to the finish line. The distances are
 * computed in Start and again once on the first Update frame.
 */
using UnityEngine;

public class CheckPointManager : MonoBehaviour {
    public GameObject[] checkPoints;
    public GameObject[] subCheckpoints;
    public CheckPointInfo[] checkPointsInfo;
    public CheckPointInfo[] subCheckPointsInfo;
    public LayerMask trackLayer;
    CheckPointInfo infoScript;
    public GameObject finishLine;
    bool secondStart;

    [Header("YOFFSET")]
    public float yOffSet = 1;
    // Use this for initialization
    protected virtual void Start () {
        checkPoints = new GameObject[transform.childCount];
        checkPointsInfo = new CheckPointInfo[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            checkPoints[i] = transform.GetChild(i).gameObject;
            checkPointsInfo[i] = checkPoints[i].GetComponent<CheckPointInfo>();
        }
        // GameObject.Find returns null when no object is named "FinishLine", so the finish line
        // must exist at Start and carry a CheckPointInfo.
        finishLine = GameObject.Find("FinishLine").gameObject;//find finishLine GO
        
        SetCheckPointDistances();

        for (int i = 0; i < checkPoints.Length; i++)
        {
            checkPoints[i].GetComponent<CheckPointInfo>().waypointNumber = i + 1;
        }
        finishLine.GetComponent<CheckPointInfo>().waypointNumber = 0;
    }

	void Update ()
	{
        // secondStart limits this recomputation to the first Update after Start.
        if(!secondStart)
        {
            SetCheckPointDistances();
            secondStart = true;
        }
	}

    public void SetCheckPointDistances()
    {
        for (int i = 0; i < checkPoints.Length; i++)
        {
            //set distance beteen checkpoints
            infoScript = checkPoints[i].GetComponent<CheckPointInfo>();
            // Distances accumulate in child order. For example, if checkpoint 0 is 10 units from
            // the finish line and checkpoint 1 is 4 units from checkpoint 0, then checkpoint 1
            // gets 14.
            if (i == 0)
            {
                infoScript.distanceToStart = Vector3.Distance(checkPoints[i].transform.position, finishLine.transform.position);
            }
            else if(infoScript.previousCheckPoint1 != null)
            {
                // When previousCheckPoint1 is set, it replaces the preceding child as the base. If
                // it comes later in child order, its distance is the value left from the earlier
                // pass.
                infoScript.distanceToStart = Vector3.Distance(checkPoints[i].transform.position, infoScript.previousCheckPoint1.transform.position) + infoScript.previousCheckPoint1.distanceToStart;
            }
            else
            {
                infoScript.distanceToStart = Vector3.Distance(checkPoints[i].transform.position, checkPoints[i - 1].transform.position) + checkPoints[i - 1].GetComponent<CheckPointInfo>().distanceToStart;
            }
        }
        // This resets the finish line to 0 after the loop.
        finishLine.GetComponent<CheckPointInfo>().distanceToStart = 0;
    }
}
