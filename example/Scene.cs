// The placeholder scene: builds what the Unity editor would hold for the game, the title scene, its prefabs
// and the level "CrossLevel", as blank placeholders (boxes with renderers, blank textures); there is no art.
using UnityEngine;

public static class Scene {
	/// <summary>
	/// Card textures are named from these two tables in suit-major order: index i is values[i % 13]
	/// of suits[i / 13], so 0 is "ace of spades", 14 is "2 of hearts" and 51 is "king of diamonds".
	/// </summary>
	static readonly string[] suits = { "spades", "hearts", "clubs", "diamonds" };
	static readonly string[] values = { "ace", "2", "3", "4", "5", "6", "7", "8", "9", "10", "jack", "queen", "king" };

	/// <summary>
	/// The parent is set before localPosition, so the coordinates given are taken relative to the
	/// parent.
	/// </summary>
	static GameObject Make(string name, GameObject parent, float x, float y, float z) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// A box is width by height by 1 and has a Renderer, which is what makes Engine.Visible, and so
	/// the screen command, list it.
	/// </summary>
	static GameObject Box(string name, GameObject parent, float x, float y, float z, float width, float height) {
		GameObject go = Make(name, parent, x, y, z);
		go.transform.localScale = new Vector3(width, height, 1);
		go.AddComponent<Renderer>();
		return go;
	}

	/// <summary>
	/// Solids always sit at z 0 and are 2 deep instead of Box's 1, and they get a BoxCollider.
	/// </summary>
	static GameObject Solid(string name, GameObject parent, float x, float y, float width, float height) {
		GameObject go = Box(name, parent, x, y, 0, width, height);
		go.transform.localScale = new Vector3(width, height, 2);
		go.AddComponent<BoxCollider>();
		return go;
	}

	/// <summary>
	/// A unit box that carries a TextMesh; the screen command prints its text in quotes.
	/// </summary>
	static GameObject Text(string name, GameObject parent, float x, float y, float z) {
		GameObject go = Box(name, parent, x, y, z, 1, 1);
		go.AddComponent<TextMesh>();
		return go;
	}

	/// <summary>
	/// Every card face is the same 1 by 1 texture, so only the name tells them apart; the screen
	/// command shows that name in brackets.
	/// </summary>
	static Texture2D Blank(string name) {
		Texture2D texture = new Texture2D(1, 1);
		texture.name = name;
		return texture;
	}

	/// <summary>
	/// The script is added before Engine.Prefab, which drops the root's scripts from those that
	/// run, so the script stays inert until the prefab is copied.
	/// </summary>
	static GameObject Prefab<T>(GameObject go) where T : MonoBehaviour, new() {
		go.AddComponent<T>();
		return Engine.Prefab(go);
	}

	/// <summary>
	/// Builds the player model as a prefab: a collider on the root, an Animation on AvatarAnim, a
	/// bone chain holding a SkinnedMeshRenderer with three materials, and a ribbon of three links.
	/// </summary>
	static GameObject Avatar(string name) {
		GameObject root = Make(name, null, 0, 0, 0);
		root.AddComponent<BoxCollider>();
		GameObject anim = Make("AvatarAnim", root, 0, 0, 0);
		anim.AddComponent<Animation>();
		// Armature sits 0.5 below AvatarAnim and Bone_000 sits 0.5 above Armature, so the bone
		// ends up level with the root; Bone_001 is 0.3 above that.
		GameObject bone = Make("Bone_000", Make("Armature", anim, 0, -0.5f, 0), 0, 0.5f, 0);
		Make("Bone", Make("Bone_001", bone, 0, 0.3f, 0), 0, 0, 0).AddComponent<SkinnedMeshRenderer>().materials = new Material[] { new Material(), new Material(), new Material() };
		GameObject ribbon = Make("Ribbon", bone, 0, 0.5f, -0.2f);
		ribbon.AddComponent<RibbonMeshScriptAlways>();
		// Each ribbon link hangs 0.15 lower than the one before it and 0.1 further toward negative
		// z.
		Make("Ribbon_002", Make("Ribbon_001", ribbon, 0, -0.15f, -0.1f), 0, -0.15f, -0.1f);
		return Engine.Prefab(root);
	}

	/// <summary>
	/// Like Avatar but with no collider, Animation or ribbon; its three materials sit on the
	/// rootboneyo object.
	/// </summary>
	static GameObject Ghost() {
		GameObject root = Make("Ghost", null, 0, 0, 0);
		GameObject mesh = Make("rootboneyo", Make("Armature_001", Make("AvatarAnim", root, 0, 0, 0), 0, 0, 0), 0, 0, 0);
		mesh.AddComponent<SkinnedMeshRenderer>().materials = new Material[] { new Material(), new Material(), new Material() };
		return Engine.Prefab(root);
	}

	/// <summary>
	/// Builds a floor and count numbered places. Three places stand 4 apart at x -4, 0 and 4; any
	/// other count stands 2 apart from x -4, so five run from -4 to 4. Each place is 0.3 lower than
	/// the last: Place1 at y -1.5, Place5 at -2.7.
	/// </summary>
	static GameObject Podiums(string name, int count) {
		GameObject root = Make(name, null, 0, 0, 0);
		Solid("Floor", root, 0, -2.5f, 30, 1);
		for (int i = 0; i < count; i++) {
			float x = count == 3 ? -4 + 4 * i : -4 + 2 * i;
			Solid("Place" + (i + 1), root, x, -1.5f - 0.3f * i, 1.9f, 2);
		}
		return Engine.Prefab(root);
	}

	/// <summary>
	/// Builds the PlayerControl prefab from the prefabs, textures and render targets made here.
	/// avatars needs at least five entries, taken in order by the five avatar fields.
	/// </summary>
	static GameObject PlayerControlPrefab(GameObject[] avatars, Texture2D cardBackface) {
		GameObject go = new GameObject("PlayerControl");
		PlayerControl player = go.AddComponent<PlayerControl>();
		player.starPrefab = Engine.Prefab(Box("Star", null, 0, 0, 0, 0.5f, 0.5f));
		player.movingCard = Prefab<MovingCardScript>(Box("MovingCard", null, 0, 0, 0, 0.5f, 0.7f));
		player.avatarPrefab = avatars[0];
		player.avatarPrefab2 = avatars[1];
		player.avatarPrefab3 = avatars[2];
		player.avatarPrefab4 = avatars[3];
		player.avatarPrefab5 = avatars[4];
		player.ghostAvatarPrefab = Ghost();
		GameObject renderCam = Make("RenderCam", null, 0, 0, 0);
		renderCam.AddComponent<Camera>();
		player.renderCamPrefab = Engine.Prefab(renderCam);
		RenderTexture[] renderTextures = new RenderTexture[5];
		// Five 128 by 128 render targets with 16 depth bits, named "render 1" to "render 5".
		for (int i = 0; i < 5; i++) {
			renderTextures[i] = new RenderTexture(128, 128, 16);
			renderTextures[i].name = "render " + (i + 1);
		}
		player.renderTexA = renderTextures[0];
		player.renderTexB = renderTextures[1];
		player.renderTexC = renderTextures[2];
		player.renderTexD = renderTextures[3];
		player.renderTexE = renderTextures[4];
		GameObject result = Make("ResultPositionDisplay", null, 0, 0, 0);
		Text("New Text", result, 0, 1.2f, 0);
		player.ResultPositionDisplayPrefab = Engine.Prefab(result);
		player.cardBackface = cardBackface;
		player.PopupTextPrefab = Prefab<popupTextScript>(Text("PopupText", null, 0, 0, 0));
		player.bulletPrefab = Prefab<BulletScript>(Box("Bullet", null, 0, 0, 0, 0.2f, 0.2f));
		player.shieldPrefab = Engine.Prefab(Box("Shield", null, 0, 0, 0, 1.4f, 1.4f));
		// The trap goes on layer 13 with a BoxCollider. It becomes a prefab first and is stored in
		// the spawner; then the spawner itself becomes the prefab that PlayerControl holds.
		GameObject trap = Box("Trap", null, 0, 0, 0, 0.4f, 0.4f);
		trap.layer = 13;
		trap.AddComponent<BoxCollider>();
		GameObject trapSpawner = Make("TrapSpawner", null, 0, 0, 0);
		trapSpawner.AddComponent<trapSpawnerScript>().trapPrefab = Prefab<TrapScript>(trap);
		player.trapSpawnPrefab = Engine.Prefab(trapSpawner);
		// Depths differ inside the HUD: the backgrounds sit at z 0.1, the avatar window and the
		// bars at 0, and the card windows at -0.1.
		GameObject hud = Make("PlayerHUD", null, 0, 0, 0);
		Box("avatarWindow", hud, -2.5f, 0, 0, 1.5f, 1.5f);
		Box("CardWindow1", hud, -0.8f, 0, -0.1f, 0.7f, 1);
		Box("CardWindow2", hud, 0, 0, -0.1f, 0.7f, 1);
		Box("CardWindow3", hud, 0.8f, 0, -0.1f, 0.7f, 1);
		Box("HUDbg", hud, 0, 0, 0.1f, 8, 1.6f);
		Box("HUDbg2", hud, 0, 0.7f, 0.1f, 8, 0.2f);
		Box("HUDbg3", hud, 0, -0.7f, 0.1f, 8, 0.2f);
		Box("HealthBar", hud, 2.5f, 0.4f, 0, 1, 0.2f);
		Text("LivesText", hud, 2.5f, 0, 0);
		Text("NameText", hud, 2.5f, -0.4f, 0);
		player.playerHudPrefab = Engine.Prefab(hud);
		// The PlayerControl object is marked last, after every prefab its fields point to.
		return Engine.Prefab(go);
	}

	/// <summary>
	/// Keys come in the order jump, action, shift left, shift right, left, right, up, down, quit. A
	/// joystick number of 0 leaves the axes empty; a number n gives the axes JoynX, JoynY,
	/// JoynAxis3 and JoynAxis4, the first two as horizontal and vertical.
	/// </summary>
	static GameObject Device(string controlID, KeyCode[] keys, int joystick) {
		// These device objects are not made prefabs, so each Sinput runs in the scene from the
		// first frame.
		Sinput sinput = new GameObject("Sinput_" + controlID).AddComponent<Sinput>();
		sinput.controlID = controlID;
		sinput.jumpKey = keys[0];
		sinput.actionKey = keys[1];
		sinput.shiftLeftKey = keys[2];
		sinput.shiftRightKey = keys[3];
		sinput.leftKey = keys[4];
		sinput.rightKey = keys[5];
		sinput.upKey = keys[6];
		sinput.downKey = keys[7];
		sinput.quitKey = keys[8];
		if (joystick > 0) {
			sinput.joyAxes = new string[] { "Joy" + joystick + "X", "Joy" + joystick + "Y", "Joy" + joystick + "Axis3", "Joy" + joystick + "Axis4" };
			sinput.joyHorizontal = sinput.joyAxes[0];
			sinput.joyVertical = sinput.joyAxes[1];
		}
		return sinput.gameObject;
	}

	/// <summary>
	/// Relies on each joystick's ten button codes being consecutive in KeyCode. Joystick 2 gets
	/// Joystick2Button0 for jump, Button1 for action, Button4 and Button5 for the shifts and
	/// Button6 for quit. The directions get no keys and are read from the axes instead.
	/// </summary>
	static KeyCode[] JoystickKeys(int joystick) {
		KeyCode button0 = (KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + joystick + "Button0");
		return new KeyCode[] { button0, button0 + 1, button0 + 4, button0 + 5, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, button0 + 6 };
	}

	/// <summary>
	/// Each profile is a child of _Characters and holds its name, three colours and model type.
	/// </summary>
	static GameObject Profile(GameObject characters, string name, Color colour1, Color colour2, Color colour3, int modelType) {
		CharacterProfile profile = Make(name, characters, 0, 0, 0).AddComponent<CharacterProfile>();
		profile.charaName = name;
		profile.colour1 = colour1;
		profile.colour2 = colour2;
		profile.colour3 = colour3;
		profile.modelType = modelType;
		return profile.gameObject;
	}

	// the title scene, with the level "CrossLevel" registered for Application.LoadLevelAdditive
	public static void Build() {
		// Only registers the builder; the level is built when a script calls
		// Application.LoadLevelAdditive("CrossLevel").
		Engine.RegisterLevel("CrossLevel", BuildCrossLevel);

		GameObject master = new GameObject("_MasterObj");
		MasterScript masterScript = master.AddComponent<MasterScript>();
		// 55 faces: 0 to 51 are the standard cards, 52 and 53 are two jokers, and 54 is the death
		// card.
		masterScript.cardTexs = new Texture2D[55];
		for (int i = 0; i < 52; i++) {
			masterScript.cardTexs[i] = Blank(values[i % 13] + " of " + suits[i / 13]);
		}
		masterScript.cardTexs[52] = Blank("joker");
		masterScript.cardTexs[53] = Blank("joker");
		masterScript.cardTexs[54] = Blank("death");
		masterScript.cardBackface = Blank("card back");

		masterScript.gameText = Text("GameText", null, 0, 4, 0);
		// The shadow sits 0.05 right of GameText, 0.05 lower and 0.05 further along z, and
		// ShadowText is given GameText as its target.
		Text("GameTextShadow", null, 0.05f, 3.95f, 0.05f).AddComponent<ShadowText>().target = masterScript.gameText;

		// The HUD camera stands apart at x 100; the game HUD is its child, 8.9 up and 17 along z.
		masterScript.hudCam = Make("HUDCAM", null, 100, 0, 0);
		masterScript.hudCam.AddComponent<Camera>();
		masterScript.gameHUD = Make("GameHUD", masterScript.hudCam, 0, 8.9f, 17);
		Box("CardWindow1", masterScript.gameHUD, -0.8f, 0, 0, 0.7f, 1);
		Box("CardWindow2", masterScript.gameHUD, 0, 0, 0, 0.7f, 1);
		Box("CardWindow3", masterScript.gameHUD, 0.8f, 0, 0, 0.7f, 1);

		// Six devices, in this order: keyboard, joysticks 1 to 4, then a second keyboard layout.
		masterScript.inputManagerObjs = new GameObject[] {
			Device("Keyboard", new KeyCode[] { KeyCode.Z, KeyCode.X, KeyCode.A, KeyCode.S, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.Escape }, 0),
			Device("Joystick1", JoystickKeys(1), 1),
			Device("Joystick2", JoystickKeys(2), 2),
			Device("Joystick3", JoystickKeys(3), 3),
			Device("Joystick4", JoystickKeys(4), 4),
			Device("Keyboard2", new KeyCode[] { KeyCode.N, KeyCode.M, KeyCode.U, KeyCode.O, KeyCode.J, KeyCode.L, KeyCode.I, KeyCode.K, KeyCode.Backspace }, 0),
		};

		// The same five avatar prefabs go to MasterScript and, through PlayerControlPrefab, to the
		// PlayerControl prefab.
		GameObject[] avatars = { Avatar("Avatar1"), Avatar("Avatar2"), Avatar("Avatar3"), Avatar("Avatar4"), Avatar("Avatar5") };
		masterScript.playerAvatarPrefab1 = avatars[0];
		masterScript.playerAvatarPrefab2 = avatars[1];
		masterScript.playerAvatarPrefab3 = avatars[2];
		masterScript.playerAvatarPrefab4 = avatars[3];
		masterScript.playerAvatarPrefab5 = avatars[4];
		masterScript.playerControlPrefab = PlayerControlPrefab(avatars, masterScript.cardBackface);
		masterScript.theThingPrefab = Prefab<TheThingScript>(Box("TheThing", null, 0, 0, 0, 1.5f, 1.5f));
		masterScript.shockwavePrefab = Prefab<ShockwaveScript>(Box("Shockwave", null, 0, 0, 0, 1, 1));
		// Three places for the CARD boxes and five for the SURVIVAL boxes.
		masterScript.gameOverBoxesCARD = Podiums("GameOverBoxesCARD", 3);
		masterScript.gameOverBoxesSURVIVAL = Podiums("GameOverBoxesSURVIVAL", 5);

		// The parent is at x -4 and the bar sits 4 to its right, so the 8-wide bar runs from the
		// parent's x to 8 past it.
		GameObject turnTimerBar = Make("TurnTimerBar", masterScript.hudCam, -4, 7.5f, 17);
		Box("turnTimer", turnTimerBar, 4, 0, 0, 8, 0.15f);
		Box("turnTimerBack", turnTimerBar, 4, 0, 0.1f, 8.2f, 0.25f);
		GameObject titleGraphics = Make("TitleGraphics", null, 0, 0, 0);
		Box("TitleLogo", titleGraphics, 0, 2, 0, 8, 2);
		Box("TitleCards", titleGraphics, 0, -1, 0, 4, 2);
		GameObject mainCamera = Make("Main Camera", null, 0, 0, -10);
		mainCamera.AddComponent<Camera>();
		// CamScript starts with an empty avatar array, not null.
		mainCamera.AddComponent<CamScript>().avatars = new GameObject[0];
		Box("TurnIndicator", null, 0, 0, 0, 0.5f, 0.5f);

		GameObject characters = Make("_Characters", null, 0, 0, 0);
		CharacterProfileManager manager = characters.AddComponent<CharacterProfileManager>();
		// Six profiles; the sixth, "Random", is all white with model type 0.
		manager.originals = new GameObject[] {
			Profile(characters, "Red Ace", new Color(0.9f, 0.1f, 0.1f), new Color(1, 1, 1), new Color(0.2f, 0.2f, 0.2f), 0),
			Profile(characters, "Blue Jack", new Color(0.1f, 0.3f, 0.9f), new Color(1, 0.9f, 0.2f), new Color(1, 1, 1), 1),
			Profile(characters, "Green Queen", new Color(0.1f, 0.7f, 0.2f), new Color(0.9f, 0.8f, 0.1f), new Color(0.1f, 0.1f, 0.1f), 2),
			Profile(characters, "Gold King", new Color(0.9f, 0.7f, 0.1f), new Color(0.5f, 0.1f, 0.1f), new Color(1, 1, 1), 3),
			Profile(characters, "Violet Joker", new Color(0.5f, 0.1f, 0.7f), new Color(0.1f, 0.8f, 0.3f), new Color(0.9f, 0.9f, 0.9f), 4),
			Profile(characters, "Random", new Color(1, 1, 1), new Color(1, 1, 1), new Color(1, 1, 1), 0),
		};
	}

	// floors and walls to land on and wall-jump between, with pickup and drop points
	static void BuildCrossLevel() {
		// The room is 22 wide. The floor's top is at y -0.5, the walls at x ±11.5 span y -1.5 to
		// 9.5, the ceiling spans 9.5 to 10.5 to meet the wall tops, and two 5-wide platforms sit
		// at y 3 on either side.
		GameObject level = Make("LevelContainer", null, 0, 0, 0);
		level.AddComponent<LevelScript>();
		Solid("Floor", level, 0, -1, 22, 1);
		Solid("Ceiling", level, 0, 10, 24, 1);
		Solid("WallLeft", level, -11.5f, 4, 1, 11);
		Solid("WallRight", level, 11.5f, 4, 1, 11);
		Solid("PlatformLeft", level, -6, 3, 5, 0.5f);
		Solid("PlatformRight", level, 6, 3, 5, 0.5f);
		// Two deck pickups at x -8 and 8, tagged PickupPoint, each with a WaitBar 0.8 above
		// holding a thin Plane.
		foreach (float x in new float[] { -8, 8 }) {
			GameObject pickup = Box("PickupPoint", level, x, 0, 0.5f, 0.7f, 1);
			pickup.tag = "PickupPoint";
			GameObject waitBar = Make("WaitBar", pickup, 0, 0.8f, 0);
			Box("Plane", waitBar, 0, 0, 0, 1, 0.1f);
			pickup.AddComponent<DeckPickupScript>();
		}
		// One drop pile at x 4, tagged DropPoint.
		GameObject drop = Box("DropPoint", level, 4, 0, 0.5f, 1, 1);
		drop.tag = "DropPoint";
		drop.AddComponent<PileDropScript>();
	}
}
