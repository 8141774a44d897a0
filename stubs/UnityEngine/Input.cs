// Stand-in for the Unity engine's Input: the mouse, the keys and the touches that the host feeds,
// each press lasting one frame (a tap is a press, then a release on the next frame; a touch
// follows the mouse, as on a device).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static Vector3 s_mousePosition;
		internal static bool s_mouseHeld, s_mouseDown;
		internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		internal static readonly List<Touch> s_touches = new List<Touch>();

		public static Vector3 mousePosition { get { return s_mousePosition; } }

		public static bool GetMouseButton(int button) { return button == 0 && s_mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }

		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

		public static bool anyKey { get { return s_keysDown.Count > 0 || s_mouseHeld; } }

		public static int touchCount { get { return s_touches.Count; } }

		public static Touch GetTouch(int index) { return s_touches[index]; }

		// Host side: the state of the next frame.
		internal static void Press(Vector2 point)
		{
			s_mousePosition = point;
			s_mouseHeld = s_mouseDown = true;
			s_touches.Add(new Touch { position = point, phase = TouchPhase.Began });
		}

		internal static void Release()
		{
			s_mouseHeld = false;
			s_touches.Add(new Touch { position = s_mousePosition, phase = TouchPhase.Ended });
		}

		internal static void EndFrame()
		{
			s_mouseDown = false;
			s_keysDown.Clear();
			s_touches.Clear();
		}
	}
}
