/*
 * These tests exercise RunnerLevel and RunnerEnemy in a Level2 scene built in code: a floor on the
 * Walls layer, a RunnerLevel that starts the camera at (0, 1.5, 0), and two RunnerNodes, the
 * second of which spawns the given foe prefabs. The tests step frames through Host, poll states
 * with Until, and check the camera pose, enemy states, HUD draws (bullet icons, blackBG fade,
 * blood splatter alpha), spawned effect objects and scene loads. Level3 and Intro are registered
 * so that the end-of-level load and the main-menu load can both resolve.
 */
using UnityEngine;
using Xunit;

public class RunnerTests : GameTest
{
	/// <summary>
	/// Each foe is a Host prefab registered under the given path. It carries Animation, Renderer
	/// and RunnerEnemy, with health, attackPower (default 10) and an optional projectile prefab set
	/// on the enemy.
	/// </summary>
	static GameObject Foe(string path, float health, float attackPower = 10, GameObject projectile = null)
	{
		GameObject foe = Solid(Host.NewPrefab(path), "Enemies");
		foe.AddComponent<Animation>();
		foe.AddComponent<Renderer>();
		RunnerEnemy enemy = foe.AddComponent<RunnerEnemy>();
		enemy.health = health;
		enemy.attackPower = attackPower;
		enemy.projectileObject = projectile;
		return foe;
	}

	// Level2: an empty node turned 20 degrees left, then one whose foes stand 6 units ahead, 2
	// apart, over a floor.
	static void Level2(params GameObject[] foes)
	{
		Host.RegisterScene("Level2", () =>
		{
			MainCamera();
			GameObject floor = Obj("Floor", 0, -0.5f, 20);
			floor.tag = "Walls";
			floor.layer = LayerMask.NameToLayer("Walls");
			// The box is 1 unit tall and centred at y -0.5, so its top is at y 0; it spans z -20
			// to 60, covering both nodes and the spots.
			floor.AddComponent<BoxCollider>().size = new Vector3(40, 1, 80);
			RunnerLevel level = Add<RunnerLevel>("RunnerLevel");
			level.initCameraPosition = new Vector3(0, 1.5f, 0);
			RunnerNode empty = Add<RunnerNode>("Node0", 0, 1.5f, 10), node = Add<RunnerNode>("Node1", 0, 1.5f, 20);
			// A yaw of -20 degrees reads back as 340 in eulerAngles.y, the value the first test
			// expects at Node0.
			empty.transform.rotation = Quaternion.Euler(0, -20, 0);
			node.createObjects = foes;
			node.objectsPositions = new Transform[foes.Length];
			for (int i = 0; i < foes.Length; i++) node.objectsPositions[i] = Obj("Spot", 2 * i, 0, 26, node.transform).transform;
			level.runnerNodes = new[] { empty, node };
		});
		Scenes("Level3", "Intro");
		Host.LoadFirstScene();
	}

	static RunnerLevel Level { get { return GameObject.Find("RunnerLevel").GetComponent<RunnerLevel>(); } }
	static RunnerEnemy Enemy(string name) { return GameObject.Find(name).GetComponent<RunnerEnemy>(); }
	static Transform Cam { get { return Camera.main.transform; } }

	static void Until(System.Func<bool> done)
	{
		// Until polls for at most 1000 frames and then asserts, so a state that is never reached
		// fails the test instead of hanging it.
		for (int i = 0; i < 1000 && !done(); i++) Host.Frame();
		Assert.True(done());
	}

	static float Alpha(string texture)
	{
		// Only the first matching draw is read, and a texture not drawn this frame counts as alpha
		// 0.
		foreach (Host.Draw d in Host.draws) if (d.texture == texture) return d.color.a;
		return 0;
	}

	/// <summary>
	/// Each bullet icon is drawn separately, so the count is the number of rounds left, 6 when
	/// full.
	/// </summary>
	static int Bullets() { return Host.draws.FindAll(d => d.texture == "bullet").Count; }

	static void Click(float x, float y)
	{
		Host.Click(x, y);
		Host.Frame();
	}

	[Fact]
	public void FadesInTravelsNodeToNodeClearsTheNodeThenFadesOutToTheNextLevel()
	{
		Level2(Foe("Zombie", 6));
		Host.Frame();
		Assert.Equal(1, Alpha("blackBG"), 1);
		// The camera turns the short way, never looking more than 20 degrees off north.
		Until(() =>
		{
			// The value 0.93 sits just under cos 20° ≈ 0.94, so any turn past 20 degrees or the
			// long way round would fail here.
			Assert.True(Cam.forward.z > 0.93f);
			return Cam.position == new Vector3(0, 1.5f, 10);
		});
		Assert.Equal(340, Cam.eulerAngles.y, 2);
		Assert.Equal(0, Alpha("blackBG"));
		Assert.True(Host.Shows("Go through the forest and reach the city of the lab"));
		Transform node = GameObject.Find("Node1").transform;
		Assert.Equal(node, GameObject.Find("Zombie").transform.parent);
		Assert.Equal(1, node.childCount);
		Until(() => Level.runnerState == RunnerLevel.RunnerStates.PLAYING);
		Assert.Equal(node.position, Cam.position);
		Assert.Equal(RunnerEnemy.RunningEnemyStates.WALKING, Enemy("Zombie").runningEnemyState);

		Until(() => Enemy("Zombie").runningEnemyState == RunnerEnemy.RunningEnemyStates.ATTACKING);
		// The spot is at z 26 and the node at z 20, so the zombie is expected to stop about one
		// unit in front of the camera.
		Assert.True(Vector3.Distance(new Vector3(0, 0, 21), GameObject.Find("Zombie").transform.position) < 0.35f);
		// The next test shows one shot leaves a 12-health zombie at 1 to 6 health, so a shot deals
		// at least 6 damage and kills this 6-health zombie.
		Click(512, 420);
		Until(() => node.childCount == 0);
		// One second after the node clears, blackBG is expected halfway through its fade-out
		// before Level3 loads.
		Host.Run(1);
		Assert.InRange(Alpha("blackBG"), 0.3f, 0.7f);
		Until(() => Application.loadedLevelName == "Level3");
	}

	[Fact]
	public void ShotsSpendSixBulletsHurtAndKillEnemiesSparkOnWallsAndReloadRefills()
	{
		Level2(Foe("Zombie", 12));
		Until(() => Level.runnerState == RunnerLevel.RunnerStates.PLAYING);
		Assert.Equal(6, Bullets());
		RunnerEnemy zombie = Enemy("Zombie");

		Click(512, 420);
		Assert.Equal(5, Bullets());
		Assert.InRange(zombie.health, 1, 6);
		Assert.NotNull(GameObject.Find("hitEffect1Base"));
		Click(512, 420);
		Assert.Equal(RunnerEnemy.RunningEnemyStates.DYING, zombie.runningEnemyState);
		Transform sacred = GameObject.Find("sacredGround").transform;
		Vector3 rise = sacred.position + Cam.up;
		Assert.Null(GameObject.Find("gunSparks"));
		// In touch mode, a tap that hits no enemy is expected to spawn gunSparks; the test then
		// restores mouse control and destroys the sparks so the later null check means something.
		Game.control = Game.controlTypes.TOUCH_SCREEN;
		Host.Touch(0, TouchPhase.Began, 512, 800);
		Host.Frame();
		Assert.NotNull(GameObject.Find("gunSparks"));
		Game.control = Game.controlTypes.KEYBOARD_MOUSE;
		Object.DestroyImmediate(GameObject.Find("gunSparks"));
		// The clip has 3 rounds left here (6 minus two shots minus the tap), so three clicks empty
		// it.
		for (int i = 0; i < 3; i++) Click(512, 100);
		Assert.Equal(0, Bullets());
		// With no bullets left, a click shows RELOAD instead of firing.
		Click(512, 800);
		Assert.True(Host.Shows("RELOAD"));

		Click(100, 800);
		Click(512, 800);
		// After these two clicks the clip is full and no sparks appeared, so neither click spent a
		// bullet.
		Assert.Equal(6, Bullets());
		Assert.False(Host.Shows("RELOAD"));
		Assert.Null(GameObject.Find("gunSparks"));
		// The killing shot's sacred ground rises by the camera's up from under the kill point.
		Host.Run(4);
		Assert.True(Vector3.Distance(rise, sacred.position) < 0.01f);
	}

	[Fact]
	public void ProjectilesAndMeleeHurtThePlayerWhoHealsAndAtZeroTheLevelRestarts()
	{
		// The Caster shoots Fireball projectiles with 10 attack power, and the Zombie has 100
		// health and hits for 50.
		Level2(Foe("Caster", 6, 10, Host.NewPrefab("Fireball")), Foe("Zombie", 100, 50));
		Until(() => Level.runnerState == RunnerLevel.RunnerStates.PLAYING);
		Host.Frame();
		Assert.NotNull(GameObject.Find("Fireball"));
		Assert.Equal(0, Alpha("blood_splatter_alpha"));
		Until(() => Alpha("blood_splatter_alpha") > 0);
		float hurt = Alpha("blood_splatter_alpha");
		// A hit from the 10-power fireball sets the splatter to 0.1, and the 50-power melee below
		// brings it to about 0.5.
		Assert.Equal(0.1f, hurt, 2);
		Host.Run(1);
		// The splatter alpha falls over time, so the player heals.
		Assert.True(Alpha("blood_splatter_alpha") < hurt);

		Click(512, 420);
		Renderer body = GameObject.Find("Caster").renderer;
		// A killing shot swaps the body to the TintedAlphaBlend shader and fades its alpha out;
		// once the Caster is destroyed, its fireball is gone too.
		Assert.Equal("TintedAlphaBlend", body.material.shader.name);
		Host.Run(1.5f);
		Assert.InRange(body.material.color.a, 0.5f, 0.99f);
		Until(() => GameObject.Find("Caster") == null);
		Assert.Null(GameObject.Find("Fireball"));

		Until(() => Enemy("Zombie").runningEnemyState == RunnerEnemy.RunningEnemyStates.ATTACKING);
		Assert.InRange(Alpha("blood_splatter_alpha"), 0.45f, 0.55f);
		RunnerLevel first = Level;
		// The 100-health Zombie keeps attacking until the player's health reaches zero; Level2
		// then reloads, giving a new RunnerLevel instance while blackBG is nearly opaque.
		Until(() => Level != first);
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.InRange(Alpha("blackBG"), 0.9f, 1);
	}

	[Fact]
	public void PauseFreezesTheRunResumeGoesOnAndMainMenuLoadsIntro()
	{
		Level2(Foe("Zombie", 12));
		Host.Run(2.5f);
		Click(50, 50);
		Host.Frame();
		// Pausing sets timeScale to 0, so the camera must stay put through the next simulated
		// second.
		Assert.Equal(0, Time.timeScale);
		Assert.True(Host.Shows("RESUME GAME") && Host.Shows("GO TO MAIN MENU"));
		Vector3 at = Cam.position;
		Host.Run(1);
		Assert.Equal(at, Cam.position);

		Click(500, 330);
		Host.Frame();
		Assert.Equal(1, Time.timeScale);
		Assert.NotEqual(at, Cam.position);
		// A full clip after resuming shows the pause and resume clicks spent no bullets.
		Assert.Equal(6, Bullets());

		Click(50, 50);
		Host.Frame();
		Click(450, 470);
		Host.Frame();
		Assert.Equal("Intro", Application.loadedLevelName);
		// Leaving to the main menu restores timeScale to 1 even though the game was paused.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ArrowKeysTurnTheCameraUpTo12DegreesEachWay()
	{
		Level2(Foe("Zombie", 12));
		Until(() => Level.runnerState == RunnerLevel.RunnerStates.PLAYING);
		// Holding an arrow for 60 frames is long enough to reach the 12-degree limit, so any
		// overshoot would show in the angle.
		Turn(KeyCode.RightArrow);
		Assert.Equal(12, Cam.eulerAngles.y, 2);
		Turn(KeyCode.LeftArrow);
		Turn(KeyCode.LeftArrow);
		Assert.Equal(348, Cam.eulerAngles.y, 2);
		Turn(KeyCode.UpArrow);
		Assert.Equal(12, Cam.eulerAngles.x, 2);
		Assert.Equal(348, Cam.eulerAngles.y, 2);

		Game.control = Game.controlTypes.SENSORS;
		Host.Tilt(new Vector3(0.3f, 0, 0));
		Host.Run(3);
		// In sensor mode, a tilt of 0.3 on x is expected to turn the camera to the right, shown by
		// a positive forward.x.
		Assert.True(Cam.forward.x > 0.1f);
	}

	static void Turn(KeyCode key)
	{
		for (int i = 0; i < 60; i++)
		{
			// The key is sent again each frame, so it counts as held for all 60 frames.
			Host.Key(key);
			Host.Frame();
		}
	}
}
