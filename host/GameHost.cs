// Runs the game the way the Unity player would: builds scenes, steps frames and feeds input from
// text commands. Commands: wait SECONDS, click NAME, hover NAME, drag NAME NAME, scroll AMOUNT,
// hold NAME SECONDS, key AXIS, type NAME TEXT, toggle NAME, choose NAME INDEX, show, sounds, quit. NAME is a
// GameObject name or a path suffix such as HudUIView/SaveButton, NAME#N the N-th of them (from 0) in the order show prints them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public class GameHost
	{
		public bool Quit { get; private set; }

		GameObject hovered;

		public GameHost(bool dev)
		{
			Engine.Reset();
			SceneBuilders.Register(dev);
			SceneManager.LoadScene("Boot");
			Engine.Step();
		}

		public string Execute(string line)
		{
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return "";
			try
			{
				switch (words[0])
				{
					case "wait": Engine.Run(Number(words[1])); return "";
					case "click": return Click(Find(words[1]), 0);
					case "hold": return Click(Find(words[1]), Number(words[2]));
					case "hover": return Hover(Find(words[1]));
					case "drag": return Drag(Find(words[1]), Find(words[2]));
					case "scroll": Input.SetScroll(Number(words[1])); Engine.Step(); return "";
					case "key": return Key(words[1]);
					case "type": return Type(Find(words[1]), words.Length > 2 ? words[2] : "");
					case "toggle": return Toggle(Find(words[1]));
					case "choose": return Choose(Find(words[1]), (int)Number(words[2]));
					case "show": return Show();
					case "sounds": return Sounds();
					case "quit": Quit = true; return "";
					default: return "unknown command: " + words[0];
				}
			}
			catch (HostException e)
			{
				return e.Message;
			}
			catch (IndexOutOfRangeException)
			{
				return "missing argument: " + line;
			}
		}

		static float Number(string word)
		{
			return float.Parse(word, CultureInfo.InvariantCulture);
		}

		/// <summary>The active GameObject whose name or path ends with NAME; NAME#N is the N-th of them, counted from 0 in the order Show prints them.</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('#');
			GameObject found = parts.Length == 1 ? GameObject.Find(name) : Active()
				.Where(t => PathOf(t) == parts[0] || PathOf(t).EndsWith("/" + parts[0])).Select(t => t.gameObject).ElementAtOrDefault(int.Parse(parts[1]));
			return found ?? throw new HostException("no active object " + name);
		}

		/// <summary>The active objects in the order Show prints them: each root, then its active children depth first.</summary>
		static IEnumerable<Transform> Active()
		{
			return Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).SelectMany(Active);
		}

		static IEnumerable<Transform> Active(Transform t)
		{
			if (!t.gameObject.activeSelf)
				return Enumerable.Empty<Transform>();
			return Enumerable.Range(0, t.childCount).SelectMany(i => Active(t.GetChild(i))).Prepend(t);
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		static PointerEventData Pointer(GameObject target)
		{
			var data = new PointerEventData(EventSystem.current);
			data.position = ScreenPoint(target);
			data.pointerPress = target;
			return data;
		}

		static Vector2 ScreenPoint(GameObject target)
		{
			Camera camera = Camera.main;
			if (target.GetComponent<RectTransform>() != null || camera == null)
				return target.transform.position;
			return camera.WorldToScreenPoint(target.transform.position);
		}

		static void Send<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> handle)
		{
			foreach (T handler in target.GetComponents<T>())
				Engine.Guard(() => handle(handler, data));
		}

		// Presses the pointer on the target, keeps it down for the given seconds of game time, and releases it there.
		string Click(GameObject target, float seconds)
		{
			Button button = target.GetComponent<Button>();
			PointerEventData data = Pointer(target);
			Input.SetMouse(data.position, true);
			Send<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
			if (seconds > 0)
				Engine.Run(seconds);
			Input.SetMouse(data.position, false);
			Send<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
			string result = "";
			if (button == null)
				Send<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick(d));
			else if (button.interactable)
				Engine.Guard(button.onClick.Invoke);
			else
				result = target.name + " is not interactable";
			Engine.Step();
			return result;
		}

		string Hover(GameObject target)
		{
			if (hovered != null && hovered != target)
				Send<IPointerExitHandler>(hovered, Pointer(hovered), (h, d) => h.OnPointerExit(d));
			hovered = target;
			Send<IPointerEnterHandler>(target, Pointer(target), (h, d) => h.OnPointerEnter(d));
			Engine.Step();
			return "";
		}

		string Drag(GameObject from, GameObject to)
		{
			PointerEventData data = Pointer(from);
			data.pressPosition = data.position;
			data.pointerDrag = from;
			Input.SetMouse(data.position, true);
			Send<IPointerDownHandler>(from, data, (h, d) => h.OnPointerDown(d));
			Engine.Step();
			data.dragging = true;
			Vector2 start = data.position, end = ScreenPoint(to);
			for (int step = 1; step <= 5; step++)
			{
				Vector2 next = Vector2.Lerp(start, end, step / 5f);
				data.delta = next - data.position;
				data.position = next;
				Input.SetMouse(next, true);
				Send<IDragHandler>(from, data, (h, d) => h.OnDrag(d));
				if (step == 1)
				{
					Send<IPointerExitHandler>(from, data, (h, d) => h.OnPointerExit(d));
					Send<IPointerEnterHandler>(to, data, (h, d) => h.OnPointerEnter(d));
				}
				Engine.Step();
			}
			Engine.Run(0.5f); // the pointer rests on the target a moment before it is released
			data.dragging = false;
			Input.SetMouse(data.position, false);
			Send<IPointerUpHandler>(from, data, (h, d) => h.OnPointerUp(d));
			Engine.Step();
			return "";
		}

		string Key(string axis)
		{
			Input.SetAxis(axis, 1);
			Engine.Step();
			Input.SetAxis(axis, 0);
			Engine.Step();
			return "";
		}

		string Type(GameObject target, string text)
		{
			InputField input = target.GetComponent<InputField>();
			if (input == null)
				throw new HostException(target.name + " takes no text");
			Engine.Guard(() => input.text = text);
			Engine.Step();
			return "";
		}

		string Toggle(GameObject target)
		{
			Toggle toggle = target.GetComponent<Toggle>();
			if (toggle == null)
				throw new HostException(target.name + " is no toggle");
			Engine.Guard(() => toggle.isOn = !toggle.isOn);
			Engine.Step();
			return "";
		}

		string Choose(GameObject target, int index)
		{
			TMP_Dropdown dropdown = target.GetComponent<TMP_Dropdown>();
			if (dropdown == null)
				throw new HostException(target.name + " is no dropdown");
			Engine.Guard(() => dropdown.value = index);
			Engine.Step();
			return "";
		}

		/// <summary>What the audio device was asked for: the sounds started, the loops still playing, the muted buses and the playlist.</summary>
		static string Sounds()
		{
			return "played: " + string.Join(", ", MasterAudio.PlayedSounds)
				+ "\nlooping: " + string.Join(", ", MasterAudio.PlayingSounds.Select(s => s.SoundGroupName))
				+ "\nmuted buses: " + string.Join(", ", MasterAudio.MutedBuses.OrderBy(b => b, StringComparer.Ordinal))
				+ "\nplaylist: " + MasterAudio.CurrentPlaylistClip + " at volume " + MasterAudio.PlaylistVolume.ToString("0.##", CultureInfo.InvariantCulture);
		}

		/// <summary>The active objects as an indented tree, with their texts and control states.</summary>
		public static string Show()
		{
			var text = new StringBuilder();
			foreach (Transform t in Active())
				Show(t, text);
			return text.ToString().TrimEnd();
		}

		static void Show(Transform t, StringBuilder text)
		{
			text.Append(' ', PathOf(t).Count(c => c == '/') * 2).Append(t.name);
			foreach (Component c in t.GetComponents<Component>())
			{
				if (c is TMP_Text label && label.text.Length > 0)
					text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
				else if (c is Button button)
					text.Append(button.interactable ? " [button]" : " [button, not interactable]");
				else if (c is Toggle toggle)
					text.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
				else if (c is Slider slider)
					text.Append(" [slider ").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
				else if (c is InputField input)
					text.Append(" [input \"").Append(input.text).Append("\"]");
				else if (c is TMP_Dropdown dropdown)
					text.Append(" [dropdown ").Append(dropdown.value).Append(']');
			}
			text.Append('\n');
		}
	}

	public class HostException : Exception
	{
		public HostException(string message) : base(message) { }
	}
}
