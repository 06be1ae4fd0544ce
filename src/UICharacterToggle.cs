using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggle of a character in My Cups, marked when the character completed the cup
/// </summary>
public class UICharacterToggle : MonoBehaviour
{
	public CharacterSettings Character;
	public UIMyCupsView MyCupsView;
	public GameObject CompletedMark;

	[HideInInspector]
	public Toggle ToggleComponent;

	private void Awake()
	{
		ToggleComponent = GetComponent<Toggle>();
		ToggleComponent.onValueChanged.AddListener(OnToggleValueChange);
	}

	/// <summary>
	/// Show if the character completed the cup, locked characters can't be selected
	/// </summary>
	/// <param name="cup"></param>
	public void UpdateData(CupSettings cup)
	{
		CompletedMark.SetActive(GameDataManager.Data.CupsData[cup.Cup].Completed.Contains(Character.Character));
		ToggleComponent.interactable = !GameDataManager.Data.CharactersData[Character.Character].Locked;
	}

	protected void OnToggleValueChange(bool value)
	{
		if (value)
		{
			MyCupsView.OnSelectCharacter(Character);
		}
	}
}
