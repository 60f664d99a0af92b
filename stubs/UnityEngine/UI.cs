// Stand-in for Unity's UI (UnityEngine.UI), UnityEvent and the event system: plain state, no layout, drawing or pointer input (plain engine stand-in, not the real engine).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		[SerializeField] int m_DragThreshold = 5;
		public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }
	}

	public class PointerEventData { }
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform
		{
			get { if (!(transform is RectTransform)) gameObject.AddComponent<RectTransform>(); return (RectTransform)transform; }
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : MaskableGraphic { }

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		public virtual bool IsInteractable() { return m_Interactable; }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } }
		// What a tap does: runs onClick when the button is active and interactable.
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
	}

	public class Toggle : Selectable
	{
		[SerializeField] bool m_IsOn = true;
		/// <summary>
		/// Setting isOn here raises no onValueChanged and ignores toggle groups, unlike Unity's
		/// Toggle.
		/// </summary>
		public bool isOn { get { return m_IsOn; } set { m_IsOn = value; } }
	}

	public class Slider : Selectable
	{
		[SerializeField] float m_Value = 0f;
		/// <summary>
		/// This stub always clamps to 0..1 and raises no event, while Unity's Slider clamps to its
		/// minValue..maxValue and raises onValueChanged.
		/// </summary>
		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
	}

	public class Dropdown : Selectable
	{
		[System.Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;
			public OptionData(string text) { m_Text = text; }
			public string text { get { return m_Text; } }
		}

		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value = 0;
		public List<OptionData> options { get { return m_Options; } }
		// Kept within the options; ignored while there are none.
		public int value
		{
			get { return m_Value; }
			set { if (m_Options.Count > 0) m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1); }
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] float m_Horizontal = 0f;
		/// <summary>
		/// This stub only stores the number, while Unity's ScrollRect works it out from the content
		/// and viewport bounds and moves the content when it is set.
		/// </summary>
		public float horizontalNormalizedPosition { get { return m_Horizontal; } set { m_Horizontal = value; } }
	}
}
