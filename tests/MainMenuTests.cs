/*
 * These tests drive the MainMenu component through the Host harness. Each test registers an Intro
 * scene with a main camera carrying MainMenu, five camera nodes and two door parts, adds any extra
 * scenes it needs, loads the scene and steps frames. It then checks what was drawn (Host.draws,
 * Host.Shows), where the camera and doors ended up, and the outside requests recorded in
 * Host.asked. Intro must come first, then Menu to skip to the menu, and only then do button
 * presses reach the menu.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
	// The Intro scene as the example builds it, half a second into the intro.
	static AudioSource Intro(params string[] more)
	{
		Host.RegisterScene("Intro", () =>
		{
			Camera camera = MainCamera();
			camera.gameObject.AddComponent<MainMenu>();
			Transform nodes = Obj("Intro_CamNodes").transform;
			// Node i sits at (0, 1+i, -10+2i), so the last node, node4, is at (0, 5, -2), the
			// camera position the first test expects when the intro ends.
			for (int i = 0; i < 5; i++) Obj("node" + i, 0, 1 + i, -10 + 2 * i, nodes);
			Obj("door_part_a");
			Obj("door_part_b");
		});
		Scenes(more);
		Host.LoadFirstScene();
		Host.Run(0.5f);
		// The AudioSource is read from the main camera after the scene loads; it is the music
		// whose volume the Play test expects to drop to zero.
		return Camera.main.GetComponent<AudioSource>();
	}

	// The player's click that skips the intro to the main menu.
	static void Menu()
	{
		Host.Click(5, 5);
		Host.Frame();
		Host.Frame();
	}

	static void Press(float x, float y)
	{
		Host.Click(x, y);
		Host.Frame();
		Host.Frame();
	}

	static void Escape()
	{
		Host.Key(KeyCode.Escape, true);
		Host.Frame();
	}

	static float Alpha(string texture)
	{
		// FindLast takes the most recent draw of that texture, so the alpha returned is the latest
		// one in the list.
		return Host.draws.FindLast(d => d.texture == texture).color.a;
	}

	static readonly string[] mainButtons = { "PLAY GAME", "OPTIONS", "CREDITS", "Levels" };

	[Fact]
	public void IntroFliesToTheLastNodeOpensTheDoorsFadesRedThenShowsTheMenu()
	{
		Intro();
		Transform a = GameObject.Find("door_part_a").transform, b = GameObject.Find("door_part_b").transform;
		Assert.True(Host.Shows("Tap to skip"));
		// After this call the intro has run 11 seconds: the red fade is partway, the skip prompt
		// is still up and no labelled button is drawn yet.
		Host.Run(10.5f);
		Assert.InRange(Alpha("redBG"), 0.1f, 0.9f);
		Assert.True(Host.Shows("Tap to skip"));
		// Buttons with empty text are excluded by the predicate, so only labelled buttons count as
		// the menu showing.
		Assert.DoesNotContain(Host.draws, d => d.kind == "Button" && d.text != "");
		// At 13 seconds the intro is expected to be finished and the menu drawn.
		Host.Run(2);

		Assert.Equal(new Vector3(0, 5, -2), Camera.main.transform.position);
		Assert.Equal(new Vector3(0, -1.33f, 0), a.localPosition);
		Assert.Equal(new Vector3(0, 1.33f, 0), b.localPosition);
		Assert.All(mainButtons, t => Assert.True(Host.Shows(t)));
		Assert.False(Host.Shows("Tap to skip"));
	}

	[Fact]
	public void AClickAnywhereSkipsTheIntroToTheMenu()
	{
		Intro();
		Host.Click(900, 100);
		Host.Frame();
		// The camera position is taken right after the skip frame, and it must not change over the
		// next second, so skipping also stops the fly-through.
		Vector3 at = Camera.main.transform.position;
		Host.Run(1);

		Assert.All(mainButtons, t => Assert.True(Host.Shows(t)));
		Assert.Equal(at, Camera.main.transform.position);
	}

	[Fact]
	public void PlayFadesTheMusicAndScreenThenLoadsLevel0()
	{
		// Level0 is registered as an extra scene so the load that follows Play has a scene to
		// load.
		AudioSource music = Intro("Level0");
		Menu();
		Press(470, 490);
		Assert.False(Host.Shows("PLAY GAME"));
		Host.Run(1.3f);
		// After 1.3 seconds the volume is already exactly zero while blackBG is still only partly
		// faded in.
		Assert.Equal(0, music.volume);
		Assert.InRange(Alpha("blackBG"), 0.5f, 0.9f);
		Host.Run(1);

		Assert.Equal("Level0", Application.loadedLevelName);
	}

	[Fact]
	public void OptionsSwitchAudioAndLanguageAndGoBack()
	{
		Intro();
		Menu();
		Press(700, 490);
		Press(848, 582);
		Assert.False(Game.useAudio);
		// AudioListener.pause is expected to follow Game.useAudio, in the opposite sense, each
		// time audio is toggled.
		Assert.True(AudioListener.pause);
		Press(726, 582);
		Assert.True(Game.useAudio);
		Assert.False(AudioListener.pause);

		Press(720, 680);
		Assert.Equal(Game.languages.SPANISH, Game.language);
		Assert.True(Host.Shows("OPCIONES") && Host.Shows("LENGUAJE"));
		// Escape leaves the options screen, and the Spanish labels checked after the extra frame
		// show the language choice holds on the main screen.
		Escape();
		Host.Frame();
		Assert.True(Host.Shows("JUGAR YA!") && Host.Shows("Niveles"));

		Press(700, 490);
		Press(840, 680);
		Assert.True(Host.Shows("OPTIONS") && Host.Shows("LANGUAGE"));
		Press(487, 483);
		Assert.All(mainButtons, t => Assert.True(Host.Shows(t)));
	}

	[Fact]
	public void CreditsOpenTheCodingAndArtLinksAndGoBack()
	{
		Intro();
		Menu();
		Press(937, 490);
		Assert.True(Host.Shows("CODING") && Host.Shows("ART"));
		Press(500, 600);
		// The platform is switched before the second link so that it goes through ExternalEval
		// instead of OpenURL, and Host.asked records both requests in order.
		Application.platform = RuntimePlatform.WindowsWebPlayer;
		Press(850, 600);
		Assert.Equal(new[] { "OpenURL http://www.dalnobex.example", "ExternalEval window.open('http://calreza.example','_blank')" }, Host.asked);

		Escape();
		Host.Frame();
		Assert.True(Host.Shows("PLAY GAME"));
	}

	[Fact]
	public void LevelsListTheReachedLevelsInOrderAndLoadTheOneClicked()
	{
		// Three level keys are marked reached, yet only two "Level " labels are expected in the
		// list.
		foreach (string level in new[] { "Level0", "Level1_0", "Level1_0_1" }) PlayerPrefs.SetInt(level, 1);
		Intro("Level1_0");
		Menu();
		Press(470, 580);
		Assert.Equal(new[] { "Level 1", "Level 2" }, Host.draws.FindAll(d => d.text != null && d.text.StartsWith("Level ")).ConvertAll(d => d.text));
		Press(187, 723);
		Assert.True(Host.Shows("PLAY GAME"));

		Press(470, 580);
		Press(528, 207);
		Assert.Equal("Level1_0", Application.loadedLevelName);
	}

	[Fact]
	public void EscapeOnTheMainScreenQuits()
	{
		Intro();
		Menu();
		Escape();

		Assert.Equal(new[] { "Quit" }, Host.asked);
		// Quitting is expected to leave no draws at all.
		Assert.Empty(Host.draws);
	}
}
