// Stand-in for Unity's UI: components that keep what is set; a Button press runs its listeners.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
				call();
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public struct SpriteState
	{
		public Sprite pressedSprite { get; set; }
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
		public SpriteState spriteState { get; set; }

		// the graphic it draws with: the Image on its object
		public Image image
		{
			get { return GetComponent<Image>(); }
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		// listeners added at run time are not copied with the object
		internal override void AfterClone()
		{
			onClick = new ButtonClickedEvent();
		}
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class Toggle : Selectable
	{
		public bool isOn { get; set; } = true;
	}

	public class Scrollbar : Selectable
	{
	}

	public class ScrollRect : Behaviour
	{
		public float verticalNormalizedPosition { get; set; }
	}

	public class Slider : Selectable
	{
		public float maxValue { get; set; } = 1f;
		/// <summary>
		/// The value is not clamped to maxValue here, unlike Unity's Slider.
		/// </summary>
		public float value { get; set; }
	}
}
