/*
 * Shows the tournament screen for the selected cup: the player against the opponents of the
 * current race, a grid of per-race opponent boxes, the reward, and a rotating preview of the cup
 * model. Initialize fills the screen from GameDataManager and calls EvaluateProgress, which only
 * reads the stored progress to choose an ActionType. ShowViewAnim plays the intro, then the
 * next-race or cup-win animation chosen by that action, and only afterwards calls SaveProgress,
 * which adds the popsicle reward, raises the cup level, unlocks cups and resets the cup progress.
 * Popsicles and RaceIndex are snapshots that let the animations count up from the old values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UI;

public class UITournamentView : UISceneView
{
    public Text CupName;

    public Image PlayerIcon;
    public Text PlayerName;
    public Text PlayerLevel;
    public RectTransform PlayerBarrelParent;

    public Image[] OponentIcon;
    public Text OponentName;
    public Text OponentLevel;
    public RectTransform OponentBarrelParent;

    public Text RewardCount;
    public Text RaceText;

    public Transform OponentsGrid;
    public UIOponentBox BoxPrefab;

    public Transform PreviewParent;
    public float RotateSpeed;

    public Sprite MultipleOponentsIcon;

    public UINoLifesNotification NoLifesNotification;
    public UINotificationView CupWinNotification;
    public UINotificationView CupLevelUpNotification;

    /// <summary>
    /// Character list handed to CupSettings.Clone when the selected cup has not been cloned yet.
    /// </summary>
    public List<CharacterSettings> Characters;

    /// <summary>
    /// Preview instance under PreviewParent; ChangeModel replaces it and UpdateModel only swaps its
    /// materials.
    /// </summary>
    protected CupModel ModelPreview;

    protected GameObject PlayerBarrelIcon;
    protected GameObject OponentBarrelIcon;

    /// <summary>
    /// One box per cup race, created lazily by SetOponents and reused on later calls; entry i
    /// always matches CupRaces[i].
    /// </summary>
    protected List<UIOponentBox> OponentsBox;

    /// <summary>
    /// Copy of CupProgress.Progress taken in EvaluateProgress; while a result is pending, RaceIndex
    /// - 1 is the race just finished.
    /// </summary>
    protected int RaceIndex;
    /// <summary>
    /// Popsicle count shown during the reward animation, starting from the stored total before
    /// SaveProgress adds the reward.
    /// </summary>
    protected int Popsicles;

    /// <summary>
    /// Set by EvaluateProgress and read by ShowViewAnim and WinCupAnim to pick which follow-up
    /// animation runs.
    /// </summary>
    protected ActionType Action;

    protected override void Update()
    {
        base.Update();

        // Spins the cup preview around the world up axis at RotateSpeed degrees per second.
        PreviewParent.Rotate(Vector3.up, RotateSpeed * Time.deltaTime);
    }

    protected override void Initialize()
    {
        CoinsText.text = GameDataManager.Data.Coins.ToString();
        PosiclesText.text = GameDataManager.Data.Popsicles.ToString();

        OponentsBox = new List<UIOponentBox>();

        // The cup is cloned once for the chosen player and characters and the clone is selected,
        // so later visits find isClone set and reuse it.
        CupSettings cup = GameDataManager.Settings.Cup;

        //La copia es la primera vez ya que la data se guarda
        if(!cup.isClone)
        {
            Debug.Log("Cloning");

            //La copia es sobre la personalidad que eligio
            cup = cup.Clone(GameDataManager.Settings.Player, Characters);
            GameDataManager.SelectCup(cup);
        }

        // The localized format holds line breaks as the two characters backslash and n, so they
        // become real newlines before the cup name fills the placeholder.
        CupName.text = string.Format(Language.Get("TOURNAMENT_CUP_TEXT").Replace("\\n", "\n"), cup.Name);

        PlayerIcon.sprite = GameDataManager.Settings.Player.CharacterIcon;
        PlayerName.text = GameDataManager.Settings.Player.Name;
        PlayerLevel.text = GameDataManager.GetLevelName(GameDataManager.PlayerLevel);

        // The barrel prefab depends on the player level; parenting with worldPositionStays false
        // keeps the prefab's local layout inside PlayerBarrelParent.
        PlayerBarrelIcon = Instantiate(GameDataManager.GetBarrelIcon(GameDataManager.PlayerLevel), Vector3.zero, Quaternion.identity) as GameObject;
        PlayerBarrelIcon.transform.SetParent(PlayerBarrelParent, false);

        ChangeModel();

        // While a finished race is pending, Progress already points past it, so the screen first
        // shows the race just run. Example: after winning race 1 of 4, Progress is 1, the panel
        // shows index 0, and NextRaceAnim later moves it to index 1.
        if (GameDataManager.Data.CupProgress.Pending)
        {
            SetOponents(GameDataManager.Data.CupProgress.Progress - 1);
        }
        else
        {
            SetOponents(GameDataManager.Data.CupProgress.Progress);
        }

        // Only decides Action for ShowViewAnim; no stored data changes here.
        EvaluateProgress();
    }

    /// <summary>
    /// Builds one timeline keyed by Offset: VS badge from 0.5 s, player and opponent panels from
    /// 0.95 s, start button from 2.05 s. When an action follows, both buttons are held at scale 0
    /// so they stay hidden until the follow-up animation shows them.
    /// </summary>
    protected override IEnumerator ShowViewAnim(UIView target)
    {
        UIAnimation anim = new UIAnimation();
        float Offset = 0.5f;

        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/VS/VsContainer", new Keyframe(0, 0), new Keyframe(Offset, 0), new Keyframe(Offset + 0.5f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/VS/VsContainer/Text", new Keyframe(0, 0), new Keyframe(Offset + 0.2f, 0), new Keyframe(Offset + 0.6f, 1)));
        anim.Add(new UIAnimationAlpha(CacheTransform, "CentralPanel/VS/Shine", new Keyframe(0, 0), new Keyframe(Offset + 0.5f, 0), new Keyframe(Offset + 0.7f, 1)));

        Offset += 0.45f;

        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Player/Background", new Keyframe(0, 0), new Keyframe(Offset, 0), new Keyframe(Offset + 0.5f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Player/Icon", new Keyframe(0, 0), new Keyframe(Offset + 0.2f, 0), new Keyframe(Offset + 0.5f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Player/PlayerName", new Keyframe(0, 0), new Keyframe(Offset + 0.4f, 0), new Keyframe(Offset + 0.7f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Player/Level", new Keyframe(0, 0), new Keyframe(Offset + 0.6f, 0), new Keyframe(Offset + 1f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Player/Level/BarrelIcon", new Keyframe(0, 0), new Keyframe(Offset + 0.8f, 0), new Keyframe(Offset + 1.1f, 0.64f)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Player/PlayerLevel", new Keyframe(0, 0), new Keyframe(Offset + 0.8f, 0), new Keyframe(Offset + 1.1f, 1)));

        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Oponent/Background", new Keyframe(0, 0), new Keyframe(Offset, 0), new Keyframe(Offset + 0.5f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Oponent/Grid", new Keyframe(0, 0), new Keyframe(Offset + 0.2f, 0), new Keyframe(Offset + 0.5f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Oponent/OponentName", new Keyframe(0, 0), new Keyframe(Offset + 0.4f, 0), new Keyframe(Offset + 0.7f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Oponent/Level", new Keyframe(0, 0), new Keyframe(Offset + 0.6f, 0), new Keyframe(Offset + 1f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Oponent/Level/BarrelIcon", new Keyframe(0, 0), new Keyframe(Offset + 0.8f, 0), new Keyframe(Offset + 1.1f, 0.64f)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Oponent/OponentLevel", new Keyframe(0, 0), new Keyframe(Offset + 0.8f, 0), new Keyframe(Offset + 1.1f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Oponent/Rewards", new Keyframe(0, 0), new Keyframe(Offset + 0.7f, 0), new Keyframe(Offset + 1f, 1)));

        Offset += 1.1f;

        if (Action == ActionType.None)
        {
            anim.Add(new UIAnimationScale(CacheTransform, "StartRaceButton/Background", new Keyframe(0, 0), new Keyframe(Offset, 0), new Keyframe(Offset + 0.3f, 1)));
        }
        else
        {
            anim.Add(new UIAnimationScale(CacheTransform, "StartRaceButton/Background", new Keyframe(0, 0)));
            anim.Add(new UIAnimationScale(CacheTransform, "ReturnButton/Background", new Keyframe(0, 0)));
        }

        // Waits for the intro and then the action animation, so SaveProgress runs only after
        // everything has been shown.
        yield return StartCoroutine(anim.Play());

        if(Action == ActionType.NextRace)
        {
            yield return StartCoroutine(NextRaceAnim());
        }
        else if(Action == ActionType.WinCup || Action == ActionType.LevelUp)
        {
            yield return StartCoroutine(WinCupAnim());
        }

        // Saving last means the popsicle counter and model level shown during the animations still
        // come from the data before this race's reward and level change.
        SaveProgress();
    }

    /// <summary>
    /// Applies the reward, level-up, unlock and reset at evaluation time in one step, without
    /// setting the achievement stat that SaveProgress sets.
    /// </summary>
    protected void EvaluateProgressold()
    {
        Popsicles = GameDataManager.Data.Popsicles;
        RaceIndex = GameDataManager.Data.CupProgress.Progress;
        Action = ActionType.None;

        if (GameDataManager.Data.CupProgress.Pending)
        {
            Action = ActionType.NextRace;

            GameDataManager.Data.Popsicles += GameDataManager.Settings.Cup.CupRaces[RaceIndex - 1].RewardCount;
            GameDataManager.Data.CupProgress.Pending = false;
        }

        //Se completó todo el cup
        if (GameDataManager.Settings.Cup.CupRaces.Count == GameDataManager.Data.CupProgress.Progress)
        {
            //Si es la primera vez que lo ganos subir nivel
            if (!GameDataManager.Data.CurrentCupData.Completed.Contains(GameDataManager.Settings.Player.Character))
            {
                Action = ActionType.LevelUp;

                GameDataManager.Data.CurrentCupData.Level++;
                GameDataManager.Data.CurrentCupData.Completed.Add(GameDataManager.Settings.Player.Character);
                GameDataManager.Data.CurrentCupData.PendingServerSync = true;

                if (GameServer.Instance.IsLogged)
                {
                    GameServer.Instance.User.SetData(GameDataManager.Settings.Cup.Cup.ToString(), GameDataManager.Data.CurrentCupData.Level.ToString(), OnServerUserSet);
                }

            }
            else
            {
                Action = ActionType.WinCup;
            }

            int next = Mathf.Clamp((int)GameDataManager.Settings.Cup.Cup + 1, 0, Enum.GetNames(typeof(Cup)).Length - 1);
            GameDataManager.Data.CupsData[(Cup)next].Locked = false;

            GameDataManager.Data.CupProgress = new CupProgressData();
        }
    }

    /// <summary>
    /// Reads progress without modifying it: Pending gives NextRace, and a finished cup (Progress
    /// equal to the race count) overrides that with LevelUp the first time the current character
    /// completes it, otherwise WinCup. Example: 5 races, Progress 5, character not in Completed
    /// gives LevelUp.
    /// </summary>
    protected void EvaluateProgress()
    {
        Popsicles = GameDataManager.Data.Popsicles;
        RaceIndex = GameDataManager.Data.CupProgress.Progress;
        Action = ActionType.None;

        if (GameDataManager.Data.CupProgress.Pending)
        {
            Action = ActionType.NextRace;
        }

        //Se completó todo el cup
        if (GameDataManager.Settings.Cup.CupRaces.Count == GameDataManager.Data.CupProgress.Progress)
        {
            //Si es la primera vez que lo ganos subir nivel
            if (!GameDataManager.Data.CurrentCupData.Completed.Contains(GameDataManager.Settings.Player.Character))
            {
                Action = ActionType.LevelUp;
            }
            else
            {
                Action = ActionType.WinCup;
            }
        }
    }

    /// <summary>
    /// Commits what the animations showed; the reward of race RaceIndex - 1 is added once because
    /// Pending is cleared right after.
    /// </summary>
    protected void SaveProgress()
    {
        if (GameDataManager.Data.CupProgress.Pending)
        {
            GameDataManager.Data.Popsicles += GameDataManager.Settings.Cup.CupRaces[RaceIndex - 1].RewardCount;
            GameDataManager.Data.CupProgress.Pending = false;
        }

        //Se completó todo el cup
        if (GameDataManager.Settings.Cup.CupRaces.Count == GameDataManager.Data.CupProgress.Progress)
        {
            //Si es la primera vez que lo ganos subir nivel
            if (!GameDataManager.Data.CurrentCupData.Completed.Contains(GameDataManager.Settings.Player.Character))
            {
                // First completion by this character raises the cup level, records the character,
                // and copies the level into the achievement stat whose ATStatID name is the cup
                // name followed by "Level"; Enum.Parse throws if no such member exists.
                GameDataManager.Data.CurrentCupData.Level++;
                GameDataManager.Data.CurrentCupData.Completed.Add(GameDataManager.Settings.Player.Character);

                ATManager.Instance.SetValue((ATStatID)Enum.Parse(typeof(ATStatID), GameDataManager.Data.CurrentCupData.Cup.ToString() + "Level"), 
                    GameDataManager.Data.CurrentCupData.Level, false);
                // The flag stays set until OnServerUserSet receives a success code, so a level
                // that is not sent, or fails to send, remains marked for sync.
                GameDataManager.Data.CurrentCupData.PendingServerSync = true;

                if (GameServer.Instance.IsLogged)
                {
                    GameServer.Instance.User.SetData(GameDataManager.Settings.Cup.Cup.ToString(), GameDataManager.Data.CurrentCupData.Level.ToString(), OnServerUserSet);
                }

            }

            // Unlocks the following cup; the clamp keeps the index in range, so finishing the last
            // cup unlocks that same cup again. Example: with 4 cups, finishing cup 3 gives next =
            // 3.
            int next = Mathf.Clamp((int)GameDataManager.Settings.Cup.Cup + 1, 0, Enum.GetNames(typeof(Cup)).Length - 1);
            GameDataManager.Data.CupsData[(Cup)next].Locked = false;
            // Progress is replaced only after the checks above, which all read it.
            GameDataManager.Data.CupProgress = new CupProgressData();
        }
    }

    /// <summary>
    /// Counts the race reward up one popsicle at a time, shrinks the opponent panel, loads the next
    /// race into it, then grows it back together with both buttons.
    /// </summary>
    protected IEnumerator NextRaceAnim()
    {
        UIAnimation rewardsAnim = new UIAnimation();
        float Offset = 0;

        rewardsAnim.Add(new UIAnimationPosition(CacheTransform, "CentralPanel/Oponent/Rewards/Popsicle", new Vector2(87, 569), new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(0.5f, 0)));
        rewardsAnim.Add(new UIAnimationAlpha(CacheTransform, "CentralPanel/Oponent/Rewards/Popsicle", new Keyframe(0, 0), new Keyframe(0.5f, 1)));

        // RaceIndex is the post-race Progress, so RaceIndex - 1 is the race just won.
        int rewardCount = GameDataManager.Settings.Cup.CupRaces[RaceIndex - 1].RewardCount;

        for (int i = 0; i < rewardCount; i++)
        {
            // Each pass replays the same popsicle fly-out and adds one to the shown count, so a
            // reward of 3 plays it three times.
            yield return StartCoroutine(rewardsAnim.Play());
            Popsicles++;
            PosiclesText.text = Popsicles.ToString();
        }

        yield return new WaitForSeconds(0.25f);

        UIAnimation anim = new UIAnimation();

        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Oponent/Background", new Keyframe(0, 0), new Keyframe(Offset, 0), new Keyframe(Offset + 0.5f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Oponent/Grid", new Keyframe(0, 0), new Keyframe(Offset + 0.2f, 0), new Keyframe(Offset + 0.5f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Oponent/OponentName", new Keyframe(0, 0), new Keyframe(Offset + 0.4f, 0), new Keyframe(Offset + 0.7f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Oponent/Level", new Keyframe(0, 0), new Keyframe(Offset + 0.6f, 0), new Keyframe(Offset + 1f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Oponent/Level/BarrelIcon", new Keyframe(0, 0), new Keyframe(Offset + 0.8f, 0), new Keyframe(Offset + 1.1f, 0.64f)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Oponent/OponentLevel", new Keyframe(0, 0), new Keyframe(Offset + 0.8f, 0), new Keyframe(Offset + 1.1f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "CentralPanel/Oponent/Rewards", new Keyframe(0, 0), new Keyframe(Offset + 0.7f, 0), new Keyframe(Offset + 1f, 1)));

        // Reverse play shrinks the opponent panel before its contents change.
        yield return StartCoroutine(anim.PlayReverse());

        // move false refreshes texts and box data without changing which boxes are visible while
        // the panel is hidden.
        SetOponents(RaceIndex, false);

        Offset += 1.1f;

        // The buttons join the same animation, so the forward play regrows the opponent panel from
        // 0 s and shows the buttons from 1.1 s to 1.4 s.
        anim.Add(new UIAnimationScale(CacheTransform, "StartRaceButton/Background", new Keyframe(0, 0), new Keyframe(Offset, 0), new Keyframe(Offset + 0.3f, 1)));
        anim.Add(new UIAnimationScale(CacheTransform, "ReturnButton/Background", new Keyframe(0, 0), new Keyframe(Offset, 0), new Keyframe(Offset + 0.3f, 1)));

        yield return StartCoroutine(anim.Play());

        // Second call with move true updates the visible box window for the new race.
        SetOponents(RaceIndex);
    }

    /// <summary>
    /// Same reward count-up as NextRaceAnim, then marks every race as done and shows the cup win
    /// notification.
    /// </summary>
    protected IEnumerator WinCupAnim()
    {
        UIAnimation rewardsAnim = new UIAnimation();

        rewardsAnim.Add(new UIAnimationPosition(CacheTransform, "CentralPanel/Oponent/Rewards/Popsicle", new Vector2(87, 569), new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(0.5f, 0)));
        rewardsAnim.Add(new UIAnimationAlpha(CacheTransform, "CentralPanel/Oponent/Rewards/Popsicle", new Keyframe(0, 0), new Keyframe(0.5f, 1)));

        int rewardCount = GameDataManager.Settings.Cup.CupRaces[RaceIndex - 1].RewardCount;

        for (int i = 0; i < rewardCount; i++)
        {
            yield return StartCoroutine(rewardsAnim.Play());
            Popsicles++;
            PosiclesText.text = Popsicles.ToString();
        }

        // Passing the race count skips the header update and flags each box as finished.
        SetOponents(GameDataManager.Settings.Cup.CupRaces.Count);

        yield return new WaitForSeconds(0.25f);

        // SaveProgress has not raised the stored level yet, so for LevelUp the preview gets the
        // materials for Level + 1 ahead of it; both outcomes show CupWinNotification, whose result
        // loads the Cups scene.
        if(Action == ActionType.LevelUp)
        {
            //Suma nivel y actualiza el modelo
            UpdateModel(GameDataManager.Data.CurrentCupData.Level + 1);
            CupWinNotification.ShowNotification(this);
            Debug.Log("Cup level up");
        }
        else if(Action == ActionType.WinCup)
        {
            CupWinNotification.ShowNotification(this);
            Debug.Log("Win Cup");
        }
    }

    /// <summary>
    /// Fills the central opponent panel for race, skipped when race is not below the race count,
    /// and syncs the per-race grid, flagging boxes of races before race as finished.
    /// </summary>
    protected void SetOponents(int race, bool move = true)
    {
        CupSettings cup = GameDataManager.Settings.Cup;

        if (race < cup.CupRaces.Count)
        {
            RaceText.text = string.Format(Language.Get("TOURNAMENT_RACES_TEXT"), race + 1, cup.CupRaces.Count);
            RewardCount.text = "x" + cup.CupRaces[race].RewardCount;

            List<CupOponent> oponent = cup.CupRaces[race].Oponents;

            // The previous opponent barrel icon is destroyed before a new one is made, so the
            // panel holds one at a time.
            if (OponentBarrelIcon != null)
            {
                Destroy(OponentBarrelIcon);
            }

            //Uno o dos oponentes
            if(oponent.Count < 3)
            {
                // One or two opponents each get their own icon slot, so OponentIcon needs at least
                // two entries; unused slots are hidden.
                for (int i = 0; i < 2; i++)
                {
                    if (i < oponent.Count)
                    {
                        OponentIcon[i].sprite = oponent[i].Character.CharacterIcon;
                        OponentIcon[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        OponentIcon[i].gameObject.SetActive(false);
                    }
                }

                OponentName.text = oponent.Count > 1 ?
                    oponent[0].Character.Name + " y " + oponent[1].Character.Name :
                    oponent[0].Character.Name;

                // For two opponents, the level text and barrel icon use the higher of the two
                // levels.
                OponentLevel.text = GameDataManager.GetLevelName(oponent.Count > 1 ?
                    Mathf.Max(oponent[0].Level, oponent[1].Level) :
                    oponent[0].Level);

                OponentBarrelIcon =
                    Instantiate(GameDataManager.GetBarrelIcon(oponent.Count > 1 ? Mathf.Max(oponent[0].Level, oponent[1].Level) : oponent[0].Level),
                        Vector3.zero,
                        Quaternion.identity) as GameObject;

                OponentBarrelIcon.transform.SetParent(OponentBarrelParent, false);
            }
            else
            {
                // Three or more opponents collapse into one shared icon and a localized group
                // name.
                OponentIcon[0].sprite = MultipleOponentsIcon;
                OponentIcon[0].gameObject.SetActive(true);
                OponentIcon[1].gameObject.SetActive(false);

                OponentName.text = Language.Get("TOURNAMENT_MULTI_NAME");

                // The group level is the integer mean, truncated: levels 2, 3 and 5 give 10 / 3 =
                // 3.
                int average = oponent.Aggregate(0, (total, opo) => total += opo.Level) / oponent.Count;
                OponentLevel.text = GameDataManager.GetLevelName(average);

                OponentBarrelIcon =
                    Instantiate(GameDataManager.GetBarrelIcon(average),
                        Vector3.zero,
                        Quaternion.identity) as GameObject;

                OponentBarrelIcon.transform.SetParent(OponentBarrelParent, false);
            }
        }

        // Counts visible boxes so at most eight are shown.
        int show = 0;

        for (int i = 0; i < cup.CupRaces.Count; i++)
        {
            // A box is created only when the grid has no entry for index i yet; existing boxes
            // just get new data.
            if (OponentsBox.Count <= i)
            {
                UIOponentBox box = Instantiate(BoxPrefab, Vector3.zero, Quaternion.identity) as UIOponentBox;
                box.transform.SetParent(OponentsGrid, false);
                box.transform.localScale = new Vector3(1, 1, 1);
                box.SetData(cup.CupRaces[i].Oponents, race > i);
                OponentsBox.Add(box);
            }
            else
            {
                OponentsBox[i].SetData(cup.CupRaces[i].Oponents, race > i);
            }

            if (move)
            {
                // A finished race is hidden only while at least eight races follow it, which
                // slides the window forward. Example, 10 races, race 5: indexes 0 and 1 hide, 2 to
                // 9 show, eight in all. With race 0 the first eight show and the count hides the
                // last two.
                if ((race > i && i + 8 < cup.CupRaces.Count) || show == 8)
                {
                    OponentsBox[i].gameObject.SetActive(false);
                }
                else
                {
                    OponentsBox[i].gameObject.SetActive(true);
                    show++;
                }
            }
        }
    }

    /// <summary>
    /// Replaces the preview with a fresh instance of the cup's model, turned 180 degrees about Y,
    /// and applies the materials for the stored cup level.
    /// </summary>
    protected void ChangeModel()
    {
        if (ModelPreview != null)
        {
            Destroy(ModelPreview.gameObject);
        }

        ModelPreview = Instantiate(GameDataManager.Settings.Cup.ModelPreview, Vector3.zero, Quaternion.Euler(0, 180, 0)) as CupModel;

        // SetParent keeps the world position, but localPosition and localScale are set right after
        // from the cup settings.
        ModelPreview.transform.SetParent(PreviewParent);
        ModelPreview.transform.localPosition = GameDataManager.Settings.Cup.PreviewOffset;
        ModelPreview.transform.localScale = GameDataManager.Settings.Cup.PreviewScale;

        // The last argument is true only for even levels above zero: 2 and 4 give true; 0, 1 and 3
        // give false.
        ModelPreview.SetMaterials(
            GameDataManager.Settings.Cup.GetMetalMaterial(), 
            GameDataManager.Settings.Cup.GetGemMaterial(), 
            GameDataManager.Data.CurrentCupData.Level % 2 == 0 && GameDataManager.Data.CurrentCupData.Level != 0);
    }

    /// <summary>
    /// Recolours the existing preview for level without recreating it; does nothing before
    /// ChangeModel has made one.
    /// </summary>
    protected void UpdateModel(int level)
    {
        if (ModelPreview != null)
        {
            ModelPreview.SetMaterials(
                GameDataManager.Settings.Cup.GetMetalMaterial(level),
                GameDataManager.Settings.Cup.GetGemMaterial(level),
                level % 2 == 0 && level != 0);
        }
    }

    /// <summary>
    /// Any sender other than NoLifesNotification, here the cup win notification, leads to the Cups
    /// scene.
    /// </summary>
    public override void OnNotificationResult(UINotificationView sender, int option)
    {
        if(sender == NoLifesNotification)
        {
            // Option 0 returns to character selection; any other option opens the shop.
            if (option == 0)
            {
                Loader.LoadLevel("CharacterSelect", true);
            }
            else
            {
                Loader.LoadLevel("Shop", true);
            }
        }
        else
        {
            Loader.LoadLevel("Cups", false);
        }
    }

    /// <summary>
    /// With no race of the cup finished the loader goes back one step; otherwise PopRoot is used.
    /// </summary>
    public override void OnReturnClick()
    {
        //En el caso de que vuelva a un cup sin haber finalizado alguno
        if (GameDataManager.Data.CupProgress.Progress == 0)
        {
            Loader.GoBack();
        }
        else
        {
            Loader.PopRoot();
        }
    }

    /// <summary>
    /// A race starts only if the current character has at least one life; otherwise the no-lives
    /// notification offers the choices handled in OnNotificationResult.
    /// </summary>
    public void OnOkClick()
    {
        if (GameDataManager.Data.CurrentCharacterData.Lifes > 0)
        {
            // Mutes the UI and records the character and cup in CupProgress before loading the
            // scene named after the current race's stage.
            Loader.MuteUI(true);

            //Save Settings
            GameDataManager.Data.CupProgress.Character = GameDataManager.Settings.Player.Character;
            GameDataManager.Data.CupProgress.Cup = GameDataManager.Settings.Cup.Cup;

            Loader.LoadLevel(GameDataManager.Settings.Cup.GetCurrentRace().Stage.ToString(), false);
        }
        else
        {
            NoLifesNotification.ShowNotification(this);
        }
    }

    public void OnShopClick()
    {
        Loader.LoadLevel("Shop", true);
    }

    /// <summary>
    /// Only code 1 clears the sync flag; any other result leaves it set.
    /// </summary>
    protected void OnServerUserSet(ServerCallbackResult<ServerData> result)
    {
        if(result.code == 1)
        {
            GameDataManager.Data.CurrentCupData.PendingServerSync = false;

            Debug.Log("Server data updated");
        }
    }

    /// <summary>
    /// Outcome of EvaluateProgress that selects the follow-up animation.
    /// </summary>
    protected enum ActionType
    {
        None,
        NextRace,
        WinCup,
        LevelUp
    }
}
