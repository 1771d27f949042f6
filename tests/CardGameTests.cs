/*
 * Exercises the CARD game type through the Game helper: each test starts a fresh scene, joins
 * keyboard or joystick players, runs the count-in and then drives turns either by key taps or by
 * calling MasterScript.PlaceCardOnPile directly. Pile state is read back through the textures of
 * the HUD's two card windows and, by reflection, from the master's private pile and deck lists.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class CardGameTests {
	/// <summary>
	/// Window 1 shows the top of the pile and window 2 the card under it, each texture named like
	/// "5 of hearts", or "card back" when there is no card.
	/// </summary>
	static Texture PileWindow(int number) { return GameObject.Find("GameHUD").transform.Find("CardWindow" + number).gameObject.renderer.material.GetTexture("_MainTex"); }

	[Fact]
	public void TurnPlayerPlaysOntoThePileAndTimeOutsPassTheTurn() {
		Game.Start();
		Game.Options("5 Seconds");
		Game.StartMatch("CARD", KeyCode.X, KeyCode.M);
		Game.CountIn();
		// Which player starts is not fixed, so the test takes whichever one has the turn as first
		// and the other as second.
		PlayerControl first = Game.Player(1).playersTurn ? Game.Player(1) : Game.Player(2);
		PlayerControl second = first == Game.Player(1) ? Game.Player(2) : Game.Player(1);
		Assert.False(second.playersTurn);
		Game.Frames(10);
		Assert.InRange(GameObject.Find("turnTimer").transform.localScale.x, 7, 7.9f);
		first.avatarObj.transform.position = new Vector3(4, 0, 0);
		first.hand[0] = Game.Card("hearts", "5");
		// Moving the player and cutting its health to 20 sets up the hearts play, after which
		// health is expected to be 95.
		first.TakeDamage(80, null);
		Game.Tap(first.sinput.actionKey);
		Assert.Equal("5 of hearts", PileWindow(1).name);
		Assert.Equal("card back", PileWindow(2).name);
		Assert.Equal(95, first.health);
		Assert.Null(first.hand[0]);
		Assert.True(second.playersTurn);
		Game.Frames(1);
		// One frame after the turn passes, the turn indicator is expected 4 units left of the new
		// turn player's HUD, to 2 decimal places.
		Assert.Equal(((GameObject)Game.Field(second, "playerHud")).transform.position.x - 4, GameObject.Find("TurnIndicator").transform.position.x, 2);
		// The test expects 250 frames to outlast the five-second turn, so the idle second player
		// loses a life and the turn goes back to the first.
		Game.Frames(250);
		Assert.Equal(2, second.lives);
		Assert.False(second.playersTurn);
		Assert.True(first.playersTurn);
	}

	[Fact]
	public void PileRulesSeeThroughThreesBurnAndPunishRefusals() {
		Game.Start();
		Game.StartMatch("CARD", KeyCode.X);
		Game.CountIn();
		MasterScript master = Game.Master;
		PlayerControl player = Game.Player(1);
		ArrayList deck = (ArrayList)Game.Field(master, "deck");
		// King, 3 and king are all accepted: the 3 does not block the second king, and the windows
		// show that king over the 3.
		Assert.True(master.PlaceCardOnPile(Game.Card("spades", "king"), player));
		Assert.True(master.PlaceCardOnPile(Game.Card("hearts", "3"), player));
		Assert.True(master.PlaceCardOnPile(Game.Card("clubs", "king"), player));
		Assert.Equal("king of clubs", PileWindow(1).name);
		Assert.Equal("3 of hearts", PileWindow(2).name);
		// The hand is copied before the refused play because a refusal empties the hand slots, and
		// only the copy shows the cards went back into the deck.
		Card[] hand = (Card[])player.hand.Clone();
		// A queen is refused on the king of clubs: the pile is cleared, the hand returns to the
		// deck and the player drops from 100 to 50 health.
		Assert.False(master.PlaceCardOnPile(Game.Card("spades", "queen"), player));
		Assert.Empty((ArrayList)Game.Field(master, "pile"));
		Assert.Equal("card back", PileWindow(1).name);
		Assert.DoesNotContain(player.hand, card => card != null);
		Assert.Equal(50, player.health);
		Assert.All(hand, card => Assert.True(deck.Contains(card)));

		Assert.True(master.PlaceCardOnPile(Game.Card("diamonds", "9"), player));
		// The ace is refused on the 9, then accepted onto the pile that refusal cleared.
		Assert.False(master.PlaceCardOnPile(Game.Card("diamonds", "ace"), player));
		Assert.True(master.PlaceCardOnPile(Game.Card("diamonds", "ace"), player));
		// A 10 leaves the pile empty, and so does a joker played on a 9.
		Assert.True(master.PlaceCardOnPile(Game.Card("hearts", "10"), player));
		Assert.Empty((ArrayList)Game.Field(master, "pile"));
		Assert.True(master.PlaceCardOnPile(Game.Card("hearts", "9"), player));
		Assert.True(master.PlaceCardOnPile(Game.Card("joker", "joker"), player));
		Assert.Empty((ArrayList)Game.Field(master, "pile"));
	}

	[Fact]
	public void CardMatchEndsWhenNoPlayerIsLeftToTakeATurn() {
		Game.Start();
		Game.StartMatch("CARD", KeyCode.X, KeyCode.M, KeyCode.Joystick1Button1);
		Game.CountIn();
		PlayerControl winner = Game.Player(1), survivor = Game.Player(2), loser = Game.Player(3);
		// The survivor loses a life but stays in, while the loser, set to one life, becomes a
		// ghost with no lives left.
		survivor.TakeUnstoppableDamage(100);
		loser.lives = 1;
		loser.TakeUnstoppableDamage(100);
		Game.Frames(1);
		Assert.Equal("Ghost(Clone)", loser.avatarObj.name);
		Assert.Equal("Lives: 0", Game.HudText(loser));
		// At game over the avatars line up by place: the winner near x -4, the survivor near 0 and
		// the loser near 4.
		Game.Master.GameOver();
		Game.Frames(1);
		Assert.InRange(winner.avatarObj.transform.position.x, -4.5f, -3.5f);
		Assert.InRange(survivor.avatarObj.transform.position.x, -0.5f, 0.5f);
		Assert.InRange(loser.avatarObj.transform.position.x, 3.5f, 4.5f);

		Game.Start();
		Game.Options("5 Seconds");
		Game.StartMatch("CARD", KeyCode.X);
		Game.CountIn();
		// The lone player's turn times out and takes its last life, so no one is left to play and
		// the result screen follows with one place marker and no level.
		Game.Player(1).lives = 1;
		Game.Frames(251);
		Assert.True(Game.Shows("Press Action"));
		Assert.Single(Engine.Visible(), go => go.name == "Place1");
		Assert.Null(GameObject.Find("LevelContainer"));
	}
}
