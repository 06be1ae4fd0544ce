using System.Collections;
using UI;
using UnityEngine;

/// <summary>
/// Specific UIView that show notification and use result to validate next steps,
/// ex. GO, NotEnoughtCoins, AreYouSure, COins
/// </summary>
public class UINotificationView : UIView 
{
    protected UIView Sender;

    protected override void Initialize()
    {
        gameObject.SetActive(true);
    }

    protected override void DeInitialize()
    {
        gameObject.SetActive(false);
    }

    protected virtual IEnumerator ShowNotificationAnim(UIView target)
    {
        UIAnimation anim = new UIAnimation();

        anim.Add(new UIAnimationScale(target.CacheTransform, "Panel", new Keyframe(0.0f, 0.0f), new Keyframe(0.25f, 1.3f), new Keyframe(0.5f, 1.0f)));

        yield return StartCoroutine(anim.Play());
    }

    protected virtual IEnumerator CloseNotificationAnim(UIView target)
    {
        UIAnimation anim = new UIAnimation();
        anim.Add(new UIAnimationScale(target.CacheTransform, "Panel", new Keyframe(0.0f, 0.0f), new Keyframe(0.25f, 1.3f), new Keyframe(0.5f, 1.0f)));

        yield return StartCoroutine(anim.PlayReverse());
    }

    public void ShowNotification(UIView sender)
    {
        Sender = sender;
        ShowView(ShowNotificationAnim);
    }

    public void CloseNotification()
    {
        CloseView(CloseNotificationAnim);
    }

    /// <summary>
    /// Basic event that inform the sender the option the user select
    /// </summary>
    /// <param name="option"></param>
    public virtual void OnOptionClick(int option)
    {
        Sender.OnNotificationResult(this, option);
        CloseNotification();
    }
}
