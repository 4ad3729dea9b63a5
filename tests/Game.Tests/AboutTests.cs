using UnityEngine;
using Xunit;

public class AboutTests
{
	[Fact]
	public void AKeyThatDoesNotFitTheEmailIsSavedCheckedByTheIntroAndLeavesTheGameLocked ()
	{
		Play.Fresh();
		Play.Start("About");
		// A player reads the screen a while: the intro's own time-out counts from its own start.
		Play.Until(() => Time.time > 20f, 2000);
		GUI.Type("rider@example.com");
		GUI.Type("1111-2222-3333-4444-5555");
		GUI.Click("Register");
		Assert.True(Play.Until(() => Application.loadedLevelName == "Intro", 5));
		Assert.Equal("rider@example.com", PlayerPrefs.GetString("Email"));
		Assert.True(Play.Until(() => Play.Shown(LanguageManager.GetText("IntroEmailKeyCode")), 300));
		Assert.True(Play.Until(() => Application.loadedLevelName == "Game", 600));
		Assert.False(GUIAbout.unlocked);
	}
}
