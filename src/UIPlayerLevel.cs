using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Player XP bar of the victory screen
/// </summary>
public class UIPlayerLevel : MonoBehaviour
{
    public Slider XpBar;
    public Text LevelText;
    public float FillTime = 1f;

    protected bool Paused;

    /// <summary>
    /// Fills the bar with the xp just won (already added to GameDataManager.Data.Xp by the caller),
    /// calling onLevelUp at each level reached and waiting there for ContinueAnimation
    /// </summary>
    public IEnumerator XpAnimation(int xp, Action<int> onLevelUp)
    {
        var targetLevel = GameDataManager.PlayerLevel;
        float target = GameDataManager.Data.Xp;
        float value = target - xp;
        var speed = Mathf.Max(xp, 1) / FillTime;

        var level = targetLevel;
        while (level > 0 && value < GameDataManager.GetLevelMinXP(level))
        {
            level--;
        }

        while (true)
        {
            var last = level == targetLevel;
            var min = last ? GameDataManager.PlayerLevelMinXP : GameDataManager.GetLevelMinXP(level);
            var max = last ? GameDataManager.PlayerLevelMaxXP : GameDataManager.GetLevelMaxXP(level);
            var end = last ? target : max;
            LevelText.text = level.ToString();

            do
            {
                value = Mathf.MoveTowards(value, end, speed * Time.deltaTime);
                XpBar.value = Mathf.Clamp01((value - min) / (max - min));
                yield return null;
            }
            while (value < end);

            if (last)
            {
                break;
            }

            level++;
            Paused = true;
            onLevelUp(level);
            while (Paused)
            {
                yield return null;
            }
        }
    }

    public void ContinueAnimation()
    {
        Paused = false;
    }
}
