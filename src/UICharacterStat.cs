using UnityEngine;
using UnityEngine.UI;
using UI;

/// <summary>
/// Level bar of a character stat with its upgrade button,
/// the button calls UICharacterSelectView.OnBuyUpgradeClick((int)stat)
/// </summary>
public class UICharacterStat : MonoBehaviour
{
    public Slider LevelSlider;
    public Text CostText;
    public Image CurrencyIcon;
    public Sprite CoinsIcon;
    public Sprite PopsicleIcon;
    public Button UpgradeButton;

    /// <summary>
    /// Show the level of the stat and the cost of the next one
    /// </summary>
    /// <param name="character"></param>
    /// <param name="stat"></param>
    public void UpdateStat(CharacterSettings character, Stat stat)
    {
        CharacterData data = GameDataManager.Data.CharactersData[character.Character];
        StatLevel levels;
        int level;

        switch (stat)
        {
            case Stat.Speed:
                levels = character.Speed;
                level = data.SpeedLevel;
                break;
            case Stat.Handle:
                levels = character.Handle;
                level = data.HandelingLevel;
                break;
            default:
                levels = character.Acceleration;
                level = data.AccelerationLevel;
                break;
        }

        LevelSlider.normalizedValue = level / levels.LevelRange.y;

        bool top = level >= levels.LevelRange.y;

        UpgradeButton.interactable = !top;
        CostText.text = top ? string.Empty : ((int)character.GetStatCost(stat)).ToString();
        CurrencyIcon.gameObject.SetActive(!top);
        CurrencyIcon.sprite = character.GetStatCurrency(stat) == Currency.Coins ? CoinsIcon : PopsicleIcon;
        CurrencyIcon.SetNativeSize();
    }
}
