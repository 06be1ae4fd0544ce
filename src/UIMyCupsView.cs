/*
 * Shows one cup on a tab: its title, lock state, level slider and icon, a rotated 3D preview, and
 * the start button. ChangeCup always stores the cup, but it only refreshes the display while the
 * GameObject is active; Initialize activates the tab and replays the stored cup. Lock and level
 * come from GameDataManager.Data.CupsData. SetIcons must supply the level icons before an unlocked
 * cup with level above 0 is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMyCupsView : UITabView
{
	public Text CupName;
	public Text Description;

	public GameObject CupLevel;
	public GameObject LockedCup;

	public GameObject CupIcon;
	public Image CupLevelIcon;

	public Slider CupLevelSlider;

	public Button StartTournamentButton;
	
	public Transform PreviewParent;

	public UICharacterToggle[] CharacterToggles;
	
	protected CupModel ModelPreview;

	protected CupSettings CurrentCup;
	protected Sprite[] CupIcons;
	
	protected override void Initialize()
	{
		this.gameObject.SetActive(true);
		
		// The button stays disabled unless ChangeCup finds the cup unlocked and a player selected.
		StartTournamentButton.interactable = false;
		
		if (CurrentCup != null)
		{
			ChangeCup(CurrentCup);
		}
	}

	protected override void DeInitialize()
	{
		this.gameObject.SetActive(false);
		
		if (ModelPreview != null)
		{
			Destroy(ModelPreview.gameObject);
		}
	}

	public void SetIcons(Sprite[] icons)
	{
		CupIcons = icons;
	}

	public void ChangeCup(CupSettings cup)
	{
		CurrentCup = cup;
		
		// While the tab is hidden, only the cup is remembered; Initialize redraws it later.
		if (!this.gameObject.activeSelf)
		{
			return;
		}
		
		foreach (var t in CharacterToggles)
		{
			t.UpdateData(cup);
		}

		CupName.text = string.Format(Language.Get("CUPS_TITLE"), cup.Name);

		if (GameDataManager.Data.CupsData[cup.Cup].Locked)
		{
			CupLevel.SetActive(false);
			LockedCup.SetActive(true);

			Description.text = string.Format(Language.Get("CUPS_LOCKED_DESCRIPTION"), Language.Get("TOURNAMENT_CUP_" + (int)cup.RequiredCup));
			StartTournamentButton.interactable = false;
		}
		else
		{
			CupLevel.SetActive(true);
			LockedCup.SetActive(false);
			
			if (GameDataManager.Data.CupsData[cup.Cup].Level == 0)
			{
				CupIcon.SetActive(false);
			}
			else
			{
				CupIcon.SetActive(true);
				// Levels are 1-based here, so level 1 uses CupIcons[0].
				CupLevelIcon.sprite = CupIcons[GameDataManager.Data.CupsData[cup.Cup].Level - 1];
			}

			// The level is shown out of 8, so level 4 fills half the slider; at level 8 the unlock
			// text is cleared.
			CupLevelSlider.normalizedValue = GameDataManager.Data.CupsData[cup.Cup].Level / 8f;
			Description.text = GameDataManager.Data.CupsData[cup.Cup].Level == 8 ? string.Empty : string.Format(Language.Get("CUPS_UNLOCK_DESCRIPTION"), cup.Name);
			
			StartTournamentButton.interactable = GameDataManager.Settings.Player != null;
		}
		
		ChangeModel(cup);
	}
	
	protected void ChangeModel(CupSettings cup)
	{
		if (ModelPreview != null)
		{
			Destroy(ModelPreview.gameObject);
		}
		
		// The preview is rotated 180 degrees about Y and replaces any earlier model.
		ModelPreview = Instantiate(cup.ModelPreview, Vector3.zero, Quaternion.Euler(0, 180, 0)) as CupModel;
		ModelPreview.transform.SetParent(PreviewParent);
		
		ModelPreview.transform.localPosition = cup.PreviewOffset;
		ModelPreview.transform.localScale = cup.PreviewScale;
		
		// The gem flag is true only for even nonzero levels: levels 2, 4, 6 and 8 give true, and
		// levels 0, 1 and 3 give false.
		ModelPreview.SetMaterials(cup.GetMetalMaterial(), cup.GetGemMaterial(), GameDataManager.Data.CupsData[cup.Cup].Level % 2 == 0 && GameDataManager.Data.CupsData[cup.Cup].Level != 0);
	}

	public void OnSelectCharacter(CharacterSettings character)
	{
		GameDataManager.SelectCharacter(character);

		// Picking a character enables the start button only for an unlocked cup, so CurrentCup
		// must already be set.
		if (!GameDataManager.Data.CupsData[CurrentCup.Cup].Locked)
		{
			StartTournamentButton.interactable = true;
		}
	}
}
