// The host's part, as the engine and the scenes would do it: registers the first scene (Game) and
// the Intro scene (the main menu), starts the game and runs frames until the main menu shows.
using System;
using UnityEngine;

static class Program
{
	static int Main()
	{
		Host.RegisterScene("Game", () => new GameObject("Game").AddComponent<Game>());
		Host.RegisterScene("Intro", () =>
		{
			GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			camera.AddComponent<AudioSource>();
			camera.AddComponent<MainMenu>();
			Transform nodes = new GameObject("Intro_CamNodes").transform;
			for (int i = 0; i < 5; i++)
			{
				Transform node = new GameObject("node" + i).transform;
				node.parent = nodes;
				node.position = new Vector3(0, 1 + i, -10 + 2 * i);
			}
			new GameObject("door_part_a");
			new GameObject("door_part_b");
		});

		Host.LoadFirstScene();
		for (int frame = 0; frame < 1000 && !Host.Shows(Translator.getString("btnPlay")); frame++) Host.Frame();

		Console.WriteLine("Level: " + Application.loadedLevelName);
		foreach (Host.Draw draw in Host.draws)
			if (!string.IsNullOrEmpty(draw.text)) Console.WriteLine(draw.kind + ": " + draw.text);
		return Host.Shows(Translator.getString("btnPlay")) ? 0 : 1;
	}
}
