/*
 * Shows one reward entry on a mission-complete screen and plays its collect animation. Init fills
 * the icon and text, hides the entry and calls ForceEnable on onInitAnimation after an
 * index-staggered delay. OnCollectAnimation starts a coroutine that, after another staggered wait,
 * counts the displayed value down and spawns icon copies that fly off and fade, then optionally
 * fires onCompleteCallback.
 */
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

public class MissionCompleteRewardElement : MonoBehaviour
{
    public Image rewardIcon;
    public Text rewardText;

    public ActivateComponents onInitAnimation;
    public ActivateComponents onAnimateResourceToCollectAnimation;

    private int value;
    private RewardType rewardType;

    public float commonDelay = 0.3f;
    public float delayBetweenElementsAnimation = 0.15f;

    [Header("Collect animation")]
    public float delayBeforeCollectingResource = 0.2f;
    [Header("Collect animation")]
    public float delayBetweenResourceCollect = 0.05f;
    public int numberOfResourcesToCreate = 1;
    public float distanceToMoveOut = 70f;
    public float resourceCollectAnimationDuration = 0.33f;
    public float afterCollectingResourceDelayBeforeSendingCallback = 0.5f;

    public RewardType GetRewardType()
    {
        return rewardType;
    }

    public void Init(string rewardString, Sprite rewardTexture, int index, int value, RewardType rewardType)
    {
        this.rewardType = rewardType;
        this.value = value;

		rewardIcon.sprite = rewardTexture;
		rewardText.text = rewardString;

        GetComponent<CanvasGroup>().alpha = 0;
        // With the defaults, index 2 waits 0.3 + 0.15 × 2 = 0.6 seconds, so entries appear one
        // after another.
        this.DelayedAction(() =>
        {
            onInitAnimation.ForceEnable();
        }, commonDelay + (delayBetweenElementsAnimation * index));
    }
	
	public void OnCollectAnimation(Vector3 resourceDestination, bool callback, int index, System.Action onCompleteCallback, System.Action<MissionCompleteRewardElement> onStartCallback)
	{
	    // Only the direction is kept, and the copies move it scaled by distanceToMoveOut, so how
	    // far away the destination is does not matter.
	    var directionToMoveTo = (resourceDestination - rewardIcon.transform.position).normalized;
		StartCoroutine(CreateResourcesSprites(directionToMoveTo, callback, index, onCompleteCallback, onStartCallback));
	}

    private IEnumerator CreateResourcesSprites(Vector3 directionToMoveTo, bool callback, int index, System.Action onCompleteCallback, System.Action<MissionCompleteRewardElement> onStartCallback)
    {
        // Index 0 starts at once; with the default 0.2, index 3 waits 0.6 seconds.
        yield return new WaitForSeconds(delayBeforeCollectingResource * index);
        onAnimateResourceToCollectAnimation.ForceEnable();
        onStartCallback(this);
        // Tweens the private value to zero and rewrites the label on each update, so the shown
        // number counts down over the collect duration.
        DOTween.To(() => value, (x) => value = x, 0, resourceCollectAnimationDuration).OnUpdate(() => { rewardText.text = value.ToString(); });
		int iPos = 0;
		while(iPos < numberOfResourcesToCreate)
		{
		    var rewardClone = Instantiate(rewardIcon);
		    rewardClone.transform.SetParent(rewardIcon.transform.parent);
		    rewardClone.transform.position = rewardIcon.transform.position;
		    rewardClone.transform.localScale = rewardIcon.transform.localScale;
		    Destroy(rewardClone.gameObject, resourceCollectAnimationDuration);
		    rewardClone.transform.DOLocalMove(rewardClone.transform.localPosition + directionToMoveTo * distanceToMoveOut, resourceCollectAnimationDuration);
		    rewardClone.DOFade(0, resourceCollectAnimationDuration);
		    yield return new WaitForSeconds(delayBetweenResourceCollect);
		    iPos++;
        }
        if (callback)
        {
            // Waits for the tween duration plus the extra delay after the loop, so with the
            // defaults the callback comes 0.83 seconds after the last copy is spawned.
            this.DelayedAction(() =>
            {
                onCompleteCallback();
            }, resourceCollectAnimationDuration + afterCollectingResourceDelayBeforeSendingCallback);
        }
	}
}
