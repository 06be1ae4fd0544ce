using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Box of the tournament grid with the oponents of a race, marked when the race is passed
/// </summary>
public class UIOponentBox : MonoBehaviour
{
    public Image[] OponentIcon;
    public Sprite MultipleOponentsIcon;
    public GameObject CompletedMark;

    /// <summary>
    /// Show the oponents of the race
    /// </summary>
    /// <param name="oponents"></param>
    /// <param name="completed">True if the race is passed</param>
    public void SetData(List<CupOponent> oponents, bool completed)
    {
        //Uno o dos oponentes, si son mas un solo icono
        for (int i = 0; i < OponentIcon.Length; i++)
        {
            if (oponents.Count < 3 && i < oponents.Count)
            {
                OponentIcon[i].sprite = oponents[i].Character.CharacterIcon;
                OponentIcon[i].gameObject.SetActive(true);
            }
            else if (oponents.Count >= 3 && i == 0)
            {
                OponentIcon[i].sprite = MultipleOponentsIcon;
                OponentIcon[i].gameObject.SetActive(true);
            }
            else
            {
                OponentIcon[i].gameObject.SetActive(false);
            }
        }

        CompletedMark.SetActive(completed);
    }
}
