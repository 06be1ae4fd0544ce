using UnityEngine;

public class KartTestController : MonoBehaviour {

    public float speed = 50.0f;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
    void Update()
    {

        transform.Translate(Vector3.forward * speed * Time.unscaledDeltaTime, Space.World);
    }
}
