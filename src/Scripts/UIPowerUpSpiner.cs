using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Animation spining wheel that show the powerup, 
/// works with an array of panels, will spin from 
/// top to bottom showing the content in order,
/// </summary>
public class UIPowerUpSpiner : MonoBehaviour
{
    /// <summary>
    /// Vertical offset between each powerup panel
    /// </summary>
    public float Offset = 150.0f;
    /// <summary>
    /// How many times will spin before stop
    /// </summary>
    public int SpinCount = 3;
    /// <summary>
    /// Time Scale
    /// </summary>
    public static float TimeScale = 1.0f;

    /// <summary>
    /// Speed each frame
    /// </summary>
    public float Speed;
    public float MinSpeed;
    public float DeAccel;

    public GameObject Mask;
    /// <summary>
    /// Powerup wheel panels
    /// </summary>
    public List<RectTransform> PowerUps;

    protected Button PickedButton;
    protected int PowerUpTarget;
    protected float CurrentSpeed;
    private GameObject spinSound;

    protected bool _spining;

    /// <summary>
    /// Used to block until the animation end
    /// </summary>
    public bool CanBeUsed { get { return !_spining; } }

    private void Awake()
    {
        PickedButton = GetComponent<Button>();
        TimeScale = 1;
    }

    private void Start()
    {
        _spining = false;

        for (int i = 0; i < PowerUps.Count; i++)
        {
            PowerUps[i].anchoredPosition = new Vector2(0, -Offset * i);
        }

        CurrentSpeed = Speed;

        Mask.SetActive(false);
    }

    /// <summary>
    /// Set the powerup that the panel will stop, also use to generate
    /// the powerup that the player will get.
    /// </summary>
    /// <param name="powerup"></param>
    public void SetTarget(PowerUp powerup)
    {
        PowerUpTarget = (int)powerup - 1;
    }

    /// <summary>
    /// Animation till the powerup reach his final position and stop on target
    /// </summary>
    /// <returns></returns>
    protected IEnumerator SpinAnimation()
    {
        bool finish = false;
        int spin = 0;
        _spining = true;
        CurrentSpeed = Speed;

        //Reset position and value
        for (int i = 0; i < PowerUps.Count; i++)
        {
            PowerUps[i].gameObject.SetActive(true);
            PowerUps[i].anchoredPosition = new Vector2(0, -Offset * i);
        }

        Mask.SetActive(true);

        //Start Spining sound
        spinSound = MonoSingleton<SoundManager>.Instance.PlaySounds(Camera.main.gameObject, "Ruleta_Poderes", 
            MonoSingleton<SoundManager>.Instance.midVolume, true);

        while (!finish)
        {
            //Move items to bottom
            for (int i = 0; i < PowerUps.Count; i++)
            {
                PowerUps[i].anchoredPosition += new Vector2(0f, Time.deltaTime * CurrentSpeed * TimeScale);

                if (i == PowerUpTarget)
                {
                    //Check if he is in the target area
                    if (PowerUps[i].anchoredPosition.y < 50.0f && PowerUps[i].anchoredPosition.y > -50.0f)
                    {
                        //If spin and target area then stop
                        if (spin == SpinCount)
                        {
                            PowerUps[i].anchoredPosition = Vector2.zero;
                            finish = true;
                            break;
                        }
                    }
                }
            }

            if (!finish)
            {
                //Move PowerUps from bottom to top
                for (int i = 0; i < PowerUps.Count; i++)
                {
                    if (PowerUps[i].anchoredPosition.y > 170)
                    {
                        if (i == 0)
                        {
							PowerUps[i].anchoredPosition =  PowerUps[PowerUps.Count - 1].anchoredPosition - new Vector2(0, Offset);
                        }
                        else
                        {
                            PowerUps[i].anchoredPosition = PowerUps[i - 1].anchoredPosition - new Vector2(0, Offset);
                        }

                        //Check if the first powerup (bottom to top), and update spin count
                        if (i == PowerUps.Count - 1)
                        {
                            spin++;
                        }
                    }
                }
                CurrentSpeed = Mathf.Clamp(CurrentSpeed - DeAccel, MinSpeed, float.MaxValue);
            }
            else
            {
                //Hide unused panels
                for (int i = 0; i < PowerUps.Count; i++)
                {
                    if (i != PowerUpTarget)
                    {
                        PowerUps[i].gameObject.SetActive(false);
                    }
                }

            }

            yield return 0;
        }

        MonoSingleton<SoundManager>.Instance.RemoveSound(spinSound);
        _spining = false;
    }

    /// <summary>
    /// Pickiup an item and start to spin the wheel
    /// </summary>
    public void PickupItem()
    {
        StartCoroutine(SpinAnimation());
    }

    /// <summary>
    /// Reset the animation for the next powerup
    /// </summary>
    public void UseItem()
    {
        CurrentSpeed = Speed;
        for (int i = 0; i < PowerUps.Count; i++)
        {
            PowerUps[i].gameObject.SetActive(true);
            PowerUps[i].anchoredPosition = new Vector2(0, -Offset * i);
        }

        Mask.SetActive(false);
    }

    /// <summary>
    /// Stop the spin wheel in pause or other cases
    /// </summary>
    public void OnStopSpining()
    {
        StopAllCoroutines();
        MonoSingleton<SoundManager>.Instance.RemoveSound(spinSound);
        PowerUps[PowerUpTarget].anchoredPosition = Vector2.zero;

        for (int i = 0; i < PowerUps.Count; i++)
        {
            if (i != PowerUpTarget)
            {
                PowerUps[i].gameObject.SetActive(false);
            }
        }

        _spining = false;
    }
}
