// Stand-in for the Unity engine: keys, axes, time, screen, GUI and application calls, all set or read by the host.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None, Backspace, Tab, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		RightShift, LeftShift, RightControl, LeftControl,
		Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5, Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
		Joystick2Button0, Joystick2Button1, Joystick2Button2, Joystick2Button3, Joystick2Button4, Joystick2Button5, Joystick2Button6, Joystick2Button7, Joystick2Button8, Joystick2Button9,
		Joystick3Button0, Joystick3Button1, Joystick3Button2, Joystick3Button3, Joystick3Button4, Joystick3Button5, Joystick3Button6, Joystick3Button7, Joystick3Button8, Joystick3Button9,
		Joystick4Button0, Joystick4Button1, Joystick4Button2, Joystick4Button3, Joystick4Button4, Joystick4Button5, Joystick4Button6, Joystick4Button7, Joystick4Button8, Joystick4Button9,
	}

	public static class Input {
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> wentDown = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return wentDown.Contains(key); }
		/// <summary>
		/// An axis that was never set reads 0 here; Unity throws for an axis name it does not
		/// define.
		/// </summary>
		public static float GetAxis(string axisName) { float v; axes.TryGetValue(axisName, out v); return v; }
	}

	public static class Time {
		/// <summary>
		/// Time.time comes from this count and moves 0.02 per RunFrame however long a frame takes,
		/// while Unity's follows the real clock.
		/// </summary>
		internal static int frameCount;
		// the scripts count fixed frames at 50 a second
		public static float time { get { return frameCount * 0.02f; } }
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Application {
		/// <summary>
		/// An unregistered name throws here, while Unity logs an error instead.
		/// </summary>
		public static void LoadLevelAdditive(string name) { Engine.levels[name](); }
		public static void Quit() { Engine.quitRequested = true; }
	}

	// one control that an OnGUI pass put on screen
	public class GuiControl {
		public string kind, text;
		public override string ToString() { return "[" + kind + "] " + text; }
	}

	public static class GUI {
		internal static List<GuiControl> pass = new List<GuiControl>();
		internal static List<string> clicks = new List<string>();
		internal static string typed;
		internal static Dictionary<int, float> sliders = new Dictionary<int, float>();

		internal static void Put(string kind, string text) { pass.Add(new GuiControl { kind = kind, text = text }); }
		internal static bool Clicked(string kind, string text) {
			Put(kind, text);
			return clicks.Remove(text);
		}
		/// <summary>
		/// The rectangle is ignored; the button reports a click when the host has queued its text.
		/// </summary>
		public static bool Button(Rect position, string text) { return Clicked("button", text); }
		public static void Label(Rect position, string text) { Put("label", text); }
	}

	public static class GUILayout {
		public static bool Button(string text) { return GUI.Clicked("button", text); }
		public static void Label(string text) { GUI.Put("label", text); }
		public static string TextField(string text) {
			if (GUI.typed != null) { text = GUI.typed; GUI.typed = null; }
			GUI.Put("field", text);
			return text;
		}
		public static float HorizontalSlider(float value, float leftValue, float rightValue) {
			int number = GUI.pass.FindAll(c => c.kind.StartsWith("slider")).Count + 1;
			if (GUI.sliders.ContainsKey(number)) value = Mathf.Clamp(GUI.sliders[number], leftValue, rightValue);
			GUI.Put("slider " + number, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			return value;
		}
		public static bool Toggle(bool value, string text) {
			if (GUI.clicks.Remove(text)) value = !value;
			GUI.Put(value ? "toggle on" : "toggle off", text);
			return value;
		}
		public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
