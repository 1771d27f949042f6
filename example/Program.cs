// The start: plays the Unity player's part. It builds the placeholder scene (Scene.cs), runs a first frame,
// then runs frames on typed commands from standard input, one a line (the README lists them).
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	public static void Main() {
		Scene.Build();
		// One frame runs before any command, so every script's Start and a first OnGUI pass have
		// run and the screen command already has controls to list.
		Engine.RunFrame();
		string line;
		// Reading stops at the end of input, or once a script has called Application.Quit, which
		// only sets quitRequested.
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
			Run(line.Trim());
		}
	}

	static void Run(string line) {
		// Only the command word is split off, so the text after it keeps its spaces: "click Start
		// Game" gives the argument "Start Game".
		string[] words = line.Split(' ', 2);
		string argument = words.Length > 1 ? words[1] : string.Empty;
		// The two-part commands split the argument at every space. "axis Joy1X 0.7" gives
		// ["Joy1X", "0.7"]; a double space adds an empty third part, which fails the length check.
		string[] pair = argument.Split(' ');
		KeyCode key;
		int number;
		float value;
		switch (words[0]) {
		case "press":
		case "release":
			// Key names match without regard to case, so "press leftarrow" presses LeftArrow.
			if (!Enum.TryParse(argument, true, out key)) {
				Console.WriteLine("no such key: " + argument);
				return;
			}
			if (words[0] == "press") Engine.Press(key); else Engine.Release(key);
			break;
		case "axis":
			// Invariant culture, so "0.5" parses the same under any system locale.
			if (pair.Length != 2 || !float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
				Console.WriteLine("usage: axis NAME VALUE");
				return;
			}
			Engine.SetAxis(pair[0], value);
			break;
		case "slider":
			if (pair.Length != 2 || !int.TryParse(pair[0], out number) || !float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
				Console.WriteLine("usage: slider N VALUE");
				return;
			}
			Engine.SetSlider(number, value);
			break;
		case "click":
			Engine.Click(argument);
			break;
		case "type":
			Engine.Type(argument);
			break;
		case "wait":
			if (!int.TryParse(argument, out number)) {
				Console.WriteLine("usage: wait N");
				return;
			}
			// Stops early if a frame asks to quit, and returns rather than breaking, so no extra
			// frame follows the N.
			for (int i = 0; i < number && !Engine.quitRequested; i++) {
				Engine.RunFrame();
			}
			return;
		case "screen":
			PrintScreen();
			return;
		case "":
			return;
		default:
			Console.WriteLine("unknown command: " + line);
			return;
		}
		// Each input command is followed by exactly one frame. GetKeyDown sees a press in that
		// frame only, because RunFrame clears the keys that went down.
		Engine.RunFrame();
	}

	static void PrintScreen() {
		foreach (GuiControl control in Engine.screen) {
			Console.WriteLine(control);
		}
		foreach (GameObject go in Engine.Visible()) {
			Transform root = go.transform;
			while (root.parent != null) {
				root = root.parent;
			}
			// A nested object is named by its topmost ancestor and itself, skipping any levels
			// between: HealthBar under PlayerHUD prints as "PlayerHUD/HealthBar" followed by its
			// transform.position.
			string shown = (root == go.transform ? go.name : root.name + "/" + go.name) + " " + go.transform.position;
			TextMesh text = go.GetComponent<TextMesh>();
			if (text != null) {
				shown += " \"" + text.text + "\"";
			}
			// Visible returns only objects whose renderer is set and enabled, so renderer is never
			// null here.
			Texture texture = go.renderer.material.GetTexture("_MainTex");
			if (texture != null) {
				shown += " [" + texture.name + "]";
			}
			Console.WriteLine(shown);
		}
	}
}
