/*
 * Extension methods let any GameObject, Component or Text start pop, fade, color, glow, pulsate,
 * move, scroll, text-reveal and number-increment animations without adding an Animatable by hand.
 * Every call reaches one Animatable on the target GameObject through GetAnimatable. GetAnimatable
 * reuses an existing component, or adds one seeded from the Animatable on the scene object named
 * AnimationDefaults. The Component and Text overloads only redirect to the owning GameObject, so
 * all calls on one object drive the same Animatable and its settings. Scroll differs: it animates
 * the content object of a ScrollRect rather than the object itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Blaze {
    public static class AnimatableExtensions {
        /// <summary>
        /// Returns the object's Animatable and adds one on first use. Defaults are copied only when
        /// the component is added here. An Animatable already present, whether placed in the editor
        /// or added by an earlier call, is returned unchanged. If no object named AnimationDefaults
        /// is found, the new component keeps the values Animatable starts with.
        /// </summary>
        private static Animatable GetAnimatable(GameObject gameObject) {
            Animatable anim = gameObject.GetComponent<Animatable>();
            if (anim == null) {
                anim = gameObject.AddComponent<Animatable>();

                GameObject animationDefaults = GameObject.Find("AnimationDefaults");
                if (animationDefaults != null) {
                    Animatable defaults = animationDefaults.GetComponent<Animatable>();

                    // Curves are cloned, not assigned, so the new component owns its own curve
                    // objects; otherwise editing one object's curve would change the defaults and
                    // every object sharing them.
                    anim.pop.alpha = CloneAnimationCurve(defaults.pop.alpha);
                    anim.pop.scale = CloneAnimationCurve(defaults.pop.scale);
                    anim.pop.amplitude = defaults.pop.amplitude;
                    anim.pop.speed = defaults.pop.speed;

                    anim.fade.alpha = CloneAnimationCurve(defaults.fade.alpha);
                    anim.fade.speed = defaults.fade.speed;

                    anim.colorShift.color = CloneAnimationCurve(defaults.colorShift.color);
                    anim.colorShift.speed = defaults.colorShift.speed;
                    anim.colorShift.from = defaults.colorShift.from;
                    anim.colorShift.to = defaults.colorShift.to;

                    anim.glow.alpha = CloneAnimationCurve(defaults.glow.alpha);
                    anim.glow.speed = defaults.glow.speed;
                    anim.glow.startOnWake = defaults.glow.startOnWake;

                    anim.pulsate.scale = CloneAnimationCurve(defaults.pulsate.scale);
                    anim.pulsate.speed = defaults.pulsate.speed;
                    anim.pulsate.startOnWake = defaults.pulsate.startOnWake;

                    anim.move.position = CloneAnimationCurve(defaults.move.position);
                    anim.move.speed = defaults.move.speed;
                    anim.move.from = defaults.move.from;
                    anim.move.to = defaults.move.to;
                    anim.move.frameOfReference = defaults.move.frameOfReference;

                    anim.textReveal.duration = defaults.textReveal.duration;
                    anim.textReveal.speed = defaults.textReveal.speed;

                    anim.numberIncrement.speed = defaults.numberIncrement.speed;
                    anim.numberIncrement.duration = defaults.numberIncrement.duration;
                }
            }
            return anim;
        }

        /// <summary>
        /// Builds a fresh curve from the original's keyframes and carries over both wrap modes,
        /// which the keys-only constructor does not take, so a looping curve keeps looping.
        /// </summary>
        private static AnimationCurve CloneAnimationCurve(AnimationCurve original) {
            return new AnimationCurve(original.keys) { postWrapMode = original.postWrapMode, preWrapMode = original.preWrapMode };
        }

        #region GameObject Extensions

        /// <summary>
        /// Each GameObject overload forwards to the matching Animatable method, returns its
        /// animation object and passes the optional callback through unchanged.
        /// </summary>
        public static Pop PopIn(this GameObject gameObject, Action callback = null) {
            return GetAnimatable(gameObject).PopIn(callback);
        }
        public static Pop PopOut(this GameObject gameObject, Action callback = null) {
            return GetAnimatable(gameObject).PopOut(callback);
        }

        public static Fade FadeIn(this GameObject gameObject, Action callback = null) {
            return GetAnimatable(gameObject).FadeIn(callback);
        }
        public static Fade FadeOut(this GameObject gameObject, Action callback = null) {
            return GetAnimatable(gameObject).FadeOut(callback);
        }

        public static ColorShift ColorIn(this GameObject gameObject, Action callback = null) {
            return GetAnimatable(gameObject).ColorIn(callback);
        }
        public static ColorShift ColorOut(this GameObject gameObject, Action callback = null) {
            return GetAnimatable(gameObject).ColorOut(callback);
        }

        /// <summary>
        /// Glow and Pulsate take no callback and are ended by their own Stop methods.
        /// </summary>
        public static Glow Glow(this GameObject gameObject) {
            return GetAnimatable(gameObject).Glow();
        }
        /// <summary>
        /// Stopping also goes through GetAnimatable, so it adds a seeded Animatable if the object
        /// has none yet.
        /// </summary>
        public static void StopGlow(this GameObject gameObject) {
            GetAnimatable(gameObject).StopGlow();
        }

        public static Pulsate Pulsate(this GameObject gameObject) {
            return GetAnimatable(gameObject).Pulsate();
        }
        public static void StopPulsate(this GameObject gameObject) {
            GetAnimatable(gameObject).StopPulsate();
        }

        public static Move Move(this GameObject gameObject, Action callback = null) {
            return GetAnimatable(gameObject).Move(callback);
        }

        public static Move Move(this GameObject gameObject, Vector3 position, Action callback = null) {
            return GetAnimatable(gameObject).Move(position, callback);
        }

        /// <summary>
        /// The GameObject must carry a ScrollRect, because the move is applied to its content
        /// object.
        /// </summary>
        public static Move Scroll(this GameObject gameObject, Vector3 positionTo, Action callback = null) {
            ScrollRect scrollRect = gameObject.GetComponent<ScrollRect>();
            Animatable animatable = GetAnimatable(scrollRect.content.gameObject);
            // Sets the frame of reference to Anchor before every scroll. The setting stays on the
            // content's Animatable, so a later Move on that content object also uses Anchor.
            animatable.move.frameOfReference = FrameOfReference.Anchor;

            return animatable.Move(positionTo, callback);
        }
        #endregion

        #region Component Extensions
        /// <summary>
        /// Component overloads pass the component's GameObject to the overloads above, so calls
        /// through any component on an object drive that object's single Animatable.
        /// </summary>
        public static Pop PopIn(this Component component, Action callback = null) {
            return component.gameObject.PopIn(callback);
        }
        public static Pop PopOut(this Component component, Action callback = null) {
            return component.gameObject.PopOut(callback);
        }

        public static Fade FadeIn(this Component component, Action callback = null) {
            return component.gameObject.FadeIn(callback);
        }
        public static Fade FadeOut(this Component component, Action callback = null) {
            return component.gameObject.FadeOut(callback);
        }

        public static ColorShift ColorIn(this Component component, Action callback = null) {
            return component.gameObject.ColorIn(callback);
        }
        public static ColorShift ColorOut(this Component component, Action callback = null) {
            return component.gameObject.ColorOut(callback);
        }

        public static Glow Glow(this Component component) {
            return component.gameObject.Glow();
        }
        public static void StopGlow(this Component component) {
            component.gameObject.StopGlow();
        }

        public static Pulsate Pulsate(this Component component) {
            return component.gameObject.Pulsate();
        }
        public static void StopPulsate(this Component component) {
            component.gameObject.StopPulsate();
        }

        public static Move Move(this Component component, Action callback = null) {
            return component.gameObject.Move(callback);
        }

        public static Move Move(this Component component, Vector3 position, Action callback = null) {
            return component.gameObject.Move(position, callback);
        }

        public static Move Scroll(this Component component, Vector3 position, Action callback = null) {
            return component.gameObject.Scroll(position, callback);
        }
        #endregion

        #region Text Extensions
        /// <summary>
        /// Text overloads go straight to the Animatable of the text's GameObject.
        /// </summary>
        public static TextReveal RevealText(this Text text, Action callback = null) {
            return GetAnimatable(text.gameObject).RevealText(callback);
        }

        public static NumberIncrement IncrementNumber(this Text text, int from, int to, Action callback = null) {
            return GetAnimatable(text.gameObject).IncrementNumber(from, to, callback);
        }
        #endregion
    }
}
