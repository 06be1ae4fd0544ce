/*
 * Cup selection screen that builds one toggle box per configured cup inside a shared toggle group,
 * laid out four to a page. The page index decides which arrow buttons are shown. The Next and Prev
 * coroutines slide the cup container one page width while the arrows are blocked. OnSelectCup
 * stores the chosen cup. Confirming either starts the tournament or, when the current character
 * has no lives, shows a notification whose choice leads to character select or the shop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UITournamentSelectView : UISceneView
{
    public ToggleGroup CupsParent;

    public UITournamentBox TournamentBoxPrefab;

    public Button NextButton;
    public Button PrevButton;

    public UINoLifesNotification NoLifesNotification;

    public List<CupSettings> Cups;

    protected CupSettings Cup;

    protected int Pages;
    protected int index;


    protected override void Initialize()
    {
        // Four cups per page, so 9 cups give CeilToInt(2.25) = 3 pages, with indices 0 to 2.
        Pages = Mathf.CeilToInt(Cups.Count / 4f);

        CoinsText.text = GameDataManager.Data.Coins.ToString();
        PosiclesText.text = GameDataManager.Data.Popsicles.ToString();

        for (int i = 0; i < Cups.Count; i++)
        {
            UITournamentBox box = Instantiate(TournamentBoxPrefab, Vector3.zero, Quaternion.identity) as UITournamentBox;
            box.transform.SetParent(CupsParent.transform, false);
            box.ToggleComponent.group = CupsParent;

            box.SetData(Cups[i], this);

            if (i == 0)
            {
                box.ToggleComponent.isOn = true;
            }
        }

        // The first cup is committed to GameDataManager at once, matching the first box being
        // toggled on; Cups must hold at least one entry.
        GameDataManager.SelectCup(Cups[0]);

        // Next shows only when another page follows, and Prev only when index is above zero.
        NextButton.gameObject.SetActive(index + 1 < Pages);
        PrevButton.gameObject.SetActive(index - 1 >= 0);
    }

    protected IEnumerator Next()
    {
        index++;
        NextButton.gameObject.SetActive(index + 1 < Pages);
        PrevButton.gameObject.SetActive(index - 1 >= 0);

        // Disabling both arrows stops a second click from starting an overlapping slide from a
        // mid-animation origin.
        NextButton.interactable = false;
        PrevButton.interactable = false;

        float t = 0;
        RectTransform rt = CupsParent.transform as RectTransform;
        Vector2 origin = rt.anchoredPosition;
        // t reaches 1 after about 0.5 seconds; Lerp clamps t, so the last frame lands exactly 1335
        // units left of the start.
        while (t < 1)
        {
            t += Time.deltaTime / 0.5f;
            rt.anchoredPosition = Vector2.Lerp(origin, origin + new Vector2(-1335, 0), t);
            yield return null;
        }

        NextButton.interactable = true;
        PrevButton.interactable = true;
    }

    protected IEnumerator Prev()
    {
        index--;
        NextButton.gameObject.SetActive(index + 1 < Pages);
        PrevButton.gameObject.SetActive(index - 1 >= 0);

        NextButton.interactable = false;
        PrevButton.interactable = false;

        float t = 0;
        RectTransform rt = CupsParent.transform as RectTransform;
        Vector2 origin = rt.anchoredPosition;
        while (t < 1)
        {
            t += Time.deltaTime / 0.5f;
            rt.anchoredPosition = Vector2.Lerp(origin, origin + new Vector2(1335, 0), t);
            yield return null;
        }

        NextButton.interactable = true;
        PrevButton.interactable = true;
    }

    public override void OnNotificationResult(UINotificationView sender, int option)
    {
        if (sender == NoLifesNotification)
        {
            if (option == 0)
            {
                Loader.LoadLevel("CharacterSelect", true);
            }
            else
            {
                Loader.LoadLevel("Shop", true);
            }
        }
    }

    public void OnNextClick()
    {
        StartCoroutine(Next());
    }

    public void OnPrevClick()
    {
        StartCoroutine(Prev());
    }

    public void OnShopClick()
    {
        Loader.LoadLevel("Shop", true);
    }

    public void OnSelectCup(CupSettings cup)
    {
        Cup = cup;
    }

    public void OnOkClick()
    {
        if (GameDataManager.Data.CurrentCharacterData.Lifes > 0)
        {
            GameDataManager.SelectCup(Cup);

            Loader.LoadLevel("Tournament", true);
        }
        else
        {
            NoLifesNotification.ShowNotification(this);
        }
    }
}
