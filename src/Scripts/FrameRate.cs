using UnityEngine;

/// <summary>
/// Frame rate.  
/// </summary>
public class FrameRate : MonoBehaviour {

    float timeLeft;

    float acumm;
    float frames;

    public float timeInterval = 1.0f; // measured in seconds

    // Use this for initialization
    void Start () {
        Application.targetFrameRate = 60;
        timeLeft = timeInterval;
    }
	
	// Update is called once per frame
	void Update () {
        timeLeft -= Time.deltaTime;
        acumm += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeLeft <= 0.0)
        {
            timeLeft = timeInterval;
            acumm = 0;
            frames = 0;
        }
    }
}
