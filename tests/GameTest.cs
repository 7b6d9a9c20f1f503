using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from a fresh engine and the game's statics as a new run has them.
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
}
