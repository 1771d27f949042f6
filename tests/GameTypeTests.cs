/*
 * Covers the SURVIVAL and FEEDTHETHING game types from count-in to game over, reading each
 * player's HUD line and, once the match ends, the place text on their result display. The last
 * test goes on from the result screen back through the lobby into a second match.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class GameTypeTests {
	static string Place(PlayerControl player) { return ((GameObject)Game.Field(player, "resultPositionDisplay")).transform.Find("New Text").GetComponent<TextMesh>().text; }

	[Fact]
	public void SurvivalScoresDamageAndDeathsThenRanksWhenTheClockRunsOut() {
		Game.Start();
		Game.Options("1 Minute");
		Game.StartMatch("SURVIVAL", KeyCode.X, KeyCode.M);
		Game.CountIn();
		PlayerControl dealer = Game.Player(1), victim = Game.Player(2);
		// The three hits come 50 frames apart, and both HUD scores are read one frame after the
		// last.
		victim.TakeDamage(30, dealer);
		Game.Frames(50);
		victim.TakeDamage(80, dealer);
		Game.Frames(50);
		victim.TakeDamage(10, dealer);
		Game.Frames(1);
		Assert.Equal("Score: 110", Game.HudText(dealer));
		Assert.Equal("Score: -100", Game.HudText(victim));
		// 3000 frames run out the one-minute clock, after which the higher score is ranked first.
		Game.Frames(3000);
		Assert.Equal("1st", Place(dealer));
		Assert.Equal("2nd", Place(victim));
		Assert.NotNull(GameObject.Find("GameOverBoxesSURVIVAL(Clone)"));
	}

	[Fact]
	public void FeedTheThingTakesFeedsLosesAndRanksByCardsFed() {
		Game.Start();
		Game.StartMatch("FEEDTHETHING", KeyCode.X, KeyCode.M);
		Game.CountIn();
		GameObject thing = GameObject.Find("TheThing(Clone)");
		Assert.Contains(thing, GameObject.Find("Main Camera").GetComponent<CamScript>().avatars);
		PlayerControl feeder = Game.Player(1), thief = Game.Player(2);
		// The thief is sent far away and the feeder placed one unit beside the Thing, so only the
		// feeder is close enough to take it within two frames.
		thief.avatarObj.transform.position = new Vector3(8, 0, 0);
		feeder.avatarObj.transform.position = new Vector3(thing.transform.position.x + 1, 0, 0);
		Game.Frames(2);
		TheThingScript script = thing.GetComponent<TheThingScript>();
		Assert.Equal(feeder.avatarObj, script.thingOwner);
		Card fed = feeder.hand[0];
		// Tapping Action feeds the selected card: it counts on the feeder's HUD, goes back into
		// the deck and flies as a moving card towards the Thing.
		Game.Tap(KeyCode.X);
		Game.Frames(1);
		Assert.Equal("Cards Fed: 1", Game.HudText(feeder));
		Assert.True(((ArrayList)Game.Field(Game.Master, "deck")).Contains(fed));
		Assert.Equal(thing, GameObject.Find("MovingCard(Clone)").GetComponent<MovingCardScript>().targetObj);
		Engine.Press(KeyCode.RightArrow);
		Game.Frames(10);
		Engine.Release(KeyCode.RightArrow);
		// TheThingScript copies the owner's x and y each physics step but keeps its own z, which
		// is 30 here.
		Assert.Equal(feeder.avatarObj.transform.position.x, thing.transform.position.x, 3);
		Assert.Equal(30, thing.transform.position.z);

		// Losing all health drops the Thing, and a joker played by the thief takes it.
		feeder.TakeDamage(100, null);
		Assert.Null(script.thingOwner);
		thief.hand[0] = Game.Card("joker", "joker");
		Game.Tap(KeyCode.M);
		Assert.Equal(thief.avatarObj, script.thingOwner);

		Game.Master.GameOver();
		// At game over the feeder, with the most cards fed, ranks first and holds the Thing again.
		Assert.Equal("1st", Place(feeder));
		Assert.Equal(feeder.avatarObj, script.thingOwner);
	}

	[Fact]
	public void GameOverWaitsForEveryoneThenTheLobbyPlaysAgain() {
		Game.Start();
		Game.StartMatch("FEEDTHETHING", KeyCode.X, KeyCode.M);
		Game.CountIn();
		// This game type also uses the SURVIVAL result boxes, and the result screen waits on
		// "Press Action".
		Game.Master.GameOver();
		Game.Frames(1);
		Assert.Null(GameObject.Find("LevelContainer"));
		Assert.NotNull(GameObject.Find("GameOverBoxesSURVIVAL(Clone)"));
		Assert.True(Game.Shows("Press Action"));
		Game.Frames(60);
		// After 60 frames player 1's avatar is expected to have settled between y -1.55 and 0.05.
		Assert.InRange(Game.Player(1).avatarObj.transform.position.y, -1.55f, 0.05f);
		// Escape does not remove a player at this stage.
		Game.Tap(KeyCode.Escape);
		Assert.NotNull(GameObject.Find("PlayerControl_1"));
		Game.Tap(KeyCode.X);
		Assert.True(Game.Shows("Waiting...") && Game.Shows("Press Action"));
		// Once both players are ready, the boxes and the Thing are removed and the lobby asks
		// player 2 to confirm again; the next match deals full hands and spawns a new Thing.
		Game.Tap(KeyCode.M);
		Game.Frames(1);
		Assert.Null(GameObject.Find("GameOverBoxesSURVIVAL(Clone)"));
		Assert.Null(GameObject.Find("TheThing(Clone)"));
		Assert.True(Game.Shows("~ Player 2 ~") && Game.Shows("Action to Confirm"));
		Game.Frames(5);
		Game.Tap(KeyCode.X);
		Game.Tap(KeyCode.M);
		Game.Frames(3);
		Assert.Equal("Start in 6", Game.GameText);
		Game.CountIn();
		Assert.DoesNotContain(null, Game.Player(2).hand);
		Assert.NotNull(GameObject.Find("TheThing(Clone)"));
		Assert.Empty(Engine.errors);
	}
}
