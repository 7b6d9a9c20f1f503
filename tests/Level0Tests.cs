/*
 * Plays Level0 from the scene registered in the constructor: the opening with and without
 * skipping, the mission from the letter to the exit, the rules of a caption, and death by zombie
 * blows. ToLetter is the common start of three tests, and Kill and WalkTo drive the fights. The
 * assertions find everything by name, so they rely on the names the build lambda gives.
 */
using UnityEngine;
using Xunit;

/// <summary>Level0 as the host builds it: the opening, the mission, its story captions and the player's health.</summary>
public class Level0Tests : GameTest
{
	public Level0Tests()
	{
		// This runs after GameTest's constructor, so the scene and the prefab are registered on
		// the freshly reset Host.
		Host.RegisterScene("Level0", () =>
		{
			StoryLevel();
			Transform stories = GameObject.Find("LevelStories").transform, enemies = GameObject.Find("Enemies").transform;
			Add<ParticleEmitter>("SandB_ParticleSystem");
			// The letter carries a star and stands at story0's point.
			Add<ParticleSystem>("star", 0, 0, 5, Add<Renderer>("letter", 0, 0, 5).transform);
			Story("story0", Translator.Stories.LEVEL0_STORY_0, 0, 5, stories);
			Story("story1", Translator.Stories.LEVEL0_STORY_1, 0.8f, 4.5f, stories);
			Obj("interlude", 3, 4, 0);
			Add<Renderer>("chest", 10, 0, 0);
			Obj("chest:tapa", 10, 0.5f, 0);
			Obj("silver_key", 10, 0.3f, 0);
			Add<ParticleSystem>("star", 10, 1, 10, Obj("lock", 10, 1, 10).transform);
			Obj("puerta_metal2", 10, 0, 11);
			Obj("waypoint1", 24, 0, 4);
			Obj("waypoint2", 24, 0, 6);
			Obj("palanca_base", 10, 0, 16);
			Obj("palanca_mango", 10, 1, 16);
			Obj("puerta_metal1", 10, 0, 19);
			for (int i = 1; i < 5; i++)
			{
				Add<Renderer>("barrotes" + i, 250, 0, 20 + i);
				GameObject.Find("barrotes" + i).AddComponent<BoxCollider>();
			}
			// The bars hold the horde far off, so the escape ends before it arrives.
			Obj("LevelExit", 10, 0, 24);
			Obj("wall_door", 10, 0, 25);
			// One zombie near the letter; the other two beyond its chase distance.
			Zombie(Obj("zombie", 0, 0, 8, enemies));
			Zombie(Obj("zombie", -6, 0, 14, enemies));
			Zombie(Obj("zombie", 6, 0, 14, enemies));
		});
		Scenes("Level1_0");
		// The enemies/zombie1 prefab is given the same solid Enemies setup as the scene's zombies.
		Zombie(Host.NewPrefab("enemies/zombie1"));
	}

	static void Story(string name, Translator.Stories story, float x, float z, Transform parent)
	{
		Add<Translator>(name, x, 0, z, parent).story = story;
	}

	/// <summary>
	/// Matching goes by the start of the text, so anything drawn after the caption does not matter.
	/// </summary>
	static bool ShowsStart(string text) { return Host.draws.Exists(d => d.text != null && d.text.StartsWith(text)); }

	static Enemy[] Zombies { get { return GameObject.Find("Enemies").GetComponentsInChildren<Enemy>(); } }

	/// <summary>Steps towards the enemy and shoots until it is dead.</summary>
	static void Kill(Transform enemy)
	{
		// enemy is a Unity object, which tests false once it is destroyed, so the loop ends on the
		// kill. Each pass walks to 0.1 short of the current distance and then shoots.
		while (enemy)
		{
			Vector3 to = enemy.position - ThePlayer.transform.position;
			to.y = 0;
			WalkTo(enemy.position, to.magnitude - 0.1f);
			Shoot();
		}
	}

	/// <summary>The opening skipped with three clicks, then the pick by the letter.</summary>
	static void ToLetter()
	{
		Host.LoadFirstScene();
		// Three clicks a second apart skip the opening, and after four more seconds the arrow must
		// point at the letter.
		for (int i = 0; i < 3; i++)
		{
			Host.Click(500, 400);
			Host.Run(1);
		}
		Host.Run(4);
		Assert.Equal("letter", ThePlayer.arrow_target.name);
	}

	[Theory, InlineData(false), InlineData(true)]
	public void OpeningFromBlackThroughTheDeathNoteToTheTitle(bool skip)
	{
		Host.LoadFirstScene();
		Host.Frame();
		Assert.Contains(Host.draws, d => d.texture == "blackBG");
		for (int i = 0; i < 3; i++)
		{
			if (skip) Host.Click(500, 400);
			Host.Run(2);
		}
		Host.Run(1.5f);
		// Only the skipped opening has set the arrow by now. Without the skip, the death note is
		// still shown 19 seconds on, and the player is inactive until it ends.
		Assert.Equal(skip, ThePlayer.arrow_target != null);
		if (!skip)
		{
			Assert.True(ShowsStart("My daughter fall into coma"));
			Assert.False(ThePlayer.IsActive());
			Host.Run(19);
			Assert.True(ShowsStart("My daughter fall into coma"));
			Host.Run(5.5f);
		}
		Assert.True(Host.Shows("Go to the monastery"));
		Assert.Equal("letter", ThePlayer.arrow_target.name);
		Assert.True(ThePlayer.IsActive());
	}

	[Fact]
	public void MissionFromTheLetterToLevel1_0()
	{
		ToLetter();
		WalkTo(GameObject.Find("letter").transform.position);
		Pick();
		// The sound caption shows 7.5 seconds after the letter pick, and three more seconds pass
		// before the fight.
		Host.Run(7.5f);
		Assert.True(Host.Shows("WTF is that sound?"));
		Host.Run(3);
		// Zombies is read once before the loop, so only the three zombies present at this point
		// are killed.
		foreach (Enemy zombie in Zombies) Kill(zombie.transform);
		Host.Frame();
		Assert.Equal("chest", ThePlayer.arrow_target.name);

		WalkTo(GameObject.Find("lock").transform.position);
		Host.Run(6);
		Pick();
		Assert.True(Host.Shows("The door is closed. I need a key!"));

		WalkTo(GameObject.Find("chest").transform.position);
		// After the chest, two zombies are under Enemies and the arrow moves on to the lock.
		Pick();
		Host.Run(5);
		Assert.Equal(2, Zombies.Length);
		Assert.Equal("lock", ThePlayer.arrow_target.name);

		WalkTo(GameObject.Find("lock").transform.position);
		Pick();
		Assert.Equal("palanca_base", ThePlayer.arrow_target.name);
		WalkTo(GameObject.Find("palanca_base").transform.position);
		Host.Run(7);
		// The wait at the lever raises puerta_metal2 to about 1.86. The pick then brings Enemies
		// to 12 zombies and hides the first bars.
		Assert.Equal(1.86f, GameObject.Find("puerta_metal2").transform.position.y, 2);
		Pick();
		Assert.Equal(12, Zombies.Length);
		Assert.False(GameObject.Find("barrotes1").renderer.enabled);
		Assert.Equal("LevelExit", ThePlayer.arrow_target.name);

		WalkTo(GameObject.Find("LevelExit").transform.position, 3);
		Host.Run(4);
		Assert.True(Host.Shows("Escape from the zombie horde!"));
		Host.Run(4);
		Assert.True(Host.Shows("Loading..."));
		Host.Run(6);
		Assert.Equal("Level1_0", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(Game.languages.ENGLISH, "<b>I dont like these blood marks at all.Not at all...</b>")]
	[InlineData(Game.languages.SPANISH, "<b>Estas manchas de sangre no me gustan nada de nada...</b>")]
	public void CaptionShowsOnAPickInRangeWhileThePlayerIsActiveThenGoes(Game.languages language, string caption)
	{
		Game.language = language;
		ToLetter();
		// A pick away from the letter, before the story, shows nothing.
		Pick();
		Assert.False(Host.Shows(caption));

		WalkTo(GameObject.Find("letter").transform.position);
		Pick();
		Host.Run(3.5f);
		// The cutscene (the player inactive) hides the HUD's pick, so the pick reaches the player itself.
		ThePlayer.OnPlayerWantToPick();
		Host.Run(1);
		Assert.False(Host.Shows(caption));

		Host.Run(6);
		Pick();
		// A pick in range while the player is active shows the caption. It is still there five
		// seconds later and gone after 2.5 more, and story1 is destroyed.
		Assert.True(Host.Shows(caption));
		Host.Run(5);
		Assert.True(Host.Shows(caption));
		Host.Run(2.5f);
		Assert.False(Host.Shows(caption));
		Assert.Null(GameObject.Find("story1"));
	}

	[Fact]
	public void EnemyBlowsReloadTheLevelAtNoHealthUnlessHealthIsRecovered()
	{
		ToLetter();
		WalkTo(GameObject.Find("letter").transform.position);
		Pick();
		Transform zombie = Zombies[0].transform;
		// From here the zombie's last step leaves it a hair outside its reach; it strikes all the same.
		ThePlayer.transform.position = new Vector3(3.7f, 0, -2.3f);
		zombie.position = new Vector3(6.5f, 0, -6.5f);
		// At most 400 frames are stepped until the zombie is within 1.01 of the player.
		for (int i = 0; i < 400 && Vector3.Distance(zombie.position, ThePlayer.transform.position) > 1.01f; i++) Host.Frame();
		// A blow each 1.5 s: nine leave 10 health.
		Host.Run(13.8f);
		Level level = (Level)Object.FindObjectOfType(typeof(Level));
		// Nine blows leave 10 of 100, so each takes 10. After the recovery, nine more in 13.8
		// seconds leave the level standing, and the tenth within 1.6 seconds reaches 0 and the
		// Level object is destroyed by the reload.
		ThePlayer.recoverFullHealth();
		Host.Run(13.8f);
		Assert.True(level);
		Host.Run(1.6f);
		Assert.False(level);
		Assert.Equal("Level0", Application.loadedLevelName);
		// The rebuilt Level0's player starts inactive, in the opening.
		Assert.False(ThePlayer.IsActive());
	}
}
