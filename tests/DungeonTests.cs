/*
 * Plays the first dungeon levels from their openings to their exits. Each test has Load register a
 * story level, whose lambda places named objects at fixed points, with the next level registered
 * empty. The test then walks the player to objects and picks them, asserting on HUD text, object
 * state and the loaded level's name. Every lookup goes through T by name, so it works only after
 * Load and depends on the names the lambdas create. Pattern and SetLevers solve the Level1_1 lever
 * puzzle from the note's story, and ToArtPuzzle is the common start of both Level1_2 tests.
 */
using UnityEngine;
using Xunit;

/// <summary>Level1_0, Level1_1, the three small door levels and Level1_2, each from its opening to the next level.</summary>
public class DungeonTests : GameTest
{
	/// <summary>
	/// The name must exist in the loaded scene, so each call relies on the build lambda or the
	/// level itself having made that object.
	/// </summary>
	static Transform T(string name) { return GameObject.Find(name).transform; }

	// A door, brick or lamp that can still be used carries a "star" particle child.
	static GameObject Starred(string name, float x, float z)
	{
		GameObject go = Obj(name, x, 0, z);
		// The star is a child so that tests can call FindChild("star") on the parent: the star
		// being gone shows the object is used up, and the star being back shows a reload.
		Add<ParticleSystem>("star", x, 0, z, go.transform);
		return go;
	}

	static void WalkPick(string name)
	{
		// WalkTo's default reach is 0.4, so the pick is made from within 0.4 of the object's
		// position on the ground plane.
		WalkTo(T(name).position);
		Pick();
	}

	static void Load(string level, string next, System.Action build)
	{
		// The level is registered before the next one, so LoadFirstScene starts on it; StoryLevel
		// runs first so the lambda can parent objects under LevelStories and Enemies.
		Host.RegisterScene(level, () => { StoryLevel(); build(); });
		Scenes(next);
		Host.LoadFirstScene();
		// Five seconds of the opening run before the test acts.
		Host.Run(5);
	}

	/// <summary>
	/// Both cases share the door and brick steps. With true the player walks into the fire and the
	/// test ends on the reload; with false the player waits the fire out and leaves by
	/// MobDungeonTextureA5.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Level1_0LockGameBrickFireRunAndDoorLoadLevel1_1(bool intoTheFire)
	{
		Load("Level1_0", "Level1_1", () =>
		{
			Obj("thornStorm", 0, 0, 6);
			Starred("FirstDoor", 0, 4);
			Starred("brick_opener", 5, 0);
			GameObject fire = Obj("Fire", -2, 0, 2);
			fire.AddComponent<AudioSource>();
			// Both emitters start disabled. The assert after the brick reads child 1, which is
			// smoke because it was parented second.
			Add<ParticleEmitter>("flames", -20, 0, -20, fire.transform).enabled = false;
			Add<ParticleEmitter>("smoke", -20, 0, -20, fire.transform).enabled = false;
			Obj("puerta_metal4", 5, 0, -5);
			Obj("MobDungeonTextureA5", 0, 0, -6);
		});

		WalkPick("FirstDoor");
		Pick();
		Pick();
		// Three picks on the door in all bring the lock game to 21% with the Unlocked caption
		// shown beside it.
		Assert.True(Host.Shows("21%") && Host.Shows("Unlocked"));
		WalkTo(Vector3.zero);
		// Walking away to the origin takes the percentage off the screen.
		Assert.False(Host.Shows("21%"));
		WalkTo(T("FirstDoor").position);
		// Twelve more picks reach 84%, and one last pick takes the door's star away.
		for (int i = 0; i < 12; i++) Pick();
		Assert.True(Host.Shows("84%"));
		Pick();
		Assert.Null(T("FirstDoor").FindChild("star"));

		WalkPick("brick_opener");
		// About 6.5 seconds after the brick pick, the run warning shows and the smoke emitter is
		// on.
		Host.Run(6.5f);
		Assert.True(Host.Shows("Run from the demonic fire"));
		Assert.True(T("Fire").GetChild(1).particleEmitter.enabled);
		if (intoTheFire)
		{
			// At 60 frames a second the fire burns twice a second: dead, the level starts again.
			Player burnt = ThePlayer;
			WalkTo(T("Fire").position, 1);
			Host.Run(10, 1 / 60f);
			// A different Player component shows the level was built again rather than the old
			// player being kept.
			Assert.NotSame(burnt, ThePlayer);
			Assert.Equal("Level1_0", Application.loadedLevelName);
			return;
		}
		// The player waits twenty seconds at the brick, by which time the Fire object is gone; the
		// exit pick then loads Level1_1 within four seconds.
		Host.Run(20);
		Assert.Null(GameObject.Find("Fire"));
		WalkPick("MobDungeonTextureA5");
		Host.Run(4);
		Assert.Equal("Level1_1", Application.loadedLevelName);
	}

	// The levers pulled (z 326) for each story of the puzzle note.
	static bool[] Pattern(Translator.Stories story)
	{
		// STORY_2_1 pulls only the middle lever, STORY_2_2 pulls the outer two, and any other
		// story pulls only the third. For example, LEVEL1_STORY_2_2 gives {true, false, true}.
		return story == Translator.Stories.LEVEL1_STORY_2_1 ? new[] { false, true, false }
			: story == Translator.Stories.LEVEL1_STORY_2_2 ? new[] { true, false, true } : new[] { false, false, true };
	}

	// Pulls or pushes back the levers that differ; the door's lock stays until the last one.
	static void SetLevers(bool[] pulled)
	{
		// A lever counts as pulled only when its z angle is exactly 326, and only levers that
		// differ from the target are picked. The lock is asserted before each pick, so it may go
		// only after the last one. From all levers at rest with target {false, true, false}, only
		// palanca_mango2 is picked.
		for (int i = 0; i < 3; i++)
			if ((T("palanca_mango" + (i + 1)).eulerAngles.z == 326) != pulled[i])
			{
				Assert.NotNull(GameObject.Find("lock_1_1"));
				WalkPick("palanca_mango" + (i + 1));
			}
	}

	[Fact]
	public void Level1_1BricksLeverPuzzleByTheNoteChestAndDoorLoadLevel1_0_1()
	{
		Load("Level1_1", "Level1_0_1", () =>
		{
			// The test reads the story back from this component later instead of trusting the
			// value set here.
			Add<Translator>("story_puzzle_sol", -9, 0, 9, T("LevelStories")).story = Translator.Stories.LEVEL1_STORY_2_1;
			Starred("brick_secret1", 3, 0);
			Starred("brick_secret2", -3, 0);
			foreach (string name in new[] { "secret_wall1", "secret_wall2", "palanca1", "SecondDoor", "lock_1_1", "puerta_metal2", "Chest1:cover", "silver_key" }) Obj(name);
			foreach (string name in new[] { "1_1", "1_2", "1_2_1", "1_2_2", "1_2_3", "3_1", "3_2" }) Add<Enemy>("secret_zombie" + name, 40, 0, 40, T("Enemies"));
			// A rotation of (0, 90, 0) leaves each lever's z angle at 0, so every lever starts
			// unpulled.
			for (int i = 1; i < 4; i++) Obj("palanca_mango" + i, 2 * i, 0, 6).transform.rotation = Quaternion.Euler(0, 90, 0);
			Obj("Chest1", 0, 0, -5);
			Obj("FirstDoor", 0, 0, 3);
		});

		WalkPick("brick_secret1");
		// The first secret brick alone leaves the lock in place; only the second brings up the
		// puzzle hint.
		Assert.NotNull(GameObject.Find("lock_1_1"));
		WalkPick("brick_secret2");
		Assert.True(Host.Shows("Find the levelers right order"));

		Translator.Stories story = T("story_puzzle_sol").GetComponent<Translator>().story;
		// A wrong pattern goes first: STORY_2_2's when the note holds STORY_2_1, otherwise
		// STORY_2_1's, and it always differs from the right one. The lock must survive it. The
		// right pattern then pushes back and pulls what is needed, and only then is the lock gone
		// with both secret walls below -1.
		SetLevers(Pattern(story == Translator.Stories.LEVEL1_STORY_2_1 ? Translator.Stories.LEVEL1_STORY_2_2 : Translator.Stories.LEVEL1_STORY_2_1));
		Assert.NotNull(GameObject.Find("lock_1_1"));
		SetLevers(Pattern(story));
		Assert.Null(GameObject.Find("lock_1_1"));
		Assert.True(T("secret_wall1").position.y < -1 && T("secret_wall2").position.y < -1);

		WalkPick("Chest1");
		// The chest gets 5.5 seconds before the door is picked.
		Host.Run(5.5f);
		WalkPick("FirstDoor");
		Host.Run(4);
		Assert.Equal("Level1_0_1", Application.loadedLevelName);
	}

	/// <summary>
	/// Each row gives the level, the door that is picked, an object built beside it (none when
	/// null) and the level expected after it.
	/// </summary>
	[Theory]
	[InlineData("Level1_0_1", "ExitDoor", "FirstDoor", "Level1_2")]
	[InlineData("Level1_2_1", "FirstDoor", "zombie2_1", "Level1_0_2")]
	[InlineData("Level1_0_2", "exitToFinal2", null, "Level1_3")]
	public void DoorLevelOpensItsDoorOnAPickAndLoadsTheNext(string level, string door, string opening, string next)
	{
		Load(level, next, () =>
		{
			Obj(door, 0, 0, 4);
			if (opening != null) Obj(opening, 4, 0, 4);
		});

		WalkPick(door);
		// eulerAngles.y reads in 0 to 360, so a swing either way from the built angle of 0 reads
		// as positive.
		Assert.True(T(door).eulerAngles.y > 0);
		Host.Run(4);
		Assert.Equal(next, Application.loadedLevelName);
	}

	// Level1_2 up to the art puzzle; gives the safe brick and the wrong one that the artHelp story tells.
	static string[] ToArtPuzzle()
	{
		// Level2 is the next scene, and only the safe-brick test reaches it.
		Load("Level1_2", "Level2", () =>
		{
			Obj("hiddenwall", 0, 0, 2);
			Add<Translator>("artHelp", -9, 0, 9, T("LevelStories")).story = Translator.Stories.LEVEL1_STORY_4_1;
			Starred("Room1Door", 0, 4);
			Starred("SecondDoor", 4, 4);
			Obj("brick4", 2, 0, 8);
			Obj("brick3", 6, 0, 8);
			foreach (string name in new[] { "ThirdDoor", "camDeadSpotPit", "trap_floor1", "trap_floor2" }) Obj(name);
			Add<ParticleEmitter>("blood", 0, 0, 0, Obj("pitBlood").transform).enabled = false;
			Obj("SilverLamp", 4, 0, 11);
			Add<ParticleEmitter>("LampPickSparks").enabled = false;
			Add<Enemy>("zombie2", 4, 0, 18, T("Enemies"));
			Starred("FourthDoor", 4, 14);
			Starred("ExitDoor", 8, 16);
		});
		WalkPick("Room1Door");
		WalkPick("SecondDoor");
		// Index 0 is the brick the tests take as safe and index 1 the wrong one. With
		// LEVEL1_STORY_4_1 still on artHelp after the two doors, that is brick3 then brick4; with
		// any other story the order is reversed.
		bool avoidLeft = T("artHelp").GetComponent<Translator>().story == Translator.Stories.LEVEL1_STORY_4_1;
		return avoidLeft ? new[] { "brick3", "brick4" } : new[] { "brick4", "brick3" };
	}

	[Fact]
	public void Level1_2DoorsSafeBrickLampZombieAndExitLoadLevel2()
	{
		string[] bricks = ToArtPuzzle();
		WalkPick(bricks[0]);
		Assert.True(Host.Shows("Silver lamp is near!"));
		WalkPick("SilverLamp");
		Host.Run(2);
		Assert.True(Host.Shows(Translator.getString("lampnote")));
		Host.Click(700, 400);
		Host.Run(1.5f);
		// After the click and 1.5 seconds, gold_gui is no longer drawn, the lamp is held at power
		// 100 and SilverLamp is gone.
		Assert.False(Host.draws.Exists(d => d.texture == "gold_gui"));
		Assert.True(ThePlayer.HasLamp());
		Assert.Equal(100, ThePlayer.lamppower);
		Assert.Null(GameObject.Find("SilverLamp"));
		// The distance to zombie2 is taken before and after one second, and the zombie must have
		// closed in on the player.
		float away = Vector3.Distance(T("zombie2").position, ThePlayer.transform.position);
		Host.Run(1);
		Assert.True(Vector3.Distance(T("zombie2").position, ThePlayer.transform.position) < away);

		WalkPick("FourthDoor");
		// The star comes off FourthDoor on its pick, before the exit door loads Level2.
		Assert.Null(T("FourthDoor").FindChild("star"));
		WalkPick("ExitDoor");
		Host.Run(4);
		Assert.Equal("Level2", Application.loadedLevelName);
	}

	[Fact]
	public void Level1_2WrongBrickIsTheFallDeathAndReloadsTheLevel()
	{
		string[] bricks = ToArtPuzzle();
		Player before = ThePlayer;
		WalkPick(bricks[1]);
		// Right after the wrong brick, the old player is disabled and below -1. Six seconds later
		// Level1_2 is loaded afresh, with a new Player and Room1Door's star back.
		Assert.False(before.enabled);
		Assert.True(before.transform.position.y < -1);
		Host.Run(6);
		Assert.Equal("Level1_2", Application.loadedLevelName);
		Assert.NotSame(before, ThePlayer);
		Assert.NotNull(T("Room1Door").FindChild("star"));
	}
}
