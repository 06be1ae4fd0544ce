/*
 * Counts a voice cooldown timer down on each unpaused frame, then refills it from coolDownTime.
 */
using System.Collections;
using UnityEngine;

public class VoiceManager : MonoBehaviour
{
    private float coolDownTimer;
    public float coolDownTime = 5.0f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator VoiceCoolDown()
    {
        // At its default of zero the loop is skipped and the timer is refilled at once.
        while (coolDownTimer > 0)
        {
            if (MonoSingleton<RaceManager>.Instance.gamePaused == false)
            {
                coolDownTimer -= Time.deltaTime;
            }
            yield return null;
        }
        coolDownTimer = coolDownTime;
    }
}
