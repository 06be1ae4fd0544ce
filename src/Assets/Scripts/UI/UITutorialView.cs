/*
 * Shows tutorial pages one at a time with a large current number over the total, and marks the
 * tutorial done once the last page is passed.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;

public class UITutorialView : UIView
{
	public Text PositonText;

	public Button NextButton;

	public GameObject[] Steps;

	protected int CurrentStep;

	protected override void Initialize()
	{
		gameObject.SetActive(true);

		NextButton.interactable = false;
		PositonText.text = "<size=60>1</size>/" + Steps.Length;

		foreach (GameObject step in Steps)
		{
			step.SetActive(false);
		}

		CurrentStep = 0;
		Steps[CurrentStep].SetActive(true);
	}

	protected override void DeInitialize()
	{
		gameObject.SetActive(false);
	}

	public void OnNextStep()
	{
		Steps[CurrentStep].SetActive(false);
		CurrentStep++;

		if (CurrentStep == Steps.Length)
		{
			GameDataManager.Data.Tutorial = true;
			CloseView();
		}
		else
		{
			Steps[CurrentStep].SetActive(true);
			PositonText.text = "<size=60>" + (CurrentStep + 1) + "</size>/" + Steps.Length;
		}
	}

	/// <summary>
	/// Next stays disabled until a drift mode is picked; the int is cast straight to DriftType.
	/// </summary>
	public void OnChangeDriftMode(int drift)
	{
		NextButton.interactable = true;
		GameDataManager.Data.DriftSettings = (DriftType)drift;
	}
}
