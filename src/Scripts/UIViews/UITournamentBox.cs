/*
 * List entry for one cup on the tournament selection screen. SetData fills its icon and name and
 * disables it when the saved cup data is locked. The Toggle on the same object reports every
 * change back to the selection view.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;

public class UITournamentBox : MonoBehaviour 
{
	public Image TournamentIcon;
    public Text TournamentName;
    [HideInInspector]
    public Toggle ToggleComponent;

    protected UITournamentSelectView TournamentSelect;
    protected CupSettings Cup;

    private void Awake()
    {
        ToggleComponent = GetComponent<Toggle>();
        // SetData must run before the toggle first changes, because the handler calls
        // TournamentSelect.
        ToggleComponent.onValueChanged.AddListener(OnToggleValueChage);
    }

    /// <summary>
    /// Setup base data for the tournament
    /// </summary>
    /// <param name="cup"></param>
    /// <param name="tournamentSelect"></param>
    public void SetData(CupSettings cup, UITournamentSelectView tournamentSelect)
    {
        Cup = cup;
        TournamentSelect = tournamentSelect;
        TournamentIcon.sprite = cup.Icon;
        TournamentName.text = string.Format(Language.Get("TOURNAMENT_SELECT_TOURNAMENT_TEXT").Replace("\\n", "\n"), cup.Name);

        if (GameDataManager.Data.CupsData[cup.Cup].Locked)
        {
            ToggleComponent.interactable = false;
            // A black tint blacks out the icon of a locked cup.
            TournamentIcon.color = Color.black;
        }
    }

    /// <summary>
    /// Selected tournament
    /// </summary>
    /// <param name="value"></param>
    protected void OnToggleValueChage(bool value)
    {
        TournamentName.color = value ? new Color(1.0f, 0.9f, 0.0f) : Color.white;
        // The handler runs for both on and off changes, so in a toggle group the cup being left
        // also calls OnSelectCup.
        TournamentSelect.OnSelectCup(Cup);
    }
}
