/*
 * Game-over notification that takes one life from the current character when it initializes, then
 * switches between retry mode and no-lives mode. Update polls the life count every frame. At zero
 * lives it shows a countdown to the next life, and once lives are above zero it turns the retry
 * button and tips back on and hides the buy-lives and no-lives panels. The show animation pops the
 * panel in, slides the lives panel, refreshes the life display between two pauses and slides it
 * away. Buying lives replays that slide sequence, and the button handlers leave through Loader.
 */
using System.Collections;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class UIGameOverView : UINotificationView
{
    public Text CoinsText;
    public Text PositionText;
    public Image PlayerIcon;
    public UICharacterLifes CharacterLifes;
    public Text NoLifesText;
    public Text TipText;
    public GameObject RetryButton;
    public GameObject BuyLifesView;
    public GameObject TipsView;
    public GameObject NoLifesView;
    public Button BuyLifesButton;
    
    /// <summary>
    /// Time lifes are reseted
    /// </summary>
    protected System.TimeSpan? TimeLeft;

    private void Update()
    {
        // Wait until the next life is avalible
        if (GameDataManager.Data.CurrentCharacterData.Lifes == 0)
        {
            // NextLife is nullable, and when it has no value the text from the previous frame
            // stays.
            TimeLeft = GameDataManager.Data.CurrentCharacterData.NextLife;
            if (TimeLeft.HasValue)
            {
                // The literal backslash-n pair in the localized string becomes a real line break.
                // TimeSpan.Minutes and Seconds are components, not totals, so 1h 5m 3s would show
                // as 5 and 3.
                NoLifesText.text = string.Format(Language.Get("SHOP_LIFES_INSTRUCTIONS_3").Replace("\\n", "\n"),
                    TimeLeft.Value.Minutes, TimeLeft.Value.Seconds);
            }
        }

        // If lifes are avalible, back to retry mode
        if (GameDataManager.Data.CurrentCharacterData.Lifes > 0)
        {
            // Because this check runs every frame, buying lives or getting a regenerated life
            // switches the view back without any other call.
            RetryButton.SetActive(true);
            TipsView.SetActive(true);
            NoLifesView.SetActive(false);
            BuyLifesView.SetActive(false);
        }
    }

    /// <summary>
    /// Init the notification and update input, with animations
    /// </summary>
    protected override void Initialize()
    {
        gameObject.SetActive(true);
        // The life display is refreshed here before the decrement below, and again in
        // ShowNotificationAnim after the lives panel slides in.
        CharacterLifes.UpdateData(GameDataManager.Settings.Player);

        // Loose live
        if (GameDataManager.Data.CurrentCharacterData.Lifes > 0)
        {
            // The guard keeps a character that is already at zero lives from going negative.
            GameDataManager.Data.CurrentCharacterData.Lifes--;
        }

        // If no more lifes wait until next life, if cant buy a life wait also
        if (GameDataManager.Data.CurrentCharacterData.Lifes == 0)
        {
            // With no lives, retry and tips are hidden; the buy-lives and no-lives panels are left
            // in whatever state they already have.
            RetryButton.SetActive(false);
            TipsView.SetActive(false);

            //Cant buy a new life, deactivated the button
            if (GameDataManager.Data.Popsicles == 0)
            {
                // A refill costs one popsicle (see OnBuyLifesClick), so with none the button is
                // made non-interactive.
                BuyLifesButton.interactable = false;
            }
        }
        else
        {
            BuyLifesView.SetActive(false);
            NoLifesView.SetActive(false);
        }

        // The race's coin count is shown here and then added to the saved total two lines below.
        CoinsText.text = UIHUDView.Instance.Coins.ToString();
        PlayerIcon.sprite = GameDataManager.Settings.Player.CharacterIcon;
        // The localization key is built by appending the race position, e.g. position 2 gives
        // RACE_POSITION2.
        PositionText.text = Language.Get("RACE_POSITION" + UIHUDView.Instance.Position);

        GameDataManager.Data.Coins += UIHUDView.Instance.Coins;

        //Show a Tip For the user
        TipText.text = Language.Get("HUD_TIP_" + Random.Range(0, 7));
    }

    protected override void DeInitialize()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Keyframes are (time, value): the panel scales 0, then 1.3 at 0.25, then 1.0 at 0.5. The
    /// lives panel then moves toward the (-80, 120) offset, with its curve held at 0 until 0.5.
    /// </summary>
    protected override IEnumerator ShowNotificationAnim(UIView target)
    {
        UIAnimation anim = new UIAnimation();

        anim.Add(new UIAnimationScale(target.CacheTransform, "Panel", new Keyframe(0.0f, 0.0f), new Keyframe(0.25f, 1.3f), new Keyframe(0.5f, 1.0f)));
        anim.Add(new UIAnimationPosition(target.CacheTransform, "Panel/LifesPanel", new Vector2(-80.0f, 120), new Keyframe(0.0f, 0.0f), new Keyframe(0.5f, 0.0f), new Keyframe(1.0f, 1.0f)));

        // Yielding the nested coroutine makes the waits and the second slide start only after the
        // first animation finishes.
        yield return StartCoroutine(anim.Play());

        yield return new WaitForSeconds(0.5f);
        CharacterLifes.UpdateData(GameDataManager.Settings.Player);
        yield return new WaitForSeconds(0.5f);

        anim = new UIAnimation();
        anim.Add(new UIAnimationPosition(target.CacheTransform, "Panel/LifesPanel", new Vector2(-520, 120.0f), new Keyframe(0.0f, 0.0f), new Keyframe(0.5f, 1.0f)));

        yield return StartCoroutine(anim.Play());
    }


    /// <summary>
    /// Same lives-panel sequence as ShowNotificationAnim but without the panel pop. OnBuyLifesClick
    /// starts it so the refill is shown.
    /// </summary>
    protected IEnumerator FillLifesAnim(UIView target)
    {
        UIAnimation anim = new UIAnimation();

        anim.Add(new UIAnimationPosition(target.CacheTransform, "Panel/LifesPanel", new Vector2(-80.0f, 120), new Keyframe(0.0f, 0.0f), new Keyframe(0.5f, 0.0f), new Keyframe(1.0f, 1.0f)));

        yield return StartCoroutine(anim.Play());

        yield return new WaitForSeconds(0.5f);
        CharacterLifes.UpdateData(GameDataManager.Settings.Player);
        yield return new WaitForSeconds(0.5f);

        anim = new UIAnimation();
        anim.Add(new UIAnimationPosition(target.CacheTransform, "Panel/LifesPanel", new Vector2(-520, 120.0f), new Keyframe(0.0f, 0.0f), new Keyframe(0.5f, 1.0f)));

        yield return StartCoroutine(anim.Play());
    }

    /// <summary>
    /// Back to main menu
    /// </summary>
    public void OnMenuClick()
    {
        // Returns to the root menu.
        Loader.PopRoot();
    }

    /// <summary>
    /// Shop click, open Shop
    /// </summary>
    public void OnShopClick()
    {
        Loader.LoadLevel("Shop", false);
    }

    /// <summary>
    /// Change the character
    /// </summary>
    public void OnChangeCharacterClick()
    {
        Loader.LoadLevel("CharacterSelect", false);
    }

    /// <summary>
    /// Try to buy more lifes
    /// </summary>
    public void OnBuyLifesClick()
    {
        // One popsicle buys a refill to three lives; Update then sees lives above zero and
        // switches back to retry mode.
        Debug.Log("Buy Lifes");
        if (GameDataManager.Data.Popsicles > 0)
        {
            GameDataManager.Data.Popsicles--;
            GameDataManager.Data.CurrentCharacterData.Lifes = 3;
            StartCoroutine(FillLifesAnim(this));
        }
    }

    /// <summary>
    /// Reload scene and try again
    /// </summary>
    public void OnRetry()
    {
        // Reloads only while a life remains.
        if (GameDataManager.Data.CurrentCharacterData.Lifes > 0)
        {
            Loader.Reload();
        }
    }
}
