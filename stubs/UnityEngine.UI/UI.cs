// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): the components' state, no drawing.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;

		// a fade the renderer draws; nothing is drawn here
		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { }
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
		public Font font;
		public TextAnchor alignment;
		public float lineSpacing = 1;

		/// <summary>
		/// Width is only the character count times fontSize, so 5 characters at 14 give 70; Unity
		/// measures the laid-out glyphs.
		/// </summary>
		public float preferredWidth { get { return text.Length * fontSize; } }
	}

	public class Image : Graphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		public Sprite sprite;
		public Type type;

		public void SetNativeSize()
		{
			if (sprite == null) return;
			RectTransform rect = GetComponent<RectTransform>();
			rect.offsetMax = new Vector2(sprite.rect.width / 2, sprite.rect.height / 2);
			rect.offsetMin = new Vector2(-sprite.rect.width / 2, -sprite.rect.height / 2);
		}
	}

	public class Outline : Behaviour { }

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public Image image;
	}
}
