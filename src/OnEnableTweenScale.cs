/*
 * Scales the object toward a fixed, random or relative destination whenever the component is
 * enabled. After every numberOfLoopsBeforeDelay completed loops it pauses and resumes after
 * another delay. On completion it disables itself and runs onCompleteAction, and disabling kills
 * the tween and can restore the scale captured at enable.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class OnEnableTweenScale : MonoBehaviour {

	public Vector3 startingValue = Vector3.one;
	public Vector3 destination;
	public bool isDestinationRandom = false;
	public Vector3 randomDestination;
	public bool setValueAtBegining;

	public float duration = 1.0f;
	public bool isDurationRandom = false;
	public Vector2 randomDuration;

	public float delay = 0f;
	public bool isDelayRandom = false;
	public Vector2 randomDelay;
	public bool delayAfterEachLoop = true;
	public int numberOfLoopsBeforeDelay = 2;
	public int loops = 1;
	public LoopType loopType = LoopType.Yoyo;
	
	public AnimationCurve animationCurve;
	public UpdateType updateType;
	public bool isTimeScaleIndependant;
	public System.Action onCompleteAction;
	public bool onDeactivateReset;
	public bool isBasedOnCurrentScale;

	Vector3 originalScale;
	Tweener tweener;

	/// <summary>
	/// A new random value between x and y is drawn on every read, so each use gets a different
	/// delay.
	/// </summary>
	public float GetDelay {
		get {
			if(isDelayRandom) {
				return Random.Range(randomDelay.x, randomDelay.y);
			}
			return delay;
		}
	}

	public float GetDuration {
		get {
			if(isDurationRandom) {
				return Random.Range(randomDuration.x, randomDuration.y);
			}
			return duration;
		}
	}

	public void EnableTweenScale() {
		enabled = true;
	}

	void OnEnable() {
		originalScale = transform.localScale;
		if(setValueAtBegining) {
			transform.localScale = startingValue;
		}
		Vector3 destVector = destination;

		if (isDestinationRandom) {
			// Each axis is drawn between destination and randomDestination.
			destVector = new Vector3(Random.Range(destination.x, randomDestination.x), Random.Range(destination.y, randomDestination.y), Random.Range(destination.z, randomDestination.z));
		}
		if (isBasedOnCurrentScale) {
			// Multiplies per axis with the scale after any starting value was applied: for
			// example, scale (2,2,2) and (1.5,1,1) give (3,2,2).
			destVector = Vector3.Scale(transform.localScale, destVector);
		}
		tweener = transform.DOScale(destVector, GetDuration)
			.SetEase(animationCurve)
			.OnStepComplete(()=> { OnCompleteTween(); })
			.SetLoops(loops, loopType)
			.SetUpdate(updateType, isTimeScaleIndependant)
			.SetDelay(GetDelay)
			.OnComplete(()=> { enabled = false; if (onCompleteAction != null) { onCompleteAction(); } });
    }

	void OnCompleteTween() {
		// Runs at each loop end via OnStepComplete; with numberOfLoopsBeforeDelay 2 the tween
		// pauses after loops 2, 4 and 6, and waits a fresh GetDelay before toggling back.
		if (delayAfterEachLoop && tweener.CompletedLoops() % numberOfLoopsBeforeDelay == 0) {
			tweener.TogglePause();
			if (isTimeScaleIndependant) {
				this.DelayedActionTimeIndependant(() => { tweener.TogglePause(); }, GetDelay);
			} else {
				this.DelayedAction(() => { tweener.TogglePause(); }, GetDelay);
			}
		}
	}

	void OnDisable() {
		if(tweener != null) {
			tweener.Kill(false);
		}
		if (onDeactivateReset) {
			transform.localScale = originalScale;
		}
	}
}
