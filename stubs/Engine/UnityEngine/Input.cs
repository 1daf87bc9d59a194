// Stands in for UnityEngine.Input: touches, mouse and keys. No device exists, so input is injected: InjectTap
// (press one frame, release the next), InjectPress/InjectMove/InjectRelease and InjectKey queue one step per
// frame, which EngineLoop applies at the start of the frame's Update. A touch also works the mouse (button 0).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly Queue<Action> s_Steps = new Queue<Action>();
		static readonly List<Touch> s_Touches = new List<Touch>();
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
		static readonly bool[] s_Mouse = new bool[3];
		static readonly bool[] s_MouseDown = new bool[3];
		static readonly bool[] s_MouseUp = new bool[3];
		static Vector3 s_MousePosition;
		static string s_InputString = "";

		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static bool touchSupported { get { return true; } }
		public static bool mousePresent { get { return false; } }

		// ---- injection ----

		/// <summary>Queues a tap at screen position (x, y): pressed in one frame, released in the next.</summary>
		public static void InjectTap(float x, float y)
		{
			InjectPress(x, y);
			InjectRelease();
		}

		public static void InjectTap(Vector2 position) { InjectTap(position.x, position.y); }

		/// <summary>Queues a frame in which finger 0 goes down at (x, y).</summary>
		public static void InjectPress(float x, float y)
		{
			s_Steps.Enqueue(() =>
			{
				Vector2 p = new Vector2(x, y);
				s_Touches.RemoveAll(t => t.fingerId == 0);
				s_Touches.Add(new Touch { fingerId = 0, position = p, rawPosition = p, phase = TouchPhase.Began, tapCount = 1, pressure = 1f });
				s_MousePosition = new Vector3(x, y, 0f);
				s_Mouse[0] = true;
				s_MouseDown[0] = true;
			});
		}

		/// <summary>Queues a frame in which finger 0 moves to (x, y).</summary>
		public static void InjectMove(float x, float y)
		{
			s_Steps.Enqueue(() =>
			{
				Vector2 p = new Vector2(x, y);
				for (int i = 0; i < s_Touches.Count; i++)
				{
					Touch t = s_Touches[i];
					if (t.fingerId != 0) continue;
					t.deltaPosition = p - t.position;
					t.position = p;
					t.phase = TouchPhase.Moved;
					s_Touches[i] = t;
				}
				s_MousePosition = new Vector3(x, y, 0f);
			});
		}

		/// <summary>Queues a frame in which finger 0 is lifted.</summary>
		public static void InjectRelease()
		{
			s_Steps.Enqueue(() =>
			{
				for (int i = 0; i < s_Touches.Count; i++)
				{
					Touch t = s_Touches[i];
					if (t.fingerId != 0) continue;
					t.phase = TouchPhase.Ended;
					t.deltaPosition = Vector2.zero;
					s_Touches[i] = t;
				}
				if (s_Mouse[0]) s_MouseUp[0] = true;
				s_Mouse[0] = false;
			});
		}

		/// <summary>Queues a key press: down in one frame, up in the next.</summary>
		public static void InjectKey(KeyCode key)
		{
			s_Steps.Enqueue(() => { s_Keys.Add(key); s_KeysDown.Add(key); });
			s_Steps.Enqueue(() => { s_Keys.Remove(key); s_KeysUp.Add(key); });
		}

		/// <summary>Queues typed text for inputString in one frame.</summary>
		public static void InjectText(string text)
		{
			s_Steps.Enqueue(() => { s_InputString = text ?? ""; });
		}

		/// <summary>Number of injected steps not yet applied.</summary>
		public static int pendingInjections { get { return s_Steps.Count; } }

		internal static void BeginFrame()
		{
			s_Touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < s_Touches.Count; i++)
			{
				Touch t = s_Touches[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				s_Touches[i] = t;
			}
			s_KeysDown.Clear();
			s_KeysUp.Clear();
			for (int i = 0; i < 3; i++) { s_MouseDown[i] = false; s_MouseUp[i] = false; }
			s_InputString = "";
			if (s_Steps.Count > 0) s_Steps.Dequeue()();
		}

		internal static void EndFrame() { }

		// ---- queries ----

		public static int touchCount { get { return s_Touches.Count; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Count) throw new ArgumentException("Index out of bounds.");
			return s_Touches[index];
		}

		public static Touch[] touches { get { return s_Touches.ToArray(); } }

		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }

		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_Mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_MouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_MouseUp[button]; }

		public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

		public static bool GetKey(string name) { KeyCode k; return TryKey(name, out k) && GetKey(k); }
		public static bool GetKeyDown(string name) { KeyCode k; return TryKey(name, out k) && GetKeyDown(k); }
		public static bool GetKeyUp(string name) { KeyCode k; return TryKey(name, out k) && GetKeyUp(k); }

		static bool TryKey(string name, out KeyCode key)
		{
			return Enum.TryParse(name, true, out key);
		}

		public static bool anyKey { get { return s_Keys.Count > 0 || s_Mouse[0] || s_Mouse[1] || s_Mouse[2]; } }
		public static bool anyKeyDown { get { return s_KeysDown.Count > 0 || s_MouseDown[0] || s_MouseDown[1] || s_MouseDown[2]; } }

		public static string inputString { get { return s_InputString; } }

		public static float GetAxis(string axisName) { return 0f; }
	}
}
