/*
 * Runs one player from character selection through a match to the results screen, driven by the
 * string PlayerState (MATCHING, PLAYING, GAMEOVER, QUITTING). Update latches Jump and Action
 * presses into flags, and FixedUpdate reads and then clears them, so each press is seen by one
 * fixed step. Start picks the first character profile, EnterGame builds the in-match avatar and
 * HUD, GameLoop does card use, pickups, physics and animation, and GameOver and GotoMatching lead
 * back to selection. The three-slot hand moves cards to and from the shared deck held by
 * MasterScript. When a player dies, the avatar is swapped for a ghost and then restored.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour {
	/// <summary>
	/// Used only in the FEEDTHETHING game style; its TheThingScript.thingOwner holds the avatar
	/// GameObject that currently owns it.
	/// </summary>
	public GameObject theThing;
	public GameObject starPrefab;
	/// <summary>
	/// Spawned as a flying card effect; MovingCardScript.targetObj is set to where the card is
	/// going.
	/// </summary>
	public GameObject movingCard;
	
	/// <summary>
	/// Source of every button read in this class; its controlID is also shown on the matching
	/// screen.
	/// </summary>
	public Sinput sinput;
	/// <summary>
	/// Expected to be 1 to 5. It picks the render layer (7 + playerNumber), the HUD corner, the
	/// render texture and the preview spot; any other value falls through all those switches.
	/// </summary>
	public int playerNumber;
	public GameObject avatarObj;
	
	/// <summary>
	/// Character models indexed by characterType 0 to 4; the same if-chain appears in
	/// MakePlayingAvatar, EnterGame and MakeCharaSelectAvvie.
	/// </summary>
	public GameObject avatarPrefab;
	public GameObject avatarPrefab2;
	public GameObject avatarPrefab3;
	public GameObject avatarPrefab4;
	public GameObject avatarPrefab5;
	public GameObject ghostAvatarPrefab;
	
	/// <summary>
	/// When avatars are shown on the HUD, one camera per player renders only that player's layer
	/// into one of renderTexA to renderTexE, which fills the HUD avatarWindow.
	/// </summary>
	public GameObject renderCamPrefab;
	 GameObject renderCam;
	public RenderTexture renderTexA;
	public RenderTexture renderTexB;
	public RenderTexture renderTexC;
	public RenderTexture renderTexD;
	public RenderTexture renderTexE;
	
	public GameObject ResultPositionDisplayPrefab;
	 GameObject resultPositionDisplay;
	
	/// <summary>
	/// Shown in a HUD card window whose hand slot is null.
	/// </summary>
	public Texture2D cardBackface;
	GameObject[] HUDcards;
	
	/// <summary>
	/// Unscaled size of a HUD card, captured once in EnterGame; the selected card is drawn at 1.3
	/// times this.
	/// </summary>
	Vector3 HUDcardScale;
	
	/// <summary>
	/// Null means an empty slot. While a ghost, every slot holds masterScript.deathCard, and the
	/// paths that return cards to the deck skip ghosts, so those cards never go back.
	/// </summary>
	public Card[] hand = new Card[3];
	
	bool grounded = false;
	bool wallSliding = false;
	Vector3 wallNormal = new Vector3(0,0,0);
	/// <summary>
	/// Set to 10 on each airborne wall contact facing the wall and lowered once per step, so a
	/// slide ends about 10 steps after contact stops.
	/// </summary>
	int wallCooldown = 0;
	
	//health and lives and score
	
	public int health = 100;
	public int lives = 3;
	public int score;
	
	/// <summary>
	/// Ghost countdown in fixed steps; the step it reaches 0 in GameLoop, the playing avatar is
	/// rebuilt.
	/// </summary>
	int respawnTime = 0;
	
	/// <summary>
	/// Latched by Update and cleared at the end of FixedUpdate.
	/// </summary>
	bool jumpPressed = false;
	bool actionPressed = false;
	/// <summary>
	/// Number of Update frames in which presses are ignored: 5 at start and after KillSelf, 60
	/// after GameOver.
	/// </summary>
	int actionWait = 5;
	/// <summary>
	/// Edge detection for the selection screen, so holding left or right moves one profile per
	/// press.
	/// </summary>
	bool leftPressed = false;
	bool rightPressed = false;
	
	/// <summary>
	/// Compared as plain strings everywhere, so a new state needs every comparison checked.
	/// </summary>
	string PlayerState = "MATCHING";
	
	bool facingLeft = false;
	
	GameObject avatarAnim;
	GameObject avatarMesh;
	
	/// <summary>
	/// Values are per fixed step, not scaled by time. Ignoring collisions, a ground jump moves up
	/// 0.2, 0.19 and so on down to 0.01, which is 2.1 units over 20 steps before falling.
	/// </summary>
	float gravityStrength = 0.01f;
	float jumpStrength = 0.2f;
	float runSpeed = 0.04f;
	Vector3 moveVector = new Vector3(0,0,0);
	Vector3 lastPos = new Vector3(0,0,0);
	/// <summary>
	/// Half-height and half-width used to push the avatar centre off floors, ceilings and walls hit
	/// by raycasts.
	/// </summary>
	float playerRadius = 0.5f;
	bool allowDoubleJump = true;
	
	/// <summary>
	/// Kept in 0..2 by wrapping in GameLoop, and used to index hand.
	/// </summary>
	int cardSelection = 0;
	
	/// <summary>
	/// True while the shift button is held, so each press moves the selection once; it starts true,
	/// so a button already held at spawn does nothing until released.
	/// </summary>
	bool allowLeftShift = true;
	bool allowRightShift= true;
	/// <summary>
	/// Caps only the horizontal speed; vertical speed has no limit.
	/// </summary>
	float maxSpeed = 0.25f;
	
	public GameObject PopupTextPrefab;
	
	GameObject healthBar;
	
	/// <summary>
	/// Found by tag in EnterGame; dropPoints is empty unless the game style is CARD, so cards can
	/// only be laid on a pile in that style.
	/// </summary>
	GameObject[] pickupPoints;
	GameObject[] dropPoints;
	/// <summary>
	/// Starts true, so UnmakeSelf and GameOver return no cards before EnterGame has run.
	/// </summary>
	public bool isGhost = true;
	
	/// <summary>
	/// Applied to the three material slots of the avatar mesh and, faded, to the three HUD
	/// backgrounds.
	/// </summary>
	Color colour1;
	Color colour2;
	Color colour3;
	
	/// <summary>
	/// Shot countdown: a spades card sets it to 20 and fires once, and GameLoop fires again at 10
	/// and at 0, so three shots about 10 steps apart.
	/// </summary>
	int projectileShot = -1;
	
	/// <summary>
	/// Index into characterSet.profiles; the left and right inputs wrap it at both ends.
	/// </summary>
	int characterID = 0;
	public GameObject bulletPrefab;
	
	/// <summary>
	/// Fixed steps left on a hearts shield; TakeDamage does nothing while it is above 0.
	/// </summary>
	public int shieldTime = 0;
	public GameObject shieldPrefab;
	GameObject shieldObject;
	
	/// <summary>
	/// Each diamonds card adds 100 steps, in which a trap is dropped each time the avatar is more
	/// than 0.2 from the last trap.
	/// </summary>
	int trapSpawnTime = 0;
	public GameObject trapSpawnPrefab;
	public Vector3 lastTrapPos;
	
	string characterName = "gblah";
	GameObject characterSelectAvatar;
	CharacterProfileManager characterSet;
	
	/// <summary>
	/// Also blocks TakeDamage while positive, so each hit gives 50 steps without further damage.
	/// </summary>
	int flashTime = 0; // for flashing when taking damage
	
	public bool ready = false;
	
	public GameObject playerHudPrefab;
	GameObject playerHud;
	
	TextMesh livesText;
	
	/// <summary>
	/// Cleared when this player dies, handing the turn on through masterScript.NextPlayerTurn.
	/// </summary>
	public bool playersTurn = false; // only for CARD game type
	GameObject turnIndicator;
	
	int characterType = 0;
	MasterScript masterScript;
	
	public void AddScore(int pointAmount) {
		score += pointAmount;
	}
	
	/// <summary>
	/// Removes this player entirely: returns a playing player's cards to the deck, removes the
	/// avatar from the main camera's list and destroys every object this player owns, then itself.
	/// Called on Quit and on Jump during selection.
	/// </summary>
	public void UnmakeSelf() {
		if (!isGhost) {
			if (hand[0] != null) {
				masterScript.AddCardToDeck(hand[0]);
			}
			if (hand[1] != null) {
				masterScript.AddCardToDeck(hand[1]);
			}
			if (hand[2] != null) {
				masterScript.AddCardToDeck(hand[2]);
			}
			
			hand[0] = null;
			hand[1] = null;
			hand[2] = null;
		}
		
		GameObject.Find("Main Camera").GetComponent<CamScript>().RemoveAvatar(avatarObj);
		if (avatarObj != null) {
			Destroy(avatarObj);
		}
		if (playerHud != null) {
			Destroy(playerHud);
		}
		if (shieldObject != null) {
			Destroy(shieldObject);
		}
		if (characterSelectAvatar  != null) {
			Destroy(characterSelectAvatar);
		}
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Swaps the ghost body for the character model at the same position and in the same slot of
	/// CamScript.avatars, then reapplies colours and the player layer.
	/// </summary>
	void MakePlayingAvatar() {
		if (isGhost) {
			isGhost = false;
			// These slots hold death cards, which are dropped here rather than returned to the
			// deck.
			hand[0] = null;
			hand[1] = null;
			hand[2] = null;
			ReapplyCardTextures();
		}
		Vector3 newT = avatarObj.transform.position;
		
		int avatarOrdering = -1;
		
		// Compares by reference; if the avatar appears more than once, the last index wins.
		for (int i = 0; i < GameObject.Find("Main Camera").GetComponent<CamScript>().avatars.Length; i++) {
			if (GameObject.Find("Main Camera").GetComponent<CamScript>().avatars[i] == avatarObj) {
				avatarOrdering = i;
			}
		}
		
		// Position was copied first; Destroy takes effect later in the frame, after the
		// replacement exists.
		Destroy(avatarObj);
		
		if (characterType == 0) {
			avatarObj = (GameObject)Instantiate(avatarPrefab);
		}
		else if (characterType == 1) {
			avatarObj = (GameObject)Instantiate(avatarPrefab2);
		}
		else if (characterType == 2) {
			avatarObj = (GameObject)Instantiate(avatarPrefab3);
		}
		else if (characterType == 3) {
			avatarObj = (GameObject)Instantiate(avatarPrefab4);
		}
		else if (characterType == 4) {
			avatarObj = (GameObject)Instantiate(avatarPrefab5);
		}
		avatarObj.transform.position = newT;
		GameObject.Find("Main Camera").GetComponent<CamScript>().avatars[avatarOrdering] = avatarObj;
		
		avatarAnim = avatarObj.transform.Find("AvatarAnim").gameObject;
		// The skinned mesh under this bone path has three material slots, matched to colour1 to
		// colour3.
		avatarMesh = avatarAnim.transform.Find("Armature").Find("Bone_000").Find("Bone_001").Find("Bone").gameObject;
		
		avatarMesh.renderer.materials[0].SetColor("_Color", colour1);
		avatarMesh.renderer.materials[1].SetColor("_Color", colour2);
		avatarMesh.renderer.materials[2].SetColor("_Color", colour3);
		
		// Player n goes on layer 7 + n, which is the one layer that player's render camera draws.
		switch (playerNumber) {
			case 1:
				avatarObj.layer = 8;
				avatarMesh.layer = 8;
				
			break;
			case 2:
				avatarObj.layer = 9;
				avatarMesh.layer = 9;
				
			break;
			case 3:
				avatarObj.layer = 10;
				avatarMesh.layer = 10;
				
			break;
			case 4:
				avatarObj.layer = 11;
				avatarMesh.layer = 11;
				
			break;
			case 5:
				avatarObj.layer = 12;
				avatarMesh.layer = 12;
				
			break;
		}
	}
	
	/// <summary>
	/// Turns a living player into a ghost: the body is swapped for the ghost model, the real hand
	/// goes back to the deck and each slot gets a death card. Does nothing if already a ghost.
	/// </summary>
	void makeGhost() {
		if (!isGhost) {
			isGhost = true;
			Vector3 newT = avatarObj.transform.position;
			
			int avatarOrdering = -1;
		
			for (int i = 0; i < GameObject.Find("Main Camera").GetComponent<CamScript>().avatars.Length; i++) {
				if (GameObject.Find("Main Camera").GetComponent<CamScript>().avatars[i] == avatarObj) {
					avatarOrdering = i;
				}
			}
			
			Destroy(avatarObj);
			avatarObj = (GameObject)Instantiate(ghostAvatarPrefab);
			avatarObj.transform.position = newT;
			
			// avatarAnim is not reassigned here; GameLoop only plays animations on it when not a
			// ghost.
			avatarMesh = avatarObj.transform.Find("AvatarAnim").Find("Armature_001").Find("rootboneyo").gameObject;
			
			avatarMesh.renderer.materials[0].SetColor("_Color", colour1);
			avatarMesh.renderer.materials[1].SetColor("_Color", colour2);
			avatarMesh.renderer.materials[2].SetColor("_Color", colour3);
			
			// The ghost body goes on layer 14, which lies inside the 32512 mask that GameLoop
			// leaves out of collision rays. The mesh keeps the player layer so the HUD camera
			// still draws it.
			switch (playerNumber) {
				case 1:
					avatarObj.layer = 14;
					avatarMesh.layer = 8;
				break;
				case 2:
					avatarObj.layer = 14;
					avatarMesh.layer = 9;
				break;
				case 3:
					avatarObj.layer = 14;
					avatarMesh.layer = 10;
				break;
				case 4:
					avatarObj.layer = 14;
					avatarMesh.layer = 11;
				break;
				case 5:
					avatarObj.layer = 14;
					avatarMesh.layer = 12;
				break;
			}
			
			GameObject.Find("Main Camera").GetComponent<CamScript>().avatars[avatarOrdering] = avatarObj;
			
			if (hand[0] != null) {
				masterScript.AddCardToDeck(hand[0]);
			}
			hand[0] = null;
			if (hand[1] != null) {
				masterScript.AddCardToDeck(hand[1]);
			}
			hand[1] = null;
			if (hand[2] != null) {
				masterScript.AddCardToDeck(hand[2]);
			}
			
			hand[2] = null;
			
			// With death cards in all slots, a ghost pressing Action plays the death effect, and
			// the card stays because ghosts do not return played cards.
			hand[0] = masterScript.deathCard;
			hand[1] = masterScript.deathCard;
			hand[2] = masterScript.deathCard;
			
			ReapplyCardTextures();
		}
	}
	
	/// <summary>
	/// Starts a match for this player at spawnPoint. It relies on Start having set masterScript and
	/// the colours, and builds the avatar, optional HUD camera, HUD and card windows, then switches
	/// to PLAYING.
	/// </summary>
	public void EnterGame(Vector3 spawnPoint) {
		isGhost = false;
		turnIndicator = GameObject.Find("TurnIndicator");
		
		lives = 3;
		health = 100;
		score = 0;
		
		Destroy(characterSelectAvatar);
		
		if (characterType == 0) {
			avatarObj = (GameObject)Instantiate(avatarPrefab);
		}
		else if (characterType == 1) {
			avatarObj = (GameObject)Instantiate(avatarPrefab2);
		}
		else if (characterType == 2) {
			avatarObj = (GameObject)Instantiate(avatarPrefab3);
		}
		else if (characterType == 3) {
			avatarObj = (GameObject)Instantiate(avatarPrefab4);
		}
		else if (characterType == 4) {
			avatarObj = (GameObject)Instantiate(avatarPrefab5);
		}
		avatarObj.transform.position = spawnPoint;
		
		// Created every time and destroyed below when avatars are not shown on the HUD.
		renderCam = (GameObject)Instantiate(renderCamPrefab);
		GameObject.Find("Main Camera").GetComponent<CamScript>().AddAvatar(avatarObj);
		
		avatarAnim = avatarObj.transform.Find("AvatarAnim").gameObject;
		avatarMesh = avatarAnim.transform.Find("Armature").Find("Bone_000").Find("Bone_001").Find("Bone").gameObject;
		
		avatarMesh.renderer.materials[0].SetColor("_Color", colour1);
		avatarMesh.renderer.materials[1].SetColor("_Color", colour2);
		avatarMesh.renderer.materials[2].SetColor("_Color", colour3);
		
		pickupPoints = GameObject.FindGameObjectsWithTag("PickupPoint");
		
		if (masterScript.gameStyle == "CARD") {
			dropPoints  = GameObject.FindGameObjectsWithTag("DropPoint");
		}
		else {
			dropPoints = new GameObject[0];
		}
		
		playerHud = (GameObject)Instantiate(playerHudPrefab);
		
		playerHud.transform.parent = GameObject.Find("HUDCAM").transform;
		
		// Players 1 to 3 take the top row of the HUD and players 4 and 5 the bottom corners.
		switch (playerNumber) {
			case 1:
				playerHud.transform.localPosition = new Vector3(-8.75f, 8.92f, 17);
			break;
			case 2:
				playerHud.transform.localPosition = new Vector3(0.0f, 8.92f, 17);
			break;
			case 3:
				playerHud.transform.localPosition = new Vector3(8.75f, 8.92f, 17);
			break;
			case 4:
				playerHud.transform.localPosition = new Vector3(-8.75f, -8.96f, 17);
			break;
			case 5:
				playerHud.transform.localPosition = new Vector3(8.75f, -8.96f, 17);
			break;
		}
		
		if (masterScript.showAvatarsOnHUD) {
			playerHud.transform.localPosition += new Vector3(0.2f, 0f, 0f);
		}
		
		switch (playerNumber) {
			case 1:
				avatarObj.layer = 8;
				avatarMesh.layer = 8;
				// The mask is one bit per layer: 256 is 1 shifted left by 8, matching layer 8, and
				// the other cases follow the same pattern.
				renderCam.camera.cullingMask = 256;
				
				renderCam.camera.targetTexture = renderTexA;
				playerHud.transform.Find("avatarWindow").gameObject.renderer.material.SetTexture("_MainTex", renderTexA);
			break;
			case 2:
				avatarObj.layer = 9;
				avatarMesh.layer = 9;
				renderCam.camera.cullingMask = 512;
				
				renderCam.camera.targetTexture = renderTexB;
				playerHud.transform.Find("avatarWindow").gameObject.renderer.material.SetTexture("_MainTex", renderTexB);
			break;
			case 3:
				avatarObj.layer = 10;
				avatarMesh.layer = 10;
				renderCam.camera.cullingMask = 1024;
				
				renderCam.camera.targetTexture = renderTexC;
				playerHud.transform.Find("avatarWindow").gameObject.renderer.material.SetTexture("_MainTex", renderTexC);
			break;
			case 4:
				avatarObj.layer = 11;
				avatarMesh.layer = 11;
				renderCam.camera.cullingMask = 2048;
				
				renderCam.camera.targetTexture = renderTexD;
				playerHud.transform.Find("avatarWindow").gameObject.renderer.material.SetTexture("_MainTex", renderTexD);
			break;
			case 5:
				avatarObj.layer = 12;
				avatarMesh.layer = 12;
				renderCam.camera.cullingMask = 4096;
				
				renderCam.camera.targetTexture = renderTexE;
				playerHud.transform.Find("avatarWindow").gameObject.renderer.material.SetTexture("_MainTex", renderTexE);
			break;
		}
		
		// Without HUD avatars, the camera and window are removed and the mesh leaves the
		// per-player layer. The texture fields are cleared only on this component.
		if (!masterScript.showAvatarsOnHUD) {
			Destroy(renderCam);
			Destroy(playerHud.transform.Find("avatarWindow").gameObject);
			avatarMesh.layer = 1;
			
			renderTexA = null;
			renderTexB = null;
			renderTexC = null;
			renderTexD = null;
			renderTexE = null;
		}
		
		HUDcards = new GameObject[3];
		HUDcards[0] = playerHud.transform.Find("CardWindow1").gameObject;
		HUDcards[1] = playerHud.transform.Find("CardWindow2").gameObject;
		HUDcards[2] = playerHud.transform.Find("CardWindow3").gameObject;
		HUDcards[0].renderer.enabled = true;
		HUDcards[1].renderer.enabled = true;
		HUDcards[2].renderer.enabled = true;
		
		// Read before GameLoop first scales the selected card by 1.3.
		HUDcardScale = HUDcards[0].transform.localScale;
		
		// ReapplyCardTextures only acts in PLAYING, which is set at the end of this method, so
		// here the card windows keep their prefab textures until the next call.
		ReapplyCardTextures();
		
		// Each HUD background is a player colour at alpha 0.8, darkened to 60 percent when avatars
		// are shown; for example, (1, 0.5, 0) becomes (0.6, 0.3, 0, 0.8).
		Color tempCol = colour1;
		
		tempCol.a = 0.8f;
		
		if (masterScript.showAvatarsOnHUD) {
			tempCol.r *= 0.6f;
			tempCol.g *= 0.6f;
			tempCol.b *= 0.6f;
		}
		
		playerHud.transform.Find("HUDbg").gameObject.renderer.material.SetColor("_Color", tempCol);
		
		tempCol = colour2;
		
		tempCol.a = 0.8f;
		
		if (masterScript.showAvatarsOnHUD) {
			tempCol.r *= 0.6f;
			tempCol.g *= 0.6f;
			tempCol.b *= 0.6f;
		}
		
		playerHud.transform.Find("HUDbg2").gameObject.renderer.material.SetColor("_Color", tempCol);
		
		tempCol = colour3;
		
		tempCol.a = 0.8f;
		
		if (masterScript.showAvatarsOnHUD) {
			tempCol.r *= 0.6f;
			tempCol.g *= 0.6f;
			tempCol.b *= 0.6f;
		}
		
		playerHud.transform.Find("HUDbg3").gameObject.renderer.material.SetColor("_Color", tempCol);
		
		playerHud.transform.Find("HUDbg").gameObject.renderer.enabled = true;
		
		healthBar = playerHud.transform.Find("HealthBar").gameObject;
		livesText = playerHud.transform.Find("LivesText").gameObject.GetComponent<TextMesh>();
		
		playerHud.transform.Find("NameText").gameObject.GetComponent<TextMesh>().text = characterName;
		
		PlayerState = "PLAYING";
	}
	
	/// <summary>
	/// Rebuilds the preview model for the current profile. The Random profile draws a new model
	/// type and three new colours on each call, and those colours are the ones EnterGame later
	/// uses.
	/// </summary>
	void MakeCharaSelectAvvie() {
		if (characterSelectAvatar != null) {Destroy(characterSelectAvatar);}
		
		if (characterSet.profiles[characterID].charaName == "Random") {
			// The integer overload of Random.Range excludes its upper bound, so this yields 0 to
			// 4.
			characterType = Random.Range(0, 5);
		}
		
		if (characterType == 0) {
			characterSelectAvatar = (GameObject)Instantiate(avatarPrefab);
		}
		else if (characterType == 1) {
			characterSelectAvatar = (GameObject)Instantiate(avatarPrefab2);
		}
		else if (characterType == 2) {
			characterSelectAvatar = (GameObject)Instantiate(avatarPrefab3);
		}
		else if (characterType == 3) {
			characterSelectAvatar = (GameObject)Instantiate(avatarPrefab4);
		}
		else if (characterType == 4) {
			characterSelectAvatar = (GameObject)Instantiate(avatarPrefab5);
		}
		
		// Previews stand 3 units apart, from x = -6 for player 1 to x = 6 for player 5.
		switch (playerNumber) {
			case 1:
				characterSelectAvatar.transform.position = new Vector3(-6, -2, 0);
			break;
			case 2:
				characterSelectAvatar.transform.position = new Vector3(-3, -2, 0);
			break;
			case 3:
				characterSelectAvatar.transform.position = new Vector3(0, -2, 0);
			break;
			case 4:
				characterSelectAvatar.transform.position = new Vector3(3, -2, 0);
			break;
			case 5:
				characterSelectAvatar.transform.position = new Vector3(6, -2, 0);
			break;
		}
		
		characterSelectAvatar.transform.Rotate(0, 180, 0);
		
		// avatarMesh now points at the preview; EnterGame and MakePlayingAvatar set it again for
		// the match.
		avatarMesh = characterSelectAvatar.transform.Find("AvatarAnim").Find("Armature").Find("Bone_000").Find("Bone_001").Find("Bone").gameObject;
		
		if (characterSet.profiles[characterID].charaName == "Random") {
			colour1 = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f));
			colour2 = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f));
			colour3 = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f));
		}else{
		colour1 = characterSet.profiles[characterID].colour1;
		colour2 = characterSet.profiles[characterID].colour2;
		colour3 = characterSet.profiles[characterID].colour3;
		}
		avatarMesh.renderer.materials[0].SetColor("_Color", colour1);
		avatarMesh.renderer.materials[1].SetColor("_Color", colour2);
		avatarMesh.renderer.materials[2].SetColor("_Color", colour3);
	}
		
	
	/// <summary>
	/// Draws each player's selection or results text in its own column; with 150-pixel columns,
	/// player 2 starts at x = 300.
	/// </summary>
	void OnGUI() {
		if (PlayerState == "MATCHING") {
			
			GUI.Label(new Rect(playerNumber * 150, 100, 150, 40), "~ Player "+playerNumber+" ~");
			GUI.Label(new Rect(playerNumber * 150, 120, 150, 40), sinput.controlID);
			
			GUI.Label(new Rect(playerNumber * 150 + 25, 180, 150, 40), characterName);
			
			if (ready) {
				GUI.Label(new Rect(playerNumber * 150, 200, 150, 40), "Waiting...");
				GUI.Label(new Rect(playerNumber * 150, 220, 150, 40), "Jump to Back up");
			}
			else {
				GUI.Label(new Rect(playerNumber * 150, 160, 150, 40), "Left/Right to change");
				GUI.Label(new Rect(playerNumber * 150, 200, 150, 40), "Action to Confirm");
				GUI.Label(new Rect(playerNumber * 150, 220, 150, 40), "Jump to Quit");
			}
		}
		else if (PlayerState == "GAMEOVER") {
			if (ready) {
				GUI.Label(new Rect(playerNumber * 120, 40, 120, 40), "Waiting...");
			}
			else {
				GUI.Label(new Rect(playerNumber * 120, 40, 120, 40), "Press Action");
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		// Looks up scene objects by exact name; the profile at index 0 is shown first.
		masterScript = GameObject.Find("_MasterObj").GetComponent<MasterScript>();
		characterSet = GameObject.Find("_Characters").GetComponent<CharacterProfileManager>();
		characterName = characterSet.profiles[characterID].charaName;
		characterType = characterSet.profiles[characterID].modelType;
		
		MakeCharaSelectAvvie();
	}
	
	/// <summary>
	/// Teleports the avatar to the origin and clears motion, input delay and every card-effect
	/// timer. Used for instant respawns, after a ghost is restored and at game over.
	/// </summary>
	public void KillSelf() {
		avatarObj.transform.position = new Vector3(0,0,0);
		moveVector = new Vector3(0,0,0);
		actionWait = 5;
		grounded = false;
		wallSliding = false;
		wallCooldown = 0;
		
		ReapplyCardTextures();
		
		respawnTime = 0;
		
		shieldTime = 0;
		
		trapSpawnTime = 0;
		
		// Setting 0 rather than counting down stops any shots of a spades card still pending.
		projectileShot = 0;
		
		if (shieldObject != null) {
			Destroy(shieldObject);
		}
	}
	
	/// <summary>
	/// Ends the match for this player: returns a playing player's cards, removes the HUD and
	/// camera, then places the avatar by outcome. Outcomes "1" to "5" put the avatars 2 units apart
	/// from x = -4 with a rank label, and in FEEDTHETHING first place is given the thing.
	/// </summary>
	public void GameOver(string outcome) {
		if (!isGhost) {
			if (hand[0] != null) {
				masterScript.AddCardToDeck(hand[0]);
			}
			if (hand[1] != null) {
				masterScript.AddCardToDeck(hand[1]);
			}
			if (hand[2] != null) {
				masterScript.AddCardToDeck(hand[2]);
			}
		}
		
		hand[0] = null;
		hand[1] = null;
		hand[2] = null;
		
		PlayerState = "GAMEOVER";
		
		Destroy(playerHud);
		
		if (renderCam != null) {
			Destroy(renderCam);
		}
		
		ready = false;
		
		KillSelf();
		
		// Set after KillSelf, which would otherwise reset it to 5; about 60 Update frames pass
		// before Action can mark the player ready.
		actionWait = 60;
		
		switch (outcome) {
			case "WIN":
				print("Player "+playerNumber+" wins!");
				avatarObj.transform.position = new Vector3(-4, 0, 0);
			break;
			case "SURVIVE":
				print("Player "+playerNumber+" survives!");
				avatarObj.transform.position = new Vector3(0, 0, 0);
			break;
			case "LOSE":
				print("Player "+playerNumber+" loses!");
				avatarObj.transform.position = new Vector3(4, 0, 0);
			break;
			case "1":
			print("Player "+playerNumber+" First Place!");
				avatarObj.transform.position = new Vector3(-4, 0, 0);
				resultPositionDisplay = (GameObject)Instantiate(ResultPositionDisplayPrefab);
				resultPositionDisplay.transform.Find("New Text").gameObject.GetComponent<TextMesh>().text = "1st";
				resultPositionDisplay.transform.position = avatarObj.transform.position;
				if (masterScript.gameStyle ==  "FEEDTHETHING") {
					theThing.GetComponent<TheThingScript>().thingOwner = avatarObj;
				}
			break;
			case "2":
				print("Player "+playerNumber+" Second Place!");
				avatarObj.transform.position = new Vector3(-2, 0, 0);
				resultPositionDisplay = (GameObject)Instantiate(ResultPositionDisplayPrefab);
				resultPositionDisplay.transform.Find("New Text").gameObject.GetComponent<TextMesh>().text = "2nd";
				resultPositionDisplay.transform.position = avatarObj.transform.position;
			break;
			case "3":
				print("Player "+playerNumber+" Third Place!");
				avatarObj.transform.position = new Vector3(0, 0, 0);
				resultPositionDisplay = (GameObject)Instantiate(ResultPositionDisplayPrefab);
				resultPositionDisplay.transform.Find("New Text").gameObject.GetComponent<TextMesh>().text = "3rd";
				resultPositionDisplay.transform.position = avatarObj.transform.position;
			break;
			case "4":
				print("Player "+playerNumber+" Fourth Place!");
				avatarObj.transform.position = new Vector3(2, 0, 0);
				resultPositionDisplay = (GameObject)Instantiate(ResultPositionDisplayPrefab);
				resultPositionDisplay.transform.Find("New Text").gameObject.GetComponent<TextMesh>().text = "4th";
				resultPositionDisplay.transform.position = avatarObj.transform.position;
			break;
			case "5":
				print("Player "+playerNumber+" Fifth Place!");
				avatarObj.transform.position = new Vector3(4, 0, 0);
				resultPositionDisplay = (GameObject)Instantiate(ResultPositionDisplayPrefab);
				resultPositionDisplay.transform.Find("New Text").gameObject.GetComponent<TextMesh>().text = "5th";
				resultPositionDisplay.transform.position = avatarObj.transform.position;
			break;
		}
		
		// Random nudge; KillSelf left grounded false, so GameLoop's gravity and collisions apply
		// while the results show.
		moveVector += new Vector3(Random.Range(-0.25f, 0.25f), Random.Range(-0.05f, 0.3f), 0);
	}
	
	/// <summary>
	/// Goes back to selection: removes the avatar and rank label and rebuilds the preview; ready is
	/// cleared so Action is needed again.
	/// </summary>
	public void GotoMatching() {
		ready = false;
		PlayerState = "MATCHING";
		Destroy(avatarObj);
		if (resultPositionDisplay != null) {
			Destroy(resultPositionDisplay);
		}
		MakeCharaSelectAvvie();
	}
	
	public void AddLife() {
		lives++;
	}
	
	/// <summary>
	/// Capped at 100; for example, 90 plus 30 gives 100.
	/// </summary>
	public void AddHealth(int healAmount) {
		health += healAmount;
		if (health > 100) {
			health = 100;
		}
	}
	
	/// <summary>
	/// Shows each slot's card texture or the backface; does nothing outside PLAYING, when the HUD
	/// card windows may not exist.
	/// </summary>
	public void ReapplyCardTextures() {
		if (PlayerState == "PLAYING") {
			for (int i = 0; i < 3; i++) {
				if (hand[i] != null) {
					HUDcards[i].renderer.material.SetTexture("_MainTex", hand[i].cardTexture);
				}
				else {
					HUDcards[i].renderer.material.SetTexture("_MainTex", cardBackface);
				}
			}
		}
	}
	
	/// <summary>
	/// Adds an outside push in the 2D plane, capped at 0.5 per step. A grounded avatar is lifted
	/// 0.15, so its centre sits 0.65 above the floor, beyond the 0.6 ground probe in GameLoop, and
	/// the push is not undone by snapping back. For example, (0.6, 0.8) has magnitude 1 and is cut
	/// to (0.3, 0.4).
	/// </summary>
	public void PushForce(Vector3 theForce) {
		theForce.z = 0;
		moveVector += theForce;
		
		if (grounded) {
			if (moveVector.y <= 0) {
				moveVector.y = 0.01f;
			}
			grounded = false;
			
			avatarObj.transform.position += Vector3.up*0.15f;
		}
		
		if (moveVector.magnitude > 0.5f) {
			moveVector.Normalize();
			moveVector *= 0.5f;
		}
	}
	
	/// <summary>
	/// Applies damage unless a shield or the post-hit flash is active. On death it costs a life and
	/// any style penalty, then either respawns (ghost or instant) or, in CARD with no lives left,
	/// leaves the player a permanent ghost.
	/// </summary>
	public void TakeDamage(int damageAmount, PlayerControl inflictingPlayer) {
		if (shieldTime <= 0 && flashTime <= 0) {
			flashTime = 50;
			health -= damageAmount;
			
			// Only SURVIVAL rewards the attacker, and only for damage to a living player by
			// someone else.
			if (!isGhost && inflictingPlayer != null && inflictingPlayer != this && masterScript.gameStyle == "SURVIVAL") {
				inflictingPlayer.AddScore(damageAmount);
			}
			
			GameObject poppyText = (GameObject)Instantiate(PopupTextPrefab);
			poppyText.transform.position = avatarObj.transform.position + Vector3.up;
			poppyText.GetComponent<TextMesh>().text = damageAmount.ToString();
			
			if (health < 1) {
				lives--;
				
				if (masterScript.gameStyle == "SURVIVAL") {
					score -= 100; // death penalty, ho
				}
				else if (masterScript.gameStyle == "FEEDTHETHING") {
					if(theThing != null && theThing.GetComponent<TheThingScript>().thingOwner == avatarObj) {
						theThing.GetComponent<TheThingScript>().thingOwner = null;
					}
				}
				
				// Outside CARD, lives can go below zero and the player always respawns.
				if (lives > 0 || masterScript.gameStyle != "CARD") {
					health = 100;
					
					respawnTime = masterScript.respawnTime;
					
					// A positive respawnTime from masterScript gives a ghost phase counted down in
					// GameLoop; zero respawns at once at the origin.
					if (respawnTime > 0) {
						makeGhost();
					}
					else {
						KillSelf();
					}
				}
				else { // GAMEOVER
					// respawnTime is 0 here, so GameLoop's countdown never restores this ghost.
					health = 0;
					lives = 0;
					respawnTime = 0;
					makeGhost();
					
					print(masterScript.gameStyle);
				}
				
				bool wasPlayersTurn = playersTurn;
				playersTurn = false;
				
				if (wasPlayersTurn) {
					masterScript.NextPlayerTurn();
				}
			}
		}
	}
	
	/// <summary>
	/// Clears the shield and the flash first so the guard in TakeDamage passes; no attacker gets
	/// score.
	/// </summary>
	public void TakeUnstoppableDamage(int damageAmount) {
		shieldTime = 0;
		if (shieldObject != null) {
			Destroy(shieldObject);
		}
		flashTime = 0;
		TakeDamage(damageAmount, null);
	}
	
	void FixedUpdate () {
		
		// Quit works in selection and in play, but not at game over.
		if (sinput.GetKey("Quit") && PlayerState != "QUITTING" && PlayerState != "GAMEOVER") {
			UnmakeSelf();
			PlayerState = "QUITTING";
		}
		
		if (PlayerState == "MATCHING") 
		{
			if (!ready) {
				if (sinput.GetKey("left")) {
					if (!leftPressed) {
						leftPressed = true;
						
						characterID--;
						
						// Wraps backwards; from 0 it goes to the last profile.
						if (characterID < 0) {
							characterID = characterSet.profiles.Length-1;
						}
						
						characterName = characterSet.profiles[characterID].charaName;
						characterType = characterSet.profiles[characterID].modelType;
						
						MakeCharaSelectAvvie();
					}
				}
				else {
					leftPressed = false;
				}
				
				if (sinput.GetKey("right")) {
					if (!rightPressed) {
						rightPressed = true;
						
						characterID++;
						
						if (characterID >= characterSet.profiles.Length) {
							characterID = 0;
						}
						
						characterName = characterSet.profiles[characterID].charaName;
						characterType = characterSet.profiles[characterID].modelType;
						
						MakeCharaSelectAvvie();
					}
				}
				else {
					rightPressed = false;
				}
				
				if (actionPressed) {
					ready = true;
				}
				
				// Jump in unready selection removes the player altogether; once ready, Jump only
				// undoes ready.
				if (jumpPressed) {
					UnmakeSelf();
				}
			}
			else{
				if (jumpPressed) {
				ready = false;
				}
			}
		}
		else if (PlayerState == "PLAYING") {
			// Moves the bar 20 percent of the way to health/100 each step; at health 50 from full
			// scale it goes 1, 0.9, 0.82 and so on.
			healthBar.transform.localScale = Vector3.Lerp(healthBar.transform.localScale, new Vector3(health/100.0f, 1.0f, 1.0f), 0.2f);
			
			if (masterScript.gameStyle == "CARD") {
				livesText.text = "Lives: "+lives;
			}
			else if (masterScript.gameStyle == "SURVIVAL") {
				
				livesText.text = "Score: "+score;
			}
			else if (masterScript.gameStyle == "FEEDTHETHING") {
				livesText.text = "Cards Fed: "+score;
			}
			
			GameLoop();
			
			// Player rows 1 to 3 get the indicator below their HUD and players 4 and 5 above.
			float turnHeight = -1.1f;
			
			if (playerNumber > 3) {
				turnHeight *= -1;
			}
			
			if (playersTurn) {
				turnIndicator.transform.position = new Vector3(playerHud.transform.position.x - 4, playerHud.transform.position.y + turnHeight, turnIndicator.transform.position.z);
			}
		}
		else if (PlayerState == "GAMEOVER") {
			if (actionPressed) {
				ready = true;
			}
			
			GameLoop();
		}
		
		// Cleared every step, so a press latched by Update counts for only the next fixed step.
		jumpPressed = false;
		actionPressed = false;
	}
	
	/// <summary>
	/// Runs each fixed step in PLAYING and GAMEOVER. Selection, pickups and card play need PLAYING
	/// and a filled slot, so at game over only the physics, movement and followers run.
	/// </summary>
	void GameLoop() {
		if (PlayerState == "PLAYING") {
			for (int i = 0; i < 3; i++) {
				if (cardSelection == i) {
					HUDcards[i].transform.localScale = HUDcardScale*1.3f;
				}
				else {
					HUDcards[i].transform.localScale = HUDcardScale;
				}
			}
			
			if (sinput.GetKey("shiftLeft")) {
				if (!allowLeftShift) {
					allowLeftShift = true;
					cardSelection--;
				}
			}
			else {
				allowLeftShift = false;
			}
			
			if (sinput.GetKey("shiftRight")) {
				if (!allowRightShift) {
					allowRightShift = true;
					cardSelection++;
				}
			}
			else {
				allowRightShift = false;
			}
			
			// One step of wrapping is enough, since the selection moves by at most one each way
			// per call.
			if (cardSelection < 0) {
				cardSelection += 3;
			}
			if (cardSelection > 2) {
				cardSelection -= 3;
			}
		}
		
		// Pick up cards
		
		if (PlayerState == "PLAYING" && !isGhost) {
			for (int i = 0; i < pickupPoints.Length; i++) {
				if (Vector3.Distance(avatarObj.transform.position, pickupPoints[i].transform.position) < 2) {
					DeckPickupScript pointScript = pickupPoints[i].GetComponent<DeckPickupScript>();
					
					if (pointScript.wait == 0) {
						for (int j = 0; j < hand.Length; j++) {
							if (hand[j] == null) {
								hand[j] = masterScript.TakeCardFromDeck();
								
								pointScript.wait = masterScript.pickupDelay;
								
								GameObject movingCardObj = (GameObject)Instantiate(movingCard);
								movingCardObj.transform.position = pickupPoints[i].transform.position;
								movingCardObj.GetComponent<MovingCardScript>().targetObj = avatarObj;
								
								ReapplyCardTextures();
								break;
							}
						}
					}
				}
			}
		}
		
		// Give to thing
		
		bool thingNearby = false;
		
		// The thing is taken just by coming within 2 units of it while it has no owner; the
		// thing's z is ignored in the distance.
		if (masterScript.gameStyle == "FEEDTHETHING" && theThing != null && !isGhost) {
			if (theThing.GetComponent<TheThingScript>().thingOwner == avatarObj) {
				thingNearby = true;
			}
			else {
				if (theThing.GetComponent<TheThingScript>().thingOwner == null) {
					if (Vector3.Distance(new Vector3(theThing.transform.position.x, theThing.transform.position.y, 0), avatarObj.transform.position) < 2) {
						theThing.GetComponent<TheThingScript>().thingOwner = avatarObj;
						thingNearby = true;
					}
				}
			}
		}
		
		// Play a card
		
		bool selectionValidForDrop = false;
		
		int dropPointIndex = 0;
		
		// If several drop points are in range, the last one in the array is used for the flying
		// card.
		if (PlayerState == "PLAYING" && !isGhost) {
			for (int i = 0; i < dropPoints.Length; i++) {
				if (Vector3.Distance(avatarObj.transform.position, dropPoints[i].transform.position) < 2) {
					
					if (hand[cardSelection] != null) {
						selectionValidForDrop = true;
					}
					dropPointIndex = i;
				}
			}
		}
		
		if (!playersTurn || masterScript.gameStyle != "CARD") {
			selectionValidForDrop = false;
		}
		
		// A selected card goes, in order of priority, onto a pile (only on this player's turn in
		// CARD), to the thing if owned, or else it triggers its suit effect.
		if (actionPressed && hand[cardSelection] != null) {
			
			if (selectionValidForDrop) {
				// When the pile refuses the card, it stays in hand and the turn does not pass.
				if (masterScript.PlaceCardOnPile(hand[cardSelection], this)) {
					
					hand[cardSelection] = null;
					
					masterScript.NextPlayerTurn();
					
					GameObject movingCardObj = (GameObject)Instantiate(movingCard);
					movingCardObj.transform.position = avatarObj.transform.position;
					movingCardObj.GetComponent<MovingCardScript>().targetObj = dropPoints[dropPointIndex];
					
					
				}	
			}
			else if (thingNearby) {
				score++;
				
				GameObject movingCardObj = (GameObject)Instantiate(movingCard);
				movingCardObj.transform.position = avatarObj.transform.position;
				movingCardObj.GetComponent<MovingCardScript>().targetObj = theThing;
				
				if (!isGhost) {
					masterScript.AddCardToDeck(hand[cardSelection]);
					hand[cardSelection] = null;
				}
			}
			else {
				
				if (PlayerState == "PLAYING") {
					if (hand[cardSelection].suit == "spades") {
						print("shooting attack");
						projectileShot = 20;
						ShootProjectile();
					}
					if (hand[cardSelection].suit == "hearts") {
						print("shield");
						
						// A new shield object is made only when none is running; another hearts
						// card just resets the timer to 200.
						if (shieldTime == 0) {
							shieldObject = (GameObject)Instantiate(shieldPrefab);
							shieldObject.transform.position = avatarObj.transform.position + Vector3.up*0.2f;
							shieldObject.transform.parent = avatarObj.transform;
							switch (playerNumber) {
								case 1:
									shieldObject.layer = 8;
								break;
								case 2:
									shieldObject.layer = 9;
								break;
								case 3:
									shieldObject.layer = 10;
								break;
								case 4:
									shieldObject.layer = 11;
								break;
								case 5:
									shieldObject.layer = 12;
								break;
							}
						}
						
						shieldTime = 200;
					}
					if (hand[cardSelection].suit == "clubs") {
						print("shockwave attack");
						
						masterScript.MakeShockwave(avatarObj.transform.position, this, 16, 10);
						
					}
					if (hand[cardSelection].suit == "diamonds") {
						print("trap attack");
						
						// Adds to any time left, so two diamonds cards in a row give 200 steps of
						// traps.
						trapSpawnTime += 100;
						lastTrapPos = avatarObj.transform.position;
					}
					if (hand[cardSelection].suit == "joker") {
						print("life theft");
						if (masterScript.gameStyle == "CARD") {
							AddLife();
						}
						else if (masterScript.gameStyle == "FEEDTHETHING") {
							if (theThing != null) {
								theThing.GetComponent<TheThingScript>().thingOwner = avatarObj;
							}
						}
						else if (masterScript.gameStyle == "SURVIVAL") {
							score += 100;
						}
						
						GameObject starPopParticle = (GameObject)Instantiate(starPrefab);
						starPopParticle.transform.position = avatarObj.transform.position;
					}
					if (hand[cardSelection].suit == "death") {
						print("death card");
						GameObject poppyText = (GameObject)Instantiate(PopupTextPrefab);
						poppyText.transform.position = avatarObj.transform.position + Vector3.up;
						poppyText.GetComponent<TextMesh>().text = "BOO!";
					}
					
					// A ghost's death card is kept, so a ghost can use it again.
					if (!isGhost) {
						masterScript.AddCardToDeck(hand[cardSelection]);
						hand[cardSelection] = null;
					}
				}
			}
			
			ReapplyCardTextures();
		}
		
		if (PlayerState == "PLAYING") {
			if (respawnTime > 0) {
				respawnTime--;
				
				// MakePlayingAvatar turns the ghost back into the character, and KillSelf then
				// sends it to the origin with clean timers.
				if (respawnTime == 0) {
					MakePlayingAvatar(); // This makes the player back in an alive avatar
					KillSelf();
				}
			}
		}
		
		if (projectileShot > 0) {
			projectileShot--;
			
			// Counting down from 20, the shots come at 10 and 0, after the first shot made when
			// the card was played.
			if (projectileShot == 10) {
				ShootProjectile();
			}
			if (projectileShot == 0) {
				ShootProjectile();
			}
		}
		
		if (shieldTime > 0) {
			shieldTime--;
			
			if (shieldTime == 0) {
				Destroy(shieldObject);
			}
		}
		
		// Drops a trap at most once per step, and only after moving 0.2 from the last one, so
		// standing still drops nothing.
		if (trapSpawnTime > 0) {
			trapSpawnTime--;
			
			if (Vector3.Distance(lastTrapPos, avatarObj.transform.position) > 0.2f) {
				GameObject newTrap = (GameObject)Instantiate(trapSpawnPrefab);
				newTrap.transform.position = avatarObj.transform.position;
				newTrap.GetComponent<trapSpawnerScript>().trapOwner = this;
				lastTrapPos = newTrap.transform.position;
			}
		}
		
		if (!grounded) {
			moveVector.y -= gravityStrength;
			
			// The air jump is used once per flight; landing or touching a wall gives it back.
			if (jumpPressed && allowDoubleJump && !wallSliding) {
				allowDoubleJump = false;
				moveVector.y = jumpStrength;
			}
		}
		else {
			allowDoubleJump = true;
			if (jumpPressed) {
				moveVector.y = jumpStrength;
				grounded = false;
			}
		}
		
		// Air control is 30 percent of ground acceleration.
		float runMul = 1.0f;
		
		if (!grounded) {
			runMul = 0.3f;
		}
		
		if (sinput.GetKey("left")) {
			moveVector.x -= runSpeed * runMul;
			
			facingLeft = true;
		}
		
		if (sinput.GetKey("right")) {
			moveVector.x += runSpeed * runMul;
			
			facingLeft = false;
		}
		
		// With the run button held, ground speed settles where v = 0.86(v + 0.04), about 0.246,
		// just under maxSpeed. In the air it would tend to about 0.388, so the 0.25 cap applies.
		if (grounded) {
			moveVector.x *= 0.86f;
		}
		else {
			moveVector.x *= 0.97f;
		}
		
		if (moveVector.x > maxSpeed) {
			moveVector.x = maxSpeed;
		}
		
		if (moveVector.x < -maxSpeed) {
			moveVector.x = -maxSpeed;
		}
		
		
		// The move is applied first and checked after, along a ray from the old position one
		// radius longer than the step, so that the body's edge is tested too.
		lastPos = avatarObj.transform.position;
		
		avatarObj.transform.position += moveVector;
		
		Ray testRay = new Ray(lastPos, avatarObj.transform.position - lastPos);
		RaycastHit ray1Hit = new RaycastHit();
		
		float collisionRange = Vector3.Distance(avatarObj.transform.position, lastPos) + playerRadius;
		
		// 32512 is the sum of bits 8 to 14 (256 up to 16384); inverting it lets the rays hit every
		// layer except players, traps and ghosts.
		int collisionLayers = 32512; // player, trap and ghost layers
		collisionLayers = ~collisionLayers;
		
		// 8192 is bit 13, the trap layer alone; a trap crossed in this step does 10 damage, with
		// TakeDamage's guards applying.
		int trapLayer = 8192; // trap
		
		if (Physics.Raycast(testRay, out ray1Hit, collisionRange, trapLayer)) {
			TakeDamage(10, ray1Hit.collider.gameObject.GetComponent<TrapScript>().trapOwner);
		}
		
		if (Physics.Raycast(testRay, out ray1Hit, collisionRange, collisionLayers)) {
			// A dot above 0.5 means the surface normal is within 60 degrees of up; below -0.5
			// means a ceiling, and anything else is a wall.
			if (Vector3.Dot(Vector3.up, ray1Hit.normal) > 0.5f) { // if normal is pointing up (player is walking on floor)
				grounded = true;
				avatarObj.transform.position = ray1Hit.point + Vector3.up*playerRadius;
				moveVector.y = 0;
			}
			else if (Vector3.Dot(Vector3.up, ray1Hit.normal) < -0.5f) { // if normal is pointing down (player is bumping head)
				avatarObj.transform.position = ray1Hit.point + -Vector3.up*playerRadius;
				moveVector.y = 0;
			}
			else { // player hitting a wall
				// The avatar is put one radius back from the wall, along the reverse of its
				// motion.
				Vector3 cornerCheckDir = (lastPos - avatarObj.transform.position);
				cornerCheckDir.Normalize();
				avatarObj.transform.position = ray1Hit.point + cornerCheckDir*playerRadius;
				
				moveVector.x *= 0.5f;
			}
		}
		
		bool fromLeft = false;
		
		// Side probes reach 0.6 each way and push the avatar to exactly one radius from a wall. A
		// slide starts only when airborne and facing the wall.
		Ray ray4 = new Ray(avatarObj.transform.position,-Vector3.right);
		RaycastHit ray4Hit = new RaycastHit();
		
		if (Physics.Raycast(ray4, out ray4Hit, playerRadius+0.1f, collisionLayers)) {
			
			avatarObj.transform.position = ray4Hit.point + Vector3.right*playerRadius;
			if (moveVector.x < 0) {moveVector.x = 0;}
			
			if (facingLeft && !grounded) {
				wallNormal = Vector3.right; wallCooldown = 10; wallSliding = true; fromLeft = true;
			}
		}
		
		bool fromRight = false;
		Ray ray5 = new Ray(avatarObj.transform.position,Vector3.right);
		RaycastHit ray5Hit = new RaycastHit();
		
		if (Physics.Raycast(ray5, out ray5Hit, playerRadius+0.1f, collisionLayers)) {
			
			avatarObj.transform.position = ray5Hit.point - Vector3.right*playerRadius;
			if (moveVector.x > 0) {moveVector.x = 0;}
			
			if (!facingLeft && !grounded) {
				wallNormal = -Vector3.right; wallCooldown = 10; wallSliding = true; fromRight = true;
			}
			
		}
		
		// While sliding, the air jump is restored each step, and a fall is slowed by 20 percent
		// per step unless the player pushes away from the wall.
		if (wallSliding) {
			allowDoubleJump = true;
			wallCooldown--;
			
			if (grounded) {
				wallSliding = false; wallCooldown = 0;
			}
			
			if (fromRight && !sinput.GetKey("left") || fromLeft && !sinput.GetKey("right")) {
				if (moveVector.y < 0) {
					moveVector.y *= 0.8f;
				}
			}
			if (wallCooldown <= 0) {
				wallSliding = false;
			}
			// A wall jump sets the velocity to 0.2 times (wallNormal * horDist + up). Off a left
			// wall that gives (0.4, 0.2), which the next step caps at 0.25 across; holding toward
			// the wall gives (0.16, 0.2), a climb.
			if (jumpPressed && !grounded && moveVector.y < 0.1f) {
				float horDist = 2; // horizontal distance
				
				if (fromRight && sinput.GetKey("right") || fromLeft && sinput.GetKey("left")) {
					horDist = 0.8f;
				}
				else if (fromRight) {
					facingLeft = true;
				}
				else if(fromLeft) {
					facingLeft = false;
				}
				
				moveVector =  (jumpStrength * (wallNormal*horDist + Vector3.up));
				wallSliding = false; wallCooldown = 0;
			}
		}
		
		// When falling, the ground probe starts 1 unit higher with range 1.6, so it reaches 0.6
		// below the centre like the normal probe but also catches floors the last step passed
		// through.
		Ray ray2 = new Ray(avatarObj.transform.position,-Vector3.up);
		RaycastHit ray2Hit = new RaycastHit();
		collisionRange = playerRadius+0.1f;
		
		if (!grounded && moveVector.y < 0) {
			ray2 = new Ray(avatarObj.transform.position+Vector3.up,-Vector3.up);
			collisionRange = playerRadius+0.1f + 1;
		}
		
		// A hit only snaps the height; grounded itself is set only by the sweep ray above.
		if (Physics.Raycast(ray2, out ray2Hit, collisionRange, collisionLayers)) {
			avatarObj.transform.position = ray2Hit.point + Vector3.up*playerRadius;
		}
		else {
			grounded = false;
		}
		
		Quaternion startingAngle = avatarObj.transform.rotation;
		
		if (facingLeft) {
			avatarObj.transform.eulerAngles = new Vector3(0,-90,0);
		}
		else {
			avatarObj.transform.eulerAngles = new Vector3(0,90,0);
		}
		
		// Turning is spread over steps, covering half the remaining angle each time.
		avatarObj.transform.rotation = Quaternion.Slerp(startingAngle, avatarObj.transform.rotation, 0.5f);
		
		if (!isGhost) {
		if (grounded) {
			if (sinput.GetKey("left") || sinput.GetKey("right")) {
				avatarAnim.animation.Play("run");
				avatarAnim.animation["run"].speed = 2;
			}
			else {
				avatarAnim.animation.Play("idle");
			}
		}
		else {
			if (!wallSliding) {
				if (moveVector.y > 0) {
					if (allowDoubleJump) {
						avatarAnim.animation.Play("rise");
					}
					else {
						avatarAnim.animation.Play("doubleJump");
						avatarAnim.animation["doubleJump"].speed = 2;
					}
				}
				else {
					avatarAnim.animation.Play("fall");
				}
			}
			else {
				avatarAnim.animation.Play("wallSlide");
			}
		}
		
		// The mesh is hidden and shown on alternate steps during the 50 hit-flash steps.
		if (flashTime > 0) {
			flashTime--;
			avatarMesh.renderer.enabled = !avatarMesh.renderer.enabled;
		}
		else {
			avatarMesh.renderer.enabled = true;
		}
		}
		
		if (renderCam != null) {
			// The HUD camera follows 1.6 units in front along -z and 0.4 up.
			renderCam.transform.position = avatarObj.transform.position - Vector3.forward*1.6f + Vector3.up*0.4f;
		}
		
		if (resultPositionDisplay != null) {
			resultPositionDisplay.transform.position = avatarObj.transform.position;
		}
	}
	
	void ShootProjectile() {
		GameObject newProjectile = (GameObject)Instantiate(bulletPrefab);
		newProjectile.transform.position = avatarObj.transform.position;
		
		// Up and down override facing, and up wins when both are held.
		if (!sinput.GetKey("up") && !sinput.GetKey("down")) {
			if (facingLeft) {
				newProjectile.GetComponent<BulletScript>().shootDirection = -Vector3.right;
			}
			else {
				newProjectile.GetComponent<BulletScript>().shootDirection = Vector3.right;
			}
		}
		else {
			if (sinput.GetKey("up")) {
				newProjectile.GetComponent<BulletScript>().shootDirection = Vector3.up;
			}
			else {
				newProjectile.GetComponent<BulletScript>().shootDirection = -Vector3.up;
			}
		}
		newProjectile.GetComponent<BulletScript>().bulletOwner = playerNumber;
	}
	
	/// <summary>
	/// GetKeyDown is true only in the frame of the press, so it is caught here each frame and held
	/// in a flag until the next FixedUpdate reads it.
	/// </summary>
	void Update() {
			if (actionWait <= 0) {
				if (sinput.GetKeyDown("Jump")) {
					jumpPressed = true;
				}
				if (sinput.GetKeyDown("Action")) {
					actionPressed = true;
				}
			}
			else {
				actionWait--;
			}
	}
}
