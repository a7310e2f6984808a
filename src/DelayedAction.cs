/*
 * Extension methods that run an Action after scaled seconds, unscaled real time, one frame or a
 * set number of frames, each through a coroutine started on the calling MonoBehaviour. Most return
 * a DelayedActionReference, and its wrapped action checks a cancel flag when it fires. Each
 * coroutine reads the owner's name before waiting, so it can still name the owner in a warning if
 * the owner compares equal to null afterwards.
 */
using UnityEngine;
using System.Collections;
using System;

public static class DelayedActionMonoBehaviourExtension {
	public static DelayedActionReference DelayedActionTimeIndependant(this MonoBehaviour instance, Action actionToDo, float delay) {
		DelayedActionReference reference = new DelayedActionReference (actionToDo);
		instance.StartCoroutine (DelayedActionCoroutineTimeIndependant (reference.DelayedAction, delay, instance.gameObject));
		return reference;
	}
	public static DelayedActionReference DelayedAction(this MonoBehaviour instance, Action actionToDo, float delay) {
		// A zero or negative delay runs the action at once, starts no coroutine and returns null,
		// so callers must null-check the result before calling Cancel.
		if (delay > 0) {
			DelayedActionReference reference = new DelayedActionReference (actionToDo);
			instance.StartCoroutine (DelayedActionCoroutine (reference.DelayedAction, delay, instance.gameObject));
			return reference;
		} else {
			if(actionToDo != null) actionToDo.Invoke ();
			return null;
		}
	}

	static IEnumerator DelayedActionCoroutine(Action actionToDo, float delay, GameObject owner) {
		// The name is captured before the yield because a destroyed object's name cannot be read
		// later.
		string actorName = owner.name;
		yield return new WaitForSeconds (delay);
		if (owner == null) {
		    Debug.LogWarning ("Warning ! Missing owner for delayed action: \"" + actorName + "\"");
		}
		// The warning does not stop the action; it still runs.
		actionToDo.Invoke();
	}

	static IEnumerator DelayedActionCoroutineTimeIndependant(Action actionToDo, float delay, GameObject owner) {
		string actorName = owner.name;
		float timeStamp = Time.realtimeSinceStartup;
		// Polling realtimeSinceStartup keeps the wait independent of Time.timeScale, so it still
		// finishes with timeScale at 0, when WaitForSeconds would not.
		while (Time.realtimeSinceStartup <= timeStamp + delay) {
			yield return null;
		}
		if (owner == null) {
			Debug.LogWarning ("Warning ! Missing owner for delayed action: \"" + actorName + "\"");
		}
		actionToDo.Invoke();
	}

	public static void DelayActionNextFrame(this MonoBehaviour instance, Action actionToDo) {
		instance.StartCoroutine (DelayActionNextFrame (actionToDo, instance.gameObject));
	}

	static IEnumerator DelayActionNextFrame(Action actionToDo, GameObject owner) {
		string actorName = owner.name;
		yield return null;
		if (owner == null) {
			Debug.LogWarning ("Warning ! Missing owner for delayed action: \"" + actorName + "\"");
		}
		actionToDo.Invoke();
	}

	public static DelayedActionReference DelayActionNumberOfFrames(this MonoBehaviour instance, Action actionToDo, int numberOfFrames) {
		DelayedActionReference reference = new DelayedActionReference (actionToDo);
		instance.StartCoroutine (DelayActionNumberOfFrames (reference.DelayedAction, numberOfFrames, instance.gameObject));
		return reference;
	}

	/// <summary>
	/// Three frames means three yields before the action runs; zero or fewer skips the loop and
	/// runs it inside the StartCoroutine call.
	/// </summary>
	static IEnumerator DelayActionNumberOfFrames(Action actionToDo, int numberOfFrames, GameObject owner) {
		string actorName = owner.name;
		int iPos = 0;
		while(iPos < numberOfFrames) {
			yield return null;
			iPos++;
		}
		if (owner == null) {
			Debug.LogWarning ("Warning ! Missing owner for delayed action: \"" + actorName + "\"");
		}
		actionToDo.Invoke();
	}

}

/// <summary>
/// Cancel only sets the flag, and nothing here clears it again.
/// </summary>
public class DelayedActionReference {
	bool actionCanceled = false;
	Action toDo;
	public DelayedActionReference(Action actionToDo) {
		// The flag is read when the delayed action fires, so a Cancel at any point before then
		// suppresses it.
		toDo = new Action (() => {
			if (!IsCanceled()) {
				actionToDo.Invoke ();
			}
		});
	}
	public Action DelayedAction {
		get {
			return toDo;
		}
	}
	public void Cancel() {
		actionCanceled = true;
	}
	public bool IsCanceled() {
		return actionCanceled;
	}
}
