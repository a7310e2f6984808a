using UnityEngine;
using DG.Tweening;

/*
 *  Drives its AnimatedQuad children: the effect spreads out as animationPercentage grows from 0 to 1
 *  and withdraws as it falls back to 0
 */

public class SpreadEffect : MonoBehaviour
{
    public int CenterTile;
    public float animationPercentage;
    public bool isGrowing;

    public float duration = 1.0f;

    Tweener tweener;

    public void PlayAnimation()
    {
        isGrowing = true;
        animationPercentage = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            AnimatedQuad quad = transform.GetChild(i).GetComponent<AnimatedQuad>();
            if (quad != null)
            {
                quad.PlayQuad(quad.startEndAnimValues, this);
            }
        }
        tweener = DOTween.To(() => animationPercentage, x => animationPercentage = x, 1.0f, duration);
    }

    // withdraw the effect after delay, then remove it
    public void RetractAnimation(float delay)
    {
        if (tweener != null)
        {
            tweener.Kill();
        }
        tweener = DOTween.To(() => animationPercentage, x => animationPercentage = x, 0.0f, duration)
            .SetDelay(delay)
            .OnStart(() => { isGrowing = false; })
            .OnComplete(() => { Destroy(gameObject); });
    }
}
