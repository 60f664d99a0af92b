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
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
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
		// The first active and enabled event system.
		public static EventSystem current
		{
			get
			{
				foreach (Component c in EngineHost.comps) { EventSystem e = c as EventSystem; if (e != null && e.isActiveAndEnabled) return e; }
				return null;
			}
		}
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position, pressPosition, delta;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public RectTransform rectTransform
		{
			get { if (!(transform is RectTransform)) gameObject.AddComponent<RectTransform>(); return (RectTransform)transform; }
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] int m_FontSize = 14;
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite = null;
		[SerializeField] float m_FillAmount = 1f;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture = null;
		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public virtual bool IsInteractable() { return m_Interactable; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
		// What a tap does: runs onClick when the button is active and interactable.
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
	}

	public class Toggle : Selectable
	{
		[SerializeField] bool m_IsOn = true;
		public bool isOn { get { return m_IsOn; } set { m_IsOn = value; } }
	}

	public class Slider : Selectable
	{
		[SerializeField] float m_MinValue = 0f, m_MaxValue = 1f, m_Value = 0f;
		[SerializeField] bool m_WholeNumbers = false;
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; this.value = m_Value; } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; this.value = m_Value; } }
		public float value
		{
			get { return m_Value; }
			set { float v = Mathf.Clamp(value, m_MinValue, m_MaxValue); m_Value = m_WholeNumbers ? Mathf.Round(v) : v; }
		}
		public float normalizedValue { get { return Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value); } set { value = Mathf.Lerp(m_MinValue, m_MaxValue, value); } }
	}

	public class Dropdown : Selectable
	{
		[System.Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;
			[SerializeField] Sprite m_Image;
			public OptionData() { }
			public OptionData(string text) { m_Text = text; }
			public OptionData(Sprite image) { m_Image = image; }
			public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
			public string text { get { return m_Text; } set { m_Text = value; } }
			public Sprite image { get { return m_Image; } set { m_Image = value; } }
		}

		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value = 0;
		public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
		// Kept within the options; ignored while there are none.
		public int value
		{
			get { return m_Value; }
			set { if (m_Options.Count > 0) m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1); }
		}
		public void ClearOptions() { m_Options.Clear(); m_Value = 0; }
		public void AddOptions(List<string> options) { foreach (string s in options) m_Options.Add(new OptionData(s)); }
		public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); }
		public void RefreshShownValue() { }
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content = null;
		[SerializeField] float m_Horizontal = 0f, m_Vertical = 1f;
		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public float horizontalNormalizedPosition { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public float verticalNormalizedPosition { get { return m_Vertical; } set { m_Vertical = value; } }
	}
}
