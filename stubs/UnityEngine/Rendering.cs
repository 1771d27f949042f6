// Stand-in for the Unity engine: renderers, materials, textures, cameras, animations and text meshes.
// Nothing is drawn: each keeps the values that the scripts set.
using System.Collections.Generic;

namespace UnityEngine {
	public class Texture : Object { }
	public class Texture2D : Texture {
		public Texture2D(int width, int height) { }
	}
	public class RenderTexture : Texture {
		public RenderTexture(int width, int height, int depth) { }
	}

	public class Material : Object {
		internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Color GetColor(string propertyName) { Color c; colors.TryGetValue(propertyName, out c); return c; }
		public Texture GetTexture(string propertyName) { Texture t; textures.TryGetValue(propertyName, out t); return t; }
		internal Material Copy() {
			Material m = new Material();
			m.name = name;
			m.colors = new Dictionary<string, Color>(colors);
			m.textures = new Dictionary<string, Texture>(textures);
			return m;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material[] materials = { new Material() };
		/// <summary>
		/// Returns the shared first material, whereas Unity's getter hands back a copy made for
		/// this renderer.
		/// </summary>
		public Material material { get { return materials[0]; } set { materials[0] = value; } }
	}
	public class SkinnedMeshRenderer : Renderer { }

	public class Camera : Behaviour {
		public int cullingMask = -1;
		public RenderTexture targetTexture;
	}

	public class AnimationState {
		public float speed = 1;
	}
	public class Animation : Behaviour {
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string playing = string.Empty;
		public bool Play(string animation) { playing = animation; return true; }
		/// <summary>
		/// An unknown name creates a new state in this stub, where Unity gives null.
		/// </summary>
		public AnimationState this[string name] {
			get {
				if (!states.ContainsKey(name)) states[name] = new AnimationState();
				return states[name];
			}
		}
	}

	public class TextMesh : Component {
		public string text = string.Empty;
	}
}
