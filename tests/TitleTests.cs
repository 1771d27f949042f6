/*
 * Drives the title menus with clicks, typed text, sliders and simulated key and axis input, then
 * checks the options, profiles and bindings they store and how a match later uses them. The last
 * test runs Program.Main on a scripted console instead of using the Game helper.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests {
	/// <summary>
	/// Visible objects named Bone stand for the character previews.
	/// </summary>
	static System.Collections.Generic.List<GameObject> Previews() { return Engine.Visible().FindAll(go => go.name == "Bone"); }

	[Fact]
	public void EditOptionsSetsTheValuesTheMatchUses() {
		Game.Start();
		Game.Click("Edit Options");
		// The title logo is hidden while the options screen is up, and shown again after Back.
		Assert.False(GameObject.Find("TitleLogo").renderer.enabled);
		// Each click sets one option, and both the labels and the master's fields then show it,
		// with turn time 5 and match length 60 seconds.
		foreach (string button in new[] { "5 Seconds", "instant", "1 Minute", "none", "Show Avatars on HUD? (turn off for performance boost)" }) {
			Game.Click(button);
		}
		Assert.True(Game.Shows("Turn Time (when Playing card): 5 Seconds"));
		Assert.True(Game.Shows("Respawn Time: instant"));
		Assert.True(Game.Shows("Match Time: 1 Minute"));
		Assert.True(Game.Shows("Pickup delay: none"));
		MasterScript master = Game.Master;
		Assert.Equal(5f, Game.Field(master, "turnTime"));
		Assert.Equal(60f, Game.Field(master, "matchLength"));
		Assert.Equal(0, master.respawnTime);
		Assert.Equal(0, master.pickupDelay);
		Assert.False(master.showAvatarsOnHUD);
		Game.Click("Back");
		Game.Frames(1);
		Assert.True(Game.Shows("New Match"));
		Assert.True(GameObject.Find("TitleLogo").renderer.enabled);
	}

	[Fact]
	public void EditCharactersSavesAProfileAfterThePresets() {
		Game.Start();
		Game.Click("Edit Characters");
		Engine.Type("Bob");
		// Sliders 1, 5 and 9 set the red of the first colour, the green of the second and the blue
		// of the third, read back from preview materials 0, 1 and 2.
		Engine.SetSlider(1, 0.25f);
		Engine.SetSlider(5, 0.5f);
		Engine.SetSlider(9, 1f);
		Engine.RunFrame();
		Game.Click("Change Model Type");
		Game.Frames(1);
		Assert.Equal(2, Previews().Count);
		foreach (GameObject preview in Previews()) {
			Assert.Equal("Avatar2(Clone)", preview.transform.parent.parent.parent.parent.parent.name);
			Assert.Equal(0.25f, preview.renderer.materials[0].GetColor("_Color").r);
			Assert.Equal(0.5f, preview.renderer.materials[1].GetColor("_Color").g);
			Assert.Equal(1f, preview.renderer.materials[2].GetColor("_Color").b);
		}
		Game.Click("Save Character");
		Game.Frames(1);
		Assert.True(Game.Shows("New Match"));
		Assert.Empty(Previews());
		CharacterProfileManager manager = Game.Get<CharacterProfileManager>("_Characters");
		// The saved profile is appended after six others at index 6, with model type 1 from the
		// single model change.
		Assert.Equal(7, manager.profiles.Length);
		CharacterProfile saved = manager.profiles[6];
		Assert.Equal("Bob", saved.charaName);
		Assert.Equal(1, saved.modelType);
		Assert.Equal(0.5f, saved.colour2.g);

		Game.Click("Edit Characters");
		// Random followed by Back saves nothing, so the count stays at 7.
		Game.Click("Random");
		Game.Click("Back");
		Assert.Equal(7, manager.profiles.Length);
		Assert.Empty(Previews());
	}

	[Fact]
	public void ControlSetupRebindsAKeyAndAnAxis() {
		Game.Start();
		Game.Click("Control Setup");
		Game.Click("Configure Keyboard");
		// Clicking a binding clears the screen until a key is pressed, and that key becomes the
		// new binding.
		Game.Click("Action: X");
		Game.Frames(1);
		Assert.Empty(Engine.screen);
		Game.Tap(KeyCode.Return);
		Assert.True(Game.Shows("Action: Return"));
		Game.Click("Back");
		Game.Click("Configure Joystick1");
		Game.Click("Horizontal Axis: Joy1X");
		// Moving an axis rebinds the joystick's horizontal axis, which then reads as the right
		// key; the axis is set back to 0 before going on.
		Engine.SetAxis("Joy1Axis3", 1);
		Game.Frames(1);
		Assert.True(Game.Shows("Horizontal Axis: Joy1Axis3"));
		Sinput joystick = Game.Master.inputManagerObjs[1].GetComponent<Sinput>();
		Assert.True(joystick.GetKey("right"));
		Engine.SetAxis("Joy1Axis3", 0);
		Game.Click("Back");
		Game.Click("Back");
		Game.Click("New Match");
		// In the lobby X no longer joins, but Return joins the keyboard player.
		Game.Tap(KeyCode.X);
		Assert.Null(GameObject.Find("PlayerControl_1"));
		Game.Tap(KeyCode.Return);
		Assert.Equal("Keyboard", Game.Player(1).sinput.controlID);
	}

	[Fact]
	public void QuitOnTheTitleEndsTheProgram() {
		// Console output is captured, and restored in finally, so later tests still write to the
		// real console.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		try {
			Console.SetOut(output);
			// The script lists the screen, clicks Quit and lists it again, and only one "[button]
			// Quit" line is expected.
			Console.SetIn(new StringReader("screen\nclick Quit\nscreen\n"));
			Engine.Reset();
			Program.Main();
		} finally {
			Console.SetOut(console);
		}
		Assert.True(Engine.quitRequested);
		Assert.Single(output.ToString().Split('\n'), line => line == "[button] Quit");
	}
}
