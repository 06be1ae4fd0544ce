/*
 * Base for full-screen scene menus: on start it unmutes the loader's UI and plays the show
 * animation, and each frame it scrolls the background and, on Android, turns the Escape key into
 * back navigation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UISceneView : UIView
{
    public Text CoinsText;
    public Text PosiclesText;

    public UICharacterLifes Lifes;

    protected RawImage Background;
    protected float BgOffset;

    public float BackgroundSpeed = -0.05f;


    protected override void Awake()
    {
        base.Awake();
        Background = GetComponent<RawImage>();
    }

    protected virtual void Start()
    {
        Loader.MuteUI(false);
        ShowView(ShowViewAnim);
    }

    protected virtual void Update()
    {
        // The offset grows by BackgroundSpeed per second, so -0.05 gives -0.5 after ten seconds,
        // sliding the texture horizontally at a constant rate.
        BgOffset += Time.deltaTime * BackgroundSpeed;
        Background.uvRect = new Rect(BgOffset, 0, 1, 1);

        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnAndroidBack();
            }
        }
    }

    protected virtual void OnAndroidBack()
    {
        Loader.GoBack();
    }

    protected virtual IEnumerator ShowViewAnim(UIView target)
    {
        yield return 0;
    }


    public virtual void OnReturnClick()
    {
        Loader.GoBack();
    }
}
