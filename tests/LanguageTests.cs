/*
 * Checks the English language file: known keys give their text and an unknown key gives "null".
 */
using Xunit;

public class LanguageTests : GameTest {
	[Fact]
	public void TextsComeFromEnglishFile() {
		MainScene.Build().settings.Init();
		Language.Init();
		Assert.Equal("Play", Language.GetText("playButton"));
		Assert.Equal("Key", Language.GetText("Key01"));
		Assert.Equal("null", Language.GetText("noSuchKey"));
	}
}
