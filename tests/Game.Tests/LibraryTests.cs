/*
 * Calls Blaze helpers and the shared OnEnable and transition components on new GameObjects,
 * advancing time with Player.Game.Frames. The constructor calls Engine.Reset, so each test starts
 * from an empty world. Most tests create their objects inactive, set fields and then activate
 * them, so the components start with their settings. The transition test needs Gym1 and uses its
 * own temp data folder, which it deletes in finally.
 */
using System;
using System.Collections.Generic;
using Blaze;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The libraries' calls (tween and delay helpers, Logger, list and graphics extensions), run on the engine stand-in's frames.
public class LibraryTests
{
	public LibraryTests() { Engine.Reset(); }

	[Fact]
	public void DelayedActionFiresAfterItsDelayAndNotOnceCancelled()
	{
		MonoBehaviour owner = new GameObject("Owner").AddComponent<MonoBehaviour>();
		int fired = 0, cancelled = 0;
		// Both delays are 0.5 seconds. After 0.4 seconds neither has fired; after 0.6 the first
		// has fired once, and the cancelled one never fires. A zero delay runs the action at once,
		// inside the call.
		owner.DelayedAction(() => fired++, 0.5f);
		owner.DelayedAction(() => cancelled++, 0.5f).Cancel();
		Player.Game.Frames(0.4f);
		Assert.Equal(0, fired);
		Player.Game.Frames(0.2f);
		Assert.Equal(1, fired);
		Assert.Equal(0, cancelled);
		owner.DelayedAction(() => fired++, 0);
		Assert.Equal(2, fired);
	}

	[Fact]
	public void OnEnableTweenScaleReachesItsScaleThroughTheTweensAndCompletes()
	{
		GameObject go = new GameObject("Badge");
		// Inactive until its fields are set, so OnEnable starts the tween with them.
		go.SetActive(false);
		OnEnableTweenScale tween = go.AddComponent<OnEnableTweenScale>();
		tween.destination = new Vector3(2, 2, 2);
		tween.duration = 0.5f;
		tween.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
		bool done = false;
		tween.onCompleteAction = () => done = true;
		go.SetActive(true);
		// Halfway through a linear curve from the default scale of 1 to 2, the scale is about 1.5.
		Player.Game.Frames(0.25f);
		Assert.InRange(go.transform.localScale.x, 1.3f, 1.7f);
		Player.Game.Frames(0.3f);
		// Past the 0.5-second duration the scale is exactly the destination, the completion action
		// has run, and the component has disabled itself.
		Assert.Equal(new Vector3(2, 2, 2), go.transform.localScale);
		Assert.True(done);
		Assert.False(tween.enabled);
	}

	[Fact]
	public void LoggerShowsItsBufferAndHides()
	{
		GameObject go = new GameObject("Logger");
		go.SetActive(false);
		Logger logger = go.AddComponent<Logger>();
		Text text = go.AddComponent<Text>();
		GameObject button = new GameObject("LogButton");
		// Kit.Set fills the logger's text and logButton fields.
		Player.Kit.Set(logger, "text", text);
		Player.Kit.Set(logger, "logButton", button);
		// Logged while the logger is inactive; the line shows up once it is enabled, each line
		// ending with a newline.
		Logger.DEV_Log("bought {0}", "crystals");
		go.SetActive(true);
		Assert.Contains("bought crystals\n", text.text);
		Logger.DEV_Log("second");
		Assert.EndsWith("bought crystals\nsecond\n", text.text);
		// Hiding deactivates the logger's object and shows the log button, and Clear empties the
		// text.
		logger.Hide();
		Assert.False(go.activeSelf);
		Assert.True(button.activeSelf);
		logger.Clear();
		Assert.Equal("", text.text);
	}

	[Fact]
	public void ListAndGraphicsExtensions()
	{
		var list = new List<int> { 1, 2, 2, 3 };
		// 1, 2, 2, 3 has three distinct values. Contains(9, 3) is true because one of the values
		// is present, and ContainsAll(1, 9) is false because 9 is not.
		Assert.Equal(3, list.UniqueCount());
		Assert.True(list.Contains(9, 3));
		Assert.False(list.ContainsAll(1, 9));
		// Growing pads with the given value, here 7. Shrinking cuts from the end.
		list.Resize(6, 7);
		Assert.Equal(new[] { 1, 2, 2, 3, 7, 7 }, list);
		list.Resize(2);
		Assert.Equal(new[] { 1, 2 }, list);
		Image image = new GameObject("Icon").AddComponent<Image>();
		image.SetAlpha(0.25f);
		Assert.Equal(0.25f, image.color.a);
	}

	// ---- the shared transition and OnEnable components ----

	// TransparencyScript and OscillateScript as the battle holds them, on the GameWorld of Gym1.
	[Fact]
	public void TransitionsTakeTheTargetsColourReachTheirEndAlphaAndOscillateSmoothly()
	{
		string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gv-library-" + Guid.NewGuid().ToString("N"));
		try
		{
			Player.Game.Start("Gym1", data);
			// The digit whose RawImage alpha the fade drives, created without a parent.
			RawImage digit = Player.Kit.UI("Digit", null, typeof(RawImage)).GetComponent<RawImage>();
			TransparencyScript fade = new GameObject("Number").AddComponent<TransparencyScript>();
			fade.GOToPop = digit.gameObject;
			fade.DurationIn = fade.DurationOut = 0.25f;
			// Fades in to alpha 1 and out again, 0.25 seconds each way; 0.4 seconds is enough to
			// reach each end.
			fade.MidTransparencyValue = 1;
			GameObject arrow = Player.Kit.UI("Arrow", null);
			OscillateScript oscillate = new GameObject("ArrowHolder").AddComponent<OscillateScript>();
			oscillate.GOToTranslate = arrow;
			oscillate.StartPositionGO = Player.Kit.UI("From", null);
			oscillate.EndPositionGO = Player.Kit.UI("To", null);
			// The arrow travels toward y = 10. Going in takes 0.2 seconds, so 0.24 seconds after
			// the start it is between 9 and 10.
			oscillate.EndPositionGO.transform.position = new Vector3(0, 10, 0);
			oscillate.DurationIn = 0.2f;
			oscillate.DurationOut = 0.6f;
			Player.Game.Frames(0.1f);

			fade.StartTransitionIn();
			Assert.Equal(0f, digit.color.a);
			Player.Game.Frames(0.4f);
			Assert.Equal(1f, digit.color.a);
			fade.StartTransitionOut();
			Player.Game.Frames(0.4f);
			Assert.Equal(0f, digit.color.a);

			oscillate.StartOscillate();
			Player.Game.Frames(0.24f);
			Assert.InRange(arrow.transform.position.y, 9f, 10f);
		}
		finally
		{
			if (System.IO.Directory.Exists(data)) System.IO.Directory.Delete(data, true);
		}
	}

	[Fact]
	public void OnEnableAnimationsWaitForTheirClipAndShakeEveryLoop()
	{
		GameObject clouds = new GameObject("Clouds");
		// Inactive until both animation components and the shake are set up.
		clouds.SetActive(false);
		OnEnableStartAnimation mecanim = clouds.AddComponent<OnEnableStartAnimation>();
		mecanim.animationType = OnEnableStartAnimation.AnimationType.Mecanim;
		mecanim.animatorComponent = clouds.AddComponent<Animator>();
		// The Mecanim clip lasts 2 seconds, and its completion action runs once the clip has
		// played.
		mecanim.animationClip = new AnimationClip { name = "CloudsShow", length = 2 };
		bool done = false;
		mecanim.onCompleteAnimationAction = () => done = true;
		OnEnableStartAnimation legacy = clouds.AddComponent<OnEnableStartAnimation>();
		legacy.animationComponent = clouds.AddComponent<Animation>();
		// This clip is given no length, and GetAnimationDuration reports 1 second for it.
		legacy.animationClip = new AnimationClip { name = "CloudsHide" };
		// Disabled, so only the Mecanim component runs when the object is activated.
		legacy.enabled = false;
		GameObject badge = new GameObject("Badge");
		badge.SetActive(false);
		OnEnableShakePosition shake = badge.AddComponent<OnEnableShakePosition>();
		shake.duration = 0.5f;
		// Two loops of 0.5 seconds: the shake is still on at 0.7 seconds and off by 1.5.
		shake.loops = 2;
		shake.strength = 1;
		shake.vibrato = 10;
		shake.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
		shake.tweenShakeWithEase = true;
		clouds.SetActive(true);
		badge.SetActive(true);

		Assert.Equal(1f, legacy.GetAnimationDuration());
		Player.Game.Frames(0.7f);
		Assert.True(shake.enabled);
		Player.Game.Frames(0.8f);
		// At 1.5 seconds the 2-second clip has not finished; at 2.1 it has, and the component has
		// disabled itself.
		Assert.False(done);
		Assert.False(shake.enabled);
		Player.Game.Frames(0.6f);
		Assert.True(done);
		Assert.False(mecanim.enabled);
	}
}
