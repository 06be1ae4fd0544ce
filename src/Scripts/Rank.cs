using UnityEngine;

public class Rank : MonoBehaviour {
    //kart's position in relation with the finish line
    public float distance;

    //kart's position in the race $Who is first $Who is second $... $Who is last\
    public int racePosition;

    //current kart's lap
    public int lap;

    //kart's race position, but in relation with the distance to the finished line it travels
    //to determinate the second and third kart's positions when the next frame goes on, so it
    //doesn't show for a frame when the order of the competitors change
    public int lastFramePosition;

    //String that come from the kart's gameobject on the hierarchy 
    string objectTag;
    public bool withRankSound;
    GameObject rankSound;
    string characterName;

    float timer; 

	// Use this for initialization
	void Start ()
    {
        lap = 0;
        objectTag = this.tag;

        characterName = this.name;
        timer = 1;
	}
	
}
