/*
 * Moves the local position, or a RectTransform's anchored position, on enable, then fires the
 * completion event and action and disables itself. The destination can be random per axis and
 * relative to the current position. The tween can pause for a delay after every
 * numberOfLoopsBeforeDelay loops. A positive totalDuration disables the component after that many
 * seconds, whether or not the tween has finished.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;


public class OnEnableTweenPosition : MonoBehaviour {

	public Vector3 destination;
	public bool destinationIsRandom;
	public Vector3 randomDestination;

	public bool setPositionOnEnable;
	public Vector3 positionOnEnable;

	public float duration = 1.0f;
	public float delay = 0f;
	public bool delayIsRandom = false;
	public Vector2 randomDelay;
	public bool delayAfterEachLoop;
	public int numberOfLoopsBeforeDelay = 2;
	public int loopsNumber = 1;
    
    public AnimationCurve animationCurve;
	public UpdateType updateType;
	public bool isTimeScaleIndependant;
    public bool isSpeedBased = false;
	public float totalDuration = -1;
	public LoopType loopType;

	public bool isBasedOnCurrentPosition;

	public bool isTweeningRectTransform = false;

	public UnityEvent onCompleteTweenCallEvent;
	public System.Action onCompleteAction;

	bool _isComplete;

	Tweener tweener;

	public bool isComplete {
		get {
			return _isComplete;
		}
	}

	void OnEnable() {
		if (setPositionOnEnable) {
			if (isTweeningRectTransform) {
				GetComponent<RectTransform>().anchoredPosition = positionOnEnable;
			} else {
				transform.localPosition = positionOnEnable;
			}
		}

		_isComplete = false;
		// Each axis is picked between destination and randomDestination; for example,
		// destination.x 0 and randomDestination.x 4 give an x from 0 to 4.
		Vector3 newDest = destinationIsRandom ? new Vector3(Random.Range(destination.x, randomDestination.x),
																Random.Range(destination.y, randomDestination.y),
																Random.Range(destination.z, randomDestination.z)) : destination;

		if (isBasedOnCurrentPosition) {
			// anchoredPosition widens to a Vector3 with z 0, and the cast below drops z again for
			// the RectTransform tween.
			newDest += isTweeningRectTransform ? (Vector3)GetComponent<RectTransform>().anchoredPosition : transform.localPosition;
		}
		if (isTweeningRectTransform) {
			tweener = GetComponent<RectTransform>().DOAnchorPos((Vector2)newDest, duration);
		}
		else {
			tweener = transform.DOLocalMove(newDest, duration);
		}
		// With a loopsNumber of -1, DOTween loops forever, so OnComplete never runs and only
		// totalDuration or an outside disable ends the tween.
		tweener.SetEase(animationCurve)
			.SetLoops(loopsNumber, loopType)
			.SetUpdate(updateType, isTimeScaleIndependant)
			.OnStepComplete(()=> {
				// With numberOfLoopsBeforeDelay set to 2, the tween pauses after loops 2, 4 and so
				// on. TogglePause resumes it once the delay has passed, on the clock that matches
				// the update mode.
				if(delayAfterEachLoop && tweener.CompletedLoops() % numberOfLoopsBeforeDelay == 0) {
					tweener.TogglePause();
					if (isTimeScaleIndependant) {
						this.DelayedActionTimeIndependant(() => { tweener.TogglePause();}, delayIsRandom ? Random.Range(randomDelay.x, randomDelay.y) : delay);
					} else {
						this.DelayedAction(() => { tweener.TogglePause();}, delayIsRandom ? Random.Range(randomDelay.x, randomDelay.y) : delay);
					}
				}
			})
			.SetDelay(delayIsRandom ? Random.Range(randomDelay.x, randomDelay.y) : delay)
			.SetSpeedBased(isSpeedBased)
			.OnComplete(()=> {
				_isComplete = true;
				if(onCompleteTweenCallEvent != null) {
					onCompleteTweenCallEvent.Invoke();
				}
				if(onCompleteAction != null) {
					onCompleteAction.Invoke();
				}
				enabled = false;
			});

		if (totalDuration > 0) {
			if (isTimeScaleIndependant) {
				this.DelayedActionTimeIndependant(() => { enabled = false; }, totalDuration);
			} else {
				this.DelayedAction(() => { enabled = false; }, totalDuration);
			}
		}
	}

	void OnDisable() {
		// Set here as well, so isComplete reads true after an early disable; Kill(false) stops the
		// tween without jumping to its end or firing OnComplete.
		_isComplete = true;
		if(tweener != null) {
			tweener.Kill(false);
		}
		StopAllCoroutines();
	}
}
