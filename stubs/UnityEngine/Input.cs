// Stand-in for the game engine (UnityEngine): Input, the keys, mouse and touches of this frame as
// the host set them (EngineHost.PressKey / ReleaseKey / SetMouse); Touch and TouchPhase.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_PendingDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static bool s_MouseHeld;
		static bool s_PendingMouseDown;
		static bool s_MouseDown;

		public static Vector3 mousePosition { get; private set; }

		/// <summary>True during the frame the key went down.</summary>
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

		public static bool anyKeyDown { get { return s_Down.Count > 0 || s_MouseDown; } }

		/// <summary>Button 0 (the host's mouse has one button) is held.</summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }

		/// <summary>Button 0 went down this frame.</summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }

		internal static void PressKey(KeyCode key)
		{
			s_PendingDown.Add(key);
		}

		internal static void SetMouse(Vector3 position, bool buttonHeld)
		{
			mousePosition = position;
			if (buttonHeld && !s_MouseHeld)
				s_PendingMouseDown = true;
			s_MouseHeld = buttonHeld;
		}

		internal static void BeginFrame()
		{
			s_Down.UnionWith(s_PendingDown);
			s_PendingDown.Clear();
			s_MouseDown = s_PendingMouseDown;
			s_PendingMouseDown = false;
		}

		internal static void EndFrame()
		{
			s_Down.Clear();
			s_MouseDown = false;
		}

		internal static void Reset()
		{
			s_PendingDown.Clear();
			s_Down.Clear();
			s_MouseHeld = false;
			s_PendingMouseDown = false;
			s_MouseDown = false;
			mousePosition = Vector3.zero;
		}
	}

	public struct Touch
	{
		public int fingerId { get; private set; }
		public Vector2 position { get; private set; }
		public Vector2 deltaPosition { get; private set; }
		public float deltaTime { get; private set; }
		public TouchPhase phase { get; private set; }
	}

	public enum TouchPhase
	{
	}
}
