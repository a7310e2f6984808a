/*
 * Plays one clip on enable, through either a legacy Animation or an Animator, with an optional
 * delay first. A timer set to the clip length divided by the absolute playback speed then invokes
 * onCompleteAnimationAction and disables the component unless isInLoop is set. Each timer is kept
 * in delayedRef, so OnDisable can cancel whichever one is pending.
 */
using System;
using UnityEngine;

public class OnEnableStartAnimation : MonoBehaviour {

	public enum AnimationType { Legacy, Mecanim}

	public AnimationType animationType;

	[Header("Animation legacy")]
	public Animation animationComponent;
	public float fadeLength = 0.5f;
	public int animationLayer = 1; // For legacy.
	public float animationSpeed = 1.0f;
	public bool isCrossFading;
	public bool isInLoop;

	[Header("Animator")]
	public Animator animatorComponent;
	public bool enableDisableAnimatorComponent;
	public int animatorLayer = -1;
	public float transitionDuration = 0.5f;

	[Header("General")]
	public AnimationClip animationClip;
	public float delay = -1;

	[Tooltip("Might be useful is using animator and trying to reach animation state by name while state names are not matching with animation clip name.")]
	public string animationClipByString;

	DelayedActionReference delayedRef;

	public Action onCompleteAnimationAction;

	string GetAnimationName() {
		// Only an empty string falls back to the clip's name.
		return animationClipByString != string.Empty ? animationClipByString : animationClip.name;
	}

	void OnDisable() {
		if (isInLoop && animationType == AnimationType.Legacy && animationComponent != null) {
			animationComponent.Stop(GetAnimationName());
		}

		if(delayedRef != null) {
			delayedRef.Cancel();
		}

		if (enableDisableAnimatorComponent) {
			animatorComponent.enabled = false;
		}
	}

	void OnEnable() {
		if(delay > 0) {
			// Only a positive delay schedules playback; the default of -1 plays at once.
			delayedRef = this.DelayedAction(() => { PlayAnimation(); }, delay);
		}
		else {
			PlayAnimation();
		}
	}

	void PlayAnimation() {
		if (animationType == AnimationType.Legacy && animationComponent != null) {
			// A clip that is already playing is not restarted and gets no new completion timer.
			if(!animationComponent.IsPlaying(GetAnimationName())) {

				animationComponent[GetAnimationName()].layer = animationLayer;

				if (isCrossFading) {
					animationComponent.CrossFade(GetAnimationName(), fadeLength);
				} else {
					animationComponent.Play(GetAnimationName());
					// Speed is set only on the Play path; on the crossfade path the state keeps
					// its existing speed for both playback and the timer.
					animationComponent[GetAnimationName()].speed = animationSpeed;

				}


				delayedRef = this.DelayedAction(() => {
					if(onCompleteAnimationAction != null) {
						onCompleteAnimationAction.Invoke();
					}
					if (!isInLoop) {
						enabled = false;
					}
				}, animationComponent[GetAnimationName()].length / Math.Abs(animationComponent[GetAnimationName()].speed));
			}
		}

		if (animationType == AnimationType.Mecanim && animatorComponent != null) {
			if (enableDisableAnimatorComponent) {
				animatorComponent.enabled = true;
			}
			if (animatorLayer >= 0) {
				// This CrossFade overload reads transitionDuration as a fraction of the state's
				// length, not seconds.
				animatorComponent.CrossFade(GetAnimationName(), transitionDuration, animatorLayer);
			}
			else {
				animatorComponent.CrossFade(GetAnimationName(), transitionDuration);
			}


			// Uses the clip asset's length and the Animator's overall speed, so a 3 s clip at
			// speed 1.5 completes after 2 s.
			float length = animationClip.length / Math.Abs(animatorComponent.speed);

			delayedRef = this.DelayedAction(() => {
				if (onCompleteAnimationAction != null) {
					onCompleteAnimationAction.Invoke();
				}
				if (!isInLoop) {
					enabled = false;
				}
			}, length);
		}
	}

	public void ForceEndAnimatorAnimation() {
		// The final 1.0 is the normalized time offset, so the state starts at its end.
		animatorComponent.CrossFade(GetAnimationName(), transitionDuration, animatorLayer, 1.0f);
	}

	public float GetAnimationDuration() {
		if(animationType == AnimationType.Legacy && animationComponent != null) {
			return animationComponent[GetAnimationName()].length;
		}

		if(animationType == AnimationType.Mecanim && animatorComponent != null) {
			AnimatorStateInfo info = animatorComponent.GetCurrentAnimatorStateInfo(animatorLayer == -1 ? 0 : animatorLayer);
			// A layer of -1 reads layer 0; for example, length 2 with speedMultiplier 0.5 returns
			// 1.
			return info.length * Math.Abs(info.speedMultiplier);
		}

		return 0;
	}

}
