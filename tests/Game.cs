// Drives the game as example/ does: the placeholder scene, typed input, one frame a command.
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game {
	public static void Start(int seed = 1) {
		Engine.Reset();
		Random.seed = seed;
		Scene.Build();
		Engine.RunFrame();
	}
	public static void Frames(int count) {
		for (int i = 0; i < count; i++) Engine.RunFrame();
	}
	public static void Click(string text) { Engine.Click(text); Engine.RunFrame(); }
	public static void Press(KeyCode key) { Engine.Press(key); Engine.RunFrame(); }
	public static void Release(KeyCode key) { Engine.Release(key); Engine.RunFrame(); }
	public static void Tap(KeyCode key) { Press(key); Release(key); }
	public static bool Shows(string text) { return Engine.screen.Exists(c => c.text == text); }
	public static T Get<T>(string objectName) where T : Component { return GameObject.Find(objectName).GetComponent<T>(); }
	public static MasterScript Master { get { return Get<MasterScript>("_MasterObj"); } }
	public static PlayerControl Player(int number) { return Get<PlayerControl>("PlayerControl_" + number); }
	public static object Field(object target, string name) {
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}
	public static void SetField(object target, string name, object value) {
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
