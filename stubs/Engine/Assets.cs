// Stand-in for Unity's assets and render-side components: Material, Texture, Sprite, Mesh,
// TextAsset, AudioClip, Font; Renderer, MeshRenderer, MeshFilter, TextMesh,
// LineRenderer, ParticleSystem, Animator, Animation, Projector, AudioSource.
// Nothing is drawn or played: each keeps the state the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; } = 1;
		public int height { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material() { }
		public Material(Material source) { name = source.name; props = new Dictionary<string, object>(source.props); renderQueue = source.renderQueue; }
		public int renderQueue { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		T Get<T>(string n, T d) { object v; return props.TryGetValue(n, out v) ? (T)v : d; }
		/// <summary>
		/// Always true here; Unity returns false when the material's shader lacks the property.
		/// </summary>
		public bool HasProperty(string n) { return true; }
		public void SetFloat(string n, float v) { props[n] = v; }
		public void SetColor(string n, Color v) { props[n] = v; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public void SetTexture(string n, Texture v) { props[n] = v; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void SetTextureOffset(string n, Vector2 v) { props[n + "_ST"] = v; }
		/// <summary>
		/// Does nothing here; Unity turns the shader keyword on.
		/// </summary>
		public void EnableKeyword(string k) { }
	}

	public class Mesh : Object { }

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; set; } = "";
	}

	public class AudioClip : Object { }

	public enum FontStyle { Normal }
	public struct CharacterInfo { public int advance; }

	// No glyphs here: every character advances by half the font size.
	public class Font : Object
	{
		public int fontSize { get; set; } = 14;
		/// <summary>
		/// Always returns true here; Unity returns false when the character is not in the font's
		/// texture.
		/// </summary>
		public bool GetCharacterInfo(char c, out CharacterInfo info, int size, FontStyle style)
		{
			info = new CharacterInfo { advance = (size > 0 ? size : fontSize) / 2 };
			return true;
		}
	}

	public class Renderer : Component
	{
		Material[] mats = { new Material() };
		public bool enabled { get; set; } = true;
		/// <summary>
		/// material and sharedMaterial give the same object here; in Unity, reading material makes
		/// a per-renderer copy of the shared one.
		/// </summary>
		public Material material { get { return mats[0]; } set { mats[0] = value; } }
		public Material sharedMaterial { get { return mats[0]; } set { mats[0] = value; } }
		public Material[] materials { get { return mats; } set { mats = value; } }
		public Material[] sharedMaterials { get { return mats; } set { mats = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { }


	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[2];
		public int positionCount { get { return points.Length; } set { Array.Resize(ref points, value); } }
		public void SetVertexCount(int n) { positionCount = n; }
		public void SetPosition(int i, Vector3 p) { points[i] = p; }
		public void SetWidth(float a, float b) { startWidth = a; endWidth = b; }
		public void SetColors(Color a, Color b) { startColor = a; endColor = b; }
		public float startWidth { get; set; }
		public float endWidth { get; set; }
		public Color startColor { get; set; }
		public Color endColor { get; set; }
		public bool useWorldSpace { get; set; } = true;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { isPlaying = true; if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.isPlaying = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { isPlaying = false; if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.isPlaying = false; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed { get; set; } = 1;
		public string state { get; private set; }
		public void SetTrigger(string n) { parameters[n] = true; }
		/// <summary>
		/// The state switches at once here and the duration is ignored, while Unity blends over it.
		/// </summary>
		public void CrossFade(string s, float duration) { state = s; }
		public void CrossFade(string s, float duration, int layer) { state = s; }
		public void CrossFade(string s, float duration, int layer, float normalizedTime) { state = s; }
		/// <summary>
		/// Fixed length 1 here whatever the state; Unity reports the current state's real length.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { length = 1, speedMultiplier = speed }; }
	}

	public struct AnimatorStateInfo { public float length, speedMultiplier; }

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1, time, length = 1;
		public int layer;
	}

	public class Animation : Behaviour, IEnumerable<AnimationState>
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		float playingUntil = -1;
		// A clip plays for its length (a second when it has none).
		public bool isPlaying { get { return Time.time < playingUntil; } }
		public string playing { get; private set; }
		public AnimationState this[string n]
		{
			get { AnimationState s; if (!states.TryGetValue(n, out s)) states[n] = s = new AnimationState { name = n }; return s; }
		}
		public bool Play(string n)
		{
			AnimationState s = this[n];
			playing = n;
			playingUntil = Time.time + (s.clip != null ? s.clip.length : s.length) / Math.Max(Math.Abs(s.speed), 1e-3f);
			return true;
		}
		/// <summary>
		/// fadeLength is ignored: the clip starts at once, unlike Unity's blend.
		/// </summary>
		public void CrossFade(string n, float fadeLength) { Play(n); }
		public void Stop() { playingUntil = -1; }
		public void Stop(string n) { if (playing == n) Stop(); }
		public bool IsPlaying(string n) { return isPlaying && playing == n; }
		public IEnumerator<AnimationState> GetEnumerator() { return states.Values.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class Projector : Behaviour
	{
		public Material material { get; set; } = new Material();
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop here; in Unity it turns false when a non-looping clip
		/// ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public enum WrapMode { Default = 0, Loop = 2, PingPong = 4 }

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	// Evaluates its keys with Hermite curves between keyframes, wrapping before the first and
	// after the last key as its wrap modes say.
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];
		public WrapMode preWrapMode, postWrapMode;
		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public int length { get { return keys.Length; } }
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
		{
			float s = (v1 - v0) / (t1 - t0);
			return new AnimationCurve(new Keyframe(t0, v0, 0, s), new Keyframe(t1, v1, s, 0));
		}
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (keys.Length == 1) return keys[0].value;
			float start = keys[0].time, end = keys[keys.Length - 1].time, len = end - start;
			if (t < start) t = Wrap(t, start, len, preWrapMode);
			else if (t > end) t = Wrap(t, start, len, postWrapMode);
			for (int i = 0; i < keys.Length - 1; i++)
			{
				Keyframe a = keys[i], b = keys[i + 1];
				if (t > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0) return b.value;
				float u = (t - a.time) / dt, u2 = u * u, u3 = u2 * u;
				return (2 * u3 - 3 * u2 + 1) * a.value + (u3 - 2 * u2 + u) * dt * a.outTangent
					+ (-2 * u3 + 3 * u2) * b.value + (u3 - u2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
		static float Wrap(float t, float start, float len, WrapMode mode)
		{
			if (len <= 0) return start;
			if (mode == WrapMode.Loop) return start + Mathf.Repeat(t - start, len);
			if (mode == WrapMode.PingPong) return start + Mathf.PingPong(t - start, len);
			return Mathf.Clamp(t, start, start + len);
		}
	}
}
