/*
 * Checks the Game statics outside a story level: the controls and language picked at boot, the
 * level order that LoadNextLevel walks, and the progress flag kept in PlayerPrefs. Each test
 * registers empty scenes by name so the level loads have somewhere to go.
 */
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
	[Theory]
	[InlineData(RuntimePlatform.Android, SystemLanguage.Spanish, Game.controlTypes.TOUCH_SCREEN, Game.languages.SPANISH)]
	[InlineData(RuntimePlatform.WindowsPlayer, SystemLanguage.French, Game.controlTypes.KEYBOARD_MOUSE, Game.languages.ENGLISH)]
	public void BootPicksControlsAndLanguageThenLoadsIntro(RuntimePlatform platform, SystemLanguage system, Game.controlTypes control, Game.languages language)
	{
		// Spanish is set first, so the French row shows boot replacing it with English rather than
		// keeping the old value.
		Game.language = Game.languages.SPANISH;
		Application.platform = platform;
		Application.systemLanguage = system;
		Host.RegisterScene("Boot", () => new GameObject("Game").AddComponent<Game>());
		Scenes("Intro");

		Host.LoadFirstScene();
		Host.Frame();
		Host.Frame();

		Assert.Equal(control, Game.control);
		Assert.Equal(language, Game.language);
		Assert.Equal("Intro", Application.loadedLevelName);
	}

	[Fact]
	public void EachLevelLoadsTheNextInPlayOrderAndNothingFollowsTheLast()
	{
		string[] levels = Game.LevelList();
		Scenes("Intro");
		Scenes(levels);
		Scenes("Elsewhere");
		Host.LoadFirstScene();

		string previous = "Intro";
		foreach (string level in levels)
		{
			// Each call passes the level just left, and the list must end on Level1_3.
			Game.LoadNextLevel(previous);
			Host.Frame();
			Assert.Equal(level, Application.loadedLevelName);
			previous = level;
		}
		Assert.Equal("Level1_3", previous);

		Game.LoadNextLevel("Level1_3");
		// Neither the last level nor a name outside the list loads anything, so Level1_3 stays.
		Game.LoadNextLevel("Elsewhere");
		Host.Frame();
		Assert.Equal("Level1_3", Application.loadedLevelName);
	}

	[Fact]
	public void ProgressMarksTheLoadedLevelOnceAndLastsAcrossRuns()
	{
		Scenes("Level1_1");
		Host.LoadFirstScene();

		Game.SaveProgress();
		Assert.Equal(1, PlayerPrefs.GetInt("Level1_1", -1));
		PlayerPrefs.SetInt("Level1_1", 5);
		// A key set directly to 5 is not overwritten by a second save.
		Game.SaveProgress();
		Assert.Equal(5, PlayerPrefs.GetInt("Level1_1", -1));

		// After a reset that keeps prefs, the key reads 1 and not the 5 set directly, and Level0
		// was never written.
		Host.Reset(keepPrefs: true);
		Assert.Equal(1, PlayerPrefs.GetInt("Level1_1", -1));
		Assert.Equal(-1, PlayerPrefs.GetInt("Level0", -1));
	}
}
