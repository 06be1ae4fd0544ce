/*
 * While its Toggle is on, shows the Steps objects one at a time, swapping every StepTime seconds
 * and starting from the Idle object. Turning the toggle off shows Idle again and hides every step.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorialButton : MonoBehaviour 
{
    public GameObject Idle;
    public GameObject[] Steps;
    public float StepTime = 1.0f;

    protected int CurrentStep;
    protected Toggle ToggleButton;
    protected float NextStep;

    private void Awake()
    {
        ToggleButton = GetComponent<Toggle>();
        ToggleButton.onValueChanged.AddListener(OnValueChange);
    }

    private void Start()
    {
        Idle.SetActive(true);
        foreach (GameObject step in Steps)
        {
            step.SetActive(false);
        }
        // A value of -1 means Idle is showing: the first tick hides Idle and shows step 0.
        CurrentStep = -1;

		if(ToggleButton.isOn)
			NextStep = Time.time + StepTime;
    }

    private void Update()
    {
        if (ToggleButton.isOn && Time.time >= NextStep)
        {
            if (CurrentStep == -1)
            {
                Idle.SetActive(false);
            }
            else
            {
                Steps[CurrentStep].SetActive(false);
            }

            // Wraps around, so with 3 steps the order is 0, 1, 2, 0. NextStep advances by
            // StepTime, not from Time.time, so the pace stays even when a frame runs late.
            CurrentStep = (CurrentStep + 1) % Steps.Length;
            Steps[CurrentStep].SetActive(true);
            NextStep += StepTime;
        }
    }

    void OnValueChange(bool value)
    {
        if (value)
        {
            CurrentStep = -1;
            // Restarts the cycle, with the first step due one StepTime from now.
            NextStep = Time.time + StepTime;
        }
        else
        {
            Idle.SetActive(true);
            foreach (GameObject step in Steps)
            {
                step.SetActive(false);
            }
        }
    }
}
