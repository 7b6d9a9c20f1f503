/*
 * Tests the HUD's input on a small Level1_0_1: the pause menu and Escape, the on-screen joystick
 * by mouse and by touch, and the pick, shoot and lamp clicks. Door builds the level with two
 * zombies under Enemies, registers Intro and Level1_2 as the scenes the menu and the exit lead to,
 * and runs 2.5 seconds before any test acts.
 */
using UnityEngine;
using Xunit;

public class HudTests : GameTest
{
	// Level1_0_1 as the host builds it, run until its opening hands the player over (step 221).
	static Level Door()
	{
		Host.RegisterScene("Level1_0_1", () =>
		{
			StoryLevel();
			Obj("FirstDoor", 0, 0, 4);
			Obj("ExitDoor", -6, 0, 0);
			Zombie(Obj("zombie", 0.3f, 0, 3, GameObject.Find("Enemies").transform));
			Zombie(Obj("zombie", 0.3f, 0, 6, GameObject.Find("Enemies").transform));
		});
		Scenes("Intro", "Level1_2");
		Host.LoadFirstScene();
		Host.Run(2.5f);
		return GameObject.Find("Level").GetComponent<Level>();
	}

	[Fact]
	public void PauseButtonOrEscapeHoldsTimeAndTweensUntilResumeOrMainMenu()
	{
		Level level = Door();
		Assert.True(ThePlayer.IsActive());
		// This click must pause: time scale reads 0 and the level's text alpha holds still for a
		// second, so its tween is held too.
		Host.Click(50, 50);
		Host.Frame();
		float alpha = level.currentTextAlpha;
		Host.Run(1);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(alpha, level.currentTextAlpha);
		Assert.True(Host.Shows("RESUME GAME") && Host.Shows("GO TO MAIN MENU"));

		// The resume click brings time scale back to 1, and the alpha tween carries on downward.
		Host.Click(500, 330);
		Host.Run(0.5f);
		Assert.Equal(1, Time.timeScale);
		Assert.True(level.currentTextAlpha < alpha);

		// Escape pauses as the button does, and the main-menu click loads Intro with time scale
		// back at 1.
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.Equal(0, Time.timeScale);
		Host.Click(450, 470);
		Host.Run(0.1f);
		Assert.Equal("Intro", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void JoystickWalksThePlayerWhileHeldAndStopsOnRelease(bool touch)
	{
		Door();
		Player player = ThePlayer;
		Vector3 start = player.transform.position;
		// A press at (200, 500), held 100 pixels to the right for twenty frames, must give a force
		// of exactly (1, 0) and more than 2 units walked along x.
		if (touch) { Game.control = Game.controlTypes.TOUCH_SCREEN; Host.Touch(0, TouchPhase.Began, 200, 500); }
		else Host.Mouse(200, 500, true);
		Host.Frame();
		for (int i = 0; i < 20; i++)
		{
			if (touch) Host.Touch(0, TouchPhase.Moved, 300, 500);
			else Host.Mouse(300, 500, false);
			Host.Frame();
		}
		Assert.Equal(new Vector2(1, 0), player.joyPadForce);
		Assert.True(player.transform.position.x - start.x > 2);

		if (touch) Host.Touch(0, TouchPhase.Ended, 300, 500);
		else Host.Mouse(300, 500, false, true);
		// After the release the force is zero, and half a second moves the player nowhere.
		Host.Frame();
		Vector3 walked = player.transform.position;
		Host.Run(0.5f);
		Assert.Equal(Vector2.zero, player.joyPadForce);
		Assert.Equal(walked, player.transform.position);
	}

	[Fact]
	public void PickShootAndLampClickReachLevelAndHurtEnemies()
	{
		Door();
		Host.Run(2);
		Player player = ThePlayer;

		// A touch lifted over the shoot button fires once, as a click does.
		Game.control = Game.controlTypes.TOUCH_SCREEN;
		Host.Touch(1, TouchPhase.Ended, 868, 690);
		Host.Frame();
		// The kill is counted only after the click that follows, so the touch's shot and the
		// click's shot together bring down one zombie.
		Assert.Equal(0, player.enemiesKilled);
		Game.control = Game.controlTypes.KEYBOARD_MOUSE;
		Shoot();
		Assert.Equal(1, player.enemiesKilled);

		// A click on the farther zombie's screen point, through the camera that follows the player.
		Vector3 p = Camera.main.transform.InverseTransformPoint(new Vector3(0.3f, 0.5f, 6));
		// The point is projected to the screen by hand: tan 30° is half a 60° vertical view, the x
		// term scales it by the 1024/840 aspect, and 512 and 420 are the half width and height,
		// with y flipped.
		float tan = (float)System.Math.Tan(System.Math.PI / 6);
		Vector2 at = new Vector2(512 * (1 + p.x / p.z / (tan * 1024 / 840f)), 420 * (1 - p.y / p.z / tan));
		System.Action click = () => { Host.Click(at.x, at.y); Host.Frame(); };
		// The click at power 1 comes before the refill. The two clicks at 100 then leave 80, which
		// is 10 each, and bring the kills to 2.
		player.activateLamp(true);
		player.lamppower = 1;
		click();
		player.lamppower = 100;
		click();
		click();
		Assert.Equal(2, player.enemiesKilled);
		Assert.Equal(80, player.lamppower);

		WalkTo(GameObject.Find("ExitDoor").transform.position, 1.5f);
		Pick();
		// The exit pick makes the player inactive at once, and Level1_2 is loaded within four
		// seconds.
		Assert.False(player.IsActive());
		Host.Run(4);
		Assert.Equal("Level1_2", Application.loadedLevelName);
	}
}
