// Drives the game as example/ does: the placeholder scene, typed input, one frame a command.
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game {
	public static void Start(int seed = 1) {
		Engine.Reset();
		// A fixed seed makes dealing and the choice of first turn repeat from run to run.
		Random.seed = seed;
		Scene.Build();
		// One frame so the title screen is up before the first command.
		Engine.RunFrame();
	}
	public static void Frames(int count) {
		for (int i = 0; i < count; i++) Engine.RunFrame();
	}
	public static void Click(string text) { Engine.Click(text); Engine.RunFrame(); }
	public static void Press(KeyCode key) { Engine.Press(key); Engine.RunFrame(); }
	public static void Release(KeyCode key) { Engine.Release(key); Engine.RunFrame(); }
	/// <summary>
	/// Press and Release each run a frame, so a tap costs two frames.
	/// </summary>
	public static void Tap(KeyCode key) { Press(key); Release(key); }
	// from the title: sets options with their buttons
	public static void Options(params string[] buttons) {
		Click("Edit Options");
		foreach (string button in buttons) Click(button);
		Click("Back");
	}
	// from the title: joins a player on each device by its Action key, readies them all and waits until the match is on
	public static void StartMatch(string gameStyle, params KeyCode[] actionKeys) {
		Click("New Match");
		// The game style is set on the master directly instead of through the lobby's Game Type
		// button.
		Master.gameStyle = gameStyle;
		// The first tap on each key joins that device's player, and the second tap readies them.
		// The frames in between let the join settle, and the last three reach "Start in 6".
		foreach (KeyCode key in actionKeys) Tap(key);
		Frames(5);
		foreach (KeyCode key in actionKeys) Tap(key);
		Frames(3);
	}
	/// <summary>
	/// 300 frames covers the count-in that starts at "Start in 6".
	/// </summary>
	public static void CountIn() { Frames(300); }
	public static string GameText { get { return GameObject.Find("GameText").GetComponent<TextMesh>().text; } }
	// the "Lives:", "Score:" or "Cards Fed:" text on the player's own HUD
	public static string HudText(PlayerControl player) { return ((GameObject)Field(player, "playerHud")).transform.Find("LivesText").GetComponent<TextMesh>().text; }
	public static GameObject Visible(string name) { return Engine.Visible().Find(go => go.name == name); }
	/// <summary>
	/// Every call returns the same card object, so tests can match it by reference against the deck
	/// or a hand. Returns null when no card has that suit and value.
	/// </summary>
	public static Card Card(string suit, string value) {
		foreach (Transform card in GameObject.Find("_CardObjContainer").transform) {
			Card c = card.GetComponent<Card>();
			if (c.suit == suit && c.cvalue == value) return c;
		}
		return null;
	}
	public static bool Shows(string text) { return Engine.screen.Exists(c => c.text == text); }
	public static T Get<T>(string objectName) where T : Component { return GameObject.Find(objectName).GetComponent<T>(); }
	public static MasterScript Master { get { return Get<MasterScript>("_MasterObj"); } }
	public static PlayerControl Player(int number) { return Get<PlayerControl>("PlayerControl_" + number); }
	/// <summary>
	/// GetField returns null for an unknown name, so a misspelt field throws a
	/// NullReferenceException here.
	/// </summary>
	public static object Field(object target, string name) {
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}
	public static void SetField(object target, string name, object value) {
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
