/*
 * Builds the race route's checkpoint graph when each checkpoint starts, and answers route and lane
 * queries from karts while racing. Start finds the CheckPointManager through the "Checkpoint" tag.
 * It records the local x of child objects named with "barril", or wires up the two branches under
 * "Path1" and "Path2". It then sets previous and next checkpoint references, link vectors, next
 * colliders and the running distanceToStart. A split checkpoint writes these fields onto its
 * branch points and onto the checkpoint where the branches rejoin, as well as onto itself. At
 * runtime, TwoWayPath picks a branch from a kart's lateral lane and records it through SetPath.
 * UseProposedXLane turns difficulty lane bands and barrel positions into a target x for an AI, and
 * ClipPlaneSet changes the main camera's far plane.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class CheckPointInfo : OptimizedGameObject {
    #region Game Varibles
    /// <summary>
    /// Main-track checkpoints compare this number with the manager's array length, so the last one
    /// equals checkPoints.Length. Inside a branch the split checkpoint sets it to the point's
    /// 1-based position in that branch.
    /// </summary>
    public int waypointNumber;
    /// <summary>
    /// Collider of the checkpoint reached through nextCheckPointInfo1. Its bounds' x half-width
    /// scales the lane bands in UseProposedXLane.
    /// </summary>
    private BoxCollider collider1;
    private BoxCollider collider2;
    public bool inverseRot;
    private CheckPointManager checkPointManagerScript;
    public bool twoWays;
    /// <summary>
    /// True for branch points that have a following point in the same branch. TwoWayPath uses it to
    /// step along the branch.
    /// </summary>
    public bool isTwoWayPath;
    public bool isSubPath;
    /// <summary>
    /// Set on the final point of each branch, which links back to the main track instead of to
    /// another branch point.
    /// </summary>
    public bool isLastSubPoint;
    public bool isEndSubPath;
    public GameObject[] path1;
    public GameObject[] path2;
    public float[] range1;
    public float[] range2;
    public float distanceToStart;
    /// <summary>
    /// Distance of the rejoin checkpoint when it is reached through Path2. distanceToStart holds
    /// the Path1 value.
    /// </summary>
    public float distanceToStart2;
    public Vector3 checkPointLink1;
    public Vector3 checkPointLink2;
    public bool withBarrels;
    private int barrelCount;
    /// <summary>
    /// Local x offsets of the barrel children, read by UseProposedXLane as candidate lanes.
    /// </summary>
    private float[] barrelsPosition;
    public CheckPointInfo parentInfo;
    public CheckPointInfo nextCheckPointInfo1;
    public CheckPointInfo nextCheckPointInfo2;
    public CheckPointInfo previousCheckPoint1;
    public CheckPointInfo previousCheckPoint2;
    public int subPath;
    public bool setClipPlane;
    public bool returPlane;
    public float farClipPlaneDistance;
    #endregion

    #region Proposed Enemy X Lanes
    /// <summary>
    /// Lane bounds are in tenths of the next collider's x half-width. For example, -9 to -3 with a
    /// half-width of 20 becomes -18 to -6.
    /// </summary>
    [Header("Road X Lanes")]
    public float xLaneEasyMin = -9;
    public float xLaneEasyMax = -3;
    public float xLaneMediumMin = -3;
    public float xLaneMediumMax = 4;
    public float xLaneHardMin = 4;
    public float xLaneHardMax = 10;
    public float clampPercentage = 0.9f;

    public int difTwoWayPathEasy = 1;
    public int difTwoWayPathMedium = 2;
    public int difTwoWayPathHard = 1;
    /// <summary>
    /// Reused buffer that is cleared on each UseProposedXLane call before the barrels inside the
    /// band are collected.
    /// </summary>
    List<float> possibleBarrels = new List<float>();
    #endregion

    #region Initialization
    // Use this for initialization
    private void Start()
    {
        // Links start at zero, so the debug rays at the end of Start are drawn only for links set
        // after this point.
        checkPointLink1 = Vector3.zero;
        checkPointLink2 = Vector3.zero;
        checkPointManagerScript = GameObject.FindGameObjectWithTag("Checkpoint").GetComponent<CheckPointManager>();

        // A checkpoint whose number equals the array length is the last one before the finish line
        // and is never treated as a split.
        if(this.waypointNumber != checkPointManagerScript.checkPoints.Length)//if not the last checkpoint 
        {
            if (cachedTransform.childCount > 0)//and if has sub check points or barrels
            {
                // Only the first child's name decides the kind. When it names a barrel, every
                // child is counted as a barrel.
                if(cachedTransform.GetChild(0).name.Contains("barril"))//if has barrels
                {
                    barrelCount = cachedTransform.childCount;
                    withBarrels = true;

                    barrelsPosition = new float[barrelCount];
                    for (int i = 0; i < barrelCount; i++)
                    {
                        barrelsPosition[i] = cachedTransform.GetChild(i).transform.localPosition.x;
                    }
                }
                // A name containing "Path" on the first child marks a split. Both "Path1" and
                // "Path2" children are then looked up by name.
                if (cachedTransform.GetChild(0).name.Contains("Path"))//if has checkPoint paths
                {
                    twoWays = true;
                    Transform path1Holder = cachedTransform.FindChild("Path1").transform;

                    path1 = new GameObject[cachedTransform.FindChild("Path1").transform.childCount];

                    for (int i = 0; i < path1.Length; i++)//for each point inside the first path
                    {
                        path1[i] = path1Holder.GetChild(i).gameObject;
                        CheckPointInfo path1Info = path1[i].GetComponent<CheckPointInfo>();
                        // Each branch point keeps a reference to this split checkpoint. TwoWayPath
                        // uses it to search the branch arrays.
                        path1Info.parentInfo = cachedTransform.GetComponent<CheckPointInfo>();
                        path1Info.isSubPath = true;
                        path1Info.subPath = 1;
                        path1Info.waypointNumber = i + 1;
						
						// The last point of the branch continues the distance from its
						// predecessor. It then hands off to the main-track checkpoint where the
						// branches rejoin.
						if(path1[i].transform == path1Holder.GetChild(path1Holder.childCount - 1).transform)//if the last point
						{
							path1Info.distanceToStart = path1[i-1].GetComponent<CheckPointInfo>().distanceToStart + (path1[i].transform.position - path1[i-1].transform.position).magnitude;
							path1Info.isTwoWayPath = false;
							// Clearing isSubPath on the last point keeps it out of TwoWayPath's
							// branch stepping. The point is marked by isLastSubPoint instead.
							path1Info.isSubPath = false;
							path1Info.isLastSubPoint = true;
							// The manager's array entry at index waypointNumber of this split
							// checkpoint is taken as the point where the branch rejoins.
							path1Info.nextCheckPointInfo1 = checkPointManagerScript.checkPoints[this.waypointNumber].GetComponent<CheckPointInfo>();//set the next checkPoint as the denied waypoint where they are suposed to go
							path1Info.nextCheckPointInfo1.previousCheckPoint1 = path1Info;
							path1Info.checkPointLink1 = path1Info.nextCheckPointInfo1.cachedTransform.position - path1Info.cachedTransform.position;
							// Path1 writes the rejoin checkpoint's distanceToStart and
							// previousCheckPoint1. The Path2 loop writes distanceToStart2 and
							// previousCheckPoint2, so the rejoin point keeps one value per branch.
							path1Info.nextCheckPointInfo1.distanceToStart = path1Info.distanceToStart + path1Info.checkPointLink1.magnitude;
							path1Info.collider1 = path1Info.nextCheckPointInfo1.cachedTransform.GetComponent<BoxCollider>();//collider of next checkPoint
							Debug.DrawRay(path1Info.cachedTransform.position, path1Info.checkPointLink1, Color.green, 100);
						}
                        else
                        {
							path1Info.isTwoWayPath = true;
							// Every point except the last links to the next child in the same
							// holder, in hierarchy order.
							path1Info.nextCheckPointInfo1 = path1Holder.GetChild(i + 1).GetComponent<CheckPointInfo>();//set the next checkPoint as the next point in the f path
							path1Info.checkPointLink1 = path1Info.nextCheckPointInfo1.cachedTransform.position - path1Info.cachedTransform.position;
							path1Info.collider1 = path1Info.nextCheckPointInfo1.cachedTransform.GetComponent<BoxCollider>();//collider of next checkPoint
							Debug.DrawRay(path1Info.cachedTransform.position, path1Info.checkPointLink1, Color.green, 100);
							if (i == 0)
							{
								// The first branch point adds its straight-line distance from this
								// split to the split's own distanceToStart. For example, a split
								// at 50 with the point 12 units away gives 62, and a following
								// point 8 units further gives 70.
								path1Info.distanceToStart = this.distanceToStart + (path1[i].transform.position - this.transform.position).magnitude;
							}
							else
							{
								path1Info.distanceToStart = path1[i - 1].GetComponent<CheckPointInfo>().distanceToStart + (path1[i].transform.position - path1[i - 1].transform.position).magnitude;
							}
						}
                    }

                    // Path2 is wired exactly like Path1, except that it sets subPath 2 and fills
                    // the rejoin checkpoint's second previous link and second distance.
                    Transform path2Holder = cachedTransform.FindChild("Path2").transform;
					
					path2 = new GameObject[cachedTransform.FindChild("Path2").transform.childCount];

                    for (int i = 0; i < path2.Length; i++)//for each point inside the second path
                    {
                        path2[i] = path2Holder.GetChild(i).gameObject;
                        CheckPointInfo path2Info = path2[i].GetComponent<CheckPointInfo>();
                        path2Info.parentInfo = cachedTransform.GetComponent<CheckPointInfo>();
                        path2Info.isSubPath = true;
                        path2Info.subPath = 2;
                        path2Info.waypointNumber = i + 1;
						
						if(path2[i].transform == path2Holder.GetChild(path2Holder.childCount - 1).transform)//if the last point
						{
							path2Info.distanceToStart = path2[i-1].GetComponent<CheckPointInfo>().distanceToStart + (path2[i].transform.position - path2[i-1].transform.position).magnitude;
							path2Info.isTwoWayPath = false;
							path2Info.isSubPath = false;
							path2Info.isLastSubPoint = true;
							path2Info.nextCheckPointInfo1 = checkPointManagerScript.checkPoints[this.waypointNumber].GetComponent<CheckPointInfo>();//set the next checkPoint as the denied waypoint where they are suposed to go
							path2Info.nextCheckPointInfo1.previousCheckPoint2 = path2Info;
							path2Info.checkPointLink1 = path2Info.nextCheckPointInfo1.cachedTransform.position - path2Info.cachedTransform.position;
							path2Info.nextCheckPointInfo1.distanceToStart2 = path2Info.distanceToStart + path2Info.checkPointLink1.magnitude;
							path2Info.collider1 = path2Info.nextCheckPointInfo1.cachedTransform.GetComponent<BoxCollider>();//collider of next checkPoint
							Debug.DrawRay(path2Info.cachedTransform.position, path2Info.checkPointLink1, Color.green, 100);
						}
                        else
                        {
							path2Info.isTwoWayPath = true;
							path2Info.nextCheckPointInfo1 = path2Holder.GetChild(i + 1).GetComponent<CheckPointInfo>();//set the next checkPoint as the next point in the f path
							path2Info.checkPointLink1 = path2Info.nextCheckPointInfo1.cachedTransform.position - path2Info.cachedTransform.position;
							path2Info.collider1 = path2Info.nextCheckPointInfo1.cachedTransform.GetComponent<BoxCollider>();//collider of next checkPoint
							Debug.DrawRay(path2Info.cachedTransform.position, path2Info.checkPointLink1, Color.green, 100);
							if (i == 0)
							{
								path2Info.distanceToStart = this.distanceToStart + (path2[i].transform.position - this.transform.position).magnitude;
							}
							else
							{
								path2Info.distanceToStart = path2[i - 1].GetComponent<CheckPointInfo>().distanceToStart + (path2[i].transform.position - path2[i - 1].transform.position).magnitude;
							}
						}
                    }
                }
            }
        }
		
		// Only main-track checkpoints set their own previous link here. Branch points and the last
		// branch points get their links from the split checkpoint.
		if(!isSubPath && !isLastSubPoint && !isEndSubPath)
		{
			// Number 1 follows the finish line. Number 0 wraps to the last array entry.
			if(waypointNumber == 1)
			{
				previousCheckPoint1 = checkPointManagerScript.finishLine.GetComponent<CheckPointInfo>();
			}
			else if(waypointNumber == 0)
			{
				previousCheckPoint1 = checkPointManagerScript.checkPoints[checkPointManagerScript.checkPoints.Length - 1].GetComponent<CheckPointInfo>();
			}
			else if(!isEndSubPath)
			{
				// Index waypointNumber-2 assumes 1-based numbers stored in array order. For
				// example, checkpoint 5 takes entry 3, which holds checkpoint 4.
				previousCheckPoint1 = checkPointManagerScript.checkPoints[waypointNumber-2].GetComponent<CheckPointInfo>();
			}
		}

        #region Getting Next Checkpoint When Not Splited
        // The finish line is distance zero and always leads to the first array entry.
        if (this.name == "FinishLine")
        {
            this.distanceToStart = 0;
            nextCheckPointInfo1 = checkPointManagerScript.checkPoints[0].GetComponent<CheckPointInfo>();
            collider1 = nextCheckPointInfo1.cachedTransform.GetComponent<BoxCollider>();
            checkPointLink1 = nextCheckPointInfo1.cachedTransform.position - cachedTransform.position;
        }
        else if (twoWays)
        {
            // A split has two successors, the first point of each branch, each with its own link
            // vector and collider.
            nextCheckPointInfo1 = path1[0].GetComponent<CheckPointInfo>();
            nextCheckPointInfo2 = path2[0].GetComponent<CheckPointInfo>();
			
            checkPointLink1 = nextCheckPointInfo1.cachedTransform.position - cachedTransform.position;
            checkPointLink2 = nextCheckPointInfo2.cachedTransform.position - cachedTransform.position;
            collider1 = nextCheckPointInfo1.cachedTransform.GetComponent<BoxCollider>();
            collider2 = nextCheckPointInfo2.cachedTransform.GetComponent<BoxCollider>();
        }
        else if (cachedTransform.parent.name == "CheckPoints")
        {
            for (int i = 0; i < checkPointManagerScript.checkPoints.Length; i++)//all checkpoints
            {
                // The successor is found by number rather than by array position, as the
                // checkpoint numbered one higher.
                if (this.waypointNumber + 1 == checkPointManagerScript.checkPoints[i].GetComponent<CheckPointInfo>().waypointNumber)
                {
                    nextCheckPointInfo1 = checkPointManagerScript.checkPoints[i].GetComponent<CheckPointInfo>();
                    checkPointLink1 = nextCheckPointInfo1.cachedTransform.position - cachedTransform.position;
                    collider1 = nextCheckPointInfo1.cachedTransform.GetComponent<BoxCollider>();
                }
                // This test does not depend on i. For the last checkpoint it re-points the
                // successor to the finish line on every pass, so the finish line always wins.
                if (this.waypointNumber == checkPointManagerScript.checkPoints.Length)//the last one connect it to finishline
                {
                    nextCheckPointInfo1 = checkPointManagerScript.finishLine.GetComponent<CheckPointInfo>();
                    checkPointLink1 = nextCheckPointInfo1.cachedTransform.position - cachedTransform.position;
                    collider1 = nextCheckPointInfo1.cachedTransform.GetComponent<BoxCollider>();
                }
            }
        }
        #endregion

        // Rays stay visible for 100 seconds in the Scene view. Green marks the first link and blue
        // the second branch.
        if (checkPointLink1 != Vector3.zero)
            Debug.DrawRay(cachedTransform.position, checkPointLink1, Color.green, 100);

        if (checkPointLink2 != Vector3.zero)
            Debug.DrawRay(cachedTransform.position, checkPointLink2, Color.blue, 100);

        
    }
    #endregion

    private void Update()
    {
    }
    
    /// <summary>
    /// A "Player" tag writes the branch number to KartControl. Any other tag writes it to
    /// AIControl, so the passer must carry the matching component.
    /// </summary>
    public void SetPath(int path, string tTag, GameObject p)
    {
        if (tTag == "Player")
        {
            p.GetComponent<KartControl>().subPath = path;
        }
        else
        {
            p.GetComponent<AIControl>().subPath = path;
        }
    }


    /// <summary>
    /// Acts only when the default far plane is larger than this checkpoint's distance. If
    /// setClipPlane and returPlane are both set, the restore runs second and wins.
    /// </summary>
    public void ClipPlaneSet()
    {
        if (RaceManager.Instance.defaultFarPlane > farClipPlaneDistance)
        {
            if (setClipPlane)
                Camera.main.farClipPlane = farClipPlaneDistance;

            if (returPlane)
                Camera.main.farClipPlane = RaceManager.Instance.defaultFarPlane;
        }
    }

    /// <summary>
    /// Verifies if this is a TwoWayWaypoint and sends back the right checkpoint if so, else sends back itself
    /// </summary>
    public GameObject TwoWayPath(float xLane, int index, GameObject wayPoint, GameObject passer)
    {
        // At a split, the sign of xLane picks the branch, and inverseRot swaps the mapping. For
        // example, xLane -2 without inverseRot gives path2[index] and sets subPath 2 on the
        // passer.
        if (twoWays)
        {
            if (inverseRot)
            {
                if (xLane <= 0f)
                {
                    SetPath(1, passer.tag, passer);
                    return path1[index];

                }

                else
                {
                    SetPath(2, passer.tag, passer);
                    return path2[index];
                }
            }
            else
            {
                if (xLane <= 0f)
                {
                    SetPath(2, passer.tag, passer);
                    return path2[index];

                }

                else
                {
                    SetPath(1, passer.tag, passer);
                    return path1[index];
                }
            }
        }

        // Inside a branch, the given wayPoint is looked up in the parent's Path1 and then Path2
        // arrays, and the following point of that branch is returned.
        if(isTwoWayPath)
        {
            for (int i = 0; i < parentInfo.path1.Length; i++)
            {
                if (wayPoint.transform == parentInfo.path1[i].transform)
                {
                    return parentInfo.path1[i + 1];
                }
            }
            for (int i = 0; i < parentInfo.path2.Length; i++)
            {
                if (wayPoint.transform == parentInfo.path2[i].transform)
                {
                    return parentInfo.path2[i + 1];
                }
            }
        }

        // Checkpoints that are neither splits nor inner branch points return themselves, as do
        // last branch points.
        return gameObject;
    }

    /// <summary>
    /// Calculate the proposed xlane for a ai based on the checkPoint in wich it is on
    /// </summary>
    public float UseProposedXLane(int difficulty, bool dontChange)
    {
        // A dontChange of true, or a difficulty outside 1 to 3, falls through to a return of 0.
        if (!dontChange)
        {
            if (withBarrels)
            {
                
                #region Easy
                if (difficulty == 1)
                {
                    possibleBarrels.Clear();

                    for (int i = 0; i < barrelCount; i++)
                    {
                        // A barrel counts when its local x lies inside the difficulty band scaled
                        // by the next collider's half-width. For example, easy with a half-width
                        // of 20 accepts barrels between -18 and -6.
                        if (barrelsPosition[i] >= (xLaneEasyMin / 10 * collider1.bounds.extents.x))
                        {
                            if (barrelsPosition[i] <= (xLaneEasyMax / 10 * collider1.bounds.extents.x))
                            {
                                possibleBarrels.Add(barrelsPosition[i]);
                            }
                        }
                    }

                    // The integer Random.Range excludes its maximum, so any listed barrel can be
                    // picked. When no barrel fits the band, any barrel is picked instead.
                    if (possibleBarrels.Count > 0)
                        return possibleBarrels[Random.Range(0, possibleBarrels.Count)];
                    else
                        return barrelsPosition[Random.Range(0, barrelsPosition.Length)];
                }
                #endregion


                #region Medium
                if (difficulty == 2)
                {
                    possibleBarrels.Clear();

                    for (int i = 0; i < barrelCount; i++)
                    {
                        if (barrelsPosition[i] >= (xLaneMediumMin / 10 * collider1.bounds.extents.x))
                        {
                            if (barrelsPosition[i] <= (xLaneMediumMax / 10 * collider1.bounds.extents.x))
                            {
                                possibleBarrels.Add(barrelsPosition[i]);
                            }
                        }
                    }

                    if (possibleBarrels.Count > 0)
                        return possibleBarrels[Random.Range(0, possibleBarrels.Count)];
                    else
                        return barrelsPosition[Random.Range(0, barrelsPosition.Length)];
                }
                #endregion


                #region Hard
                if (difficulty == 3)
                {
                    possibleBarrels.Clear();

                    for (int i = 0; i < barrelCount; i++)
                    {
                        if (barrelsPosition[i] >= (xLaneHardMin / 10 * collider1.bounds.extents.x))
                        {
                            if (barrelsPosition[i] <= (xLaneHardMax / 10 * collider1.bounds.extents.x))
                            {
                                possibleBarrels.Add(barrelsPosition[i]);
                            }
                        }
                    }

                    if (possibleBarrels.Count > 0)
                        return possibleBarrels[Random.Range(0, possibleBarrels.Count)];
                    else
                        return barrelsPosition[Random.Range(0, barrelsPosition.Length)];
                }
                #endregion

            }
            else
            {
                #region Easy
                // Without barrels, a float is drawn from the scaled band. The float Random.Range
                // includes both ends.
                if (difficulty == 1)
                {
                    return Random.Range((xLaneEasyMin / 10) * collider1.bounds.extents.x, (xLaneEasyMax / 10) * collider1.bounds.extents.x);
                }
                #endregion

                #region Medium
                if (difficulty == 2)
                {
                    return Random.Range((xLaneMediumMin / 10) * collider1.bounds.extents.x, (xLaneMediumMax / 10) * collider1.bounds.extents.x);
                }
                #endregion

                #region Hard
                if (difficulty == 3)
                {
                    return Random.Range((xLaneHardMin / 10) * collider1.bounds.extents.x, (xLaneHardMax / 10) * collider1.bounds.extents.x);
                }
                #endregion
            }
        }
        
        return 0;
    }
}
