/*
 * Runs the title screen. Start plays a HOTween camera and door intro, and OnGUI draws the menu as
 * a state machine that switches on menuState. The intro ends by fading in a red background and
 * calling OnShowMainMenu, which the full-screen skip button can also call early; both lead to the
 * MAIN state. From MAIN, buttons move to OPTIONS, CREDITS or LEVEL_LIST, and Play fades the music
 * and the screen to black before OnStartGame loads the next level. Update records the Escape key
 * for OnGUI, and every UI sound goes through a second AudioSource created in Start.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// This class shows and handles the main menu
/// </summary> 

public class MainMenu : MonoBehaviour {
	public GUIStyle btnStyle, btnBack;
	public AudioSource backgroundMusic;
	public AudioClip playSound, clickSound, backSound;
	/// <summary>
	/// HOTween finds this field and the two below by their string names, so renaming one means
	/// changing the matching Prop string in Start or OnGUI. Each is an alpha from 0 to 1 that OnGUI
	/// reads every pass.
	/// </summary>
	public float blackAlphaOver;
	public float redAlphaStart;
	public float skipButtonAlpha;

	/// <summary>
	/// Keys set in Awake must match the string keys read in OnGUI, because a missing key gives null
	/// and the draw gets no texture.
	/// </summary>
	private Hashtable gui_textures = new Hashtable();
	private MenuStates menuState;
	/// <summary>
	/// w and h are the screen size; wr and hr scale layout coordinates from Game.Width by
	/// Game.Height space to the screen, and OnGUI sets all four before drawing anything.
	/// </summary>
	private float w, h, wr, hr;
	private AudioSource guiSoundsSource;
	/// <summary>
	/// Set in Update and read in OnGUI, so a single Escape release can trigger quit or back.
	/// </summary>
	private bool playerWantToEscape;
	private Transform introNodes;

	/// <summary>
	/// Main menu states
	/// </summary>
	enum MenuStates {
		IDLE,
		MAIN,
		OPTIONS,
		CREDITS,
		FADING_OUT,
		FADING_IN,
		LEVEL_LIST
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake(){
		gui_textures["blackbg"] = Resources.Load<Texture>("GUI/blackBG");
		gui_textures["logo"]    = Resources.Load<Texture>("GUI/logo");
		gui_textures["redBG"]   = Resources.Load<Texture>("GUI/redBG");
		gui_textures["options"] = Resources.Load<Texture>("GUI/options_bar");
		gui_textures["select"]  = Resources.Load<Texture>("GUI/select_option");
		gui_textures["credits"] = Resources.Load<Texture>("GUI/credits_bar");
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		// The intro needs an object named Intro_CamNodes with at least five children, used in
		// order as camera waypoints 0 to 4.
		introNodes = GameObject.Find("Intro_CamNodes").transform;
		
		// Start intro animation looking at door
		Sequence s = new Sequence();
		s.Append(HOTween.To(Camera.main.transform, 0.1f, 
		                    new TweenParms().Prop("position", introNodes.GetChild(0).position).Prop("rotation", introNodes.GetChild(0).rotation)));
		// door opening
		s.Append(HOTween.To(Camera.main.transform, 4f, 
		                    new TweenParms().Prop("position", introNodes.GetChild(1).position).Prop("rotation", introNodes.GetChild(1).rotation)
		                    .OnStepComplete(OnPlaySFX, "scifidoor")));
		// The true argument makes the target value relative, so it is added to the door part's
		// current scale and not used as an absolute value.
		s.Append(HOTween.To(GameObject.Find("door_part_a").transform, 0.6f, 
		                    new TweenParms().Prop("localScale", new Vector3(0.0f, -0.2139809f, 0.0f), true)
		                    .OnStepComplete(OnPlaySFX, "scifidoor")));
		s.Append(HOTween.To(GameObject.Find("door_part_b").transform, 0.6f, 
		                    new TweenParms().Prop("localScale", new Vector3(-0.9928316f, 0.0f, 0.0f), true)));
		s.Append(HOTween.To(GameObject.Find("door_part_a").transform, 0.6f, 
		                    new TweenParms().Prop("localPosition", new Vector3(0.0f, -1.33f, 0.0f), true).Ease(EaseType.EaseOutBounce)));
		s.Append(HOTween.To(GameObject.Find("door_part_b").transform, 0.6f, 
		                    new TweenParms().Prop("localPosition", new Vector3(0.0f, 1.33f, 0.0f), true).Ease(EaseType.EaseOutBounce)));
		s.Append(HOTween.To(Camera.main.transform, 1.0f, 
		                    new TweenParms().Prop("position", introNodes.GetChild(2).position).Prop("rotation", introNodes.GetChild(2).rotation)));
		// open skybox
		s.Append(HOTween.To(Camera.main.transform, 1.0f, 
		                    new TweenParms().Prop("position", introNodes.GetChild(3).position).Prop("rotation", introNodes.GetChild(3).rotation).Ease(EaseType.EaseInOutBack)));
		// h-flip view
		s.Append(HOTween.To(Camera.main.transform, 0.9f, 
		                    new TweenParms().Prop("position", introNodes.GetChild(4).position).Prop("rotation", introNodes.GetChild(4).rotation).Ease(EaseType.EaseInCirc)));
		// The last step fades the red background in, and its completion switches the menu to MAIN.
		s.Append(HOTween.To(this, 3f, new TweenParms().Prop("redAlphaStart", 1).OnStepComplete(OnShowMainMenu)));
		s.Play();

		// Runs in parallel with the sequence, so the skip label fades in while the intro is still
		// playing.
		HOTween.To(this, 2f, new TweenParms().Prop("skipButtonAlpha", 1));
		// FADING_IN draws only the red fade and the skip button until OnShowMainMenu runs.
		menuState = MenuStates.FADING_IN;
		// Original BGM
		backgroundMusic = gameObject.GetComponent<AudioSource>();

		// UI AudioSource
		guiSoundsSource = gameObject.AddComponent<AudioSource>();
		// The music source was fetched first, so this new source plays only one-shot UI clips
		// alongside it.
		guiSoundsSource.loop = false;
		guiSoundsSource.volume = 0.6f;
		guiSoundsSource.playOnAwake = false;
	}

	/// <summary>
	/// Draw parts of the gui to prevent repeating code in different menu states
	/// </summary>
	void OnDrawBackgroundLogo(){
		GUI.DrawTexture(new Rect(0f, 0f, w, h), gui_textures["redBG"] as Texture);
		GUI.DrawTexture(new Rect(0f, 0f, 324f * wr, 384f * hr), gui_textures["logo"] as Texture);
		
		Color _oldcol = GUI.color;
		GUI.color = new Color(1, 1, 1, 0.88f);
		GUI.DrawTexture(new Rect(326f * wr, 444f * hr, 701f * wr, 92f * hr), gui_textures["blackbg"] as Texture);
		GUI.color = _oldcol;
	}

	/// <summary>
	/// GetKeyUp is true only in the frame the key is released, so the flag clears itself on the
	/// next Update.
	/// </summary>
	void Update(){
		playerWantToEscape = Input.GetKeyUp(KeyCode.Escape);
	}
	

	void OnGUI(){
		w=Screen.width;
		h=Screen.height;
		// If the screen is twice Game.Width wide, wr is 2, and a 218-unit button is drawn 436
		// pixels wide.
		wr=w/Game.Width;
		hr=h/Game.Height;

		Color _oldcol = GUI.color;		
		// Reset on every pass because FADING_IN shrinks it for the skip label; with wr at 1.5, 31
		// × 1.5 = 46.5 gives a font size of 46.
		btnStyle.fontSize = (int)(wr * 31f);

		switch(menuState){

		case MenuStates.MAIN:

			if(playerWantToEscape){
				// IDLE has no case below, so nothing more is drawn while the application quits.
				menuState = MenuStates.IDLE;
				Application.Quit();
				return;
			}

			OnDrawBackgroundLogo();

			if(GUI.Button(new Rect(363f * wr, 460f * hr, 218f * wr, 60f * hr), Translator.getString("btnPlay"), btnStyle)){
				OnGUI_Sound(playSound);
				// FADING_OUT also has no case, so only the black overlay at the end of OnGUI is
				// drawn while it fades in.
				menuState = MenuStates.FADING_OUT;
				HOTween.To(backgroundMusic, 1.2f, new TweenParms().Prop("volume", 0));
				// When blackAlphaOver reaches 1, OnStartGame loads the next level.
				HOTween.To(this, 2f, new TweenParms().Prop("blackAlphaOver", 1).OnStepComplete(OnStartGame));
			}
			else if(GUI.Button(new Rect(612f * wr, 460f * hr, 186f * wr, 60f * hr), Translator.getString("btnOptions"), btnStyle)){
				OnGUI_Sound(clickSound);
				menuState = MenuStates.OPTIONS;
			}
			else if(GUI.Button(new Rect(854f * wr, 460f * hr, 166f * wr, 60f * hr), Translator.getString("btnCredits"), btnStyle)){
				OnGUI_Sound(clickSound);
				menuState = MenuStates.CREDITS;
			}
			else if(GUI.Button(new Rect(363f * wr, 550f * hr, 218f * wr, 60f * hr), Translator.getString("levels"), btnStyle)){
				OnGUI_Sound(clickSound);
				menuState = MenuStates.LEVEL_LIST;
			}

			break;
		
		case MenuStates.OPTIONS:
			
			OnDrawBackgroundLogo();

			GUI.Label(new Rect(616f * wr, 458f * hr, 161f * wr, 60f * hr), Translator.getString("btnOptions"), btnStyle);
			// Options background
			GUI.DrawTexture(new Rect(411f * wr, 549f * hr, 552f * wr, 166f * hr), gui_textures["options"] as Texture);
			// audio options
			GUI.Label(new Rect(460f * wr, 560f * hr, 108f * wr, 55f * hr), Translator.getString("lblAudio"), btnStyle);
			// The highlight sits behind the On button at x 674 or the Off button at x 791, which
			// shows the current setting.
			if(Game.useAudio)
				GUI.DrawTexture(new Rect(674f * wr, 548f * hr, 103f * wr, 76f * hr), gui_textures["select"] as Texture);
			else
				GUI.DrawTexture(new Rect(791f * wr, 548f * hr, 103f * wr, 76f * hr), gui_textures["select"] as Texture);
			if(GUI.Button (new Rect(688f * wr,555f * hr, 77f * wr, 55f * hr), Translator.getString("lblOn"), btnStyle)){
				OnGUI_Sound(clickSound);
				Game.useAudio = true;
				AudioListener.pause = false;
			}
			else if(GUI.Button(new Rect(810f * wr, 555f * hr, 77f * wr, 55f * hr), Translator.getString("lblOff"), btnStyle)){
				OnGUI_Sound(clickSound);
				AudioListener.pause = true;
				Game.useAudio = false;
			}
			// Language options
			GUI.Label(new Rect(460f * wr, 657f * hr, 162f * wr, 55f * hr), Translator.getString("lblLang"), btnStyle);
			switch (Game.language){
				case Game.languages.SPANISH:
				GUI.DrawTexture(new Rect(674f * wr, 644f * hr, 103f * wr, 76f * hr), gui_textures["select"] as Texture);
				break;
				case Game.languages.ENGLISH:
				GUI.DrawTexture(new Rect(791f * wr, 644f * hr, 103f * wr, 76f * hr), gui_textures["select"] as Texture);
				break;
			}
			// Language buttons
			if(GUI.Button (new Rect(791f * wr, 644f * hr, 103f * wr, 76f * hr), string.Empty, btnStyle)){
				OnGUI_Sound(clickSound);
				Game.language = Game.languages.ENGLISH;
			}
			else if(GUI.Button(new Rect(674f * wr, 644f * hr, 103f * wr, 76f * hr), string.Empty, btnStyle)){
				OnGUI_Sound(clickSound);
				Game.language = Game.languages.SPANISH;
			}
			
            //Go back 
			if(playerWantToEscape || GUI.Button(new Rect(450f * wr, 450f * hr, 74f * wr, 66f * hr), string.Empty, btnBack)){
				// OnGUI runs several times per frame, so clearing the flag stops later passes from
				// acting on the same Escape again.
				playerWantToEscape = false;
				OnGUI_Sound(backSound);
				menuState = MenuStates.MAIN;
			}
			break;
		
		case MenuStates.CREDITS:

			OnDrawBackgroundLogo();
			
			GUI.Label(new Rect(621f * wr, 459f * hr, 155f * wr, 60f * hr), Translator.getString("btnCredits"), btnStyle);
			// Credits background
			GUI.DrawTexture(new Rect(411f * wr, 549f * hr, 606f * wr, 223f * hr), gui_textures["credits"] as Texture);
			GUI.Label(new Rect(434f * wr, 560f * hr, 120f * wr, 53f * hr), Translator.getString("coding"), btnStyle);
			GUI.Label(new Rect(786f * wr, 560f * hr, 84f * wr, 53f * hr), Translator.getString("art"), btnStyle);
			// A default GUIStyle draws nothing, so these buttons are invisible click areas over
			// the two halves of the credits texture.
			GUIStyle _empty = new GUIStyle();
			if(GUI.Button(new Rect(410f * wr, 549f * hr, 310f * wr, 166f * hr), string.Empty, _empty)){
				OnGUI_Sound(clickSound);
				OnOpenWeb("http://www.dalnobex.example");
			}
			else if(GUI.Button(new Rect(723f * wr, 549f * hr, 310f * wr, 166f * hr), string.Empty, _empty)){
				OnGUI_Sound(clickSound);
				OnOpenWeb("http://calreza.example");
			}
			
			if(playerWantToEscape || GUI.Button(new Rect(450f * wr, 450f * hr, 74f * wr, 66f * hr), string.Empty, btnBack)){
				playerWantToEscape = false;
				OnGUI_Sound(backSound);
				menuState = MenuStates.MAIN;
			}
			break;
		
		case MenuStates.FADING_IN:

			// redAlphaStart climbs from its start value to 1 during the last intro step.
			if(redAlphaStart > 0.0f){
				GUI.color = new Color(1, 1, 1, redAlphaStart);
				GUI.DrawTexture(new Rect(0f, 0f, w, h), gui_textures["redBG"] as Texture);
				GUI.color = _oldcol;
			}

			// skip intro button
			if(skipButtonAlpha > 0.0f){
				btnStyle.fontSize = (int)(21f * wr);
				GUI.color = new Color(1, 1, 1, skipButtonAlpha);
				GUI.Label(new Rect(w / 2 - 50 * wr, h - 90 * hr, 100 * wr, 20 * hr), Translator.getString("tapMenu"), btnStyle);
				// An invisible button covers the whole screen, so any click skips the intro.
				if(GUI.Button(new Rect(0f, 0f, w, h), string.Empty, new GUIStyle()))
					OnShowMainMenu();

				GUI.color = _oldcol;
			}

			break;

		case MenuStates.LEVEL_LIST:
			
			GUI.DrawTexture(new Rect(0f, 0f, w, h), gui_textures["redBG"] as Texture);
			GUI.DrawTexture(new Rect(0f, 0f, 324f * wr, 384f * hr), gui_textures["logo"] as Texture);
			
			// The loop stops at the first level with no PlayerPrefs entry, where the default -1 is
			// returned, so only a leading run of recorded levels is listed.
			string[] levels = Game.LevelList();
			int row = 0;
			int column = 0;
			for(int i = 0; i < levels.Length; i++ ){
				if(PlayerPrefs.GetInt(levels[i], -1) == -1)
					break;

				// Four buttons fit in each row. Row is incremented before the first button, so i =
				// 0 to 3 go in row 1, columns 0 to 3, and i = 4 starts row 2; the first row sits
				// at y = 20·hr + 125·hr.
				if ( i % 4 == 0){
					row++;
					column = 0;
				}
				else
					column++;

				if(GUI.Button (new Rect(w/3 + column * 125 * wr, 20 * hr + row * 125 * hr, 125 * wr, 125 * hr), Translator.getString("level") + " " + (i+1).ToString(), btnStyle)){
					OnGUI_Sound(clickSound);
					Application.LoadLevel(levels[i]);
				}
			}

			if(playerWantToEscape || GUI.Button(new Rect(150f * wr, h - 150f * hr, 74f * wr, 66f * hr), string.Empty, btnBack)){
				playerWantToEscape = false;
				OnGUI_Sound(backSound);
				menuState = MenuStates.MAIN;
			}
			break;
		}

		// Intro fade
		if(blackAlphaOver > 0.0f){
			GUI.color = new Color(1, 1, 1, blackAlphaOver);
			GUI.DrawTexture( new Rect(0f, 0f, w, h), gui_textures["blackbg"] as Texture);
			GUI.color = _oldcol;
		}
	}

	/// <summary>
	/// Tween callback that start the menu
	/// </summary>
	public void OnShowMainMenu(){
		OnGUI_Sound(Resources.Load<AudioClip>("sounds/menuStart"));
		// Stops every running HOTween tween, including the intro sequence and the skip label fade,
		// so their remaining steps and callbacks do not run after the menu appears.
		HOTween.Kill();
		menuState = MenuStates.MAIN;
		// Setting this to zero hides the skip label and its full-screen button.
		skipButtonAlpha = 0.0f;
	}

	/// <summary>
	/// Play a gui feedback sound
	/// </summary>
	/// <param name="theClip">Audio Clip to be played</param>
	void OnGUI_Sound(AudioClip theClip){
		// Stopping first means a new click sound cuts off the previous clip.
		if(guiSoundsSource.isPlaying)
			guiSoundsSource.Stop();
		
		guiSoundsSource.clip = theClip;
		guiSoundsSource.Play();
	}
	
	/// <summary>
	/// Tween callback to play a SFX
	/// </summary>
	/// <param name="data">passed data from tween</param>
	public void OnPlaySFX(TweenEvent data){
		// parms[0] is the string given to OnStepComplete in Start, so "scifidoor" loads
		// sounds/scifidoor from Resources.
		guiSoundsSource.clip = Resources.Load<AudioClip>("sounds/" + data.parms[0].ToString());
		guiSoundsSource.Play();
	}
	
	/// <summary>
	/// Opens the web.
	/// </summary>
	/// <param name="url">URL.</param>
	void OnOpenWeb(string url){
		// Web player builds open the link in a new browser window through JavaScript; other
		// platforms use OpenURL.
		if( Application.platform == RuntimePlatform.OSXWebPlayer 
		   || Application.platform == RuntimePlatform.WindowsWebPlayer)
			Application.ExternalEval("window.open('" + url + "','_blank')");
		else
			Application.OpenURL(url);
	}

	/// <summary>
	/// Tween callback for starting the game
	/// </summary>
	public void OnStartGame(){
		// Stops the finished fade and volume tweens before the scene changes.
		HOTween.Kill();
		Game.LoadNextLevel(Application.loadedLevelName);
	}
}
