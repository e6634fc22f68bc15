// Stand-in for TextMesh Pro (TMPro): TMP_Text, TextMeshProUGUI, TextMeshPro holding their text and style, and TMP_Dropdown with its options and value.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
	[Flags]
	public enum FontStyles
	{
		Normal = 0x0,
		Bold = 0x1,
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = string.Empty;

		public virtual string text { get { return m_text; } set { m_text = value; } }

		public FontStyles fontStyle { get; set; }
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TextMeshPro : TMP_Text
	{
	}

	public class TMP_Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] private string m_Text;

			public OptionData(string text) { m_Text = text; }

			public string text { get { return m_Text; } }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] private List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] private int m_Value;
		[SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

		public List<OptionData> options { get { return m_Options; } }

		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } }

		// The index of the chosen option, clamped to the options; onValueChanged is raised only on a change.
		public int value
		{
			get { return m_Value; }
			set
			{
				if (m_Options.Count == 0)
					return;
				value = Math.Clamp(value, 0, m_Options.Count - 1);
				if (value == m_Value)
					return;
				m_Value = value;
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		public void AddOptions(List<OptionData> options)
		{
			m_Options.AddRange(options);
		}

		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
		}
	}
}
