/*
 * Rotates the object's local rotation toward destination whenever the component is enabled,
 * optionally after a delay, then invokes the completion event and disables itself; disabling kills
 * the tween and cancels a pending delayed start.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class OnEnableTweenRotation : MonoBehaviour {

	public Vector3 destination;
	public float duration = 1.0f;
	public float delay = 0f;
	/// <summary>
	/// In DOTween, -1 loops forever, so with this default OnComplete, and with it the event, never
	/// fires.
	/// </summary>
	public int loopsNumber = -1;
	public Ease m_easefunction = Ease.InOutSine;
	public AnimationCurve animationCurve;
	public UpdateType updateType;
	public bool isTimeScaleIndependant;
	public bool isSpeedBased = false;
	public LoopType loopType;

	public bool isBasedOnCurrentRotation;

	public UnityEvent onCompleteTweenCallEvent;

	Tweener tweener;

	DelayedActionReference delayRef;

	void OnEnable() {
		if (delay > 0) {
			delayRef = this.DelayedAction(() => { TweenRotate(); }, delay);
		} else {
			TweenRotate();
		}
	}

	void TweenRotate() {
		Vector3 newDestination = destination;

		if (isBasedOnCurrentRotation) {
			// Adds the current local euler angles, so destination acts as an offset: for example,
			// (0,90,0) from (0,30,0) gives (0,120,0).
			newDestination += transform.localRotation.eulerAngles;
		}

		tweener = transform.DOLocalRotate(newDestination, duration, RotateMode.Fast)
			.SetLoops(loopsNumber, loopType)
			.SetUpdate(updateType, isTimeScaleIndependant)
			.SetSpeedBased(isSpeedBased)
			.OnComplete(() => {
				if(onCompleteTweenCallEvent != null) {
					onCompleteTweenCallEvent.Invoke();
				}
				enabled = false;
			});

		if (animationCurve.length > 0) {
			tweener.SetEase(animationCurve);
		} else {
			tweener.SetEase(m_easefunction);
		}
	}

	void OnDisable() {
		if(tweener != null) {
			tweener.Kill(false);
		}
		if(delayRef != null) {
			delayRef.Cancel();
		}
	}
}
