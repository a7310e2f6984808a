/*
 * Shakes the object's local position on enable, holds any fixed axes at the position recorded
 * then, and disables itself when the shake ends. With tweenShakeWithEase the shake is paused and a
 * second tween scrubs it with Goto, running a time value from Duration down to 0 under
 * animationCurve, so the curve sets the shake's pacing. OnDisable kills both tweens, completing
 * them first when onDisableCompleteTween is set.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class OnEnableShakePosition : MonoBehaviour {

	public float duration;
	public bool onDisableCompleteTween = true;
	public bool isDurationRandom = false;
	public Vector2 randomDuration;



	public float delay = 0f;
	public bool isDelayRandom = false;
	public Vector2 randomDelay;

	public int loops = 1;
	public LoopType loopType = LoopType.Yoyo;

	public float strength = 0f;
	public float randomness = 0f;
	public int vibrato = 0;

	public bool fixXAxis = false, fixYAxis = false, fixZAxis = false;

	public AnimationCurve animationCurve;

	public bool tweenShakeWithEase = false;

	Tweener tweener;
	Tweener tweenerOfTweener;

	Vector3 localPosition;
	float tweenTimeStamp;

	public float Duration {
		get { return isDurationRandom ? Random.Range(randomDuration.x, randomDuration.y) : duration; }
	}

	public float Delay {
		get { return isDelayRandom ? Random.Range(randomDelay.x, randomDelay.y) : delay; }
	}

	void OnEnable() {
		// Recorded so OnTweenUpdate can hold fixed axes at their starting values.
		localPosition = transform.localPosition;

		tweener = transform.DOShakePosition(Duration, strength, vibrato, randomness, false)
			.SetLoops(loops, loopType)
			.SetEase(animationCurve)
			.SetDelay(Delay)
			.OnUpdate(OnTweenUpdate)
			.OnComplete(()=> { enabled = false; });

		if (tweenShakeWithEase) {
			tweener
				.SetAutoKill(false)
				.Pause();

			// Duration and Delay draw fresh values on each read when their random flags are on.
			tweenTimeStamp = Duration;
			tweenerOfTweener = DOTween.To(() => tweenTimeStamp, (x) => tweenTimeStamp = x, 0, Duration)
				.SetLoops(loops, loopType)
				.SetDelay(Delay)
				.SetEase(animationCurve)
				.OnUpdate(() => { tweener.Goto(tweenTimeStamp, false); })
				.OnComplete(() => {enabled = false; })
				.OnStepComplete(() => {
					// After each loop of the driving tween, the old shake is killed and a new
					// paused one is built, giving a fresh random shake for the next pass.
					if(tweener != null) {
						tweener.Kill(false);
					}
					tweener = transform.DOShakePosition(Duration, strength, vibrato, randomness, false)
						.SetEase(animationCurve)
						.OnUpdate(OnTweenUpdate)
						.SetAutoKill(false);
					tweener.Pause();
				});
		}
	}

	void OnTweenUpdate() {
		transform.localPosition = new Vector3(
			fixXAxis ? localPosition.x : transform.localPosition.x,
			fixYAxis ? localPosition.y : transform.localPosition.y,
			fixZAxis ? localPosition.z : transform.localPosition.z);
	}

	void OnDisable() {
		if(tweener != null) {
			tweener.Kill(onDisableCompleteTween);
		}
		if(tweenerOfTweener != null) {
			tweenerOfTweener.Kill(onDisableCompleteTween);
		}
	}
}
