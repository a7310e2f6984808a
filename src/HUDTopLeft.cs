using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD topleft: player name, level and experience
/// </summary>
public class HUDTopLeft : MonoBehaviour
{
    public Text HUD_TopLeft_Name;
    public Text HUD_TopLeft_Level;
    public Text HUD_TopLeft_XP;

    /// <summary>
    /// The duration of value animation.
    /// </summary>
    public float valueAnimationDuration = 1f;

    private int currentXP;
    private int xpForNext;

    private DG.Tweening.Tweener xpTweener;

    /// <summary>
    /// Updates the infos; the experience counts up to its new value when animateInstantly, else it is set at once.
    /// </summary>
    public void UpdateInfos(string name, int level, int xp, int xpForNext, bool animateInstantly)
    {
        this.xpForNext = xpForNext;

        HUD_TopLeft_Name.text = name;
        HUD_TopLeft_Level.text = level.ToString();

        if (xpTweener != null)
        {
            xpTweener.Kill();
        }
        if (animateInstantly)
        {
            xpTweener = DOTween.To(() => currentXP, x => currentXP = x, xp, valueAnimationDuration).OnUpdate(() =>
            {
                UpdateXPText();
            });
        }
        else
        {
            currentXP = xp;
            UpdateXPText();
        }
    }

    private void UpdateXPText()
    {
        HUD_TopLeft_XP.text = currentXP.ToString() + "/" + xpForNext.ToString();
    }
}
