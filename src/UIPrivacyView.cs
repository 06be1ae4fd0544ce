/*
 * Declares a scene view that adds no members to its UISceneView base.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPrivacyView : UISceneView
{
}
