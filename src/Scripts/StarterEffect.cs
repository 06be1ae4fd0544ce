/*
 * Plays the race-start countdown: three numbered images, then a "go" image. Count waits roughly
 * one second per image, counting time only while the game is not paused, and starts
 * NumberAnimation for each image. NumberAnimation fades the image in and grows it from zero to
 * full scale, then plays the count sound; for the last image it plays the final sound, changes the
 * music level and starts the race through RaceManager. The go flag, set by Count before the last
 * animation, decides which of these happens.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Starter effect.  
/// </summary>
public class StarterEffect : OptimizedGameObject {

    public Image curentImage;
    RaceManager raceManagerScript;
    SoundManager soundManagerScript;
    float startTime;
    float restSeconds;
    int roundedRestSeconds;
    int displaySeconds;
    int countDownSeconds;
    public Sprite[] images;
    float counter;
    public GameObject countSound;
    bool startPassed = false;
    bool go = false;
    float timer;

    /// <summary>
    /// Added once per unpaused frame, so an image reaches full size after about ten frames.
    /// </summary>
    Vector3 increment = new Vector3(0.1f, 0.1f, 0.1f);


    void Awake ()
    {
        startTime = Time.time;
        countDownSeconds = 3;
    }

    // Use this for initialization
    void Start () {

        raceManagerScript =  GameObject.Find("Manager").GetComponent<RaceManager>();
        soundManagerScript = GameObject.Find("SoundManager").GetComponent<SoundManager>();

        curentImage = GetComponent<Image>();
        curentImage.sprite = images[0];

        StartCoroutine(Count());
        // Keeps the image invisible until Count starts the first animation.
        cachedTransform.localScale = Vector3.zero;	
	}



    

    IEnumerator NumberAnimation()
    {

        // Alpha starts at zero and rises by 0.1 per unpaused frame, in step with the scale.
        Color color = new Color(curentImage.color.r, curentImage.color.g, curentImage.color.b, 0);

           curentImage.color = color;

        while (transform.localScale.x < 1)
        {
            if (!RaceManager.Instance.gamePaused)
            {
                color.a += 0.1f;
                curentImage.color = color;
                cachedTransform.localScale += increment;
            }

           yield return null;
        }
            // Snaps alpha and scale to exactly 1, since repeated 0.1 steps may stop just short of
            // or past it.
            color.a = 1;
            curentImage.color = color;
            cachedTransform.localScale = new Vector3(1, 1, 1);

        if (!go)
        {
            SoundManager.Instance.PlaySounds(Camera.main.gameObject, "Conteo", SoundManager.Instance.highVolume, false);
        }
        else
        {
            SoundManager.Instance.PlaySounds(Camera.main.gameObject, "Conteo_Final", SoundManager.Instance.highVolume, false);
            soundManagerScript.musicLevel();
            raceManagerScript.StartRacing();
        }
    }

    public IEnumerator Count()
    {

        // The first wait lasts about one frame's time, and it only counts down while
        // GameDataManager.Data.Tutorial is true as well as the game not being paused.
        timer = Time.deltaTime;
        
        while (timer > 0)
        {
            if (!RaceManager.Instance.gamePaused && GameDataManager.Data.Tutorial)
            {
                timer -= Time.deltaTime;
            }
            yield return null;
        }

        StartCoroutine(NumberAnimation());
        timer = 1;
        while (timer > 0)
        {

            if (!RaceManager.Instance.gamePaused)
            {
                timer -= Time.deltaTime;
            }
            yield return null;
        }
        // Resetting the scale to zero hides the old number before the sprite changes and makes the
        // next animation's loop run from the start.
        cachedTransform.localScale = Vector3.zero;

        curentImage.sprite = images[1];

        StartCoroutine(NumberAnimation());
        timer = 1;
        while (timer > 0)
        {

            if (!RaceManager.Instance.gamePaused)
            {
                timer -= Time.deltaTime;
            }
            yield return null;
        }
        cachedTransform.localScale = Vector3.zero;

        curentImage.sprite = images[2];

        StartCoroutine(NumberAnimation());
        timer = 1;
        while (timer > 0)
        {

            if (!RaceManager.Instance.gamePaused)
            {
                timer -= Time.deltaTime;
            }
            yield return null;
        }

       
        go = true;

        cachedTransform.localScale = Vector3.zero;

        // The images array needs at least five sprites: index 4 is used for LanguageCode.BR, index
        // 3 for any other language.
        if (GameDataManager.Data.LangSettings == LanguageCode.BR)
            curentImage.sprite = images[4];
        else
            curentImage.sprite = images[3];

        // The go sprite is shown at its own pixel size rather than the size of the number images.
        curentImage.SetNativeSize();
        Coroutine goAnimation = StartCoroutine(NumberAnimation());
         timer = 0.5f;
        while (timer > 0)
        {

            if (!RaceManager.Instance.gamePaused)
            {
                timer -= Time.deltaTime;
            }
            yield return null;
        }

        // Waits for the go animation, which is what calls StartRacing, to finish before hiding the
        // image.
        yield return goAnimation;
        curentImage.gameObject.SetActive(false);
        
    }

}
