/*
 * Holds game-wide static settings and drives the order of levels. Start picks touch control on
 * Android or iPhone and English unless the system language is Spanish, then loads the first scene.
 * LoadNextLevel advances using the name of the scene just finished, and SaveProgress marks the
 * current scene complete in PlayerPrefs.
 */
using UnityEngine;

public class Game : MonoBehaviour
{

	// Mobile or PC
	public enum controlTypes {KEYBOARD_MOUSE, TOUCH_SCREEN, SENSORS};	// Input that the game will accept
	/// <summary>
	/// Defaults to KEYBOARD_MOUSE, the first enum value, unless Start detects a mobile platform.
	/// </summary>
	public static controlTypes control; // User's control type


	// Languages
	public enum languages {SPANISH, ENGLISH}; // Languages supported by the game
	/// <summary>
	/// Defaults to SPANISH, the first enum value; Start only ever changes it to ENGLISH.
	/// </summary>
	public static languages language; // User's language

	public const int Width = 1024;
	public const int Height = 840;
	public static bool useAudio = true;

	// Init control type and language selection
	void Start () {
		if(Application.platform == RuntimePlatform.Android ||
		   Application.platform == RuntimePlatform.IPhonePlayer) control = controlTypes.TOUCH_SCREEN;

		if(Application.systemLanguage != SystemLanguage.Spanish) language = languages.ENGLISH;

		LoadNextLevel(""); // Load the next level available
	}

	/// <summary>
	/// A name not listed, such as Level1_3, loads nothing, so the chain ends there.
	/// </summary>
	public static void LoadNextLevel(string sLevelName)
	{
		switch (sLevelName)
		{
			case ""         : Application.LoadLevel("Intro");    break;
			case "Intro"    : Application.LoadLevel("Level0");  break;
			case "Level0"   : Application.LoadLevel("Level1_0"); break;
			case "Level1_0" : Application.LoadLevel("Level1_1"); break;
			case "Level1_1" : Application.LoadLevel("Level1_0_1"); break;
			case "Level1_0_1" : Application.LoadLevel("Level1_2"); break;
			case "Level1_2" : Application.LoadLevel("Level2"); break;
			case "Level2"   : Application.LoadLevel("Level3");     break;
			case "Level3"   : Application.LoadLevel("Level4"); break;
			case "Level4"   : Application.LoadLevel("Level3_1"); break;
			case "Level3_1"   : Application.LoadLevel("Level2_1"); break;
			case "Level2_1"   : Application.LoadLevel("Level1_2_1"); break;
			case "Level1_2_1"   : Application.LoadLevel("Level1_0_2"); break;
			case "Level1_0_2"   : Application.LoadLevel("Level1_3"); break;
		}
	}
	
	public static void SaveProgress()
	{
		// -1 means the key is absent, so only the first completion writes and saves.
		if (PlayerPrefs.GetInt(Application.loadedLevelName, -1) == -1)
		{
			PlayerPrefs.SetInt(Application.loadedLevelName, 1);	// 1 when completed
			PlayerPrefs.Save();
		}
	}
	
	public static string[] LevelList()
	{
		// Same order as the LoadNextLevel chain, but without Intro.
		string[] levels = {"Level0","Level1_0", "Level1_1", "Level1_0_1", "Level1_2", "Level2", "Level3", "Level4", "Level3_1", "Level2_1", "Level1_2_1", "Level1_0_2", "Level1_3"};

		return levels;
	}
}
