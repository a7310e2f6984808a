// Stand-in for Unity's UI (UnityEngine.UI): the components keep their state (texts, colours,
// sprites, alpha, values) and the controls raise their events when the player uses them.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		public Font font { get; set; } = new Font();
		public FontStyle fontStyle { get; set; }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1;
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		bool on;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		float v;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1;
		public bool wholeNumbers { get; set; }
		public float value
		{
			get { return v; }
			set
			{
				float n = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
				if (n == v) return;
				v = n; onValueChanged.Invoke(n);
			}
		}
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text;
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
		}
		public class DropdownEvent : UnityEvent<int> { }
		int v;
		public List<OptionData> options { get; set; } = new List<OptionData>();
		public Text captionText { get; set; }
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		public int value
		{
			get { return v; }
			set
			{
				int n = Mathf.Clamp(value, 0, Mathf.Max(options.Count - 1, 0));
				if (n == v) return;
				v = n; RefreshShownValue(); onValueChanged.Invoke(n);
			}
		}
		public void RefreshShownValue() { if (captionText != null && v < options.Count) captionText.text = options[v].text; }
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public string text { get; set; } = "";
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
	}

	public class ScrollRect : Behaviour
	{
		public RectTransform content { get; set; }
	}
}

namespace UnityEngine
{
	// Unity keeps CanvasGroup in UnityEngine.
	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1;
		public bool interactable { get; set; } = true;
	}
}
