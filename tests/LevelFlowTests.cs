using UnityEngine;
using Xunit;

public class LevelFlowTests : GameTest {
	[Fact]
	public void LevelStartsFromTheSavedGame() {
		Level level = Play<Level>(11);
		Assert.True(level.active);
		Assert.Equal(Main.Location.GAME, Main.instance.location);
		Assert.Empty(Host.errors);
	}
}
