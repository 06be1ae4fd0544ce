using UnityEngine;

public class TrackSetupManager : MonoBehaviour
{
    string trackSetup = "{Equipment:[Unknown,Unknown,Unknown,Unknown],Stage:Unknown,Dificulty:30,Mode:Tournament,Stats:{Handle:10,Speed:10},Player:Chavo,Oponents:[Unknown,Unknown]}";
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void TrackSetupStringParser(string trackSetup)
    {

    }

}
