/*
 * Runs the game from one object that survives scene loads. OnGUI draws the title, options,
 * character editor and control-binding menus, while FixedUpdate moves GameState through joining,
 * level loading, a countdown, the timed match and the results screen. The object owns the card
 * deck and the discard pile, deals three-card hands to the PlayerControl objects in its five
 * player slots, and judges each played card in PlaceCardOnPile, which sends burned or failed piles
 * back to the deck. Start must run before the public methods are used, since it builds the deck,
 * the pile, the player slots and the HUD card windows they all touch.
 */
using UnityEngine;
using System.Collections;

public class MasterScript : MonoBehaviour {
	/// <summary>
	/// Indexed in the order MakeDeck builds cards: 0 to 12 spades, 13 to 25 hearts, 26 to 38 clubs,
	/// 39 to 51 diamonds, 52 and 53 jokers, 54 the death card, so at least 55 textures are needed.
	/// </summary>
	public Texture2D[] cardTexs;
	public GameObject gameText;
	public GameObject gameHUD;
	/// <summary>
	/// Each entry must carry a Sinput component; Start copies them into sinputs in the same order,
	/// and ControlSetup addresses them by index 0 to 5.
	/// </summary>
	public GameObject[] inputManagerObjs;
	Sinput[] sinputs;
	public GameObject playerControlPrefab;
	/// <summary>
	/// Five fixed slots where a null entry is a free slot; the player in slot j gets playerNumber
	/// j+1 and the name PlayerControl_(j+1).
	/// </summary>
	GameObject[] players;
	public GameObject theThingPrefab;
	GameObject theThing;
	/// <summary>
	/// The top of the deck is index 0: TakeCardFromDeck and the opening deal remove from the front,
	/// while returned cards are appended at the end.
	/// </summary>
	ArrayList deck; //includes the jokers, kings, diamonds, clubs, hearts, spades, etc
	/// <summary>
	/// Played cards in order, newest last; PlaceCardOnPile reads it from the end to find the card
	/// to beat.
	/// </summary>
	ArrayList pile;
	/// <summary>
	/// Disabled on the title screen and enabled from the lobby onwards.
	/// </summary>
	public GameObject hudCam;
	public GameObject shockwavePrefab;
	/// <summary>
	/// Set false just before the level load starts; INITIALISEMATCH waits until it is true again
	/// before placing any player.
	/// </summary>
	public bool levelLoaded;
	public string GameState = "TITLE"; //possible states: TITLE, MATCHING, CHARACTER, OPTION, CONTROL, INITIALISEMATCH, PLAYING
	/// <summary>
	/// Sub-state that is only read while GameState is PLAYING.
	/// </summary>
	string MatchState = "COUNTIN"; //0 COUNTIN 1 ACTIVE 2 GAMEOVER
	/// <summary>
	/// An absolute Time.time deadline used twice: first for the end of the six-second countdown,
	/// then for the end of the match.
	/// </summary>
	float timer;
	/// <summary>
	/// Absolute Time.time at which the current card turn runs out; reset to now plus turnTime at
	/// the start of play and on each NextPlayerTurn.
	/// </summary>
	float turnTimer;
	/// <summary>
	/// Slot index of the player whose card turn it is; -1 means none has been picked yet for this
	/// match.
	/// </summary>
	int playerTurnID;
	/// <summary>
	/// The bar whose width shows turn time left; all children of its parent are shown and hidden
	/// together as the turn-timer display.
	/// </summary>
	GameObject turnTimeObj;
	public GameObject gameOverBoxesCARD;
	public GameObject gameOverBoxesSURVIVAL;
	/// <summary>
	/// The results prefab instance currently on screen, destroyed once every player is ready again.
	/// </summary>
	GameObject gameOverBoxes;
	/// <summary>
	/// The three HUD windows that show the top three pile cards, newest first.
	/// </summary>
	GameObject[] HUDgamecards;
	public Texture2D cardBackface;
	
	public bool showAvatarsOnHUD = true;

	//gui options
	float turnTime = 15;
	/// <summary>
	/// Seconds of play after the countdown; the options menu offers 60, 120 or 180.
	/// </summary>
	float matchLength = 120;
	/// <summary>
	/// The options menu sets this to 0, 120 or 240 and labels only those three values.
	/// </summary>
	public int respawnTime = 120;
	string charaName = "xyzzy";
	/// <summary>
	/// The lobby button cycles this CARD, SURVIVAL, FEEDTHETHING and back to CARD; it decides turn
	/// handling, the creature, the results prefab and how GameOver ranks players.
	/// </summary>
	public string gameStyle = "SURVIVAL"; //Possible values SURVIVAL CARD FEEDTHETHING
	/// <summary>
	/// The options menu offers 0, 200, 400, 600 or 800 and labels only those five values.
	/// </summary>
	public int pickupDelay = 200;
	Vector2 scrollVector = new Vector2(0,0);

	//gui option variables
	int modelType;
	/// <summary>
	/// The three colours the editor paints onto material slots 0, 1 and 2 of the preview avatars
	/// and saves into a new profile.
	/// </summary>
	Color col1;
	Color col2;
	Color col3;
	/// <summary>
	/// Two preview copies of the chosen model shown in the character editor; MakeModel replaces
	/// both together.
	/// </summary>
	GameObject tempAvatar;
	GameObject tempAvatarB;
	public GameObject playerAvatarPrefab1;
	public GameObject playerAvatarPrefab2;
	public GameObject playerAvatarPrefab3;
	public GameObject playerAvatarPrefab4;
	public GameObject playerAvatarPrefab5;

	//gui control variables
	public string controlState = "TOP";
	/// <summary>
	/// Index into sinputs picked on the top control screen: 0 keyboard, 1 to 4 joysticks, 5 the
	/// second keyboard.
	/// </summary>
	int targetSinput;
	/// <summary>
	/// The 55th card made by MakeDeck; it is kept here and never put into the deck.
	/// </summary>
	public Card deathCard;

	/// <summary>
	/// Deals a fixed 40 damage to the player in the given slot and credits inflictingPlayer; the
	/// slot must be occupied or the component lookup fails.
	/// </summary>
	public void BulletDamage(int playerIndex, PlayerControl inflictingPlayer) {
		players[playerIndex].GetComponent<PlayerControl>().TakeDamage(40, inflictingPlayer);
	}

	/// <summary>
	/// Spawns the shockwave visual at the given x and y with z fixed at 0.4 and a flat scale, then
	/// hits every player whose avatar lies within half of shockwaveScale of the centre. Damage and
	/// push grow in distance bands: with scale 8, avatars within 1 unit take 3 times damageScale
	/// and a push of length 3, within 2 take twice and a push of 2, and up to 4 take once and a
	/// push of 1. Distance is measured in 3D against the given position, z included.
	/// </summary>
	public void MakeShockwave(Vector3 shockwavePosition, PlayerControl ignorePlayer, float shockwaveScale, int damageScale) {
		GameObject newObj = Instantiate(shockwavePrefab) as GameObject;
		newObj.transform.position = new Vector3(shockwavePosition.x, shockwavePosition.y, 0.4f);
		newObj.transform.localScale = new Vector3(shockwaveScale, 0.01f, shockwaveScale);
		for (int i = 0; i < players.Length; i ++) {
			if (players[i] != null) {
				if (Vector3.Distance(players[i].GetComponent<PlayerControl>().avatarObj.transform.position, shockwavePosition) < shockwaveScale/2) {
					Vector3 dir = new Vector3(0,0,0);
					dir = players[i].GetComponent<PlayerControl>().avatarObj.transform.position - shockwavePosition;
					dir.Normalize();
					int dmg = 1 * damageScale;
					// Bands are tested innermost first, so the strongest band that applies wins.
					if (Vector3.Distance(players[i].GetComponent<PlayerControl>().avatarObj.transform.position, shockwavePosition) < shockwaveScale/8) {
						dir *= 3;
						dmg = 3*damageScale;
					} else if (Vector3.Distance(players[i].GetComponent<PlayerControl>().avatarObj.transform.position, shockwavePosition) < shockwaveScale/4) {
						dir *= 2;
						dmg = 2*damageScale;
					} else {
						dmg = 1*damageScale;
					}
					// The player passed as ignorePlayer takes no damage but is still pushed;
					// everyone else has the damage credited to that player.
					if  (players[i].GetComponent<PlayerControl>() != ignorePlayer) {
						players[i].GetComponent<PlayerControl>().TakeDamage(dmg,ignorePlayer);
					}
					players[i].GetComponent<PlayerControl>().PushForce(dir);
				}
			}
		}
	}
	// Use this for initialization
	void Start () {
		// Keeps this object alive across scene loads, then hides the turn-timer display, caches
		// the input components, builds and shuffles the deck, and finds the three HUD card windows
		// by name under gameHUD.
		DontDestroyOnLoad(this);
		turnTimeObj = GameObject.Find("turnTimer");
		foreach (Transform child in turnTimeObj.transform.parent) {
			child.gameObject.renderer.enabled = false;
		}

		// sinputs[i] comes from inputManagerObjs[i], so the inspector order decides which device
		// each control-setup button edits.
		sinputs = new Sinput[inputManagerObjs.Length];
		for (int i = 0; i < inputManagerObjs.Length; i ++) {
			sinputs[i] = inputManagerObjs[i].GetComponent<Sinput>();
		}
		MakeDeck();
		ShuffleDeck();
		pile = new ArrayList();
		// All five slots start empty; players fill them by joining in the lobby.
		players = new GameObject[5];
		for (int i = 0; i < players.Length; i ++) {
			players[i] = null;
		}
		HUDgamecards = new GameObject[3];
		HUDgamecards[0] = gameHUD.transform.Find("CardWindow1").gameObject;
		HUDgamecards[1] = gameHUD.transform.Find("CardWindow2").gameObject;
		HUDgamecards[2] = gameHUD.transform.Find("CardWindow3").gameObject;
	}
	/// <summary>
	/// Replaces both previews with fresh copies of the prefab chosen by modelType (0 to 4): one
	/// turned 180 degrees at (0.5, 0, -5) and one unrotated at (3, 0, -3). It then paints col1 to
	/// col3 onto the first three materials of the renderer on the nested Bone object, so each
	/// prefab needs that child path and at least three materials.
	/// </summary>
	void MakeModel() {
		if (tempAvatar != null) {
			Destroy (tempAvatar);
		}
		if (tempAvatarB != null) {
			Destroy (tempAvatarB);
		}
		if (modelType == 0) {
			tempAvatar =  Instantiate(playerAvatarPrefab1) as GameObject;
			tempAvatarB =  Instantiate(playerAvatarPrefab1) as GameObject;
		} else if (modelType == 1) {
			tempAvatar =  Instantiate(playerAvatarPrefab2) as GameObject;
			tempAvatarB =  Instantiate(playerAvatarPrefab2) as GameObject;
		} else if (modelType == 2) {
			tempAvatar =  Instantiate(playerAvatarPrefab3) as GameObject;
			tempAvatarB =  Instantiate(playerAvatarPrefab3) as GameObject;
		} else if (modelType == 3) {
			tempAvatar =  Instantiate(playerAvatarPrefab4) as GameObject;
			tempAvatarB =  Instantiate(playerAvatarPrefab4) as GameObject;
		} else if (modelType == 4) {
			tempAvatar =  Instantiate(playerAvatarPrefab5) as GameObject;
			tempAvatarB =  Instantiate(playerAvatarPrefab5) as GameObject;
		}
		tempAvatar.transform.eulerAngles = new Vector3(0,180,0);
		tempAvatar.transform.position = new Vector3(0.5f,0,-5);

		tempAvatarB.transform.eulerAngles = new Vector3(0,0,0);
		tempAvatarB.transform.position = new Vector3(3,0,-3);

		tempAvatar.transform.Find("AvatarAnim").Find("Armature").Find("Bone_000").Find("Bone_001").Find("Bone").gameObject.renderer.materials[0].SetColor("_Color", col1);
		tempAvatar.transform.Find("AvatarAnim").Find("Armature").Find("Bone_000").Find("Bone_001").Find("Bone").gameObject.renderer.materials[1].SetColor("_Color", col2);
		tempAvatar.transform.Find("AvatarAnim").Find("Armature").Find("Bone_000").Find("Bone_001").Find("Bone").gameObject.renderer.materials[2].SetColor("_Color", col3);
		tempAvatarB.transform.Find("AvatarAnim").Find("Armature").Find("Bone_000").Find("Bone_001").Find("Bone").gameObject.renderer.materials[0].SetColor("_Color", col1);
		tempAvatarB.transform.Find("AvatarAnim").Find("Armature").Find("Bone_000").Find("Bone_001").Find("Bone").gameObject.renderer.materials[1].SetColor("_Color", col2);
		tempAvatarB.transform.Find("AvatarAnim").Find("Armature").Find("Bone_000").Find("Bone_001").Find("Bone").gameObject.renderer.materials[2].SetColor("_Color", col3);
	}
	/// <summary>
	/// Unity can call this several times per frame, so each block only draws the widgets of the
	/// current GameState and reacts to clicks; the match itself runs in FixedUpdate. Every menu
	/// entered from the title hides the TitleGraphics renderers and every Back or Save shows them
	/// again.
	/// </summary>
	void OnGUI () {
		if (GameState == "TITLE") {
			// Button rows are placed from three quarters of the screen height in integer maths; on
			// a 600-pixel-high screen the rows sit at y 450, 490 and 530.
			if (GUI.Button(new Rect(Screen.width/2-100, Screen.height/4 * 3, 200, 30), "New Match")) {
				GameState = "MATCHING";
				GameObject tg = GameObject.Find("TitleGraphics");
				foreach (Transform child in tg.transform) {
					child.gameObject.renderer.enabled = false;
				}
			}
			if (GUI.Button(new Rect(Screen.width/2-210, Screen.height/4 * 3 + 40, 200, 30), "Edit Characters")) {
				GameState = "CHARACTER";
				// The previews are built before entering CHARACTER because that state uses
				// tempAvatar and tempAvatarB on every GUI pass.
				MakeModel();
				GameObject tg = GameObject.Find("TitleGraphics");
				foreach (Transform child in tg.transform) {
					child.gameObject.renderer.enabled = false;
				}
			}
			if (GUI.Button(new Rect(Screen.width/2+10, Screen.height/4 * 3 + 40, 200, 30), "Edit Options")) {
				GameState = "OPTION";
				GameObject tg = GameObject.Find("TitleGraphics");
				foreach (Transform child in tg.transform) {
					child.gameObject.renderer.enabled = false;
				}
			}
			if (GUI.Button(new Rect(Screen.width/2-210, Screen.height/4 * 3 + 80, 200, 30), "Control Setup")) {
				GameState = "CONTROL";
				controlState = "TOP";
				GameObject tg = GameObject.Find("TitleGraphics");
				foreach (Transform child in tg.transform) {
					child.gameObject.renderer.enabled = false;
				}
			}	
			if (GUI.Button(new Rect(Screen.width/2+10, Screen.height/4 * 3 + 80, 200, 30), "Quit")) {
				Application.Quit();
			}
		}
		if (GameState == "MATCHING") {
			if (GUILayout.Button("Back")) {
				GameState = "TITLE";
				GameObject tg = GameObject.Find("TitleGraphics");
				foreach (Transform child in tg.transform) {
					child.gameObject.renderer.enabled = true;
				}
				// Leaving the lobby asks every joined player to remove itself.
				for (int i = 0; i < players.Length; i ++) {
					if (players[i] != null) {
						players[i].GetComponent<PlayerControl>().UnmakeSelf();
					}
				}
			}
			// Each click moves to the next style in the loop of three.
			if (gameStyle == "CARD") {
			if (GUILayout.Button("Game Type: Card")) {
					gameStyle = "SURVIVAL";
				}
			} else if (gameStyle == "SURVIVAL") {
				if (GUILayout.Button("Game Type: Survival")) {
					gameStyle = "FEEDTHETHING";
				}
			} else if (gameStyle == "FEEDTHETHING") {
				if (GUILayout.Button("Game Type: Feed the Thing")) {
					gameStyle = "CARD";
				}
			}
		}


		if (GameState == "OPTION") {

			// All option widgets share one scroll view so they stay reachable on short screens.
			scrollVector = GUILayout.BeginScrollView(scrollVector);
			if (GUILayout.Button("Back")) {
				GameState = "TITLE";
				GameObject tg = GameObject.Find("TitleGraphics");
				foreach (Transform child in tg.transform) {
					child.gameObject.renderer.enabled = true;
				}
			}
			GUILayout.Label(string.Empty);

			// Labels exist only for the preset values, so any other value shows no label line.
			if (turnTime == 5) {
				GUILayout.Label("Turn Time (when Playing card): 5 Seconds");
			} else if (turnTime == 15) {
				GUILayout.Label("Turn Time (when Playing card): 15 Seconds");
			} else if (turnTime == 30) {
				GUILayout.Label("Turn Time (when Playing card): 30 Seconds");
			}
			if (GUILayout.Button("5 Seconds")) {
				turnTime = 5;
			}
			if (GUILayout.Button("15 Seconds")) {
				turnTime = 15;
			}
			if (GUILayout.Button("30 Seconds")) {
				turnTime = 30;
			}
			GUILayout.Label(string.Empty);
			
			if (respawnTime == 0) {
				GUILayout.Label("Respawn Time: instant");
			} else if (respawnTime == 120) {
				GUILayout.Label("Respawn Time: shorter");
			} else if (respawnTime == 240) {
				GUILayout.Label("Respawn Time: longer");
			}
			if (GUILayout.Button("instant")) {
				respawnTime = 0;
			}
			if (GUILayout.Button("shorter")) {
				respawnTime = 120;
			}
			if (GUILayout.Button("longer")) {
				respawnTime = 240;
			}
			GUILayout.Label(string.Empty);
			
			if (matchLength == 60) {
				GUILayout.Label("Match Time: 1 Minute");
			} else if (matchLength == 120) {
				GUILayout.Label("Match Time: 2 Minutes");
			} else if (matchLength == 180) {
				GUILayout.Label("Match Time: 3 Minutes");
			}
			if (GUILayout.Button("1 Minute")) {
				matchLength = 60;
			}
			if (GUILayout.Button("2 Minutes")) {
				matchLength = 120;
			}
			if (GUILayout.Button("3 Minutes")) {
				matchLength = 180;
			}
			GUILayout.Label(string.Empty);
			
			if (pickupDelay == 0) {
				GUILayout.Label("Pickup delay: none");
			} else if (pickupDelay == 200) {
				GUILayout.Label("Pickup delay: tiny");
			} else if (pickupDelay == 400) {
				GUILayout.Label("Pickup delay: short");
			} else if (pickupDelay == 600) {
				GUILayout.Label("Pickup delay: long");
			} else if (pickupDelay == 800) {
				GUILayout.Label("Pickup delay: very long");
			}
			if (GUILayout.Button("none")) {
				pickupDelay = 0;
			}
			if (GUILayout.Button("tiny")) {
				pickupDelay = 200;
			}
			if (GUILayout.Button("short")) {
				pickupDelay = 400;
			}
			if (GUILayout.Button("long")) {
				pickupDelay = 600;
			}
			if (GUILayout.Button("very long")) {
				pickupDelay = 800;
			}
			GUILayout.Label(string.Empty);

			// Toggle returns the new state each pass; assigning it back keeps the field in step
			// with the checkbox.
			showAvatarsOnHUD = GUILayout.Toggle(showAvatarsOnHUD, "Show Avatars on HUD? (turn off for performance boost)");
			GUILayout.Label(string.Empty);
			
			GUILayout.EndScrollView();
		}

		if (GameState == "CHARACTER") {
			if (GUILayout.Button("Back")) {
				GameState = "TITLE";
				Destroy(tempAvatar);
				Destroy(tempAvatarB);
				GameObject tg = GameObject.Find("TitleGraphics");
				foreach (Transform child in tg.transform) {
					child.gameObject.renderer.enabled = true;
				}
			}
			GUILayout.Label("Enter Name:");
			charaName = GUILayout.TextField(charaName);

			if (GUILayout.Button("Change Model Type")) {
				modelType ++;
				if (modelType > 4) {
					modelType = 0;
				}
				MakeModel();
			}

			GUILayout.Label("Colour 1:");
			// The sliders write straight into the colour fields, which are applied to the previews
			// further down the same pass.
			col1.r = GUILayout.HorizontalSlider(col1.r, 0.0F, 1.0F);
			col1.g = GUILayout.HorizontalSlider(col1.g, 0.0F, 1.0F);
			col1.b = GUILayout.HorizontalSlider(col1.b, 0.0F, 1.0F);

			GUILayout.Label("Colour 2:");
			col2.r = GUILayout.HorizontalSlider(col2.r, 0.0F, 1.0F);
			col2.g = GUILayout.HorizontalSlider(col2.g, 0.0F, 1.0F);
			col2.b = GUILayout.HorizontalSlider(col2.b, 0.0F, 1.0F);

			GUILayout.Label("Colour 3:");
			col3.r = GUILayout.HorizontalSlider(col3.r, 0.0F, 1.0F);
			col3.g = GUILayout.HorizontalSlider(col3.g, 0.0F, 1.0F);
			col3.b = GUILayout.HorizontalSlider(col3.b, 0.0F, 1.0F);

			// The colours are reapplied on every GUI pass, so slider changes show at once.
			tempAvatar.transform.Find("AvatarAnim").Find("Armature").Find("Bone_000").Find("Bone_001").Find("Bone").gameObject.renderer.materials[0].SetColor("_Color", col1);
			tempAvatar.transform.Find("AvatarAnim").Find("Armature").Find("Bone_000").Find("Bone_001").Find("Bone").gameObject.renderer.materials[1].SetColor("_Color", col2);
			tempAvatar.transform.Find("AvatarAnim").Find("Armature").Find("Bone_000").Find("Bone_001").Find("Bone").gameObject.renderer.materials[2].SetColor("_Color", col3);
			tempAvatarB.transform.Find("AvatarAnim").Find("Armature").Find("Bone_000").Find("Bone_001").Find("Bone").gameObject.renderer.materials[0].SetColor("_Color", col1);
			tempAvatarB.transform.Find("AvatarAnim").Find("Armature").Find("Bone_000").Find("Bone_001").Find("Bone").gameObject.renderer.materials[1].SetColor("_Color", col2);
			tempAvatarB.transform.Find("AvatarAnim").Find("Armature").Find("Bone_000").Find("Bone_001").Find("Bone").gameObject.renderer.materials[2].SetColor("_Color", col3);
			// The mouse x position spins both previews: at x 900 the back copy faces 90 degrees
			// and the front one 270.
			tempAvatarB.transform.eulerAngles = new Vector3(0,Input.mousePosition.x/10,0);
			tempAvatar.transform.eulerAngles = new Vector3(0,180+Input.mousePosition.x/10,0);

			GUILayout.Label(string.Empty);
			if (GUILayout.Button("Random")) {
				col1.r = Random.Range(0.0F, 1.0F);
				col1.g = Random.Range(0.0F, 1.0F);
				col1.b = Random.Range(0.0F, 1.0F);
				
				col2.r = Random.Range(0.0F, 1.0F);
				col2.g = Random.Range(0.0F, 1.0F);
				col2.b = Random.Range(0.0F, 1.0F);
				
				col3.r = Random.Range(0.0F, 1.0F);
				col3.g = Random.Range(0.0F, 1.0F);
				col3.b = Random.Range(0.0F, 1.0F);

				// Integer Random.Range excludes its upper bound, so this yields 0 to 4, the same
				// range that Change Model Type wraps through.
				modelType = Random.Range(0,5);

				MakeModel();
			}

			GUILayout.Label(string.Empty);
			if (GUILayout.Button("Save Character")) {
				// Saves by creating a new object with a CharacterProfile holding the name, colours
				// and model type, parenting it under the _Characters object, and asking that
				// object's manager to rebuild its profiles.
				CharacterProfileManager cpm = GameObject.Find("_Characters").GetComponent<CharacterProfileManager>();
				GameObject newGO = new GameObject();
				newGO.AddComponent<CharacterProfile>();
				newGO.GetComponent<CharacterProfile>().charaName = charaName;
				newGO.GetComponent<CharacterProfile>().colour1 = col1;
				newGO.GetComponent<CharacterProfile>().colour2 = col2;
				newGO.GetComponent<CharacterProfile>().colour3 = col3;
				newGO.GetComponent<CharacterProfile>().modelType = modelType;
				newGO.transform.parent = cpm.gameObject.transform;
				cpm.RebuildProfiles();
				GameState = "TITLE";
				Destroy(tempAvatar);
				Destroy(tempAvatarB);
				GameObject tg = GameObject.Find("TitleGraphics");
				foreach (Transform child in tg.transform) {
					child.gameObject.renderer.enabled = true;
				}
			}
		}

		if (GameState == "CONTROL") {
			ControlSetup();
		}
	}

	/// <summary>
	/// A two-level menu: TOP picks which input device to edit, and KEY or JOY lists that device's
	/// bindings. Clicking a binding passes the field name and the current mode to that Sinput and
	/// switches to WAITFORSINPUT, a state in which this method draws nothing.
	/// </summary>
	void ControlSetup() {
		if (controlState == "TOP") {
			if (GUILayout.Button("Back")) {
				GameState = "TITLE";
				GameObject tg = GameObject.Find("TitleGraphics");
				foreach (Transform child in tg.transform) {
					child.gameObject.renderer.enabled = true;
				}
			}
			if (GUILayout.Button("Configure Keyboard")) {
				targetSinput = 0;
				controlState = "KEY";
			}
			if (GUILayout.Button("Configure Joystick1")) {
				targetSinput = 1;
				controlState = "JOY";
			}
			if (GUILayout.Button("Configure Joystick2")) {
				targetSinput = 2;
				controlState = "JOY";
			}
			if (GUILayout.Button("Configure Joystick3")) {
				targetSinput = 3;
				controlState = "JOY";
			}
			if (GUILayout.Button("Configure Joystick4")) {
				targetSinput = 4;
				controlState = "JOY";
			}
			if (GUILayout.Button("Configure Keyboard2")) {
				targetSinput = 5;
				controlState = "KEY";
			}
		} else if (controlState == "KEY" || controlState == "JOY") {
			if (GUILayout.Button("Back")) {
				controlState = "TOP";
			}
			// Each button caption shows the binding currently stored in the Sinput.
			if (GUILayout.Button("Jump: " + sinputs[targetSinput].jumpKey)) {
				sinputs[targetSinput].SetKeyInterface("jumpKey", controlState);
				controlState = "WAITFORSINPUT";	
			}
			if (GUILayout.Button("Action: " + sinputs[targetSinput].actionKey)) {
				sinputs[targetSinput].SetKeyInterface("actionKey", controlState);
				controlState = "WAITFORSINPUT";	
			}
			if (GUILayout.Button("CardLeft: " + sinputs[targetSinput].shiftLeftKey)) {
				sinputs[targetSinput].SetKeyInterface("shiftLeftKey", controlState);
				controlState = "WAITFORSINPUT";	
			}
			if (GUILayout.Button("CardRight: " + sinputs[targetSinput].shiftRightKey)) {
				sinputs[targetSinput].SetKeyInterface("shiftRightKey", controlState);
				controlState = "WAITFORSINPUT";	
			}
			if (GUILayout.Button("Left: " + sinputs[targetSinput].leftKey)) {
				sinputs[targetSinput].SetKeyInterface("leftKey", controlState);
				controlState = "WAITFORSINPUT";	
			}
			if (GUILayout.Button("Right: " + sinputs[targetSinput].rightKey)) {
				sinputs[targetSinput].SetKeyInterface("rightKey", controlState);
				controlState = "WAITFORSINPUT";	
			}
			if (GUILayout.Button("Up: " + sinputs[targetSinput].upKey)) {
				sinputs[targetSinput].SetKeyInterface("upKey", controlState);
				controlState = "WAITFORSINPUT";	
			}
			if (GUILayout.Button("Down: " + sinputs[targetSinput].downKey)) {
				sinputs[targetSinput].SetKeyInterface("downKey", controlState);
				controlState = "WAITFORSINPUT";	
			}

			// This is checked after the key buttons, so on the pass where one of them was clicked
			// controlState is already WAITFORSINPUT and the axis buttons are not drawn.
			if (controlState == "JOY") {
				if (GUILayout.Button("Horizontal Axis: " + sinputs[targetSinput].joyHorizontal)) {
					sinputs[targetSinput].SetAxisInterface("joyHorizontal", controlState);
					controlState = "WAITFORSINPUT";	
				}
				if (GUILayout.Button("Vertical Axis: " + sinputs[targetSinput].joyVertical)) {
					sinputs[targetSinput].SetAxisInterface("joyVertical", controlState);
					controlState = "WAITFORSINPUT";	
				}
			}
		}
	}

	/// <summary>
	/// Advances the match state machine once per physics step. MATCHING lets devices join and
	/// starts loading once every joined player is ready, INITIALISEMATCH waits for the level, and
	/// PLAYING runs the countdown, the timed match and the results screen, falling back to MATCHING
	/// whenever every slot is empty.
	/// </summary>
	void FixedUpdate() {
		if (GameState == "TITLE") {
			hudCam.camera.enabled = false;
		} else {
			if (GameState == "MATCHING") {
				// The HUD card windows are hidden on every lobby step.
				gameText.GetComponent<TextMesh>().text = "Press Action to Join!";
				hudCam.camera.enabled = true;
				HUDgamecards[0].renderer.enabled = false;
				HUDgamecards[1].renderer.enabled = false;
				HUDgamecards[2].renderer.enabled = false;
				// A device that presses Action joins only if no player already owns it, and then
				// takes the lowest free slot; with all five slots full nothing happens.
				for (int i = 0; i < sinputs.Length; i ++) {
					if (sinputs[i].GetKey("Action")) {
						bool isUnOccupied = true;
						for (int j = 0; j < players.Length; j ++) {
							if (players[j] != null) {
								if (players[j].GetComponent<PlayerControl>().sinput == sinputs[i]) {
									isUnOccupied = false;
								}
							}
						}
						if (isUnOccupied) {
							bool hasMadePlayer = false;
							for (int j = 0; j < players.Length; j ++) {
								// hasMadePlayer stops one press from filling every remaining free
								// slot with the same device.
								if (players[j] == null && !hasMadePlayer) {
									GameObject newGO = Instantiate(playerControlPrefab) as GameObject;
									players[j] = newGO;
									players[j].GetComponent<PlayerControl>().sinput = sinputs[i];
									players[j].name = "PlayerControl_"+(j+1).ToString();
									players[j].GetComponent<PlayerControl>().playerNumber = j + 1;
									hasMadePlayer = true;
								}
							}
						}
					}
				}
				// Two passes: the first needs at least one player and the second vetoes if any
				// joined player is not ready, so an empty lobby never starts a match.
				bool readyToCount = false;
				for(int i = 0 ; i < players.Length; i ++) {
					if (players[i] != null) {
						readyToCount = true;
					}
				}
				for(int i = 0 ; i < players.Length; i ++) {
					if (players[i] != null && !players[i].GetComponent<PlayerControl>().ready) {
						readyToCount = false;
					}
				}
				if (readyToCount) {
					levelLoaded = false;
					// The level is loaded on top of the current scene, and the state waits in
					// INITIALISEMATCH until levelLoaded turns true.
					Application.LoadLevelAdditive("CrossLevel");
					GameState = "INITIALISEMATCH";
				}
			} else if (GameState == "INITIALISEMATCH") {
				if (levelLoaded) {
					for(int i = 0 ; i < players.Length; i ++) {
						if (players[i] != null) {
							// Each player enters at a random x between -0.5 and 0.5 on the y = 0
							// line.
							Vector3 thePos = new Vector3(Random.Range(-0.5f, 0.5f),0, 0);
							players[i].GetComponent<PlayerControl>().EnterGame(thePos);
						}
					}
					GameState = "PLAYING";
					MatchState = "COUNTIN";
					playerTurnID = -1;
					if (gameStyle == "CARD") {
						HUDgamecards[0].renderer.enabled = true;
						HUDgamecards[1].renderer.enabled = true;
						HUDgamecards[2].renderer.enabled = true;
					}
					// Six seconds of countdown; the text shows the rounded remainder, so 5.4
					// seconds left reads "Start in 5".
					timer = Time.time + 6;
				}
			} else if (GameState == "PLAYING") {
				if (MatchState == "COUNTIN") {
					gameText.GetComponent<TextMesh>().text = "Start in " + Mathf.Round(timer - Time.time).ToString();
					if (Time.time >= timer) {
						// The deck is reshuffled at the moment play begins, after any cards that
						// were returned to it since the last match.
						ShuffleDeck();
						MatchState = "ACTIVE";
						turnTimer = Time.time + turnTime;
						if (gameStyle == "CARD") {
							// Draws random slots until one is occupied, which needs at least one
							// joined player or the loop never ends.
							while (playerTurnID == -1) {
								playerTurnID = Random.Range(0, players.Length);
								if (players[playerTurnID] == null) {
									playerTurnID = -1;
								}
							}
							players[playerTurnID].GetComponent<PlayerControl>().playersTurn = true;
							foreach (Transform child in turnTimeObj.transform.parent) {
								child.gameObject.renderer.enabled = true;
							}
						} else if (gameStyle == "FEEDTHETHING") {
							// One creature is placed at a random x and y within 1 unit of the
							// origin at z 30, added to the camera's tracked avatars and handed to
							// every player.
							theThing = Instantiate(theThingPrefab) as GameObject;
							theThing.transform.position = new Vector3(Random.Range(1f,-1f),Random.Range(1f,-1f),30);
							GameObject.Find("Main Camera").GetComponent<CamScript>().AddAvatar(theThing);
							for(int i = 0; i < players.Length; i ++) {
								if (players[i] != null) {
									players[i].GetComponent<PlayerControl>().theThing = theThing;
								}
							}
						}
						// Every style deals: hand slots 0, 1 and 2 of each player are filled in
						// order from the deck top, player by player, stopping when the deck runs
						// out, and cards already held are kept.
						for (int i = 0; i < players.Length; i ++) {
							if (players[i] != null) {
								if (deck.Count > 0 && players[i].GetComponent<PlayerControl>().hand[0] == null) {
									players[i].GetComponent<PlayerControl>().hand[0] = (Card)deck[0];
									deck.RemoveAt(0);
								}
								if (deck.Count > 0 && players[i].GetComponent<PlayerControl>().hand[1] == null) {
									players[i].GetComponent<PlayerControl>().hand[1] = (Card)deck[0];
									deck.RemoveAt(0);
								}
								if (deck.Count > 0 && players[i].GetComponent<PlayerControl>().hand[2] == null) {
									players[i].GetComponent<PlayerControl>().hand[2] = (Card)deck[0];
									deck.RemoveAt(0);
								}
								players[i].GetComponent<PlayerControl>().ReapplyCardTextures();
							}
						}
						// From here on timer marks the end of the match.
						timer = Time.time + matchLength;
					}
				} else if (MatchState == "ACTIVE") {
					int minutes;
					int seconds;
					// Turns the rounded seconds left into m:ss; 125 loses 60 twice to give 2
					// minutes and 5 seconds, and the single digit gets a leading zero, giving
					// 2:05.
					int secondsLeft = (int)Mathf.Round(timer - Time.time);
					minutes = 0;
					seconds = 0;
					while (secondsLeft >= 60) {
						secondsLeft -= 60;
						minutes ++;
					}
					seconds = secondsLeft;
					string sec = seconds.ToString();
					if (sec.Length == 1) {
						sec = "0"+sec;
					}
					string textToShow = minutes.ToString()+":"+sec;
					gameText.GetComponent<TextMesh>().text = textToShow;
					if (gameStyle == "CARD") {
						Vector3 newTimerScale = new Vector3(8f, 0.15f, 0.1f);
						// The bar width is the fraction of turn time left times 8, and moving it
						// by half its width keeps its left edge in place: with 15-second turns and
						// 7.5 seconds left the width is 4 at x 2.
						newTimerScale.x = ((turnTimer - Time.time)/turnTime) *8f;
						turnTimeObj.transform.localScale = newTimerScale;
						turnTimeObj.transform.localPosition = new Vector3(newTimerScale.x/2f, 0, 0);
						// An expired turn costs the current player 100 damage that cannot be
						// blocked; playerTurnID must point at an occupied slot here.
						if (Time.time >= turnTimer) {
							PlayerControl timedOutPlayer = players[playerTurnID].GetComponent<PlayerControl>();
							timedOutPlayer.TakeUnstoppableDamage(100);
							if (timedOutPlayer.playersTurn) { // dying has passed the turn already
								NextPlayerTurn();
							}
						}
					}
					if (Time.time >= timer) {
						GameOver();
					}
				} else if (MatchState == "GAMEOVER") {
					// The same readiness rule as the lobby: the results screen closes once at
					// least one player exists and all of them are ready.
					bool readyToCount = false;
					for(int i = 0 ; i < players.Length; i ++) {
						if (players[i] != null) {
							readyToCount = true;
						}
					}
					for(int i = 0 ; i < players.Length; i ++) {
						if (players[i] != null && !players[i].GetComponent<PlayerControl>().ready) {
							readyToCount = false;
						}
					}
					if (readyToCount) {
						Destroy(gameOverBoxes);
						if (theThing != null) {
							Destroy(theThing);
						}
						GameState = "MATCHING";
						for (int i = 0; i < players.Length; i ++) {
							if (players[i] != null) {
								players[i].GetComponent<PlayerControl>().GotoMatching();
							}
						}
					}
				}	
				// Runs on every PLAYING step whatever the sub-state, so if all players leave
				// mid-match the level, HUD, pile and camera list are reset and the game returns to
				// the lobby.
				int numPlayers = 0;
				for (int i = 0; i < players.Length; i ++) {
					if (players[i] != null) {
						numPlayers++;
					}
				}
				if (numPlayers == 0) {
					Destroy(GameObject.Find("LevelContainer"));
					HUDgamecards[0].renderer.enabled = false;
					HUDgamecards[1].renderer.enabled = false;
					HUDgamecards[2].renderer.enabled = false;
					gameText.GetComponent<TextMesh>().text = string.Empty;
					foreach (Transform child in turnTimeObj.transform.parent) {
						child.gameObject.renderer.enabled = false;
					}
					for (int i = 0; i < pile.Count; i ++) {
						deck.Add(pile[i]);
					}
					pile = new ArrayList();
					GameObject.Find("Main Camera").GetComponent<CamScript>().avatars = new GameObject[0];
					if (theThing != null) {
						Destroy(theThing);
					}
					GameState = "MATCHING";
				}
			}
		}
	}

	/// <summary>
	/// Ends the match: removes the level and HUD, returns the pile to the deck, shows the results
	/// prefab for the style and tells every player its result. FEEDTHETHING reuses the survival
	/// results prefab and the score ranking. NextPlayerTurn also calls this when no living player
	/// can take a turn.
	/// </summary>
	public void GameOver() {
		MatchState = "GAMEOVER";
		Destroy(GameObject.Find("LevelContainer"));
		HUDgamecards[0].renderer.enabled = false;
		HUDgamecards[1].renderer.enabled = false;
		HUDgamecards[2].renderer.enabled = false;
		gameText.GetComponent<TextMesh>().text = string.Empty;
		foreach (Transform child in turnTimeObj.transform.parent) {
			child.gameObject.renderer.enabled = false;
		}
		// Pile cards go to the end of the deck; cards held in hands are left with the players.
		for (int i = 0; i < pile.Count; i ++) {
			deck.Add(pile[i]);
		}
		pile = new ArrayList();
		if (gameStyle == "CARD") {
			gameOverBoxes = Instantiate(gameOverBoxesCARD) as GameObject;
		} else if (gameStyle == "SURVIVAL") {
			gameOverBoxes = Instantiate(gameOverBoxesSURVIVAL) as GameObject;
		} else if (gameStyle == "FEEDTHETHING") {
			gameOverBoxes = Instantiate(gameOverBoxesSURVIVAL) as GameObject;
		}
		GameObject.Find("Main Camera").GetComponent<CamScript>().avatars = new GameObject[0];
		if (gameStyle == "CARD") {
			// CARD results go by lives: players with the highest count win, others with lives left
			// survive, and those at 0 or below lose. With lives 3, 1 and 0 the players get WIN,
			// SURVIVE and LOSE.
			int highestLives = 0;
			for (int i = 0; i < players.Length; i ++) {
				if (players[i] != null) {
					if (players[i].GetComponent<PlayerControl>().lives > highestLives) {
						highestLives = players[i].GetComponent<PlayerControl>().lives;
					}
				}
			}
			// When nobody has lives left, 10000 stands as the highest count so no one matches as a
			// winner and everyone falls through to LOSE; with 0 kept, every player would be marked
			// a winner.
			if (highestLives == 0) {
				highestLives = 10000;
			}
			for (int i = 0; i < players.Length; i ++) {
				if (players[i] != null) {
					if (players[i].GetComponent<PlayerControl>().lives == highestLives) {
						players[i].GetComponent<PlayerControl>().GameOver("WIN");
					} else if (players[i].GetComponent<PlayerControl>().lives <= 0) {
						players[i].GetComponent<PlayerControl>().GameOver("LOSE");
					} else {
						players[i].GetComponent<PlayerControl>().GameOver("SURVIVE");
					}
				}
			}
		} else if (gameStyle == "SURVIVAL" || gameStyle == "FEEDTHETHING") {
			// Finds up to five distinct scores in falling order: each pass takes the highest score
			// strictly below the rank before it, and ranks that find nothing keep -999999.
			int score1 = -999999;
			int score2 = -999999;
			int score3 = -999999;
			int score4 = -999999;
			int score5 = -999999;
			for (int i = 0; i < players.Length; i ++) {
				if (players[i] != null) {
					if (players[i].GetComponent<PlayerControl>().score > score1) {
						score1 = players[i].GetComponent<PlayerControl>().score;
					}
				}
			}
			for (int i = 0; i < players.Length; i ++) {
				if (players[i] != null) {
					if (players[i].GetComponent<PlayerControl>().score > score2 && players[i].GetComponent<PlayerControl>().score < score1 ) {
						score2 = players[i].GetComponent<PlayerControl>().score;
					}
				}
			}
			for (int i = 0; i < players.Length; i ++) {
				if (players[i] != null) {
					if (players[i].GetComponent<PlayerControl>().score > score3 && players[i].GetComponent<PlayerControl>().score < score2 ) {
						score3 = players[i].GetComponent<PlayerControl>().score;
					}
				}
			}
			for (int i = 0; i < players.Length; i ++) {
				if (players[i] != null) {
					if (players[i].GetComponent<PlayerControl>().score > score4 && players[i].GetComponent<PlayerControl>().score < score3 ) {
						score4 = players[i].GetComponent<PlayerControl>().score;
					}
				}
			}
			for (int i = 0; i < players.Length; i ++) {
				if (players[i] != null) {
					if (players[i].GetComponent<PlayerControl>().score > score5 && players[i].GetComponent<PlayerControl>().score < score4 ) {
						score5 = players[i].GetComponent<PlayerControl>().score;
					}
				}
			}
			print("Scare1: " + score1.ToString());
			print("Scare2: " + score2.ToString());
			print("Scare3: " + score3.ToString());
			print("Scare4: " + score4.ToString());
			print("Scare5: " + score5.ToString());
			// Tied players share a rank and the next distinct score takes the next one: scores 10,
			// 10 and 5 give places 1, 1 and 2. Five slots can hold at most five distinct scores,
			// so every player is placed.
			for (int i = 0; i < players.Length; i ++) {
				if (players[i] != null) {
					if (players[i].GetComponent<PlayerControl>().score == score1) {
						players[i].GetComponent<PlayerControl>().GameOver("1");
					} else if (players[i].GetComponent<PlayerControl>().score == score2) {
						players[i].GetComponent<PlayerControl>().GameOver("2");
					} else if (players[i].GetComponent<PlayerControl>().score == score3) {
						players[i].GetComponent<PlayerControl>().GameOver("3");
					} else if (players[i].GetComponent<PlayerControl>().score == score4) {
						players[i].GetComponent<PlayerControl>().GameOver("4");
					} else if (players[i].GetComponent<PlayerControl>().score == score5) {
						players[i].GetComponent<PlayerControl>().GameOver("5");
					}
				}
			}
		}

	}

	/// <summary>
	/// Clears the current player's turn flag, then steps forward through the slots, wrapping from 4
	/// to 0, until it finds an occupied slot whose player has lives above 0. If only slot 2 is
	/// alive and holds the turn, the steps 3, 4, 0, 1, 2 hand it back to slot 2. After 11 steps,
	/// which visits every slot at least twice, it ends the match through GameOver and gives the
	/// turn to no one. The turn deadline is reset in both cases, and playerTurnID must be a valid
	/// slot index on entry.
	/// </summary>
	public void NextPlayerTurn() {
		if (players[playerTurnID] != null) {
			players[playerTurnID].GetComponent<PlayerControl>().playersTurn = false;
		}
		bool foundNextPlayer = false;
		int failSafe = 0;
		bool ignoreNextPlayerTurn = false;
		while (!foundNextPlayer) {
			playerTurnID ++;
			if (playerTurnID >= players.Length) {
				playerTurnID = 0;
			}
			if (players[playerTurnID] != null) {
				foundNextPlayer = true;
				if (players[playerTurnID].GetComponent<PlayerControl>().lives <= 0) {
					foundNextPlayer = false;
				}
			}
			failSafe ++;
			if (failSafe > 10) {
				GameOver();
				foundNextPlayer = true;
				ignoreNextPlayerTurn = true;
			}
		}
		if (!ignoreNextPlayerTurn) {
			players[playerTurnID].GetComponent<PlayerControl>().playersTurn = true;
		}
		turnTimer = Time.time + turnTime;
	}

	/// <summary>
	/// Window 0 shows the newest pile card, window 1 the one below it and window 2 the third; a
	/// window with no card behind it shows the back face, so a two-card pile leaves the third
	/// window showing the back.
	/// </summary>
	void ReapplyHudCardTextures() {
		if (pile.Count > 0) {
			HUDgamecards[0].renderer.material.SetTexture("_MainTex", ((Card)pile[pile.Count-1]).cardTexture);
		} else {
			HUDgamecards[0].renderer.material.SetTexture("_MainTex", cardBackface);
		}
		if (pile.Count > 1) {
			HUDgamecards[1].renderer.material.SetTexture("_MainTex", ((Card)pile[pile.Count-2]).cardTexture);
		} else {
			HUDgamecards[1].renderer.material.SetTexture("_MainTex", cardBackface);
		}
		if (pile.Count > 2) {
			HUDgamecards[2].renderer.material.SetTexture("_MainTex", ((Card)pile[pile.Count-3]).cardTexture);
		} else {
			HUDgamecards[2].renderer.material.SetTexture("_MainTex", cardBackface);
		}
	}

	/// <summary>
	/// Creates 55 Card objects under a new _CardObjContainer object, gives card i the texture
	/// cardTexs[i], and sets suit, number and cvalue: four suits of ace to king numbered 1 to 13,
	/// two jokers numbered 1 and 2, and one death card. The deck receives the first 54 in build
	/// order and is shuffled later by the caller.
	/// </summary>
	void MakeDeck () {
		Card[] deckOfCards = new Card[55];

		GameObject cardObjContainer = new GameObject();
		cardObjContainer.name = "_CardObjContainer";
		for (int i = 0; i < deckOfCards.Length; i ++) {
			GameObject newObj = new GameObject();
			newObj.name = "card_"+i;
			newObj.AddComponent<Card>();
			newObj.transform.parent = cardObjContainer.transform;
			deckOfCards[i] = newObj.GetComponent<Card>();
			deckOfCards[i].cardTexture = cardTexs[i];
		}

		deckOfCards[0].suit = "spades";			deckOfCards[0].number = 1;	deckOfCards[0].cvalue = "ace";
		deckOfCards[1].suit = "spades";			deckOfCards[1].number = 2;	deckOfCards[1].cvalue = "2";
		deckOfCards[2].suit = "spades";			deckOfCards[2].number = 3;	deckOfCards[2].cvalue = "3";
		deckOfCards[3].suit = "spades";			deckOfCards[3].number = 4;	deckOfCards[3].cvalue = "4";
		deckOfCards[4].suit = "spades";			deckOfCards[4].number = 5;	deckOfCards[4].cvalue = "5";
		deckOfCards[5].suit = "spades";			deckOfCards[5].number = 6;	deckOfCards[5].cvalue = "6";
		deckOfCards[6].suit = "spades";			deckOfCards[6].number = 7;	deckOfCards[6].cvalue = "7";
		deckOfCards[7].suit = "spades";			deckOfCards[7].number = 8;	deckOfCards[7].cvalue = "8";
		deckOfCards[8].suit = "spades";			deckOfCards[8].number = 9;	deckOfCards[8].cvalue = "9";
		deckOfCards[9].suit = "spades";			deckOfCards[9].number = 10;	deckOfCards[9].cvalue = "10";
		deckOfCards[10].suit = "spades";			deckOfCards[10].number = 11;	deckOfCards[10].cvalue = "jack";
		deckOfCards[11].suit = "spades";			deckOfCards[11].number = 12;	deckOfCards[11].cvalue = "queen";
		deckOfCards[12].suit = "spades";			deckOfCards[12].number = 13;	deckOfCards[12].cvalue = "king";
		
		deckOfCards[13].suit = "hearts";			deckOfCards[13].number = 1;	deckOfCards[13].cvalue = "ace";
		deckOfCards[14].suit = "hearts";			deckOfCards[14].number = 2;	deckOfCards[14].cvalue = "2";
		deckOfCards[15].suit = "hearts";			deckOfCards[15].number = 3;	deckOfCards[15].cvalue = "3";
		deckOfCards[16].suit = "hearts";			deckOfCards[16].number = 4;	deckOfCards[16].cvalue = "4";
		deckOfCards[17].suit = "hearts";			deckOfCards[17].number = 5;	deckOfCards[17].cvalue = "5";
		deckOfCards[18].suit = "hearts";			deckOfCards[18].number = 6;	deckOfCards[18].cvalue = "6";
		deckOfCards[19].suit = "hearts";			deckOfCards[19].number = 7;	deckOfCards[19].cvalue = "7";
		deckOfCards[20].suit = "hearts";			deckOfCards[20].number = 8;	deckOfCards[20].cvalue = "8";
		deckOfCards[21].suit = "hearts";			deckOfCards[21].number = 9;	deckOfCards[21].cvalue = "9";
		deckOfCards[22].suit = "hearts";			deckOfCards[22].number = 10;	deckOfCards[22].cvalue = "10";
		deckOfCards[23].suit = "hearts";			deckOfCards[23].number = 11;	deckOfCards[23].cvalue = "jack";
		deckOfCards[24].suit = "hearts";			deckOfCards[24].number = 12;	deckOfCards[24].cvalue = "queen";
		deckOfCards[25].suit = "hearts";			deckOfCards[25].number = 13;	deckOfCards[25].cvalue = "king";
		
		deckOfCards[26].suit = "clubs";			deckOfCards[26].number = 1;	deckOfCards[26].cvalue = "ace";
		deckOfCards[27].suit = "clubs";			deckOfCards[27].number = 2;	deckOfCards[27].cvalue = "2";
		deckOfCards[28].suit = "clubs";			deckOfCards[28].number = 3;	deckOfCards[28].cvalue = "3";
		deckOfCards[29].suit = "clubs";			deckOfCards[29].number = 4;	deckOfCards[29].cvalue = "4";
		deckOfCards[30].suit = "clubs";			deckOfCards[30].number = 5;	deckOfCards[30].cvalue = "5";
		deckOfCards[31].suit = "clubs";			deckOfCards[31].number = 6;	deckOfCards[31].cvalue = "6";
		deckOfCards[32].suit = "clubs";			deckOfCards[32].number = 7;	deckOfCards[32].cvalue = "7";
		deckOfCards[33].suit = "clubs";			deckOfCards[33].number = 8;	deckOfCards[33].cvalue = "8";
		deckOfCards[34].suit = "clubs";			deckOfCards[34].number = 9;	deckOfCards[34].cvalue = "9";
		deckOfCards[35].suit = "clubs";			deckOfCards[35].number = 10;	deckOfCards[35].cvalue = "10";
		deckOfCards[36].suit = "clubs";			deckOfCards[36].number = 11;	deckOfCards[36].cvalue = "jack";
		deckOfCards[37].suit = "clubs";			deckOfCards[37].number = 12;	deckOfCards[37].cvalue = "queen";
		deckOfCards[38].suit = "clubs";			deckOfCards[38].number = 13;	deckOfCards[38].cvalue = "king";
		
		deckOfCards[39].suit = "diamonds";			deckOfCards[39].number = 1;	deckOfCards[39].cvalue = "ace";
		deckOfCards[40].suit = "diamonds";			deckOfCards[40].number = 2;	deckOfCards[40].cvalue = "2";
		deckOfCards[41].suit = "diamonds";			deckOfCards[41].number = 3;	deckOfCards[41].cvalue = "3";
		deckOfCards[42].suit = "diamonds";			deckOfCards[42].number = 4;	deckOfCards[42].cvalue = "4";
		deckOfCards[43].suit = "diamonds";			deckOfCards[43].number = 5;	deckOfCards[43].cvalue = "5";
		deckOfCards[44].suit = "diamonds";			deckOfCards[44].number = 6;	deckOfCards[44].cvalue = "6";
		deckOfCards[45].suit = "diamonds";			deckOfCards[45].number = 7;	deckOfCards[45].cvalue = "7";
		deckOfCards[46].suit = "diamonds";			deckOfCards[46].number = 8;	deckOfCards[46].cvalue = "8";
		deckOfCards[47].suit = "diamonds";			deckOfCards[47].number = 9;	deckOfCards[47].cvalue = "9";
		deckOfCards[48].suit = "diamonds";			deckOfCards[48].number = 10;	deckOfCards[48].cvalue = "10";
		deckOfCards[49].suit = "diamonds";			deckOfCards[49].number = 11;	deckOfCards[49].cvalue = "jack";
		deckOfCards[50].suit = "diamonds";			deckOfCards[50].number = 12;	deckOfCards[50].cvalue = "queen";
		deckOfCards[51].suit = "diamonds";			deckOfCards[51].number = 13;	deckOfCards[51].cvalue = "king";
		
		deckOfCards[52].suit = "joker";			deckOfCards[52].number = 1;	deckOfCards[52].cvalue = "joker";
		deckOfCards[53].suit = "joker";			deckOfCards[53].number = 2;	deckOfCards[53].cvalue = "joker";
	
		deckOfCards[54].suit = "death";			deckOfCards[54].number = 1;	deckOfCards[54].cvalue = "death";
		deathCard = deckOfCards[54];

		deck = new ArrayList();
		// Stopping at Length-1 leaves out index 54, the death card.
		for (int i = 0; i < deckOfCards.Length-1; i ++) {
			deck.Add(deckOfCards[i]);
		}
	}

	/// <summary>
	/// Judges theCard against the pile and returns whether it was allowed. A success adds the card
	/// and gives the player 75 health, and a 10 or joker then sends the whole pile, that card
	/// included, back to the deck. A failure sends the pile and the player's three held cards to
	/// the deck, empties the hand and deals 50 damage with no one credited. The HUD windows are
	/// refreshed in both cases.
	/// </summary>
	public bool PlaceCardOnPile(Card theCard, PlayerControl thePlayer) {
		string topCard = "2";
		bool hasfoundTop = false;
		// The card to beat is the newest card that is not a 3, so 3s are see-through; hasfoundTop
		// keeps that first match and ignores older cards. An empty pile, or one of only 3s, leaves
		// the card to beat as a 2, which every rank in the tables below accepts.
		for (int i = pile.Count-1; i >= 0; i --) {
			if (((Card)pile[i]).cvalue != "3" && !hasfoundTop) {
				topCard = ((Card)pile[i]).cvalue;
				hasfoundTop = true;
			}
		}
		bool canBePlayed = false;
		// Each block lists the cards to beat that the played rank may follow. On a 7 an 8 may go
		// down but a 5 may not, and a 10 or joker is accepted on any card to beat. A card whose
		// cvalue matches no block, such as the death card, is never playable.
		if (theCard.cvalue == "ace") {
			switch (topCard) {
				case "ace": 	canBePlayed = true; break;
				case "2": 		canBePlayed = true; break;
				case "4": 		canBePlayed = true; break;
				case "5": 		canBePlayed = true; break;
				case "6": 		canBePlayed = true; break;
				case "7": 		canBePlayed = true; break;
				case "8": 		canBePlayed = true; break;
				case "jack": 	canBePlayed = true; break;
				case "queen": 	canBePlayed = true; break;
				case "king": 	canBePlayed = true; break;
			}
		}
		if (theCard.cvalue == "2") {
			switch (topCard) {
				case "ace": 	canBePlayed = true; break;
				case "2": 		canBePlayed = true; break;
				case "4": 		canBePlayed = true; break;
				case "5": 		canBePlayed = true; break;
				case "6": 		canBePlayed = true; break;
				case "7": 		canBePlayed = true; break;
				case "8": 		canBePlayed = true; break;
				case "9": 		canBePlayed = true; break;
				case "jack": 	canBePlayed = true; break;
				case "queen": 	canBePlayed = true; break;
				case "king": 	canBePlayed = true; break;
			}
		}

		if (theCard.cvalue == "3") {
			switch (topCard) {
			case "ace": 	canBePlayed = true; break;
			case "2": 		canBePlayed = true; break;
			case "4": 		canBePlayed = true; break;
			case "5": 		canBePlayed = true; break;
			case "6": 		canBePlayed = true; break;
			case "7": 		canBePlayed = true; break;
			case "8": 		canBePlayed = true; break;
			case "9": 		canBePlayed = true; break;
			case "jack": 	canBePlayed = true; break;
			case "queen": 	canBePlayed = true; break;
			case "king": 	canBePlayed = true; break;
			}
		}

		if (theCard.cvalue == "4") {
			switch (topCard) {
				case "2": 		canBePlayed = true; break;
				case "4": 		canBePlayed = true; break;
				case "9": 		canBePlayed = true; break;
			}
		}

		if (theCard.cvalue == "5") {
			switch (topCard) {
				case "2": 		canBePlayed = true; break;
				case "4": 		canBePlayed = true; break;
				case "5": 		canBePlayed = true; break;
				case "9": 		canBePlayed = true; break;
			}
		}

		if (theCard.cvalue == "6") {
			switch (topCard) {
				case "2": 		canBePlayed = true; break;
				case "4": 		canBePlayed = true; break;
				case "5": 		canBePlayed = true; break;
				case "6": 		canBePlayed = true; break;
				case "9": 		canBePlayed = true; break;
			}
		}

		if (theCard.cvalue == "7") {
			switch (topCard) {
				case "2": 		canBePlayed = true; break;
				case "4": 		canBePlayed = true; break;
				case "5": 		canBePlayed = true; break;
				case "6": 		canBePlayed = true; break;
				case "7": 		canBePlayed = true; break;
				case "9": 		canBePlayed = true; break;
			}
		}

		if (theCard.cvalue == "8") {
			switch (topCard) {
				case "2": 		canBePlayed = true; break;
				case "4": 		canBePlayed = true; break;
				case "5": 		canBePlayed = true; break;
				case "6": 		canBePlayed = true; break;
				case "7": 		canBePlayed = true; break;
				case "8": 		canBePlayed = true; break;
				case "9": 		canBePlayed = true; break;
			}
		}

		if (theCard.cvalue == "9") {
			switch (topCard) {
				case "2": 		canBePlayed = true; break;
				case "4": 		canBePlayed = true; break;
				case "5": 		canBePlayed = true; break;
				case "6": 		canBePlayed = true; break;
				case "7":		canBePlayed = true; break;
				case "8": 		canBePlayed = true; break;
				case "9": 		canBePlayed = true; break;
			}
		}

		if (theCard.cvalue == "10") {
			switch (topCard) {
				case "ace": 	canBePlayed = true; break;
				case "2": 		canBePlayed = true; break;
				case "4": 		canBePlayed = true; break;
				case "5": 		canBePlayed = true; break;
				case "6": 		canBePlayed = true; break;
				case "7": 		canBePlayed = true; break;
				case "8": 		canBePlayed = true; break;
				case "9": 		canBePlayed = true; break;
				case "jack": 	canBePlayed = true; break;
				case "queen": 	canBePlayed = true; break;
				case "king": 	canBePlayed = true; break;
			}
		}

		if (theCard.cvalue == "jack") {
			switch (topCard) {
				case "2": 		canBePlayed = true; break;
				case "4": 		canBePlayed = true; break;
				case "5": 		canBePlayed = true; break;
				case "6": 		canBePlayed = true; break;
				case "7": 		canBePlayed = true; break;
				case "8": 		canBePlayed = true; break;
				case "jack": 	canBePlayed = true; break;
			}
		}

		if (theCard.cvalue == "queen") {
			switch (topCard) {
				case "2": 		canBePlayed = true; break;
				case "4": 		canBePlayed = true; break;
				case "5": 		canBePlayed = true; break;
				case "6": 		canBePlayed = true; break;
				case "7": 		canBePlayed = true; break;
				case "8": 		canBePlayed = true; break;
				case "jack": 	canBePlayed = true; break;
				case "queen": 	canBePlayed = true; break;
			}
		}

		if (theCard.cvalue == "king") {
			switch (topCard) {
				case "2": 		canBePlayed = true; break;
				case "4": 		canBePlayed = true; break;
				case "5": 		canBePlayed = true; break;
				case "6": 		canBePlayed = true; break;
				case "7": 		canBePlayed = true; break;
				case "8": 		canBePlayed = true; break;
				case "jack": 	canBePlayed = true; break;
				case "queen": 	canBePlayed = true; break;
				case "king": 	canBePlayed = true; break;
			}
		}
		if (theCard.cvalue == "joker") {
			switch (topCard) {
				case "ace": 	canBePlayed = true; break;
				case "2": 		canBePlayed = true; break;
				case "4": 		canBePlayed = true; break;
				case "5": 		canBePlayed = true; break;
				case "6": 		canBePlayed = true; break;
				case "7": 		canBePlayed = true; break;
				case "8": 		canBePlayed = true; break;
				case "9": 		canBePlayed = true; break;
				case "jack": 	canBePlayed = true; break;
				case "queen": 	canBePlayed = true; break;
				case "king": 	canBePlayed = true; break;
			}
		}

		if (canBePlayed) {
			pile.Add(theCard);
			// After a burn the pile restarts empty, so the next card is judged against the default
			// 2.
			if (theCard.cvalue == "10" || theCard.cvalue == "joker") {
				print ("BUUUUURRRRRRRN");
				for (int i = 0; i < pile.Count; i ++) {
					deck.Add(pile[i]);
				}
				pile = new ArrayList();
			}
			thePlayer.AddHealth(75);
		} else {
			// On failure the pile and then the player's held cards are appended to the deck in
			// that order, and every hand slot is emptied even when it was already null.
			for (int i = 0; i < pile.Count; i ++) {
				deck.Add(pile[i]);
			}
			pile = new ArrayList();
			if (thePlayer.hand[0] != null) {
				deck.Add(thePlayer.hand[0]);
			}
			thePlayer.hand[0] = null;

			if (thePlayer.hand[1] != null) {
				deck.Add(thePlayer.hand[1]);
			}
			thePlayer.hand[1] = null;

			if (thePlayer.hand[2] != null) {
				deck.Add(thePlayer.hand[2]);
			}
			thePlayer.hand[2] = null;
			thePlayer.TakeDamage(50, null);
		}
		// Refreshed after either outcome because both change the pile.
		ReapplyHudCardTextures();
		return canBePlayed;
	}

	/// <summary>
	/// Appends to the bottom, so the card is drawn only after every card already in the deck.
	/// </summary>
	public void AddCardToDeck(Card theCard) {
		deck.Add(theCard);
	}

	/// <summary>
	/// Draws from the top at index 0 and returns null on an empty deck, so callers must cope with
	/// getting no card.
	/// </summary>
	public Card TakeCardFromDeck() {
		if (deck.Count > 0) {
			Card topCard = (Card)deck[0];
			deck.RemoveAt(0);
			return topCard;
		}
		return null;
	}

	/// <summary>
	/// Builds a new list by repeatedly moving a random remaining card out of the deck, which gives
	/// every order the same chance; integer Random.Range excludes deck.Count, so each drawn index
	/// is valid. The old list ends empty and the new one replaces it.
	/// </summary>
	void ShuffleDeck() {
		ArrayList shuffledDeck = new ArrayList();
		while (deck.Count > 0) {
			int rand = Random.Range(0, deck.Count);
			shuffledDeck.Add(deck[rand]);
			deck.RemoveAt(rand);

		}
		deck = shuffledDeck;
	}
}
