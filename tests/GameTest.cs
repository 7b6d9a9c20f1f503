using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from a fresh engine and the game's statics as a new run has them. The helpers
/// build what a scene holds and act as the player does.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		Host.Reset();
		Game.control = Game.controlTypes.KEYBOARD_MOUSE;
		Game.language = Game.languages.ENGLISH;
		Game.useAudio = true;
		Translator.showStories = false;
	}

	protected static void Scenes(params string[] names)
	{
		foreach (string name in names) Host.RegisterScene(name, () => { });
	}

	protected static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	protected static T Add<T>(string name, float x = 0, float y = 0, float z = 0, Transform parent = null) where T : Component
	{
		return Obj(name, x, y, z, parent).AddComponent<T>();
	}

	/// <summary>Puts the object on the layer and tag of that name, with a man-sized box collider standing on it.</summary>
	protected static GameObject Solid(GameObject go, string layer)
	{
		go.tag = layer;
		go.layer = LayerMask.NameToLayer(layer);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = Vector3.up;
		box.size = new Vector3(1, 2, 1);
		return go;
	}

	protected static Enemy Zombie(GameObject go)
	{
		return Solid(go, "Enemies").AddComponent<Enemy>();
	}

	protected static Camera MainCamera()
	{
		GameObject camera = Obj("Main Camera", 0, 2, -5);
		camera.tag = "MainCamera";
		camera.AddComponent<AudioSource>();
		return camera.AddComponent<Camera>();
	}

	/// <summary>
	/// What every story level holds: the main camera, the Player (with PlayerCamera, its Animation
	/// and a collider), LevelStories, Enemies, the Level (starting its cinematics, with its music
	/// source) and the HUD's Menu.
	/// </summary>
	protected static void StoryLevel()
	{
		MainCamera();
		GameObject player = Obj("Player");
		player.AddComponent<Animation>();
		player.AddComponent<BoxCollider>().size = new Vector3(0.5f, 2, 0.5f);
		player.AddComponent<Player>().fallDyingAnimation = new AnimationClip { name = "fallDying" };
		player.AddComponent<PlayerCamera>();
		Obj("LevelStories");
		Obj("Enemies");
		GameObject level = Obj("Level");
		level.AddComponent<AudioSource>();
		Level script = level.AddComponent<Level>();
		script.levelState = Level.LevelStates.GAME_MISSION_INTRO;
		script.triggerCinematicsOnStart = true;
		Obj("HUD").AddComponent<Menu>();
	}

	protected static Player ThePlayer { get { return GameObject.Find("Player").GetComponent<Player>(); } }

	/// <summary>Walks the player with the joystick's force until it stands near the point.</summary>
	protected static void WalkTo(Vector3 target, float within = 0.4f)
	{
		Player player = ThePlayer;
		for (int i = 0; i < 4000; i++)
		{
			Vector3 to = target - player.transform.position;
			to.y = 0;
			if (to.magnitude <= within) break;
			Transform cam = Camera.main.transform;
			Vector3 forward = new Vector3(cam.forward.x, 0, cam.forward.z).normalized, right = new Vector3(cam.right.x, 0, cam.right.z).normalized;
			player.joyPadForce = new Vector2(Vector3.Dot(to, right), -Vector3.Dot(to, forward)).normalized;
			Host.Frame();
		}
		player.joyPadForce = Vector2.zero;
		Host.Frame();
	}

	/// <summary>Presses the HUD's pick button, then waits out the level's one-second pick delay.</summary>
	protected static void Pick()
	{
		Host.Click(960, 570);
		Host.Run(1.1f);
	}

	/// <summary>Presses the HUD's shoot button.</summary>
	protected static void Shoot()
	{
		Host.Click(868, 690);
		Host.Frame();
	}
}
