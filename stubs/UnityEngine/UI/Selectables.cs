// Stand-in for UnityEngine.UI selectables (Unity engine): Selectable, Button, Toggle, Slider, InputField holding their state and raising their events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		// The object's own Graphic, which the editor assigns when a Selectable is added.
		public Graphic targetGraphic { get { return GetComponent<Graphic>(); } }

		public Image image { get { return targetGraphic as Image; } }

		public virtual bool IsInteractable()
		{
			return m_Interactable;
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } }
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] private bool m_IsOn;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn { get { return m_IsOn; } set { Set(value); } }

		private void Set(bool value)
		{
			if (m_IsOn == value)
				return;
			m_IsOn = value;
			onValueChanged.Invoke(m_IsOn);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private float m_MinValue = 0f;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] protected float m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } }

		public virtual float value { get { return m_Value; } set { Set(value); } }

		// Clamped between minValue and maxValue; onValueChanged is raised only on a change.
		protected virtual void Set(float input)
		{
			float clamped = input < m_MinValue ? m_MinValue : input > m_MaxValue ? m_MaxValue : input;
			if (m_Value == clamped)
				return;
			m_Value = clamped;
			m_OnValueChanged.Invoke(clamped);
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } }

		// Null is stored as ""; onValueChanged is raised only on a change.
		public string text
		{
			get { return m_Text; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (m_Text == value)
					return;
				m_Text = value;
				m_OnValueChanged.Invoke(m_Text);
			}
		}
	}
}
