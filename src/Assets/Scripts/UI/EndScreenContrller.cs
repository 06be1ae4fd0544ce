/*
 * Plays the end-of-race banner in three stages: flags grow in, then the place label, and then,
 * only for first place, the ray effect. After a one-second hold, all three shrink away together.
 * Start hides the three children at zero scale. SetEndScreen reads the player's race position from
 * RaceManager and then runs the coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EndScreenContrller : MonoBehaviour {

    CanvasGroup endScreenGroup;
    Transform cachedTransform;
    GameObject rays;
    GameObject banderas;
    GameObject place;
    bool noFirstPlace;
    int position;

    // Use this for initialization
    void Start () {
        endScreenGroup = GetComponent<CanvasGroup>();
        rays = transform.FindChild("RayAnimation").gameObject;
        banderas = transform.FindChild("Flags").gameObject;
        place = transform.FindChild("PlaceContainer").gameObject;
        // The transform is cast to RectTransform, so it is only non-null when this object is a UI
        // element.
        cachedTransform = transform as RectTransform;
 
        // Starting at zero scale lets every grow loop below count up from 0 to 1.
        banderas.transform.localScale = Vector3.zero;
        rays.transform.localScale = Vector3.zero;
        place.transform.localScale = Vector3.zero;

        rays.SetActive(false);
        banderas.SetActive(false);
        place.SetActive(false);
    }

    void GetPlace()
    {
        position = RaceManager.Instance.GetRankScript(RaceManager.Instance.kartScriptMain.gameObject).racePosition;
    }

    public void SetEndScreen()
    {       
        GetPlace();    
        // Any place but first sets the flag, and the ray stage is then skipped.
        if(position != 1)
        {
            noFirstPlace = true;
        }
        StartCoroutine(StartEndScreen());
    }
    IEnumerator StartEndScreen()
    {

        banderas.SetActive(true);
        Vector3 inc = new Vector3();

        // The scale grows by 5 per second, so the loop takes about 0.2 s. At 60 fps each step adds
        // about 0.083, and the last step overshoots 1, which the next line snaps back to exactly
        // 1.
        while(banderas.transform.localScale.x < 1)
        {
            inc.x = Time.deltaTime * 5;
            inc.y = Time.deltaTime * 5;
            inc.z = Time.deltaTime * 5;
            banderas.transform.localScale += inc;
            yield return null;
        }

        banderas.transform.localScale = new Vector3(1, 1, 1);
     
        place.SetActive(true);
        string placeNumber = string.Empty;
        // Suffixes are chosen by position: 1 and 3 get "ER", 2 gets "DO", and 4 to 6 get "TO". Any
        // other position gets an empty suffix.
        if (position == 1 || position == 3)
        {
            placeNumber = "ER";
        }
        if (position == 2)
        {
            placeNumber = "DO";
        }
        if (position == 4 || position == 5 || position == 6)
        {
            placeNumber = "TO";
        }
        // This uses rich text. Position 2 renders as "<size=20>2</size>DO", a smaller number
        // followed by the suffix.
        place.transform.FindChild("Place").GetComponent<Text>().text = string.Format(
                "<size=20>{0}</size>{1}", position,placeNumber);  

        yield return new WaitForSeconds(0.2f);
        while (place.transform.localScale.x < 1)
        {
            inc.x = Time.deltaTime * 5;
            inc.y = Time.deltaTime * 5;
            inc.z = Time.deltaTime * 5;
            place.transform.localScale += inc;
            yield return null;
        }

        place.transform.localScale = new Vector3(1, 1, 1);


        yield return new WaitForSeconds(0.2f);
        if (!noFirstPlace)
        {
            rays.SetActive(true);
            while (rays.transform.localScale.x < 1)
            {
                inc.x = Time.deltaTime * 5;
                inc.y = Time.deltaTime * 5;
                inc.z = Time.deltaTime * 5;
                rays.transform.localScale += inc;
                yield return null;
            }
            rays.transform.localScale = new Vector3(1, 1, 1);
        }
        yield return new WaitForSeconds(1f);

        // Only the flags' scale drives this loop. Rays stay at zero when there was no first place,
        // so the subtraction pushes them negative and the clamp below holds them at zero.
        while(banderas.transform.localScale.x > 0)
        {
            inc.x = Time.deltaTime * 5;
            inc.y = Time.deltaTime * 5;
            inc.z = Time.deltaTime * 5;
            rays.transform.localScale -= inc;
            banderas.transform.localScale -= inc;
            place.transform.localScale -= inc;

            if (rays.transform.localScale.x < 0)
            {
                rays.transform.localScale = Vector3.zero;
            }

            if(banderas.transform.localScale.x < 0)
            {
                banderas.transform.localScale = Vector3.zero;
            }

            if (place.transform.localScale.x < 0)
            {
                place.transform.localScale = Vector3.zero;
            }

            yield return null;
        }
        // A final snap to zero removes any leftover from the last uneven frame step.
        rays.transform.localScale = Vector3.zero;
        banderas.transform.localScale = Vector3.zero;
        place.transform.localScale = Vector3.zero;
    }
}
