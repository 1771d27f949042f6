/*
 * Plays through the lobby and matches with keyboard players: joining and choosing characters, the
 * start of a match, running and jumping, picking up and playing cards, card powers, damage and
 * respawn, effects, and quitting. The helpers read an avatar's position and the clip its
 * AvatarAnim plays. Timings are frame counts run with Game.Frames, and several tests end by
 * requiring Engine.errors to be empty.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class MatchTests {
	static Vector3 Position(PlayerControl player) { return player.avatarObj.transform.position; }
	static string Animation(PlayerControl player) { return player.avatarObj.transform.Find("AvatarAnim").GetComponent<Animation>().playing; }

	[Fact]
	public void LobbyJoinsPlayersWhoChooseCharactersAndTheGameType() {
		Game.Start();
		Game.Click("Edit Characters");
		Engine.Type("Bob");
		Game.Click("Save Character");
		Game.Click("New Match");
		// X and M join two keyboard players; five frames later player 2's slot shows its device
		// and the default character Red Ace.
		Game.Tap(KeyCode.X);
		Game.Tap(KeyCode.M);
		Game.Frames(5);
		Assert.Equal("Press Action to Join!", Game.GameText);
		Assert.True(Game.Shows("~ Player 2 ~") && Game.Shows("Keyboard2") && Game.Shows("Red Ace"));
		// A second Action tap readies player 1, which shows "Waiting..." and joins no third
		// player.
		Game.Tap(KeyCode.X);
		Assert.Null(GameObject.Find("PlayerControl_3"));
		Assert.True(Game.Shows("Waiting..."));
		// Z takes back player 1's readiness.
		Game.Tap(KeyCode.Z);
		Assert.False(Game.Player(1).ready);
		// L moves player 2 to Blue Jack, whose preview bone sits at x -3 under the Avatar2 model.
		Game.Tap(KeyCode.L);
		Assert.True(Game.Shows("Blue Jack"));
		Assert.Contains(Engine.Visible(), go => go.name == "Bone" && go.transform.position.x == -3 && go.transform.parent.parent.parent.parent.parent.name == "Avatar2(Clone)");
		// Two J taps reach the saved profile Bob, and a third reaches Random.
		Game.Tap(KeyCode.J);
		Game.Tap(KeyCode.J);
		Assert.True(Game.Shows("Bob"));
		Game.Tap(KeyCode.J);
		Assert.True(Game.Shows("Random"));
		// N takes player 2 out of the lobby.
		Game.Tap(KeyCode.N);
		Assert.Null(GameObject.Find("PlayerControl_2"));
		// The game type button steps from Survival to Feed the Thing.
		Game.Click("Game Type: Survival");
		Game.Frames(1);
		Assert.True(Game.Shows("Game Type: Feed the Thing"));
		// Back from the lobby removes the joined player and returns to the title.
		Game.Click("Back");
		Game.Frames(1);
		Assert.Null(GameObject.Find("PlayerControl_1"));
		Assert.True(Game.Shows("New Match"));
	}

	[Fact]
	public void MatchStartsWithHudsCountInAndDealtCards() {
		Game.Start();
		Game.StartMatch("CARD", KeyCode.X);
		// Right after StartMatch the count-in reads "Start in 6", the level is built, the name
		// text sits under the HUD camera and the avatar window shows render 1.
		Assert.Equal("Start in 6", Game.GameText);
		Assert.NotNull(GameObject.Find("LevelContainer"));
		Assert.Equal("Red Ace", GameObject.Find("NameText").GetComponent<TextMesh>().text);
		Assert.Equal("HUDCAM", GameObject.Find("NameText").transform.parent.parent.name);
		Assert.Equal("render 1", Game.Visible("avatarWindow").renderer.material.GetTexture("_MainTex").name);
		Game.CountIn();
		Assert.Equal("Lives: 3", GameObject.Find("LivesText").GetComponent<TextMesh>().text);
		Assert.DoesNotContain(null, Game.Player(1).hand);
		// The match clock reads one or two minutes and two digits of seconds.
		Assert.Matches("^[12]:[0-5][0-9]$", Game.GameText);

		Game.Start();
		// With the avatar option turned off there is no avatar window and no render camera, and
		// the SURVIVAL HUD shows a score rather than lives.
		Game.Options("Show Avatars on HUD? (turn off for performance boost)");
		Game.StartMatch("SURVIVAL", KeyCode.X);
		Assert.Null(GameObject.Find("avatarWindow"));
		Assert.Null(GameObject.Find("RenderCam(Clone)"));
		Assert.Equal("Score: 0", GameObject.Find("LivesText").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void AvatarsRunJumpDoubleJumpAndWallJump() {
		Game.Start();
		Game.StartMatch("SURVIVAL", KeyCode.X);
		Game.CountIn();
		PlayerControl player = Game.Player(1);
		Assert.Equal(0, Position(player).y, 3);
		Assert.Equal("idle", Animation(player));
		// One Z tap jumps, and a second in the air double-jumps.
		Game.Tap(KeyCode.Z);
		Game.Frames(3);
		Assert.Equal("rise", Animation(player));
		Game.Tap(KeyCode.Z);
		Assert.Equal("doubleJump", Animation(player));
		float peak = 0;
		for (int i = 0; i < 40; i++) {
			Game.Frames(1);
			// Clamp with peak as its lower bound keeps the highest y seen over the 40 frames.
			peak = Mathf.Clamp(Position(player).y, peak, 100);
		}
		Assert.InRange(peak, 2.5f, 4.5f);
		Assert.Equal("fall", Animation(player));
		Game.Frames(40);
		Assert.Equal(0, Position(player).y, 3);
		// After 70 frames running right the avatar stands at x 10.5, with the camera between 4 and
		// 6.
		Engine.Press(KeyCode.RightArrow);
		Game.Frames(10);
		Assert.Equal("run", Animation(player));
		Game.Frames(60);
		Assert.Equal(10.5f, Position(player).x, 2);
		Assert.InRange(GameObject.Find("Main Camera").transform.position.x, 4, 6);
		// Jumping there while letting go of Right leaves the avatar sliding on the wall after 12
		// frames; another jump then moves it left and up.
		Game.Tap(KeyCode.Z);
		Engine.Release(KeyCode.RightArrow);
		Game.Frames(12);
		Assert.Equal("wallSlide", Animation(player));
		Game.Tap(KeyCode.Z);
		Game.Frames(5);
		Assert.True(Position(player).x < 9.5f);
		Assert.True(Position(player).y > 1);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void AvatarsPickUpCardsAndSelectThem() {
		Game.Start();
		Game.StartMatch("SURVIVAL", KeyCode.X);
		Game.CountIn();
		PlayerControl player = Game.Player(1);
		// The first Action tap plays the selected first card, leaving its slot empty and its
		// window showing the card back.
		Game.Tap(KeyCode.X);
		Assert.Null(player.hand[0]);
		Assert.Equal("card back", Game.Visible("CardWindow1").renderer.material.GetTexture("_MainTex").name);
		// S moves the selection to the second window, which grows to a y scale of 1.3, and Action
		// then plays that card.
		Game.Tap(KeyCode.S);
		Game.Frames(1);
		Assert.Equal(1.3f, GameObject.Find("PlayerHUD(Clone)").transform.Find("CardWindow2").localScale.y, 3);
		Game.Tap(KeyCode.X);
		// Walking left for 36 frames picks up a card into slot 0, while slot 1 stays empty.
		Engine.Press(KeyCode.LeftArrow);
		Game.Frames(36);
		Engine.Release(KeyCode.LeftArrow);
		Game.Frames(1);
		Assert.NotNull(player.hand[0]);
		Assert.Null(player.hand[1]);
		Assert.Equal(player.hand[0].cardTexture, Game.Visible("CardWindow1").renderer.material.GetTexture("_MainTex"));
		// The pick-up shows a moving card and a Plane; the moving card is gone 35 frames later and
		// the Plane within 200 more.
		Assert.NotNull(GameObject.Find("MovingCard(Clone)"));
		Assert.NotNull(Game.Visible("Plane"));
		Game.Frames(35);
		Assert.Null(GameObject.Find("MovingCard(Clone)"));
		Game.Frames(200);
		Assert.Null(Game.Visible("Plane"));
	}

	[Fact]
	public void CardPowersShootShieldShockTrapAndScore() {
		Game.Start();
		Game.StartMatch("SURVIVAL", KeyCode.X, KeyCode.M);
		Game.CountIn();
		PlayerControl shooter = Game.Player(1), target = Game.Player(2);
		shooter.avatarObj.transform.position = new Vector3(-2, 0, 0);
		target.avatarObj.transform.position = new Vector3(2, 0, 0);
		Card spade = Game.Card("spades", "5");
		shooter.hand[0] = spade;
		// The spade goes back into the deck and its shot lands within 60 frames, taking 40 health
		// from the target and adding 40 to the shooter's score.
		Game.Tap(KeyCode.X);
		Assert.True(((ArrayList)Game.Field(Game.Master, "deck")).Contains(spade));
		Game.Frames(60);
		Assert.Equal(60, target.health);
		Assert.Equal(40, shooter.score);

		target.hand[0] = Game.Card("hearts", "5");
		// The target's hearts card raises a shield, and the clubs shockwave then costs it no
		// health.
		Game.Tap(KeyCode.M);
		Assert.NotNull(GameObject.Find("Shield(Clone)"));
		shooter.hand[0] = Game.Card("clubs", "5");
		Game.Tap(KeyCode.X);
		Assert.NotNull(GameObject.Find("Shockwave(Clone)"));
		Assert.Equal(60, target.health);
		// After 200 frames the shield is gone, and a clubs shockwave from three units away costs
		// the target 20.
		Game.Frames(200);
		Assert.Null(GameObject.Find("Shield(Clone)"));
		target.avatarObj.transform.position = new Vector3(1, 0, 0);
		shooter.hand[0] = Game.Card("clubs", "5");
		Game.Tap(KeyCode.X);
		Assert.Equal(40, target.health);

		Game.Frames(50);
		shooter.avatarObj.transform.position = new Vector3(-2, 0, 0);
		target.avatarObj.transform.position = new Vector3(4, 0, 0);
		// A diamonds card lays a trap while the shooter runs right for 12 frames.
		shooter.hand[0] = Game.Card("diamonds", "5");
		Game.Tap(KeyCode.X);
		Engine.Press(KeyCode.RightArrow);
		Game.Frames(12);
		Engine.Release(KeyCode.RightArrow);
		Game.Frames(40);
		// FindGameObjectsWithTag("Untagged") lists all untagged objects, so every Trap clone among
		// them must belong to the shooter.
		Assert.All(GameObject.FindGameObjectsWithTag("Untagged"), go => Assert.True(go.name != "Trap(Clone)" || go.GetComponent<TrapScript>().trapOwner == shooter));
		Assert.NotNull(GameObject.Find("Trap(Clone)"));
		int scoreBefore = shooter.score;
		// Holding J for 20 frames walks player 2 into the trap, which costs it 10 health and adds
		// 10 to the trap owner's score.
		Engine.Press(KeyCode.J);
		Game.Frames(20);
		Engine.Release(KeyCode.J);
		Assert.Equal(30, target.health);
		Assert.Equal(scoreBefore + 10, shooter.score);

		// A joker adds 100 to the score and spawns a star.
		shooter.hand[0] = Game.Card("joker", "joker");
		Game.Tap(KeyCode.X);
		Assert.Equal(scoreBefore + 110, shooter.score);
		Assert.NotNull(GameObject.Find("Star(Clone)"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void DamagedPlayersFlashLoseALifeAndRespawnFromGhosts() {
		Game.Start();
		Game.StartMatch("CARD", KeyCode.X);
		Game.CountIn();
		PlayerControl player = Game.Player(1);
		// A hit of 60 shows a popup reading 60 and hides the avatar's bones on the next frame.
		player.TakeDamage(60, null);
		Assert.Equal("60", GameObject.Find("PopupText(Clone)").GetComponent<TextMesh>().text);
		Game.Frames(1);
		Assert.Null(Game.Visible("Bone"));
		Game.Frames(20);
		// The health bar's x scale follows health as a fraction, so 40 of 100 gives about 0.4.
		Assert.InRange(GameObject.Find("HealthBar").transform.localScale.x, 0.39f, 0.42f);
		// This second hit, 21 frames after the first, leaves health at 40.
		player.TakeDamage(60, null);
		Assert.Equal(40, player.health);
		Game.Frames(30);
		// Thirty frames later the hit lands: 40 health cannot take 60, so a life is lost and
		// health resets to 100.
		player.TakeDamage(60, null);
		Assert.Equal(2, player.lives);
		Assert.Equal(100, player.health);
		Game.Frames(1);
		// The dead player becomes a ghost whose hand holds only death cards, and its Action at x 5
		// shows "BOO!".
		Assert.Equal("Ghost(Clone)", player.avatarObj.name);
		Assert.All(player.hand, card => Assert.Equal("death", card.suit));
		player.avatarObj.transform.position = new Vector3(5, 0, 0);
		Game.Tap(KeyCode.X);
		Assert.NotNull(Engine.Visible().Find(go => go.GetComponent<TextMesh>() != null && go.GetComponent<TextMesh>().text == "BOO!"));
		// After 120 frames the ghost respawns as its avatar at x 0.
		Game.Frames(120);
		Assert.Equal("Avatar1(Clone)", player.avatarObj.name);
		Assert.Equal(0, Position(player).x, 3);

		// With respawnTime at 0 a death still costs a life, but the avatar comes back at once with
		// no ghost phase.
		Game.Master.respawnTime = 0;
		Game.Frames(50);
		player.TakeDamage(100, null);
		Game.Frames(1);
		Assert.Equal(1, player.lives);
		Assert.Equal("Avatar1(Clone)", player.avatarObj.name);
	}

	[Fact]
	public void EffectsGrowRiseFlySwingAndGo() {
		Game.Start();
		Game.StartMatch("SURVIVAL", KeyCode.X);
		// The shadow text mirrors the game text.
		Assert.Equal(Game.GameText, GameObject.Find("GameTextShadow").GetComponent<TextMesh>().text);
		Game.CountIn();
		PlayerControl player = Game.Player(1);
		// A shockwave far from the player grows over its first frames and is gone within 16.
		Game.Master.MakeShockwave(new Vector3(20, 0, 0), null, 4, 1);
		Game.Frames(3);
		float scale = GameObject.Find("Shockwave(Clone)").transform.localScale.x;
		Assert.InRange(scale, 0.2f, 3.9f);
		Game.Frames(3);
		Assert.True(GameObject.Find("Shockwave(Clone)").transform.localScale.x > scale);
		Game.Frames(10);
		Assert.Null(GameObject.Find("Shockwave(Clone)"));

		// A damage popup rises to about y 1.4 over 10 frames and is gone 11 frames later.
		player.TakeDamage(5, null);
		Game.Frames(10);
		Assert.InRange(GameObject.Find("PopupText(Clone)").transform.position.y, 1.3f, 1.5f);
		Game.Frames(11);
		Assert.Null(GameObject.Find("PopupText(Clone)"));

		// Within 15 frames of running right, the ribbon end's x offset from the avatar shrinks by
		// more than 0.05, so it trails behind.
		Transform ribbonEnd = GameObject.Find("Ribbon_002").transform;
		Vector3 atRest = ribbonEnd.position - Position(player);
		Engine.Press(KeyCode.RightArrow);
		Game.Frames(15);
		Assert.True(ribbonEnd.position.x - Position(player).x < atRest.x - 0.05f);

		// a ribbon whose last bone holds its skinned mesh
		GameObject ribbon = new GameObject("Ribbon");
		GameObject end = new GameObject("Ribbon_001");
		end.transform.parent = ribbon.transform;
		end.transform.position = new Vector3(0, -0.3f, 0);
		new GameObject("RibbonMesh").AddComponent<SkinnedMeshRenderer>().transform.parent = end.transform;
		ribbon.AddComponent<RibbonMeshScriptAlways>();
		// The frame runs on a background thread so that a frame which never returns fails the
		// five-second Join instead of stalling the test run.
		System.Threading.Thread frame = new System.Threading.Thread(() => Game.Frames(1)) { IsBackground = true };
		frame.Start();
		Assert.True(frame.Join(5000));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void QuitKeyTakesPlayersOutAndTheLobbyComesBack() {
		Game.Start();
		Game.StartMatch("SURVIVAL", KeyCode.X, KeyCode.M);
		// Escape during the count-in takes player 1 out while the level stays; Backspace then
		// removes the level and returns to the lobby with no avatars showing.
		Game.Tap(KeyCode.Escape);
		Assert.Null(GameObject.Find("PlayerControl_1"));
		Assert.NotNull(GameObject.Find("LevelContainer"));
		Game.Tap(KeyCode.Backspace);
		Game.Frames(1);
		Assert.Null(GameObject.Find("LevelContainer"));
		Assert.Equal("Press Action to Join!", Game.GameText);
		Assert.Null(Game.Visible("Bone"));
	}
}
