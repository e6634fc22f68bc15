// Stand-in for UnityEngine.Input (Unity engine): mouse, touches, axes and scroll, set by the host through the stand-in members SetMouse, SetAxis and SetScroll.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Ended = 3
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		private const int MOUSE_BUTTONS = 3;

		private static Vector3 mouse;
		private static readonly bool[] buttonHeld = new bool[MOUSE_BUTTONS];
		private static readonly bool[] buttonUp = new bool[MOUSE_BUTTONS];
		private static Vector2 scroll;
		private static Touch[] currentTouches = new Touch[0];
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		static Input()
		{
			Engine.Resetting += clear;
		}

		private static void clear()
		{
			mouse = Vector3.zero;
			Array.Clear(buttonHeld, 0, MOUSE_BUTTONS);
			Array.Clear(buttonUp, 0, MOUSE_BUTTONS);
			scroll = Vector2.zero;
			currentTouches = new Touch[0];
			axes.Clear();
		}

		// The host is a desktop player: no touch screen.
		public static bool touchSupported { get { return false; } }

		public static Vector3 mousePosition { get { return mouse; } }
		public static Vector2 mouseScrollDelta { get { return scroll; } }

		public static bool GetMouseButtonUp(int button) { return checkButton(button) && buttonUp[button]; }

		private static bool checkButton(int button)
		{
			if (button < 0) throw new ArgumentException("Invalid mouse button index.");
			return button < MOUSE_BUTTONS;
		}

		public static int touchCount { get { return currentTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= currentTouches.Length) throw new ArgumentException("Index out of bounds.");
			return currentTouches[index];
		}

		// A named axis (a key bound to it in Unity's input settings): its value while set.
		public static float GetAxisRaw(string axisName)
		{
			return axes.TryGetValue(axisName, out float v) ? v : 0f;
		}

		// Stand-in: moves the mouse and holds or releases the left button; a release shows in
		// GetMouseButtonUp for the next frame.
		public static void SetMouse(Vector3 position, bool held)
		{
			mouse = position;
			int button = 0;
			if (!held && buttonHeld[button]) buttonUp[button] = true;
			buttonHeld[button] = held;
		}

		// Stand-in: the value of a named axis, kept until set again (0 releases it).
		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		// Stand-in: the mouse wheel's movement in the next frame.
		public static void SetScroll(float amount)
		{
			scroll = new Vector2(0f, amount);
		}

		// Stand-in: called by the Engine at the end of each frame; the Up flags and the wheel last one frame.
		public static void EndFrame()
		{
			Array.Clear(buttonUp, 0, MOUSE_BUTTONS);
			scroll = Vector2.zero;
		}
	}
}
