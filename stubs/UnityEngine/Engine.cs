// Stand-in for the Unity engine: what the Unity player does for the scripts. The host builds the scene,
// marks prefabs, registers levels, sets the input and runs the frames through this class.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static Dictionary<string, System.Action> levels = new Dictionary<string, System.Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly string[] phases = { "FixedUpdate", "Update", "LateUpdate", "OnGUI" };

		public static bool quitRequested;
		// what the scripts threw, as the Unity console would show it
		public static List<string> errors = new List<string>();
		// what the last OnGUI pass put on screen, in order
		public static List<GuiControl> screen = new List<GuiControl>();

		public static void Reset() {
			objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); levels.Clear(); errors.Clear(); screen.Clear();
			Input.held.Clear(); Input.wentDown.Clear(); Input.axes.Clear(); Input.mousePosition = Vector3.zero;
			GUI.pass.Clear(); GUI.clicks.Clear(); GUI.sliders.Clear(); GUI.typed = null;
			Time.frameCount = 0;
			quitRequested = false;
		}

		public static void RegisterLevel(string name, System.Action build) { levels[name] = build; }

		// makes the hierarchy an asset: not found, not hit, its scripts never run; Instantiate copies it into the scene
		public static GameObject Prefab(GameObject root) {
			root.isAsset = true;
			objects.Remove(root);
			behaviours.RemoveAll(b => b.gameObject == root);
			foreach (Transform child in root.transform) Prefab(child.gameObject);
			return root;
		}

		public static void Press(KeyCode key) { if (Input.held.Add(key)) Input.wentDown.Add(key); }
		public static void Release(KeyCode key) { Input.held.Remove(key); }
		public static void SetAxis(string axisName, float value) { Input.axes[axisName] = value; }
		public static void Click(string text) { GUI.clicks.Add(text); }
		public static void Type(string text) { GUI.typed = text; }
		public static void SetSlider(int number, float value) { GUI.sliders[number] = value; }

		public static List<GameObject> Visible() {
			return objects.FindAll(go => go.renderer != null && go.renderer.enabled);
		}

		public static void RunFrame() {
			MonoBehaviour[] scripts = behaviours.ToArray();
			foreach (MonoBehaviour script in scripts) {
				// Start runs here for disabled scripts too, while Unity waits until a script is
				// enabled.
				if (!script.started && !script.destroyed) {
					script.started = true;
					Call(script, "Start");
				}
			}
			GUI.pass = new List<GuiControl>();
			// Each phase runs once per frame, so FixedUpdate and OnGUI each run exactly once.
			// Unity may run FixedUpdate zero or several times a frame and calls OnGUI for several
			// events.
			foreach (string phase in phases) {
				foreach (MonoBehaviour script in scripts) {
					if (!script.destroyed && script.enabled) Call(script, phase);
				}
			}
			screen = GUI.pass;
			GUI.clicks.Clear(); GUI.sliders.Clear(); GUI.typed = null;
			Object[] doomed = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object obj in doomed) {
				if (obj is GameObject) DestroyTree((GameObject)obj);
				else if (obj is Component) DestroyComponent((Component)obj);
			}
			Input.wentDown.Clear();
			Time.frameCount++;
		}

		static void Call(MonoBehaviour script, string methodName) {
			string key = script.GetType().FullName + "." + methodName;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method)) {
				method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
				methods[key] = method;
			}
			if (method == null) return;
			try {
				method.Invoke(script, null);
			} catch (TargetInvocationException e) {
				errors.Add(e.InnerException.ToString());
				System.Console.Error.WriteLine(e.InnerException);
			}
		}

		static void DestroyComponent(Component c) {
			c.destroyed = true;
			c.gameObject.components.Remove(c);
			behaviours.Remove(c as MonoBehaviour);
		}

		static void DestroyTree(GameObject go) {
			if (go.destroyed) return;
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			behaviours.RemoveAll(b => b.gameObject == go);
			objects.Remove(go);
			foreach (Transform child in go.transform) DestroyTree(child.gameObject);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		// copies the whole hierarchy; references inside it point to the copy, arrays are copied
		internal static GameObject Copy(GameObject original) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				for (System.Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType) {
					// Only public fields are carried over, including types Unity would not
					// serialize: a dictionary stays shared with the original here, while Unity's
					// clone keeps its initializer's value. Private serialized fields, which Unity
					// copies, keep their defaults.
					foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
						field.SetValue(pair.Value, MapValue(field.GetValue(pair.Key), map));
					}
				}
			}
			return copy;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(original.name);
			go.tag = original.tag;
			go.layer = original.layer;
			map[original] = go;
			map[original.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localRotation = original.transform.localRotation;
			go.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components) {
				if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
			}
			foreach (Transform child in original.transform) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static object MapValue(object value, Dictionary<Object, Object> map) {
			Object mapped;
			if (value is Object && map.TryGetValue((Object)value, out mapped)) return mapped;
			if (value is Material) return ((Material)value).Copy();
			System.Array array = value as System.Array;
			if (array == null) return value;
			System.Array copy = (System.Array)array.Clone();
			for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
			return copy;
		}
	}
}
