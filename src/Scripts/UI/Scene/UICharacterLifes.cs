using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lifes of a character: a heart per life and the time left for the next one
/// </summary>
public class UICharacterLifes : MonoBehaviour
{
    public GameObject[] Hearts;
    public Text NextLifeText;

    protected CharacterSettings Character;
    protected int ShownLifes;

    /// <summary>
    /// Show the lifes of the character
    /// </summary>
    /// <param name="character"></param>
    public void UpdateData(CharacterSettings character)
    {
        Character = character;
        UpdateTime();
        UpdateHearts();
    }

    private void Update()
    {
        if (Character == null)
        {
            return;
        }

        UpdateTime();

        // A life came back while showing, the loss is shown only on UpdateData
        if (GameDataManager.Data.CharactersData[Character.Character].Lifes > ShownLifes)
        {
            UpdateHearts();
        }
    }

    protected void UpdateHearts()
    {
        ShownLifes = GameDataManager.Data.CharactersData[Character.Character].Lifes;

        for (int i = 0; i < Hearts.Length; i++)
        {
            Hearts[i].SetActive(i < ShownLifes);
        }
    }

    protected void UpdateTime()
    {
        // Reading NextLife also gives the life when its time is over
        TimeSpan? timeLeft = GameDataManager.Data.CharactersData[Character.Character].NextLife;

        NextLifeText.text = timeLeft.HasValue ? string.Format("{0}:{1:00}", timeLeft.Value.Minutes, timeLeft.Value.Seconds) : string.Empty;
    }
}
