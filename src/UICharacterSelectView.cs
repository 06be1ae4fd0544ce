/*
 * Runs the character select screen. Next and Prev move a wrapping index over Characters.
 * ChangeCharacter then selects the character in game data if it is unlocked, rebuilds the rotating
 * preview model and decides which sub-view to show. A locked character gets either the unlock
 * offer or the locked notice, depending on player level. An unlocked one gets the stats and an
 * enabled select button. Purchases go through ChargeCost, which deducts coins or popsicles and
 * refreshes the counters, or else opens the buy-popsicles notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterSelectView : UISceneView
{
    
    public Text CharacterName;

    public UICharacterSelectLockedView LockedView;
    public UICharacterSelectStatsView StatsView;
    public UICharacterSelectBuyUnlockView BuyUnlockView;

    public Button SelectCharacterButton;

    public Transform PreviewParent;
    public float RotateSpeed;

    public AudioClip BuySound;

    public UINotificationView BuyPopsiclesNotification;
    public UINotificationView TournamentResetNotification;

    /// <summary>
    /// List order is the browsing order, and the index wraps at both ends.
    /// </summary>
    public List<CharacterSettings> Characters;

    protected GameObject ModelPreview;
    /// <summary>
    /// Position in Characters of the character on screen.
    /// </summary>
    protected int index;

    protected CharacterSettings CurrentCharacter;

    protected AudioSource CanvasAudioSource;

    protected override void Initialize()
    {
        //Find audio source in menu, pretty ugly but will do the trick
        CanvasAudioSource = FindObjectsOfType<Canvas>().Select(t => t.GetComponent<AudioSource>()).Where(t => t != null).FirstOrDefault();

        // FindIndex returns -1 when the selected player is not in the list. The clamp turns that
        // into 0, so browsing starts at the first character.
        index = Mathf.Clamp(Characters.FindIndex(t => t == GameDataManager.Settings.Player),0, Characters.Count);
        CoinsText.text = GameDataManager.Data.Coins.ToString();
        PosiclesText.text = GameDataManager.Data.Popsicles.ToString();

        

        ChangeCharacter();
    }

    protected override void Update()
    {
        base.Update();

        PreviewParent.Rotate(Vector3.up, RotateSpeed * Time.deltaTime);
    }

    protected void ChangeCharacter()
    {
        CurrentCharacter = Characters[index];

        // Only unlocked characters become the selected player. Browsing onto a locked one leaves
        // the last unlocked choice selected.
        if (!GameDataManager.Data.CharactersData[CurrentCharacter.Character].Locked)
        {
            GameDataManager.SelectCharacter(CurrentCharacter);
            
        }
        
        // The model is rebuilt first. UpdateCharacter then changes only the UI.
        ChangeModel();
        UpdateCharacter();
        
    }

    protected void UpdateCharacter()
    {
        CharacterName.text = CurrentCharacter.Name;
        // Both sub-views get the character before either is shown, because their Initialize reads
        // it on opening.
        LockedView.SetData(CurrentCharacter);
        BuyUnlockView.SetData(CurrentCharacter);

        if (GameDataManager.Data.CharactersData[CurrentCharacter.Character].Locked)
        {
            // With required level 5, player level 5 shows the buy offer and level 4 shows the
            // locked notice.
            if (GameDataManager.PlayerLevel >= CurrentCharacter.RequiredLevel)
            {
                LockedView.CloseView();
                BuyUnlockView.ShowView();
            }
            else
            {
                BuyUnlockView.CloseView();
                LockedView.ShowView();
            }

            StatsView.CloseView();
            SelectCharacterButton.interactable = false;
        }
        else
        {
            LockedView.CloseView();
            BuyUnlockView.CloseView();
            StatsView.ShowView();

            SelectCharacterButton.interactable = true;
            Lifes.UpdateData(CurrentCharacter);
        }
    }

    protected void ChangeModel()
    {
        if (ModelPreview != null)
        {
            Destroy(ModelPreview);
        }

        // The model is created turned 180 degrees about Y. Local position and scale are set after
        // parenting, so they are relative to the rotating PreviewParent.
        ModelPreview = Instantiate(CurrentCharacter.ModelPreview, Vector3.zero, Quaternion.Euler(0, 180, 0)) as GameObject;
        ModelPreview.transform.SetParent(PreviewParent);
        ModelPreview.transform.localPosition = CurrentCharacter.PreviewOffset;
        ModelPreview.transform.localScale = CurrentCharacter.PreviewScale;

        // For a locked character, every renderer in the preview gets the locked material. Unlocked
        // characters keep the prefab materials.
        if (GameDataManager.Data.CharactersData[CurrentCharacter.Character].Locked)
        {
            Material materialToSet = CurrentCharacter.GetLockedMaterial();

            Renderer[] rs = ModelPreview.GetComponentsInChildren<Renderer>();

            foreach (Renderer r in rs)
            {
                r.material = materialToSet;
            }
        }
    }

    protected void Next()
    {
        // With 4 characters, index 3 wraps to 0.
        index = (index + 1) % Characters.Count;
        ChangeCharacter();
    }

    protected void Prev()
    {
        // Index 0 wraps back to the last character.
        index = index == 0 ? Characters.Count - 1 : index - 1;
        ChangeCharacter();
    }

    /// <summary>
    /// Deducts and returns true only when the chosen currency covers the cost. Otherwise nothing is
    /// charged and the buy-popsicles notification opens, coin shortfalls included.
    /// </summary>
    protected bool ChargeCost(UI.Currency currency, int cost)
    {
        if (currency == UI.Currency.Coins && GameDataManager.Data.Coins >= cost)
        {
            GameDataManager.Data.Coins -= cost;
            CoinsText.text = GameDataManager.Data.Coins.ToString();
            return true;
        }
        else if (currency == UI.Currency.Popsicles && GameDataManager.Data.Popsicles >= cost)
        {
            GameDataManager.Data.Popsicles -= cost;
            PosiclesText.text = GameDataManager.Data.Popsicles.ToString();
            return true;
        }
        else
        {
            BuyPopsiclesNotification.ShowNotification(this);
            return false;
        }

    }


    public void OnNextClick()
    {
        Next();
    }

    public void OnPrevClick()
    {
        Prev();
    }

    public void OnOkClick()
    {
        // In tournament mode, zero progress goes to cup selection and progress made with another
        // character asks for a reset. Any other case resumes the tournament.
        if (GameDataManager.Settings.Mode == UI.GameMode.Tournament)
        {
            if (GameDataManager.Data.CupProgress.Progress == 0)
            {
                Loader.LoadLevel("TournamentSelect", true); ;
            }
            else if(GameDataManager.Data.CupProgress.Character != GameDataManager.Settings.Player.Character)
            {
                TournamentResetNotification.ShowNotification(this);
            }
            else
            {
                Loader.LoadLevel("Tournament", true);
            }
        }
        else
        {
            Loader.LoadLevel("StageSelect", true);
        }
    }

    public void OnShopClick()
    {
        Loader.LoadLevel("Shop", true); ;
    }

    public void OnBuyUnlockClick()
    {
        if (ChargeCost(CurrentCharacter.UnlockCurrency, CurrentCharacter.UnlockCost))
        {
            // Sets an achievement stat whose ID name is the character enum name plus "Unlock".
            // Enum.Parse throws if ATStatID has no member with that name.
            ATManager.Instance.SetValue((ATStatID)Enum.Parse(typeof(ATStatID), CurrentCharacter.Character.ToString() + "Unlock"), 1);

            // ChangeCharacter then selects the newly unlocked character and rebuilds the model
            // without the locked material.
            GameDataManager.Data.CharactersData[CurrentCharacter.Character].Locked = false;
            ChangeCharacter();
            CanvasAudioSource.PlayOneShot(BuySound);
        }
    }

    public void OnBuyUpgradeClick(int upgradeIndex)
    {
        // The button's integer is cast straight to UI.Stat, so the button indices must match the
        // enum values.
        UI.Stat type = (UI.Stat)upgradeIndex;
        

        if (ChargeCost(CurrentCharacter.GetStatCurrency(type), (int)CurrentCharacter.GetStatCost(type)))
        {
            switch (type)
            {
                case UI.Stat.Handle:
                    GameDataManager.Data.CharactersData[CurrentCharacter.Character].HandelingLevel++;
                    break;
                case UI.Stat.Acceleration:
                    GameDataManager.Data.CharactersData[CurrentCharacter.Character].AccelerationLevel++;
                    break;
                case UI.Stat.Speed:
                    GameDataManager.Data.CharactersData[CurrentCharacter.Character].SpeedLevel++;
                    break;

            }
            // Refreshes the UI without rebuilding the preview model.
            UpdateCharacter();
            CanvasAudioSource.PlayOneShot(BuySound);
        }
    }

    public override void OnNotificationResult(UINotificationView sender, int option)
    {
        // Only the sender decides the action; the option value is not read.
        if (sender == BuyPopsiclesNotification)
        {
            Loader.LoadLevel("Shop");
        }
        else if (sender == TournamentResetNotification)
        {
            // A fresh CupProgressData clears the tournament progress before cup selection loads.
            GameDataManager.Data.CupProgress = new UI.CupProgressData();
            Loader.LoadLevel("TournamentSelect");
        }
    }
}
