/*
 * Plays Level4 and Level1_3 to their ends and checks Level1_3's arrow traps. Lab and Temple build
 * the scenes. Temple is an instance method that counts its builds, so a rise in builds shows the
 * level was loaded again. RunUntil steps frames until a condition holds and gathers every drawn
 * text into seen, so Saw can check captions that have already left the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LabAndTempleTests : GameTest
{
	readonly List<string> seen = new List<string>();
	int builds;

	/// <summary>Runs frames until done holds (false if it never does), keeping every text drawn.</summary>
	bool RunUntil(Func<bool> done, float seconds = 60)
	{
		// The bound counts frames, not time: the default of 60 allows 1200 frames, whatever each
		// frame's length.
		for (float t = 0; t < seconds; t += 0.05f)
		{
			Host.Frame();
			foreach (Host.Draw d in Host.draws) seen.Add(d.text);
			if (done()) return true;
		}
		return false;
	}

	/// <summary>
	/// Captions are drawn opening with &lt;b&gt;, so Saw matches what follows that tag, and draws
	/// without text are skipped.
	/// </summary>
	bool Saw(string caption) { return seen.Exists(s => s != null && s.StartsWith("<b>" + caption)); }

	static Translator Story(string name, Translator.Stories story, float x, float z, Transform parent = null)
	{
		Translator t = Add<Translator>(name, x, 2, z, parent);
		t.story = story;
		return t;
	}

	static void Zombie(float x, float y, float z)
	{
		// This calls GameTest's Zombie, and every zombie made here is named zombie1.
		Zombie(Obj("zombie1", x, y, z, GameObject.Find("Enemies").transform));
	}

	static void Gun() { Obj("Gun", 0, 1, 0, GameObject.Find("Player").transform).AddComponent<Renderer>(); }

	static void Lab()
	{
		StoryLevel();
		Gun();
		// Four zombies stand in a row from x -3 to 0, and the test shoots them from (-5, 0,
		// -1.75).
		for (int i = 0; i < 4; i++) Zombie(i - 3, 1, -1.75f);
		Obj("secretNumbers", -5, 1, 1.5f).AddComponent<ParticleSystem>();
		Transform stories = GameObject.Find("LevelStories").transform;
		Story("labNote", Translator.Stories.LEVEL4_STORY_2, 10, 0, stories);
		Obj("labView", 12, 2, 3, stories);
		Story("silverBody", Translator.Stories.LEVEL4_STORY_4, 14, 0, stories);
		Obj("door_part_a", 8, 1, 0);
		Obj("door_part_b", 8, 1, 0);
		Story("cameraJohn", Translator.Stories.LEVEL4_STORY_6, 20, 0).gameObject.AddComponent<AudioSource>().volume = 0;
		Obj("cameraTraveler", 16, 2, -3);
		Obj("miniGamePosition", 16, 0, -4);
		Obj("Zombie", 18, 0, -4);
		// Three bolts, Lightbolt1 to Lightbolt3, one for each tap the test makes.
		for (int i = 1; i < 4; i++) Add<LightningBolt>("Lightbolt" + i, 15 + i, 2, 0);
		Add<ParticleEmitter>("SparkleParticles", 17, 1, 0).emit = false;
		Add<ParticleEmitter>("SparkleParticlesSecondary", 17, 1, 0).emit = false;
	}

	void Temple()
	{
		// The count rises on every construction, reloads after a death included.
		builds++;
		StoryLevel();
		Gun();
		Obj("lock", 0, 1, 6);
		Obj("puerta_metal3", 0, 1, 8);
		Obj("Altar", 0, 0, 12);
		Story("arrowTrap", Translator.Stories.LEVEL1_3_STORY_1, 0, 3);
		// ClaraCam is also the camera's mark in steps 604 and 606, so its caption must not remove it.
		Story("ClaraCam", Translator.Stories.LEVEL1_3_STORY_2, 2, 10).autoDestruct = false;
		// story3_3 to story3_6 take LEVEL1_3_STORY_1 plus 2 through plus 5, so i = 3 gives plus 2.
		for (int i = 3; i < 7; i++) Story("story3_" + i, Translator.Stories.LEVEL1_3_STORY_1 + i - 1, -2, 10);
		Obj("ClaraMesh", 0, 0, 12, Obj("Clara", 0, 0, 12).transform).AddComponent<Renderer>().enabled = false;
		Obj("skyCam", 0, 10, 10);
		Add<ParticleEmitter>("BloodStream", 0, 0, 12).emit = false;
		// Five zombies line up from z 9 to 13, in front of the altar.
		for (int i = 0; i < 5; i++) Zombie(0, 0, 9 + i);
		for (int n = 1; n < 3; n++)
		{
			// Each plate is a thin trigger tagged Traps, with its arrow wall at the same point.
			// Its two arrow groups sit 0.4 to either side, which are the local offsets the trap
			// test expects them back at.
			GameObject plate = Obj("trigger" + n, 4 * n, 0, 0);
			plate.tag = "Traps";
			BoxCollider box = plate.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(1, 0.2f, 1);
			Transform wall = Obj("arrowWall" + n, 4 * n, 0, 0).transform;
			Obj("arrow_group" + n + "_1", 4 * n + 0.4f, 1, 0, wall);
			Obj("arrow_group" + n + "_2", 4 * n - 0.4f, 1, 0, wall);
		}
	}

	[Theory]
	[InlineData(Game.controlTypes.KEYBOARD_MOUSE)]
	[InlineData(Game.controlTypes.TOUCH_SCREEN)]
	public void Level4KillsFindsTheNumbersShowsTheLabFiresThreeBoltsAndLoadsLevel3_1(Game.controlTypes control)
	{
		Game.control = control;
		Host.RegisterScene("Level4", Lab);
		Scenes("Level3_1");
		Host.LoadFirstScene();
		Host.Run(4.1f); // the camera's opening move, then step 301

		WalkTo(new Vector3(-5, 0, -1.75f));
		for (int i = 0; i < 8; i++) Shoot(); // two shots a zombie
		Host.Frame();
		ParticleSystem numbers = GameObject.Find("secretNumbers").particleSystem;
		// The numbers' particles play once the four zombies are dead and stop on the pick.
		Assert.True(numbers.isPlaying);
		WalkTo(numbers.transform.position);
		Pick();
		Assert.False(numbers.isPlaying);

		Assert.True(RunUntil(() => Host.Shows("Tap to activate the power!")));
		Assert.True(Saw("Looks like Silver tech") && Saw("It's... Silver"));
		// Each tap starts one bolt, as a touch end or a mouse release depending on the controls,
		// and after the third the prompt is gone.
		for (int bolt = 1; bolt < 4; bolt++)
		{
			Assert.True(Host.Shows("Tap to activate the power!"));
			if (control == Game.controlTypes.TOUCH_SCREEN) Host.Touch(0, TouchPhase.Ended, 500, 400);
			else Host.Mouse(500, 400, false, true);
			Host.Frame();
			Assert.True(GameObject.Find("Lightbolt" + bolt).GetComponent<LightningBolt>().started);
		}
		Assert.False(Host.Shows("Tap to activate the power!"));

		Transform john = GameObject.Find("cameraJohn").transform;
		// The camera must reach cameraJohn, then the fade must reach full black, and the frame
		// after that loads Level3_1.
		Assert.True(RunUntil(() => Vector3.Distance(Camera.main.transform.position, john.position) < 0.01f));
		Assert.True(Saw("You did it John!"));
		Assert.True(RunUntil(() => Host.draws.Exists(d => d.texture == "blackBG" && d.color.a >= 1)));
		Host.Frame();
		Assert.Equal("Level3_1", Application.loadedLevelName);
	}

	[Fact]
	public void Level1_3OpensTheDoorWinsTheBattleAtTheAltarAndEndsWithThanksThenIntro()
	{
		Host.RegisterScene("Level1_3", Temple);
		Scenes("Intro");
		Host.LoadFirstScene();
		Host.Run(3); // the camera looks at the lock, then step 601

		Transform door = GameObject.Find("puerta_metal3").transform;
		WalkTo(GameObject.Find("lock").transform.position);
		Pick();
		Assert.True(Host.Shows("Go to the altar"));
		// The door must sink below -0.99 after the lock pick, and then ten shots are fired toward
		// the zombies.
		Assert.True(RunUntil(() => door.position.y < -0.99f));
		for (int i = 0; i < 10; i++) Shoot();

		Assert.True(RunUntil(() => Host.Shows("Thanks for playing!")));
		Assert.True(Saw("Watch out!") && Saw("Clarisse is here now") && Saw("The temple is shaking"));
		// The last caption comes with the thanks, once the altar has done its work.
		Assert.Contains(Host.draws, d => d.text != null && d.text.StartsWith("<b>Yes!, it worked!"));
		Assert.True(RunUntil(() => Application.loadedLevelName == "Intro"));
	}

	[Fact]
	public void ATrapPlateFiresItsArrowsOnceHurtsThePlayerOnItAndSinks()
	{
		Host.RegisterScene("Level1_3", Temple);
		Host.LoadFirstScene();
		Host.Run(3);

		Transform plate = GameObject.Find("trigger1").transform, left = GameObject.Find("arrow_group1_1").transform, right = GameObject.Find("arrow_group1_2").transform;
		WalkTo(plate.position);
		// Once the player stands on the plate, both groups have moved inward from their built
		// offsets of ±0.4; 4.5 seconds later the plate has sunk to -0.2 and the left group is back
		// at 0.4.
		Assert.True(left.localPosition.x < 0.4f && right.localPosition.x > -0.4f);
		Host.Run(4.5f);
		Assert.Equal(-0.2f, plate.position.y, 3);
		Assert.Equal(0.4f, left.localPosition.x, 3);

		WalkTo(Vector3.zero);
		WalkTo(plate.position);
		Host.Run(1);
		// Leaving and stepping on again fires nothing, and builds stays 1, so the player survived.
		Assert.Equal(0.4f, left.localPosition.x, 3);
		Assert.Equal(1, builds);

		// A second trap's 66 on top of the first's kills the player: the level starts again.
		WalkTo(GameObject.Find("trigger2").transform.position, 0.7f);
		Host.Frame();
		// One frame later builds is 2, which is the reload.
		Assert.Equal(2, builds);
	}
}
