// Stand-in for Unity's UI (UnityEngine.UI): texts, images, buttons and a scroll view, holding their state. The
// host's `tap` calls a button's onClick as the event system would.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction a) { listeners.Add(a); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		/// <summary>No fading is drawn: the colour is set at once.</summary>
		public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { color = target; }
	}
	public class Text : Graphic { public string text = ""; }
	public class Image : Graphic { }

	public struct ColorBlock { public Color normalColor; }

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		[NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public ColorBlock colors;
		public Image image => GetComponent<Image>();
	}

	public class ScrollRect : Behaviour
	{
		public RectTransform content;
		public float verticalNormalizedPosition = 1f;
	}
}
