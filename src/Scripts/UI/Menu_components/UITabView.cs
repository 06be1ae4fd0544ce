using System.Collections;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// TabView is part of the UIView and allow each UI element work has a tab with animations.
/// </summary>
public class UITabView : UIView
{
    protected override void Initialize()
    {
        gameObject.SetActive(true);
    }

    protected override void DeInitialize()
    {
        gameObject.SetActive(false);
    }

    protected virtual IEnumerator ShowViewAnim(UIView target)
    {
        yield return 0;
    }

    protected virtual IEnumerator CloseViewAnim(UIView target)
    {
        yield return 0;
    }

    /// <summary>
    /// Openview
    /// </summary>
    public virtual void OnShowTab()
    {
        ShowView(ShowViewAnim);
    }

    /// <summary>
    /// close view
    /// </summary>
    public virtual void OnCloseTab()
    {
        CloseView(CloseViewAnim);
    }
}
