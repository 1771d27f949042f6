/*
 * Checks that a fresh start shows exactly the five title buttons, in order, with no errors.
 */
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void GameStartsAtTheTitleScreenWithItsFiveButtons() {
		Game.Start();
		Assert.Equal(new[] { "New Match", "Edit Characters", "Edit Options", "Control Setup", "Quit" }, Engine.screen.ConvertAll(c => c.text).ToArray());
		Assert.Empty(Engine.errors);
	}
}
