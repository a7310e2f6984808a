/*
 * Shakes the object's local rotation whenever the component is enabled; each update resets flagged
 * axes to the angles captured at enable, and the component disables itself once the shake
 * completes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class OnEnableShakeRotation : MonoBehaviour {

	public float duration;
	public bool onDisableCompleteTween = true;

	public float delay = 0f;

	public float strength = 0f;
	public float randomness = 0f;
	public int vibrato = 0;

	public bool fixXAxis, fixYAxis, fixZAxis;

	public AnimationCurve animationCurve;

	Tweener tweener;

	Vector3 localEulerAngles;

	void OnEnable() {
		localEulerAngles = transform.localEulerAngles;

		tweener = transform.DOShakeRotation(duration, strength, vibrato, randomness)
			.SetEase(animationCurve)
			.SetDelay(delay)
			.OnUpdate(OnTweenUpdate)
			.OnComplete(()=> { enabled = false; });
	}

	void OnTweenUpdate() {
		transform.localEulerAngles = new Vector3(
			fixXAxis ? localEulerAngles.x : transform.localEulerAngles.x,
			fixYAxis ? localEulerAngles.y : transform.localEulerAngles.y,
			fixZAxis ? localEulerAngles.z : transform.localEulerAngles.z);
	}

	void OnDisable() {
		if(tweener != null) {
			// Passing true makes DOTween complete the tween, applying its end values, before it is
			// killed.
			tweener.Kill(onDisableCompleteTween);
		}
	}
}
