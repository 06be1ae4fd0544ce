/*
 * Tells the player why a character can't be chosen yet: it shows the barrel icon and name of the
 * required level, plus a localized description. SetData must run before the view opens, because
 * Initialize reads the stored character.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterSelectLockedView : UIView
{
    public RectTransform BarrelIconParent;
    public Text RequiredLevel;
    public Text DescriptionLevel;

    protected GameObject BarrelIcon;
    protected CharacterSettings CurrentCharacter;

    public void SetData(CharacterSettings character)
    {
        CurrentCharacter = character;
    }

    protected override void Initialize()
    {
        gameObject.SetActive(true);

        // Removing the old icon stops barrels piling up each time the view reopens.
        if (BarrelIcon != null)
        {
            Destroy(BarrelIcon);
        }

        BarrelIcon = Instantiate(GameDataManager.GetBarrelIcon(CurrentCharacter.RequiredLevel), Vector3.zero, Quaternion.identity) as GameObject;
        BarrelIcon.transform.SetParent(BarrelIconParent, false);
        RequiredLevel.text = string.Format("{0}\n<color=#ffd000ff>{1}</color>", Language.Get("CHARACTER_SELECT_LOCKED_TITLE"), GameDataManager.GetLevelName(CurrentCharacter.RequiredLevel).ToUpper());
        // The localized text holds a literal backslash-n. It becomes a real line break before the
        // level name fills the format slot.
        DescriptionLevel.text = string.Format(Language.Get("CHARACTER_SELECT_LOCKED_DESCRIPTION").Replace("\\n","\n"), GameDataManager.GetLevelName(CurrentCharacter.RequiredLevel));
    }

    protected override void DeInitialize()
    {
        gameObject.SetActive(false);
    }
}
