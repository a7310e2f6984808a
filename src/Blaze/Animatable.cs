/*
 * Runs simple UI tweens on a Unity GameObject. It holds one settings object per effect (pop, fade,
 * color shift, glow, pulsate, move, text reveal, number increment) and steps every active one each
 * frame in Update. A start method such as PopIn or Move resets that effect's elapsed time, usually
 * takes the duration from the last key of its curve, writes the starting value and activates the
 * GameObject. The matching Update method then waits out any delay, evaluates the curve and writes
 * through the alpha, color, scale or position properties, or sets the Text directly. Finished
 * effects queue their callbacks, and those callbacks run at the start of the next frame's Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Blaze
{
    public class Animatable : MonoBehaviour
    {
        /// <summary>
        /// When true, Awake drops any CanvasGroup, so alpha goes to the Image or Text color
        /// instead.
        /// </summary>
        public bool priorityToImage;

        /// <summary>
        /// After Awake either this is set and _image and _text stay unassigned, or it is null and
        /// the Image and Text found on the object are used.
        /// </summary>
        private CanvasGroup _canvasGroup;
        private Image _image;
        private RectTransform _rectTransform;
        private Text _text;

        public Pop pop = new Pop { };
        public Fade fade = new Fade();
        public ColorShift colorShift = new ColorShift();
        public Glow glow = new Glow();
        public Pulsate pulsate = new Pulsate();
        public Move move = new Move();
        public TextReveal textReveal = new TextReveal();
        public NumberIncrement numberIncrement = new NumberIncrement();
        
        /// <summary>
        /// Callbacks queued by effects that finished in one Update; they run at the start of the
        /// following Update, before any effect is stepped, and the list is then cleared.
        /// </summary>
        private List<Action> callbacksToCall = new List<Action>();

        void Awake()
        {
            // Picks the alpha target once; the alpha property reads this choice on every frame.
            _canvasGroup = GetComponent<CanvasGroup>();

            // If we have an image, prioritize that over canvasGroup.
            if (_canvasGroup == null || priorityToImage)
            {
                // Cleared so that, when priorityToImage is set, the alpha getter and setter fall
                // through to the Image and then the Text.
                _canvasGroup = null;
                _image = GetComponent<Image>();
                _text = GetComponent<Text>();
            }

            _rectTransform = GetComponent<RectTransform>();

            // These two effects can start without a call from other code; both start methods also
            // call SetActive(true) on the already-awake object.
            if (glow.startOnWake)
            {
                Glow();
            }

            if (pulsate.startOnWake)
            {
                Pulsate();
            }
        }

        // Just so we don't have less readable code.
        float alpha
        {
            // Checks CanvasGroup, then Image, then Text; with none of them it reports 1, so fully
            // opaque.
            get
            {
                if (_canvasGroup != null)
                {
                    return _canvasGroup.alpha;
                }

                if (_image != null)
                {
                    return _image.color.a;
                }

                if (_text != null)
                {
                    return _text.color.a;
                }

                return 1f;
            }

            // Only the first target found is written; with none of the three the value is dropped.
            set
            {
                if (_canvasGroup != null)
                {
                    _canvasGroup.alpha = value;
                }
                else if (_image != null)
                {
                    Color color = _image.color;
                    color.a = value;
                    _image.color = color;
                }
                else if (_text != null)
                {
                    Color color = _text.color;
                    color.a = value;
                    _text.color = color;
                }

            }
        }

        /// <summary>
        /// Only an Image is tinted; a Text-only object ignores color shifts, and the getter reports
        /// white.
        /// </summary>
        Color color
        {
            get
            {
                return (_image != null) ? _image.color : Color.white;
            }

            set
            {
                if (_image != null)
                {
                    _image.color = value;
                }
            }
        }

        /// <summary>
        /// Cached so reads never touch localScale; writes are uniform, so scale = 1.2 sets
        /// localScale to (1.2, 1.2, 1.2).
        /// </summary>
        float _scale = 1f;
        float scale
        {
            get
            {
                return _scale;
            }

            set
            {
                _scale = value;
                if (_rectTransform != null) _rectTransform.localScale = new Vector3(_scale, _scale, _scale);     
            }
        }

        /// <summary>
        /// Both read and write use move.frameOfReference, so the values in move.from and move.to
        /// mean different things under World, Local and Anchor; any other value is treated as
        /// Anchor.
        /// </summary>
        Vector3 position
        {
            get
            {
                if (_rectTransform == null) return Vector3.zero;

                switch (move.frameOfReference)
                {
                    case FrameOfReference.World:
                        return _rectTransform.position;
                    case FrameOfReference.Local:
                        return _rectTransform.localPosition;
                    case FrameOfReference.Anchor:
                    default:
                        return _rectTransform.anchoredPosition;
                }

            }

            set
            {
                if (_rectTransform == null) return;
                switch (move.frameOfReference)
                {
                    case FrameOfReference.World:
                        _rectTransform.position = value;
                        break;
                    case FrameOfReference.Local:
                        _rectTransform.localPosition = value;
                        break;
                    case FrameOfReference.Anchor:
                    default:
                        _rectTransform.anchoredPosition = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Effects are stepped in a fixed order, and a later one wins where two write the same
        /// property in one frame: Pulsate overrides Pop's scale, and Fade and then Glow override
        /// Pop's alpha.
        /// </summary>
        void Update()
        {
            foreach (Action callback in callbacksToCall)
            {
                callback();
            }
            callbacksToCall.Clear();

            UpdatePop();
            UpdateFade();
            UpdateColorShift();
            UpdateGlow();
            UpdatePulsate();
            UpdateMove();
            UpdateTextReveal();
            UpdateNumberIncrement();
        }

        /// <summary>
        /// Each Update method uses the same pattern: while delay is positive, elapsed counts raw
        /// frame time; once it reaches delay, delay is set to 0 and elapsed to 0, and that frame
        /// does no animation. Because delay is consumed, a later start waits again only if delay is
        /// set again.
        /// </summary>
        void UpdatePop()
        {
            if (!pop.active) return;

            if (pop.delay > 0f)
            {
                pop.elapsed += Time.deltaTime;
                if (pop.elapsed >= pop.delay)
                {
                    pop.delay = 0f;
                    pop.elapsed = 0f;
                }

                return;

            }

            // Speed scales only the animation phase: with duration 0.5 and speed 2, the pop ends
            // after 0.25 s of frame time.
            pop.elapsed += Time.deltaTime * pop.speed;

            if (pop.elapsed >= pop.duration)
            {
                pop.active = false;
                // On finishing, the end keys are written exactly, so an elapsed value past the
                // duration does not leave the last frame off the curve; an empty curve yields a
                // default key with value 0.
                if (pop.direction == AnimDirection.Forward)
                {
                    alpha = pop.alpha.keys.LastOrDefault().value;
                    scale = pop.scale.keys.LastOrDefault().value * pop.amplitude;
                }
                else
                {
                    alpha = pop.alpha.keys.FirstOrDefault().value;
                    scale = pop.scale.keys.FirstOrDefault().value * pop.amplitude;
                }

                if (pop.callback != null)
                {
                    callbacksToCall.Add(pop.callback);
                }
            }
            else if (pop.direction == AnimDirection.Forward)
            {
                alpha = pop.alpha.Evaluate(pop.elapsed);
                scale = pop.scale.Evaluate(pop.elapsed) * pop.amplitude;
            }
            else
            {
                // Backward plays the curves mirrored: with duration 0.5 and elapsed 0.1, both
                // curves are sampled at 0.4.
                alpha = pop.alpha.Evaluate(pop.duration - pop.elapsed);
                scale = pop.scale.Evaluate(pop.duration - pop.elapsed) * pop.amplitude;
            }
        }

        /// <summary>
        /// Same delay, speed and finish scheme as UpdatePop, but only alpha is driven.
        /// </summary>
        void UpdateFade()
        {
            if (!fade.active) return;

            if (fade.delay > 0f)
            {
                fade.elapsed += Time.deltaTime;
                if (fade.elapsed >= fade.delay)
                {
                    fade.delay = 0f;
                    fade.elapsed = 0f;
                }

                return;
            }

            fade.elapsed += Time.deltaTime * fade.speed;

            if (fade.elapsed >= fade.duration)
            {
                fade.active = false;
                if (fade.direction == AnimDirection.Forward)
                {
                    alpha = fade.alpha.keys.LastOrDefault().value;
                }
                else
                {
                    alpha = fade.alpha.keys.FirstOrDefault().value;
                }

                if (fade.callback != null)
                {
                    callbacksToCall.Add(fade.callback);
                }
            }
            else if (fade.direction == AnimDirection.Forward)
            {
                alpha = fade.alpha.Evaluate(fade.elapsed);
            }
            else
            {
                alpha = fade.alpha.Evaluate(fade.duration - fade.elapsed);
            }
        }

        /// <summary>
        /// The curve gives a blend factor between from and to, not a color.
        /// </summary>
        void UpdateColorShift()
        {
            if (!colorShift.active) return;

            if (colorShift.delay > 0f)
            {
                colorShift.elapsed += Time.deltaTime;
                if (colorShift.elapsed >= colorShift.delay)
                {
                    colorShift.delay = 0f;
                    colorShift.elapsed = 0f;
                }

                return;
            }

            colorShift.elapsed += Time.deltaTime * colorShift.speed;

            // The end colors are written exactly as from or to, whatever the curve's last value
            // is.
            if (colorShift.elapsed >= colorShift.duration)
            {
                colorShift.active = false;
                if (colorShift.direction == AnimDirection.Forward)
                {
                    color = colorShift.to;
                }
                else
                {
                    color = colorShift.from;
                }

                if (colorShift.callback != null)
                {
                    callbacksToCall.Add(colorShift.callback);
                }
            }
            else
            {
                float blend;
                if (colorShift.direction == AnimDirection.Forward)
                {
                    blend = colorShift.color.Evaluate(colorShift.elapsed);
                }
                else
                {
                    blend = colorShift.color.Evaluate(colorShift.duration - colorShift.elapsed);
                }

                // Blending is per channel, alpha included: from black to white at blend 0.25 gives
                // (0.25, 0.25, 0.25, 1). Curve values outside 0 to 1 overshoot past the two
                // colors.
                color = colorShift.from + (colorShift.to - colorShift.from) * blend;
            }
        }

        /// <summary>
        /// Glow has no direction and always plays its curve forward.
        /// </summary>
        void UpdateGlow()
        {
            if (!glow.active) return;

            if (glow.delay > 0f)
            {
                glow.elapsed += Time.deltaTime;
                if (glow.elapsed >= glow.delay)
                {
                    glow.delay = 0f;
                    glow.elapsed = 0f;
                }

                return;
            }

            glow.elapsed += Time.deltaTime * glow.speed;

            // With forever set, the end check is skipped and elapsed keeps growing, so past the
            // last key the curve's own wrap mode decides the alpha.
            if (!glow.forever && glow.elapsed >= glow.duration)
            {
                glow.active = false;
                alpha = glow.alpha.keys.LastOrDefault().value;

                if (glow.callback != null)
                {
                    callbacksToCall.Add(glow.callback);
                }
            }
            else
            {
                // StopGlow only clears active, so alpha stays at the last value written here.
                alpha = glow.alpha.Evaluate(glow.elapsed);
            }
        }

        /// <summary>
        /// Works like UpdateGlow but on scale; the curve value is used as the scale directly, with
        /// no amplitude.
        /// </summary>
        void UpdatePulsate()
        {
            if (!pulsate.active) return;

            if (pulsate.delay > 0f)
            {
                pulsate.elapsed += Time.deltaTime;
                if (pulsate.elapsed >= pulsate.delay)
                {
                    pulsate.delay = 0f;
                    pulsate.elapsed = 0f;
                }

                return;
            }

            pulsate.elapsed += Time.deltaTime * pulsate.speed;

            if (!pulsate.forever && pulsate.elapsed >= pulsate.duration)
            {
                pulsate.active = false;
                scale = pulsate.scale.keys.LastOrDefault().value;

                if (pulsate.callback != null)
                {
                    callbacksToCall.Add(pulsate.callback);
                }
            }
            else
            {
                scale = pulsate.scale.Evaluate(pulsate.elapsed);
            }
        }

        /// <summary>
        /// Uses delta fixed at start, so curve 0 means from and 1 means to.
        /// </summary>
        void UpdateMove()
        {
            if (!move.active) return;

            if (move.delay > 0f)
            {
                move.elapsed += Time.deltaTime;
                if (move.elapsed >= move.delay)
                {
                    move.delay = 0f;
                    move.elapsed = 0f;
                }

                return;
            }

            move.elapsed += Time.deltaTime * move.speed;

            // The finish snaps to move.to, whatever the curve's last value is.
            if (!move.forever && move.elapsed >= move.duration)
            {
                move.active = false;
                position = move.to;

                if (move.callback != null)
                {
                    callbacksToCall.Add(move.callback);
                }
            }
            else
            {
                // From (0, 0, 0) to (100, 0, 0) with a curve value of 0.5, the position is (50, 0,
                // 0).
                position = move.from + move.delta * move.position.Evaluate(move.elapsed);
            }
        }

        /// <summary>
        /// Unlike the curve effects, elapsed here is not scaled by speed, and RevealText does not
        /// set the duration, so the value already held in textReveal.duration is used.
        /// </summary>
        void UpdateTextReveal()
        {
            if (!textReveal.active) return;

            if (textReveal.delay > 0f)
            {
                textReveal.elapsed += Time.deltaTime;
                if (textReveal.elapsed >= textReveal.delay)
                {
                    textReveal.delay = 0f;
                    textReveal.elapsed = 0f;
                }

                return;
            }

            textReveal.elapsed += Time.deltaTime;
            
            if (textReveal.elapsed >= textReveal.duration)
            {
                textReveal.active = false;
                _text.text = textReveal.text;

                if (textReveal.callback != null)
                {
                    callbacksToCall.Add(textReveal.callback);
                }
            }
            else
            {
                // Lerp clamps its factor and elapsed is below duration, so index stays between 0
                // and wordEnds.Length - 1. For "Hello world", wordEnds is [0, 5, 11]; at half the
                // duration index is 1, showing "Hello".
                int index = (int)Mathf.Lerp(0, textReveal.wordEnds.Length, textReveal.elapsed / textReveal.duration);
                _text.text = textReveal.text.Substring(0, textReveal.wordEnds[index]);
            }
        }

        /// <summary>
        /// Elapsed is not scaled by speed, and the duration is whatever numberIncrement.duration
        /// already holds, since IncrementNumber does not set it.
        /// </summary>
        void UpdateNumberIncrement()
        {
            if (!numberIncrement.active) return;

            if (numberIncrement.delay > 0f)
            {
                numberIncrement.elapsed += Time.deltaTime;
                if (numberIncrement.elapsed >= numberIncrement.delay)
                {
                    numberIncrement.delay = 0f;
                    numberIncrement.elapsed = 0f;
                }

                return;
            }

            numberIncrement.elapsed += Time.deltaTime;
            
            if (numberIncrement.elapsed >= numberIncrement.duration)
            {
                numberIncrement.active = false;
                _text.text = numberIncrement.to.ToString();

                if (numberIncrement.callback != null)
                {
                    callbacksToCall.Add(numberIncrement.callback);
                }
            }
            else
            {
                // The cast truncates toward zero: from 0 to 100 over 2 s, at 0.5 s this shows 25,
                // and 100 appears only when the finish branch runs.
                int value = (int)Mathf.Lerp(numberIncrement.from, numberIncrement.to, numberIncrement.elapsed / numberIncrement.duration);
                _text.text = value.ToString();
            }
        }

        public Pop PopIn(Action callback = null)
        {
            pop.callback = callback;
            pop.elapsed = 0f;
            // The pop lasts until the later of the two curves' last keys.
            pop.duration = Mathf.Max(pop.alpha.keys.LastOrDefault().time, pop.scale.keys.LastOrDefault().time);
            pop.direction = AnimDirection.Forward;
            pop.active = true;
            alpha = pop.alpha.keys.FirstOrDefault().value;
            // The start values are written at once so the object does not show stale alpha or
            // scale while any delay runs.
            scale = pop.scale.keys.FirstOrDefault().value * pop.amplitude;

            // If the GameObject was previously inactive, enable it.
            gameObject.SetActive(true);

            return pop;
        }
        /// <summary>
        /// Starts from the curves' end values and plays them backward, ending on their first keys.
        /// </summary>
        public Pop PopOut(Action callback = null)
        {
            pop.callback = callback;
            pop.elapsed = 0f;
            pop.duration = Mathf.Max(pop.alpha.keys.LastOrDefault().time, pop.scale.keys.LastOrDefault().time);
            pop.direction = AnimDirection.Backward;
            pop.active = true;
            alpha = pop.alpha.keys.LastOrDefault().value;
            scale = pop.scale.keys.LastOrDefault().value * pop.amplitude;

            // If the GameObject was previously inactive, enable it.
            gameObject.SetActive(true);

            return pop;
        }

        /// <summary>
        /// The duration is the last key time of the alpha curve; play runs forward from the first
        /// key's alpha.
        /// </summary>
        public Fade FadeIn(Action callback = null)
        {
            fade.callback = callback;
            fade.elapsed = 0f;
            fade.duration = fade.alpha.keys.LastOrDefault().time;
            fade.direction = AnimDirection.Forward;
            fade.active = true;
            alpha = fade.alpha.keys.FirstOrDefault().value;

            // If the GameObject was previously inactive, enable it.
            gameObject.SetActive(true);

            return fade;
        }
        /// <summary>
        /// Starts at the curve's final alpha and plays backward toward its first key.
        /// </summary>
        public Fade FadeOut(Action callback = null)
        {
            fade.callback = callback;
            fade.elapsed = 0f;
            fade.duration = fade.alpha.keys.LastOrDefault().time;
            fade.direction = AnimDirection.Backward;
            fade.active = true;
            alpha = fade.alpha.keys.LastOrDefault().value;

            // If the GameObject was previously inactive, enable it.
            gameObject.SetActive(true);

            return fade;
        }

        /// <summary>
        /// The duration comes from the blend curve; the color starts at from and moves toward to.
        /// </summary>
        public ColorShift ColorIn(Action callback = null)
        {
            colorShift.callback = callback;
            colorShift.elapsed = 0f;
            colorShift.duration = colorShift.color.keys.LastOrDefault().time;
            colorShift.direction = AnimDirection.Forward;
            colorShift.active = true;
            color = colorShift.from;

            // If the GameObject was previously inactive, enable it.
            gameObject.SetActive(true);

            return colorShift;
        }

        /// <summary>
        /// Starts at to and plays the blend curve backward toward from.
        /// </summary>
        public ColorShift ColorOut(Action callback = null)
        {
            colorShift.callback = callback;
            colorShift.elapsed = 0f;
            colorShift.duration = colorShift.color.keys.LastOrDefault().time;
            colorShift.direction = AnimDirection.Backward;
            colorShift.active = true;
            color = colorShift.to;

            // If the GameObject was previously inactive, enable it.
            gameObject.SetActive(true);

            return colorShift;
        }

        /// <summary>
        /// There is no callback parameter, so glow.callback keeps whatever it already held, and a
        /// delay already consumed is not restored.
        /// </summary>
        public Glow Glow()
        {
            alpha = glow.alpha.keys.FirstOrDefault().value;
            glow.duration = glow.alpha.keys.LastOrDefault().time;
            glow.elapsed = 0f;
            glow.active = true;

            // If the GameObject was previously inactive, enable it.
            gameObject.SetActive(true);

            return glow;
        }

        /// <summary>
        /// Queues no callback and leaves alpha where it is.
        /// </summary>
        public void StopGlow()
        {
            glow.active = false;
        }

        /// <summary>
        /// Like Glow, this keeps the existing callback and sets the scale from the first key,
        /// without amplitude.
        /// </summary>
        public Pulsate Pulsate()
        {
            scale = pulsate.scale.keys.FirstOrDefault().value;
            pulsate.duration = pulsate.scale.keys.LastOrDefault().time;
            pulsate.elapsed = 0f;
            pulsate.active = true;

            // If the GameObject was previously inactive, enable it.
            gameObject.SetActive(true);

            return pulsate;
        }

        /// <summary>
        /// Leaves the scale at its current value and queues no callback.
        /// </summary>
        public void StopPulsate()
        {
            pulsate.active = false;
        }

        /// <summary>
        /// Takes the current Text content as the full target, then builds word end offsets from it:
        /// 0 first, then every index where a non-space is followed by whitespace, then the length.
        /// Empty text gives [0, 0].
        /// </summary>
        public TextReveal RevealText(Action callback = null)
        {
            _text = GetComponent<Text>();
            textReveal.text = _text.text;

            List<int> wordEnds = new List<int>();
            wordEnds.Add(0);

            // Stops one short of the end because each step reads the character at i + 1.
            for (int i = 0; i < textReveal.text.Length - 1; i++)
            {
                if ((!Char.IsWhiteSpace(textReveal.text[i])) && (Char.IsWhiteSpace(textReveal.text[i + 1])))
                {
                    wordEnds.Add(i + 1);
                }
            }
            wordEnds.Add(textReveal.text.Length);
            textReveal.wordEnds = wordEnds.ToArray();

            // Cleared so that nothing shows during any delay before the first reveal step.
            _text.text = string.Empty;
            textReveal.callback = callback;
            textReveal.elapsed = 0f;
            textReveal.active = true;

            // If the GameObject was previously inactive, enable it.
            gameObject.SetActive(true);

            return textReveal;
        }

        /// <summary>
        /// The Text keeps its old content until the first Update after any delay has passed.
        /// </summary>
        public NumberIncrement IncrementNumber(int from, int to, Action callback = null)
        {
            _text = GetComponent<Text>();

            numberIncrement.callback = callback;
            numberIncrement.elapsed = 0f;
            numberIncrement.from = from;
            numberIncrement.to = to;
            numberIncrement.active = true;

            // If the GameObject was previously inactive, enable it.
            gameObject.SetActive(true);

            return numberIncrement;
        }

        /// <summary>
        /// Calls Awake directly when _rectTransform is still unset, so position can be written
        /// here; that call also repeats the startOnWake checks for glow and pulsate.
        /// </summary>
        public Move Move(Action callback = null)
        {
            if (_rectTransform == null) Awake();

            move.callback = callback;
            move.elapsed = 0f;
            move.duration = move.position.keys.LastOrDefault().time;
            // Delta is fixed here, so changing from or to during the move does not affect
            // UpdateMove.
            move.delta = move.to - move.from;
            move.active = true;
            position = move.from;

            // If the GameObject was previously inactive, enable it.
            gameObject.SetActive(true);

            return move;
        }

        /// <summary>
        /// Starts from wherever the object is now, read in the current frame of reference, and sets
        /// to the given target.
        /// </summary>
        public Move Move(Vector3 positionTo, Action callback = null)
        {
            if (_rectTransform == null) Awake();

            move.callback = callback;
            move.from = position;
            move.to = positionTo;
            move.elapsed = 0f;
            move.duration = move.position.keys.LastOrDefault().time;
            move.delta = move.to - move.from;
            move.active = true;

            // If the GameObject was previously inactive, enable it.
            gameObject.SetActive(true);

            return move;
        }
    }
}
