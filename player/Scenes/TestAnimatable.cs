// The Blaze animation test scene: "AnimationDefaults" (the curves that the extensions copy to an
// added Animatable), the canvas with TestAnimatable, its targets (Box: an Image without an
// Animatable; RevealText and Number texts) and one button per TestAnimatable method.
using Blaze;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class TestAnimatable
	{
		public static void Build()
		{
			Animatable defaults = Kit.Obj("AnimationDefaults").AddComponent<Animatable>();
			defaults.pop.alpha = AnimationCurve.Linear(0, 0, 0.3f, 1);
			// Pop scale overshoots: from 0 it reaches 1.2 at 0.2 and settles back to 1 at 0.3.
			defaults.pop.scale = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1.2f), new Keyframe(0.3f, 1));
			defaults.fade.alpha = AnimationCurve.Linear(0, 0, 0.3f, 1);
			defaults.colorShift.color = AnimationCurve.Linear(0, 0, 0.3f, 1);
			defaults.colorShift.from = Color.white;
			// With its curve running from 0 to 1 over 0.3, colorShift blends from white at the
			// start to red at the end.
			defaults.colorShift.to = Color.red;
			// Glow alpha dips from 1 to 0.4 at 0.5 and returns to 1 at 1; postWrapMode Loop
			// repeats the curve past its last key, so time 1.25 gives the same value as 0.25.
			defaults.glow.alpha = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0.4f), new Keyframe(1, 1)) { postWrapMode = WrapMode.Loop };
			defaults.pulsate.scale = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.1f), new Keyframe(1, 1)) { postWrapMode = WrapMode.Loop };
			defaults.move.position = AnimationCurve.Linear(0, 0, 0.5f, 1);
			defaults.textReveal.duration = 1;
			defaults.numberIncrement.duration = 1;

			GameObject canvas = Kit.UI("Canvas", null);
			// global:: is needed because this static class Player.TestAnimatable shares its name
			// with the MonoBehaviour in the global namespace.
			global::TestAnimatable test = canvas.AddComponent<global::TestAnimatable>();
			Transform c = canvas.transform;
			GameObject box = Kit.UI("Box", c, typeof(Image));
			Text reveal = Kit.Label("RevealText", c, "The spirits wake at dawn");
			Text number = Kit.Label("Number", c, "0");

			// Each lambda captures its target (box, reveal or number), so a click passes that same
			// object to the TestAnimatable method.
			Button("Pop", c, () => test.OnPop(box));
			Button("Fade", c, () => test.OnFade(box));
			Button("Color", c, () => test.OnColor(box));
			Button("Glow", c, () => test.OnGlow(box));
			Button("Pulsate", c, () => test.OnPulsate(box));
			Button("Sequence", c, () => test.OnSequence(box));
			Button("Move", c, () => test.OnMove(box));
			Button("TextReveal", c, () => test.OnTextReveal(reveal));
			Button("NumberIncrement", c, () => test.OnNumberIncrement(number));
		}

		/// <summary>
		/// Adds a Text child named "Text" that shows the button's own name, so each label matches
		/// its button.
		/// </summary>
		static void Button(string name, Transform parent, System.Action onClick)
		{
			Kit.Label("Text", Kit.Button(name, parent, onClick).transform, name);
		}
	}
}
