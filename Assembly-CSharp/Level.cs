/*
 * Runs each scene's scripted story and its IMGUI overlay from one component. OnLaunchCinematics
 * chooses an opening by scene name, sets levelState, and puts subsequence one below the first
 * step. It then either advances at once or starts a tween whose callback advances. From then on a
 * step is entered only through OnGoToNextSubSequence, which is called from tween callbacks, from
 * proximity or kill polling in Update, from picks routed into OnPlayerWantToPick, or from clicks
 * in OnGUI. OnGUI never changes the story's course except through those clicks: it only reads the
 * alpha fields, title text and note key that the steps tween or assign, so drawing and logic share
 * state through them. A level ends through OnLoadNextLevel, OnReloadLevel or OnExitToMainMenu.
 */
using UnityEngine;
using Holoville.HOTween;



/// <summary>
/// Drives every level's story as a state machine: levelState picks the phase, and subsequence holds
/// the step inside it. Steps for each level live in their own numeric band (1-6 intro, 100s Level0,
/// 200s Level1_x, 300/400 Level4, 500s, 600s), so a step id must never be reused across levels.
/// </summary>
public class Level : MonoBehaviour {
    /// <summary>
    /// IDLE is the default and has no case anywhere. In IDLE, OnGUI draws only the gold overlay and
    /// the note, Update and OnPlayerWantToPick do nothing past the cooldown, and
    /// OnGoToNextSubSequence only increments the counter.
    /// </summary>
    public enum LevelStates {
        IDLE,
        GAME_LOADING,
        GAME_MISSION_INTRO,
        GAME_MISSION
    }

    /// <summary>
    /// Assigned to GUI.skin on every OnGUI call, so it styles any GUI call that passes no style of
    /// its own, such as the lock-game percent label.
    /// </summary>
    public GUISkin cinematicsGUISkin;
    /// <summary>
    /// Used both for the invisible full-screen buttons and for the note and unlock labels. OnGUI
    /// sets its fontSize to 34*hr whenever a note is drawn, and that size stays on the shared style
    /// afterwards.
    /// </summary>
    public GUIStyle noGUIstyle;
    public GUIStyle titleTextStyle;

    /// <summary>
    /// When false, Start enters no step, and the state machine then moves only if something calls
    /// the public entry points.
    /// </summary>
    public bool triggerCinematicsOnStart = false;

    /// <summary>
    /// OnLaunchCinematics acts only when this value is GAME_MISSION_INTRO as the scene loads. Every
    /// scene case except Intro and Level0 switches it to GAME_MISSION straight away, while Level0
    /// stays in the intro until intro step 6 switches it.
    /// </summary>
    public LevelStates levelState = LevelStates.IDLE;

    /// <summary>
    /// Step counter advanced only by OnGoToNextSubSequence (which increments first, then
    /// dispatches) or jumped directly. A level's start value is therefore one below its first
    /// handled case, e.g. 200 runs case 201.
    /// </summary>
    private int subsequence = 0;

    /// <summary>
    /// These alpha fields are tweened by name through HOTween, so renaming one breaks every
    /// Prop("...") string that targets it.
    /// </summary>
    public float currentTextAlpha = 0f;
    /// <summary>
    /// Alpha of the full-screen blackBG texture. Openings set it to 1 and tween it down, and level
    /// endings tween it back to 1 before their load callback runs.
    /// </summary>
    public float currentBlackBGalpha = 0f;
    /// <summary>
    /// Alpha of the gold_gui overlay. It is drawn after the per-state layers, so it covers the
    /// black background and the title, and it is drawn in IDLE as well.
    /// </summary>
    public float currentVintageBGa = 0f;
    /// <summary>
    /// Alpha of the letter_intro note. While it is above zero and a note key is set, OnGUI also
    /// places a full-screen button whose click advances the step.
    /// </summary>
    public float currentTextFGAlpha = 0f;
    
 
    /// <summary>
    /// Cached once in Start from the object named Player. The steps use it without null checks.
    /// </summary>
    private Player player;
    private PlayerCamera playerCamera;

    /// <summary>
    /// Width and height scale factors against a 1024x840 reference layout, recomputed each OnGUI.
    /// On a 2048x1680 screen both are 2, so a 23pt title becomes 46pt.
    /// </summary>
    private float wr;
    private float hr;

    //bg sounds
    private AudioSource backgroundAtmosphere;
    /// <summary>
    /// Serves as the one-shot channel. Nearly every step assigns a new clip and calls Play, which
    /// restarts the source, so when two effects start close together only the later one is heard.
    /// </summary>
    private AudioSource backgroundEffects;
    /// <summary>
    /// This is the AudioSource that already sits on the object. Start sets it to 0.7, step 304
    /// tweens its volume to 0, and step 400 stops it.
    /// </summary>
    private AudioSource backgroundMusic;

	/// <summary>
	/// Text of the title label. Steps assign it before they tween currentTextAlpha, so assigning it
	/// while the title is visible swaps the text at once.
	/// </summary>
	private string sCinematicTitle;
	/// <summary>
	/// OnPlayerWantToPick broadcasts OnPlayerWantToViewStory to this object's children.
	/// OnLaunchLabCinematic looks the same object up again by name instead of using this field.
	/// </summary>
	private Transform levelStories;
    /// <summary>
    /// Progress of the lock-the-door minigame (step 201). It grows by 0.07 per accepted pick and is
    /// reset to 0 when the player walks away.
    /// </summary>
    private float lockGameProgress = 0f;

    /// <summary>
    /// Translator key of the note text. It also acts as the switch for the note layer: death_note
    /// is set at intro step 1 and lampnote at step 234, and step 235 clears it to string.Empty,
    /// which OnGUI treats as no note.
    /// </summary>
    private string currentNote;
    
    /// <summary>
    /// Cooldown in seconds that stops OnPlayerWantToPick from firing more than once per second.
    /// </summary>
    private float pickCooldown  = 0f;

    // Use this for initialization
    void Start() 
    { 
        // Requires objects named "Player" and "LevelStories" in every scene; Find returns null
        // otherwise and the calls after it throw.
        player = GameObject.Find("Player").GetComponent<Player>();
        // The Unity object's bool conversion is false for a null component. In that case the
        // camera lookup is skipped, but later code still dereferences player.
        if (player) 
        {
            playerCamera = player.transform.GetComponent<PlayerCamera>();
        }


	    levelStories = GameObject.Find("LevelStories").transform;

        // The music source is the AudioSource already on this object. The other two sources are
        // added at runtime, so all three share the same GameObject.
        backgroundMusic = gameObject.GetComponent<AudioSource>();
        backgroundAtmosphere = gameObject.AddComponent<AudioSource>();
        backgroundEffects = gameObject.AddComponent<AudioSource>();

		// Only the music source gets a volume here. The atmosphere and effects sources keep the
		// AudioSource default volume until a step sets it.
		backgroundMusic.volume = 0.7f;

        
		// Cinematics start before SaveProgress, so the save happens after the opening step is
		// already set up.
		if(triggerCinematicsOnStart)
		{
			OnLaunchCinematics();
		}

		// Runs on every Start, whether or not cinematics were launched.
		Game.SaveProgress();
    }

    /// <summary>
    /// IMGUI calls this at least once per event, usually several times per frame. Each call redraws
    /// the layers back to front: black background, title, the per-state extras, the gold overlay
    /// and then the note. It also tests the full-screen buttons, so a click registers during the
    /// event in which it occurs.
    /// </summary>
    private void OnGUI()
    {
        float sw = Screen.width;
        float sh = Screen.height;

        // Every layer sets GUI.color with its own alpha. GUI.color is global, so the saved value
        // is restored at the end to keep the tint from leaking into later GUI drawing.
        Color oldColor = GUI.color;

        // Both ratios are recomputed on every call, so resizing the window takes effect at once.
        // They are independent of each other, so a screen whose aspect differs from the reference
        // stretches every rect.
        wr = sw / Game.Width;
        hr = sh / Game.Height;

 
        GUI.skin = cinematicsGUISkin;

        // GAME_LOADING returns before anything is drawn, including the vintage overlay and the
        // note further down.
        switch(levelState)
        {
            case LevelStates.GAME_LOADING:
                return;
             
            case LevelStates.GAME_MISSION_INTRO:
               
                 
                //blackbg
                if(currentBlackBGalpha > 0f)
                {
                    // Resources.Load runs on every OnGUI call while this layer is visible. It
                    // loads the texture by path under a Resources folder.
                    GUI.color = new Color(0,0,0,currentBlackBGalpha);
                    GUI.DrawTexture(new Rect(0,0,sw,sh), Resources.Load<Texture>("GUI/blackBG"));
                }

                //cinematic text
                if(currentTextAlpha > 0f)
                {
                    GUI.color = new Color(1.0f,1.0f,1.0f,currentTextAlpha);
                    // The font size scales with width only and is truncated. At wr 0.5 it becomes
                    // (int)11.5, which is 11.
                    titleTextStyle.fontSize = (int)(23f*wr);
                    // The title occupies 458x67 reference units starting at (284,21). On the
                    // 1024-wide reference its centre falls at x 284 + 229 = 513, roughly the
                    // middle of the screen.
                    GUI.Label(new Rect(284 * wr,21 * hr,458 * wr,67 * hr),sCinematicTitle, titleTextStyle);
                    GUI.color = oldColor;
                }

                // Invisible full-screen button lets a click skip the intro. HOTween.Kill stops
                // every running tween so that its completion callback cannot advance the step a
                // second time. Only steps below 4 can be skipped; from step 4 on, the fades must
                // finish on their own.
                if(GUI.Button(new Rect(0, 0, sw, sh), string.Empty, noGUIstyle))
                {
                    if(subsequence < 4)
                    {
                       HOTween.Kill();
                       OnGoToNextSubSequence();
                    }
                }
                break;
            
            // Draws the same black and title layers as the intro, but offers no skip button here.
            // Mission steps advance through Update, picks, tweens or the note click instead.
            case LevelStates.GAME_MISSION:
        
                //blackbg
                if(currentBlackBGalpha > 0f)
                {
                    GUI.color = new Color(0,0,0,currentBlackBGalpha);
                    GUI.DrawTexture(new Rect(0,0,sw,sh), Resources.Load<Texture>("GUI/blackBG"));
                }

                //cinematic text
                if(currentTextAlpha > 0f)
                {
                    GUI.color = new Color(1.0f,1.0f,1.0f,currentTextAlpha);
                    titleTextStyle.fontSize = (int)(23f*wr);
                    GUI.Label(new Rect(284 * wr,21 * hr,458 * wr,67 * hr),sCinematicTitle, titleTextStyle);
                }

                // Only step 201 adds GUI of its own in the mission state.
                switch(subsequence)
                {
                    case 201: //lock the door game
                        if(lockGameProgress > 0f)
                        {
                            // The rect is 333 reference units wide and starts 333 units left of
                            // screen centre, so its right edge sits exactly at the centre.
                            GUI.Label(new Rect((sw/2f) - 333 * wr, sh - 166 * hr, 333 * wr,133 * hr),Translator.getString("unlock"),noGUIstyle);
                            // The bar width and the percent label both use the clamped progress.
                            // At 0.49 the label reads 49% and the bar is 444*0.49 ≈ 218 reference
                            // pixels wide.
                            GUI.Label(new Rect((sw/2f) - 333 * wr, sh - 100 * hr, 444 * Mathf.Clamp(lockGameProgress, 0f, 1f) * wr,133 * hr),((int)(100f*Mathf.Clamp(lockGameProgress, 0f, 1f))).ToString()+"%");   
                        }
                    break;
                }
            break;

        }

         
        // This is tested after the state switch has run, in every state except GAME_LOADING, which
        // returned earlier.
        if(currentVintageBGa > 0)
        {
            GUI.color = new Color(1.0f,1.0f,1.0f,currentVintageBGa);
            GUI.DrawTexture(new Rect(0,0,sw,sh), Resources.Load<Texture>("GUI/gold_gui"));
        }

        // The note appears only when a note key is set. Clicking anywhere while it shows advances
        // the step; HOTween.Kill ends the timed tweens waiting on it, so that their callback cannot
        // advance it a second time, and the gold overlay that they would fade out is cleared.
        if(currentTextFGAlpha > 0f && currentNote != string.Empty)
        {
            GUI.color = new Color(1.0f,1.0f,1.0f,currentTextFGAlpha);

            // The note panel covers 710x582 reference units at (159,101), and its text is inset to
            // start at (200,200).
            GUI.DrawTexture(new Rect(159 * wr,101 * hr,710 * wr, 582 * hr), Resources.Load<Texture>("GUI/letter_intro"));
            // The note text scales with height, whereas the title scales with width. At hr 1.25
            // this gives (int)42.5, which is 42.
            noGUIstyle.fontSize = (int)(34f*hr);
            GUI.Label(new Rect(200f * wr,200f * hr,666f * wr, 666f * hr),Translator.getString(currentNote),noGUIstyle);
            
            if(GUI.Button(new Rect(0, 0, sw, sh), string.Empty, noGUIstyle))
            {
               HOTween.Kill();
               currentVintageBGa = 0f;
               OnGoToNextSubSequence();                            
            }
        }

        GUI.color = oldColor;
    }

    /// <summary>
    /// Pulses the material colour of every renderer under target while the player is within
    /// minDist, otherwise resets it to white. Each channel is sin(t*timeScale)*C + C, ranging over
    /// 0..2C and then clamped. Passing minDist -1 always resets to white, because a distance is
    /// never negative.
    /// </summary>
    private void highLightPlayerNearTarget(Transform target, 
                                           float minDist, 
                                           int R, int G, int B, 
                                           int minR, int minG, int minB,
                                           int maxR, int maxG, int maxB, 
                                           int timeScale)
    {

		// These defaults divide to 1.0 per channel, which is white, and they are used whenever the
		// player is at or beyond minDist.
		float r = 255.0f;
		float g = 255.0f;
		float b = 255.0f;

		if(Vector3.Distance(target.position, player.transform.position) < minDist)
		{
			// Worked example for the chest's red channel, with R 250, min 127 and max 250. When
			// sin is 1 the value is 500, clamped to 250; when sin is -1 it is 0, clamped to 127.
			// Red therefore swings between 127 and 250 and holds flat at each end for part of
			// every cycle.
			r = Mathf.Clamp( Mathf.Sin(Time.time*timeScale)*R + R, minR, maxR);
			g = Mathf.Clamp( Mathf.Sin(Time.time*timeScale)*G + G, minG, maxG);
			b = Mathf.Clamp( Mathf.Sin(Time.time*timeScale)*B + B, minB, maxB);
			
		}
		
		// GetComponentsInChildren includes the target's own renderer and builds a new array on
		// each call. The calls in Update run this every frame.
		foreach(Renderer rnd in target.GetComponentsInChildren<Renderer>())
		{
			// Only the first material of each renderer is tinted. Reading materials gives
			// per-renderer instances.
			rnd.materials[0].SetColor("_Color",new Color(r/255, g/255, b/255));
		}
    }

    // Update is called once per frame
    void Update() 
    {
        // The cooldown counts down in every state and can dip slightly below zero.
        // OnPlayerWantToPick only checks whether it is above zero.
        if(pickCooldown > 0)
        {
            pickCooldown -= Time.deltaTime;
        }

        // Only mission steps poll here. Steps without a case wait instead for a tween callback, a
        // pick or a click.
        switch(levelState)
        {
            case LevelStates.GAME_MISSION:    

                switch(subsequence)
                {
                    case 104: //kill 3 zombies
                        // Uses an exact equality test, so a kill count that jumps past 3 would
                        // never advance the step.
                        if(player.enemiesKilled == 3)
                        {
                            OnGoToNextSubSequence();
                        }
                    break;

                    // Both the chest and the lock pulse while the chest is being sought. The lock
                    // uses a wider 4-unit radius and a slower pulse, time scale 6 against the
                    // chest's 10.
                    case 106: //find chest
                        highLightPlayerNearTarget(GameObject.Find("chest").transform,2f,250,255,10,127,127,30,250,255,20,10);
                        highLightPlayerNearTarget(GameObject.Find("lock").transform,4f,250,255,10,127,127,30,250,255,20,6);
                        break;

                    // Step 107 reset the chest to white and the highlight is no longer called for
                    // it, so from here only the lock pulses, now at time scale 4.
                    case 108:
						highLightPlayerNearTarget(GameObject.Find("lock").transform,4f,250,255,10,127,127,30,250,255,20,4);
                        break;

                    // arrow_target here is FirstDoor, set on entering 201. Moving more than 2
                    // units away zeroes the progress, which also hides both lock labels, because
                    // OnGUI draws them only when progress is above zero.
                    case 201: //lock the door game
                        if(Vector3.Distance(player.arrow_target.position, player.transform.position) > 2f)
                        {
                            if(lockGameProgress > 0f)
                            {
                                lockGameProgress = 0f;
                            }
                        }
                        break;

                    case 204:
                        // Applies damage roughly every 30 frames rather than every frame, so the
                        // damage rate depends on the frame rate.
                        if(Time.frameCount % 30 == 0)// x time per second
                        {
                            // Each check deals 6 damage within 3 units of Fire. At 60 fps that is
                            // two checks a second, 12 damage per second. Fire is looked up by name
                            // on every check, twice when it exists.
                            if((GameObject.Find("Fire")!=null) && (Vector3.Distance(player.transform.position, GameObject.Find("Fire").transform.position) < 3f))//FIREEE
                            {
                                player.OnReceiveDamage(6f);
                            }
                        }
                        break;

                    // The letter pulses within 6 units during step 100. A pick within 3 units of
                    // arrow_target, which step 6 set to the letter, enters 101.
                    case 100:
						highLightPlayerNearTarget(GameObject.Find("letter").transform,6f,197,240,30,127,127,100,197,240,100,10);
						break;

                     // This step advances on distance alone, with no pick needed. arrow_target is
                     // LevelExit, set at step 111, and the wall_door tween started at 112 may
                     // still be running when this fires.
                     case 112: 
                        if(Vector3.Distance(player.transform.position,player.arrow_target.position) < 4f)
                        {
                            OnGoToNextSubSequence();
                        }
                         break;

                    case 301:

                        if(player.enemiesKilled  == 4) //kill 4 zombies
                        {
                            OnGoToNextSubSequence();
                            // The counter is reset after advancing so that the next kill wave
                            // counts from zero.
                            player.enemiesKilled = 0;
                        }
                        break;

                    // Step 400 is the lightning minigame. Depending on Game.control, one click is
                    // either a release of the left mouse button or any touch that ends this frame.
                    case 400:
                        bool touchdown = false;

                        switch(Game.control)
                        {
                            case Game.controlTypes.KEYBOARD_MOUSE:
                            if(Input.GetMouseButtonUp(0))
                            {
                                touchdown = true;
                            }
                            break;

                            case Game.controlTypes.TOUCH_SCREEN:
                            for (int i = 0; i < Input.touchCount; ++i)
                            {
                                if (Input.GetTouch(i).phase == TouchPhase.Ended) 
                                {
                                     touchdown = true;
                                     break;
                                }
                            }
                            break;
                        }

                        if(touchdown)
                        {
                            int bolt = 1;
                            // The first bolt whose started flag is false is fired, at most one per
                            // click. The step only advances when the loop breaks at index 3, which
                            // means on the third click; bolt ends at 4 if every bolt had already
                            // started.
                            for(; bolt<4; bolt++)
                            {
                                if(GameObject.Find("Lightbolt"+bolt).transform.GetComponent<LightningBolt>().started == false)
                                {
                                    GameObject.Find("Lightbolt"+bolt).transform.GetComponent<LightningBolt>().setActive(true);

                                    // Reads clip.name, so backgroundEffects.clip must already be
                                    // assigned when this runs.
                                    if(backgroundEffects.clip.name != "thunder")
                                    {
                                        // The name of an asset loaded from Resources is its file
                                        // name, so once thunder has been loaded this check skips
                                        // loading it again.
                                        backgroundEffects.clip = Resources.Load("sounds/thunder") as AudioClip;
                                    }

                                    backgroundEffects.volume = 0.4f;
                                    backgroundEffects.loop = false;
                                    backgroundEffects.Play();
                                    break;
                                }
                            }

                            if(bolt==3)
                            {
                                OnGoToNextSubSequence();
                                return;
                            }

                        }

                    break;

                    // Unlike 301, the counter is reset before advancing. Step 604, entered here,
                    // does not read enemiesKilled, so this order does not change what 604 does.
                    case 603: //kill 5 enemies
                        if(player.enemiesKilled  == 5) 
                        {
                            player.enemiesKilled = 0;
                            OnGoToNextSubSequence();
                        }
                    break;
                }
                break;
        }
    }

    /// <summary>
    /// Fires the arrow trap whose id is taken from the trap's name, but only in GAME_MISSION. The
    /// trap must have a collider, because a collider is disabled below. The arrow groups are looked
    /// up by the names arrow_group&lt;id&gt;_1 and arrow_group&lt;id&gt;_2.
    /// </summary>
    public void OnPlayerTriggerTrap(Transform trap)
    {
        switch(levelState)
        {
            case LevelStates.GAME_MISSION:  

                // The trap id is the last character of the trap's name, so ids must be one
                // character long (0-9 or a single letter).
                string trapId = trap.name.Substring(trap.name.Length-1,1);
                // The trigger object is only tested for existence; nothing below uses it.
                GameObject trigger = GameObject.Find("trigger"+trapId);
            
                if(trigger)
                {
                    GameObject arrow_trap = GameObject.Find("arrow_group"+trapId+"_1");

                    if(arrow_trap)
                    {
                        // Fires only while group _1 sits at x >= 0.37 locally. Its relative -0.76
                        // yoyo moves it away during the animation, which acts as a re-trigger
                        // guard on top of disabling the collider.
                        if(arrow_trap.transform.localPosition.x >= 0.37f)
                        {
                            // Moves the group -0.76 on x, relative, with 2 YoyoInverse loops: 2s
                            // out and 2s back, so after 4s the group is back where it started.
                            HOTween.To(arrow_trap.transform, 2f, 
                            new TweenParms().Prop("localPosition", new Vector3(-0.76f,0f,0f), true)
                            .Ease(EaseType.EaseOutExpo).Loops(2,LoopType.YoyoInverse));

                            arrow_trap = GameObject.Find("arrow_group"+trapId+"_2");

                            if(arrow_trap)
                            {
                                // Group _2 moves 0.8 the other way on the same timing. It has no
                                // position guard of its own and moves whenever group _1 passes its
                                // check.
                                HOTween.To(arrow_trap.transform, 2f, 
                                new TweenParms().Prop("localPosition", new Vector3(0.8f,0f,0f), true)
                                .Ease(EaseType.EaseOutExpo).Loops(2,LoopType.YoyoInverse));
                            }

                            backgroundEffects.clip = Resources.Load("sounds/arrow_knee") as AudioClip;
                            backgroundEffects.volume = 0.6f;
                            backgroundEffects.Play();

                            // This component never re-enables the collider.
                            trap.collider.enabled = false;

                            // Damage lands only if the player is within 1 unit of the trap when it
                            // fires.
                            if(Vector3.Distance(player.transform.position, trap.position ) < 1f )
                            {
                                player.OnReceiveDamage(66f);
                            }
                            
                            // Sinks the trap 0.2 units on y, relative to its position, over 1s.
                            HOTween.To(trap, 1f, 
                            new TweenParms().Prop("position", new Vector3(0f,-0.2f,0f), true));
                        }
                    }
                }
            break;
        }
    }

    /// <summary>
    /// Increments subsequence and runs the entry actions of the new step for the current
    /// levelState. An entered step either chains onward through a tween callback or waits for
    /// Update, OnPlayerWantToPick or an OnGUI click to call back in. A step number with no case
    /// only increments.
    /// </summary>
    private void OnGoToNextSubSequence()
    {
        // Increments before dispatch, so each case label is the step being entered, not the one
        // being left.
        subsequence ++;
        // In IDLE and GAME_LOADING only the increment above takes effect.
        switch(levelState)
        {
            case LevelStates.GAME_MISSION_INTRO:  
                switch(subsequence)
                {
                    // Step 1 is entered by the direct call in the Level0 opening. It resets the
                    // screen to full black with the note key set, takes control from the player,
                    // points the camera at the player, and fades the note in over 4s.
                    case 1:
                        currentTextAlpha = 0f;
                        currentBlackBGalpha = 1f;
                        currentVintageBGa= 0f;

                        // Set directly here, then tweened to 1.33 at step 5.
                        playerCamera.distance = 5f;

                        currentTextFGAlpha = 0f;
                        currentNote = "death_note";

                        player.setActive(false);
                        playerCamera.setTarget(player.transform);
                        playerCamera.setActive(true);
                        
                        // Each intro step chains to the next through OnStepComplete. Cases 1 to 4
                        // run as a timed chain with no player input.
                        HOTween.To(this, 4f, 
                        new TweenParms().Prop("currentTextFGAlpha", 1, false)
                        .OnStepComplete(OnGoToNextSubSequence)); 
                        break;

                    case 2:

                        // Tweens alpha 1 to 1 over 20s, effectively a hold so the note stays
                        // readable before case 3 fades it out.
                        HOTween.To(this, 20f, 
                        new TweenParms().Prop("currentTextFGAlpha", 1, false)
                        .OnStepComplete(OnGoToNextSubSequence));  
                        break;
                    
                    // Fades the note out over 4s. This is the last step the intro's click can skip
                    // into, since skipping requires subsequence below 4.
                    case 3:

                        HOTween.To(this, 4f, 
                        new TweenParms().Prop("currentTextFGAlpha", 0, false)
                        .OnStepComplete(OnGoToNextSubSequence));
                        break;

                    // Crossfades from black to the gold overlay over 2s. The completion enters 5,
                    // and no click can cut this fade short.
                    case 4:
                        HOTween.To(this, 2f, 
                        new TweenParms().Prop("currentBlackBGalpha", 0, false).Prop("currentVintageBGa", 1, false)
                        .OnStepComplete(OnGoToNextSubSequence));
                        break;
                        
                    // Returns control, plays thunder and fades the title in over 1s, whose
                    // completion enters 6. The camera's pull-in to 1.33 runs in parallel and has
                    // no callback.
                    case 5:

                        player.setActive(true);

                        Translator.showStories = true;

                        currentBlackBGalpha = 0f;
                        currentVintageBGa = 1f;
                        currentTextFGAlpha = 0f;

                        backgroundEffects.clip = Resources.Load("sounds/thunder") as AudioClip;
                        backgroundEffects.volume = 0.4f;
                        backgroundEffects.loop = false;
                        backgroundEffects.Play();

                        HOTween.To(this, 1f, 
                        new TweenParms().Prop("currentTextAlpha", 1, false)
                        .OnStepComplete(OnGoToNextSubSequence));

                        HOTween.To(playerCamera, 1f, 
                        new TweenParms().Prop("distance", 1.33f, false));
                        break;
                    
                    // Holds the gold overlay at full, then fades it out over 7s and the title over
                    // 8s, while the player, active since step 5, heads for the letter.
                    case 6:
						currentTextAlpha = 1f;
                        currentVintageBGa = 1f;
                        
                        levelState = LevelStates.GAME_MISSION;

                        // Jumps into the Level0 mission band. The next increment comes from
                        // picking near the letter (100 to 101).
                        subsequence = 100;

                        // A letter object must exist; steps 100, 101 and 104 look it up again by
                        // name.
                        player.arrow_target = GameObject.Find("letter").transform;

                        HOTween.To(this, 7f, 
                        new TweenParms().Prop("currentVintageBGa", 0f, false));

                        setCinematicTitleAlpha(0,8f);
                        break;
                }
                break;
                
            case LevelStates.GAME_MISSION:  

                switch(subsequence)
                {
                    //INTRO
                    case 101:
                        // Entered from a pick within 3 units of the letter. The camera retargets
                        // from the player to the letter while the player is deactivated.
                        playerCamera.setTarget(GameObject.Find("letter").transform);

                        GameObject.Find("story0").GetComponent<Translator>().showStoryDistance = 10;
                        GameObject.Find("story0").GetComponent<Translator>().OnPlayerWantToViewStory();

                        player.setActive(false);

                        backgroundEffects.clip = Resources.Load("sounds/thunder") as AudioClip;
                        backgroundEffects.volume = 0.4f;
                        backgroundEffects.loop = false;
                        backgroundEffects.Play();



                        // The camera's 4s zoom to 2.2 has a callback that enters 102.
                        HOTween.To(playerCamera, 4f, 
                        new TweenParms().Prop("distance", 2.2f, false)
                        .OnStepComplete(OnGoToNextSubSequence));   
                        break;

                    case 102:
                        HOTween.To(playerCamera, 1f, 
                        new TweenParms().Prop("distance", 1.2f, false));   

                        playerCamera.setTarget(GameObject.Find("interlude").transform);
                        // The camera follows interlude while interlude moves to fixed world
                        // coordinates with its rotation zeroed. That move's callback enters 103
                        // after 4s.
                        HOTween.To(GameObject.Find("interlude").transform, 4f, 
                        new TweenParms().Prop("position", new Vector3(5.27f, 3.23f, 0.07f), false).Prop("rotation", Vector3.zero, false).Ease(EaseType.EaseInOutQuart)
                        .OnStepComplete(OnGoToNextSubSequence));   

                        backgroundEffects.clip = Resources.Load("sounds/monster_large_throaty_choke-003") as AudioClip;
                        backgroundEffects.loop = false;
                        // The growl plays at the atmosphere's volume, which is 0.42 from the
                        // Level0 opening.
                        backgroundEffects.volume = backgroundAtmosphere.volume;
                        backgroundEffects.Play();

                        break;

                    case 103:
                        // The title fades in over 3s and its callback enters 104, where Update
                        // waits for the kill count.
                        sCinematicTitle = Translator.getString("find_zombie");

                        HOTween.To(this, 3f, 
                        new TweenParms().Prop("currentTextAlpha", 1, false)
                        .OnStepComplete(OnGoToNextSubSequence));    
                        break;
                    // Restores control, absorbs the letter into the player and wakes every enemy
                    // under Enemies. Update then polls enemiesKilled for 3.
                    case 104:
                        
                        
                        setCinematicTitleAlpha(0,2f);

                        player.setActive(true);

                        playerCamera.setTarget(player.transform) ;

                        

                        // Color takes floats in 0..1, so 255 saturates to white.
                        GameObject.Find("letter").renderer.materials[0].SetColor("_Color",new Color(255, 255, 255));

                        GameObject.Find("letter").transform.FindChild("star").particleSystem.Stop();

                        // The end position is captured now, one unit above where the player stands
                        // at this moment, so the letter does not follow the player as they move
                        // afterwards.
                        HOTween.To(GameObject.Find("letter").transform, 4f, 
                        new TweenParms().Prop("position", player.transform.position + Vector3.up, false).Prop("localScale", Vector3.zero, false).Prop("rotation", Vector3.zero, false)
                        .Ease(EaseType.EaseInOutElastic));  

                        GameObject.Find("Enemies").BroadcastMessage("OnActivateEnemy");

                       


                        // arrow_target stays null until step 105 sets it to the chest. Nothing
                        // reads it during 104, because Update's 104 check uses only the kill count
                        // and OnPlayerWantToPick has no case for 104.
                        player.arrow_target = null;

                        // The camera snaps out to 4 and then eases back to 1.33 over 3s.
                        playerCamera.distance = 4f;
                        HOTween.To(playerCamera, 3f, 
                        new TweenParms().Prop("distance", 1.33f, false));   
                        break;

                    case 105: //buscar tesoro
                        sCinematicTitle = Translator.getString("find_vault");

                        player.arrow_target = GameObject.Find("chest").transform;

                        HOTween.To(this, 3f, 
                        new TweenParms().Prop("currentTextAlpha", 1, false)
                        .OnStepComplete(OnGoToNextSubSequence));    
                        break;
                    // Only fades the title. Update pulses the chest and the lock, and a pick
                    // within 3 units of the chest enters 107.
                    case 106:
                        setCinematicTitleAlpha(0,3f);
                        break;
                    case 107:
                        // Resets the chest to white, because nothing highlights it once 106 has
                        // ended.
                        highLightPlayerNearTarget(GameObject.Find("chest").transform,-1f,255,255,255,0,0,0,255,255,255,0);

                        // A Sequence plays the tweens appended to it one after another. Only the
                        // last tween advances the step, so 108 starts after 1 + 1 + 0.5 + 3 =
                        // 5.5s.
                        Sequence s = new Sequence(new SequenceParms());
                        sCinematicTitle = Translator.getString("use_key");
                        player.arrow_target = GameObject.Find("lock").transform;

                        //star effect
                        GameObject.Find("lock").transform.FindChild("star").particleSystem.Play();

                        //open box sfx
                        backgroundEffects.clip = Resources.Load("sounds/lockOpen") as AudioClip;
                        backgroundEffects.Play();

                        s.Append(HOTween.To(GameObject.Find("chest:tapa").transform, 1f, 
                        new TweenParms().Prop("rotation", new Vector3(-32,0,180), false).Ease(EaseType.EaseOutQuad) ));
                        
                        // The key's end point is captured now, one unit above where the player
                        // stands.
                        s.Append(HOTween.To(GameObject.Find("silver_key").transform, 1f, 
                        new TweenParms().Prop("position", player.transform.position + Vector3.up, false)));
                        
                        s.Append(HOTween.To(GameObject.Find("silver_key").transform, 0.5f, 
                        new TweenParms().Prop("localScale", Vector3.zero, false).Ease(EaseType.EaseOutQuint)));
                        
                        s.Append(HOTween.To(this, 3f, 
                        new TweenParms().Prop("currentTextAlpha", 1, false)  
                        .OnStepComplete(OnGoToNextSubSequence))); 

                        s.Play();
                        break;

                    case 108:
                  
                        setCinematicTitleAlpha(0,3f);
                        
                        // i takes the values 1 and 2, so one zombie spawns at waypoint1 and one at
                        // waypoint2, each parented under Enemies.
                        for(int i =1; i<3; i++)
                        {
                            // A zero quaternion is not a valid rotation.
                            GameObject enemy = Instantiate(Resources.Load("enemies/zombie1"), GameObject.Find("waypoint"+i).transform.position, new Quaternion(0, 0, 0, 0)) as GameObject;
                            enemy.GetComponent<Enemy>().setActive(true);
                            enemy.transform.parent = GameObject.Find("Enemies").transform;
                        }
                        break;
                    
                    case 109: //key reveal
                        // The title is set here but only becomes visible when the sequence's final
                        // tween raises currentTextAlpha.
                        sCinematicTitle = Translator.getString("find_vault") + "," + Translator.getString("now") + "!";

                        // Entered from a pick within 3 units of the lock. The sequence runs 1 + 1
                        // + 1 + 1 + 3 = 7s before its last tween enters 110.
                        Sequence s2 = new Sequence(new SequenceParms());

                        Transform aKey = GameObject.Find("silver_key").transform;

                        aKey.localScale = Vector3.one;
                        aKey.position = player.transform.position + Vector3.up;

                        GameObject.Find("lock").transform.FindChild("star").particleSystem.Stop();

                        //fly to lock
                        s2.Append(HOTween.To(aKey, 1f, new TweenParms().Prop("position",  GameObject.Find("lock").transform.position, false)
                        .OnStepComplete(OnPlaySFX, new object[1]{"lockOpen"}) ));

                        //difuminae x
                        s2.Append(HOTween.To(aKey, 1f, new TweenParms().Prop("localScale", Vector3.zero, false)));

                        s2.Append(HOTween.To(GameObject.Find("lock").transform, 1f, 
                        new TweenParms().Prop("localScale", Vector3.zero, false)
                        .OnStepComplete(OnPlaySFX, new object[1]{"doorOpen"}) ));

                        //abrir puerta?
                        s2.Append(HOTween.To(GameObject.Find("puerta_metal2").transform, 1f, 
                        new TweenParms().Prop("position", new Vector3(0,1.86f,0), true) ));

                        

                        s2.Append(HOTween.To(this, 3f, 
                        new TweenParms().Prop("currentTextAlpha", 1, false)  
                        .OnStepComplete(OnGoToNextSubSequence)));

                        s2.Play();

                         // Set right after Play, while the sequence is still running; the arrow
                         // points to the lever immediately.
                         player.arrow_target = GameObject.Find("palanca_base").transform;
                        break;
                    
                    // Only fades the title. Case 110 in OnPlayerWantToPick advances on any pick,
                    // with no distance check.
                    case 110:

                        setCinematicTitleAlpha(0,3f);
                        break;
                    
                    // Pulls the lever, opens puerta_metal1, clears the barrotes and releases ten
                    // zombies, all in the same call.
                    case 111:

                        backgroundEffects.clip = Resources.Load("sounds/lever") as AudioClip;
                        backgroundEffects.Play();

                        //palanca
                        HOTween.To(GameObject.Find("palanca_mango").transform, 1f, 
                        new TweenParms().Prop("rotation", new Vector3(0f,0f,34), false));
                    
                        sCinematicTitle = Translator.getString("find_vault") + "," + Translator.getString("now") + "!";

                        // puerta_metal1 rises 1.86 units, relative, and plays doorOpen when it
                        // arrives.
                        HOTween.To(GameObject.Find("puerta_metal1").transform, 1f, 
                        new TweenParms().Prop("position", new Vector3(0,1.86f,0), true).OnStepComplete(OnPlaySFX, new object[1]{"doorOpen"})); 

                         // The 4s title fade's callback enters 112 while the lever, door and
                         // spawns are still running.
                         HOTween.To(this, 4f, 
                        new TweenParms().Prop("currentTextAlpha", 1, false)  
                        .OnStepComplete(OnGoToNextSubSequence));

						//hide thorns
						
						for(int i=1; i<5; i++)
						{
							// barrotes1 to barrotes4 each get their renderer and collider
							// disabled, and the loop below spawns zombies at those same positions.
							Transform barrote = GameObject.Find("barrotes"+i).transform;
							barrote.renderer.enabled = false;
							barrote.collider.enabled = false;
						}
						

                        GameObject.Find("SandB_ParticleSystem").particleEmitter.emit = true;

                        //play enemies
                        for(int i =0;i<10; i++)
                        {
							// Random.Range with int arguments excludes the max, so spawns pick
							// barrotes1 to barrotes4, matching the four hidden above.
							GameObject enemy = Instantiate(Resources.Load("enemies/zombie1"), 
                                                           GameObject.Find("barrotes"+Random.Range(1,5)).transform.position, 
                                                           new Quaternion(0, 0, 0, 0)) as GameObject;
							// Every one of the ten spawns is activated, parented under Enemies,
							// and given chaseSpeed 10 and chaseDistance 1000.
							enemy.GetComponent<Enemy>().setActive(true);
							enemy.transform.parent = GameObject.Find("Enemies").transform;
							enemy.GetComponent<Enemy>().chaseSpeed = 10f;
                            enemy.GetComponent<Enemy>().chaseDistance = 1000f;
                        }
                        
                        
                        // Update's case 112 measures the player's distance against this target.
                        player.arrow_target = GameObject.Find("LevelExit").transform;
                        break;
                    
                    case 112:

                        // Lowers wall_door 3.5 units over 12s. Update enters 113 as soon as the
                        // player is within 4 units of LevelExit, whether or not the wall has
                        // finished.
                        HOTween.To(GameObject.Find("wall_door").transform, 12f, 
                        new TweenParms().Prop("position", new Vector3(0,-3.5f,0), true).Ease(EaseType.EaseOutQuad));
                         break;
                    

                    // Escape cutscene. With both the player and the camera script inactive, the
                    // player is teleported and walked by tween while the camera transform is
                    // tweened directly.
                    case 113:
                        player.setActive(false);
                        playerCamera.setActive(false);

                        player.setStateWhileInactive(Player.CharacterState.Walking);

                        player.transform.position = new Vector3(5f,1f,6f);
                        player.transform.LookAt(new Vector3(-1.554242f, -2.289351f, 6));

                        // The camera move's callback enters 114 after 3.4s, while the player's 13s
                        // walk keeps running.
                        HOTween.To(playerCamera.cameraTransform, 3.4f, 
                        new TweenParms().Prop("position", new Vector3(4.855782f,1.546056f, 5.911108f), false).Prop("rotation", new Vector3(37.56572f,271.3451f, -2.172852f), false).Ease(EaseType.EaseInOutQuad)
                        .OnStepComplete(OnGoToNextSubSequence));

                        // The walk has no callback; its end point is fixed in world space.
                        HOTween.To(player.transform, 13, 
                        new TweenParms().Prop("position", new Vector3(-1.779386f,-3.14435f,6.126057f), false));

                        sCinematicTitle = Translator.getString("escape");
                        setCinematicTitleAlpha(1,1f);
                        break;

                    case 114:
                     

						HOTween.To(playerCamera.cameraTransform, 5.9f, 
                        new TweenParms().Prop("position", new Vector3(2.561869f,4.533641f, 6.108013f), false).Prop("rotation", new Vector3(68.30397f,268.3363f, -4.662964f), false).Ease(EaseType.EaseInOutQuad));




                        sCinematicTitle = Translator.getString("loading");
                        // Black and title fade in together over 6s, and the completion loads the
                        // next level through OnLoadNextLevel.
                        HOTween.To(this, 6f, 
                        new TweenParms().Prop("currentBlackBGalpha", 1).Prop("currentTextAlpha", 1, false)  
                        .OnStepComplete(OnLoadNextLevel)); 
                        break;

                    #region level1_3
                    // Entered from the Level1_3 opening tween. Control returns, the camera eases
                    // in to 1.2, and arrowTrap's Translator starts its text. A pick within 2.3
                    // units of lock, set by the opening, enters 602.
                    case 601://battle

                        playerCamera.setTarget(player.transform);

                        player.setActive(true);

                        playerCamera.setActive(true);

                       

                        HOTween.To(playerCamera, 1.5f, 
                        new TweenParms().Prop("distance", 1.2f).Ease(EaseType.EaseInCubic));

                           
                        setCinematicTitleAlpha(0, 8f);

                        GameObject.Find("arrowTrap").transform.GetComponent<Translator>().OnLaunchStoryText();

                        break;

                    // The lock shrinks over 2s, then puerta_metal3 drops 2 units over 4s. That
                    // drop's callback enters 603 after about 6s.
                    case 602:
                       backgroundEffects.clip = Resources.Load("sounds/lockOpen") as AudioClip;
                       backgroundEffects.Play();

					   Sequence s3 = new Sequence(new SequenceParms());

					   s3.Append(HOTween.To(player.arrow_target, 2f, new TweenParms().Prop("localScale",  Vector3.zero, false)
					   .Ease(EaseType.EaseInExpo)
					   .OnStepComplete(OnPlaySFX, new object[1]{"doorOpen"}) ));

					   s3.Append(HOTween.To(GameObject.Find("puerta_metal3").transform, 4f, new TweenParms().Prop("position",  new Vector3(0,-2f,0), true)
					   .Ease(EaseType.EaseInBounce)
					   .OnStepComplete(OnGoToNextSubSequence) ));
					   s3.Play();

                        
                        // arrow_target is reassigned after the sequence has started. The shrink
                        // tween already holds the lock's transform, so the lock still shrinks.
                        player.arrow_target = GameObject.Find("Altar").transform;

                        sCinematicTitle = Translator.getString("altar");
                        // Zeroed first so the altar text starts invisible before it fades to 1
                        // over 3s.
                        currentTextAlpha = 0f;
                        setCinematicTitleAlpha(1,3f);
                        break;

                    // Entered when the door drop completes. Update's 603 then waits for exactly 5
                    // kills.
                    case 603: //kill 5 enemies

                        setCinematicTitleAlpha(0,2f);
                        
                        GameObject.Find("Enemies").BroadcastMessage("OnActivateEnemy");
                    break;


                    // The player's lamp and the Gun renderer are turned off, health is restored
                    // and the Clara mesh is shown. The camera then flies to ClaraCam over 6s, and
                    // the completion enters 605.
                    case 604:

                        player.activateLamp(false);
                        player.recoverFullHealth();
                        GameObject.Find("Gun").renderer.enabled = false;

                        // Clara must have a child named ClaraMesh with a renderer.
                        GameObject clara = GameObject.Find("Clara");
                        clara.transform.FindChild("ClaraMesh").renderer.enabled = true;

                        player.setActive(false);

                        playerCamera.setActive(false);

                        player.arrow_target = GameObject.Find("ClaraCam").transform;
                        player.arrow_target.GetComponent<Translator>().OnLaunchStoryText();

                        // OnStepComplete plays the sound and OnComplete advances the step. With a
                        // single loop, both fire at the end.
                        HOTween.To(playerCamera.cameraTransform, 6f, 
                        new TweenParms().Prop("position", player.arrow_target.position, false)
                        .Prop("rotation", player.arrow_target.rotation, false)
                        .OnStepComplete(OnPlaySFX, new object[1]{"wall_closing"})
                        .OnComplete(OnGoToNextSubSequence));

                    break;
                    
                    // Starts the story3_3 text and flies the camera to skyCam over 5s. The
                    // completion enters 606.
                    case 605:
                        GameObject.Find("story3_3").GetComponent<Translator>().OnLaunchStoryText();

                        player.arrow_target = GameObject.Find("skyCam").transform;
                        HOTween.To(playerCamera.cameraTransform, 5f, 
                        new TweenParms().Prop("position", player.arrow_target.position, false)
                        .Prop("rotation", player.arrow_target.rotation, false)
                        .OnComplete(OnGoToNextSubSequence));
                        break;

                    // Hides ClaraMesh again. The camera returns to ClaraCam in 6s, and then the
                    // altar's scale changes over 4s.
                    case 606: //bajar altar
                        GameObject.Find("ClaraMesh").renderer.enabled = false;

					    Sequence s4 = new Sequence(new SequenceParms());
                       

                        player.arrow_target = GameObject.Find("ClaraCam").transform;

						s4.Append(HOTween.To(playerCamera.cameraTransform, 6f, 
                        new TweenParms().Prop("position", player.arrow_target.position, false)
                        .Prop("rotation", player.arrow_target.rotation, false)
                        .OnStepComplete(OnPlaySFX, new object[1]{"stone_rock_grinding_slow-006"})));

						// Altar scale changes by (0, 0.24, 0), relative. The completion enters
						// 607, about 10s after 606 began.
						s4.Append(HOTween.To(GameObject.Find("Altar").transform, 4f, 
                        new TweenParms().Prop("localScale", new Vector3(0,0.24f,0), true).OnComplete(OnGoToNextSubSequence)));

						s4.Play();
                        break;

                    // Starts story3_4 and the BloodStream emitter, and fades to black over 5s
                    // before entering 608.
                    case 607:
                        GameObject.Find("story3_4").GetComponent<Translator>().OnLaunchStoryText();
                        GameObject.Find("BloodStream").particleEmitter.emit = true;

                        HOTween.To(this, 5f, 
                        new TweenParms().Prop("currentBlackBGalpha", 1, false)
                        .OnComplete(OnGoToNextSubSequence));
                        break;

                    // Clara and the player are placed at fixed world poses while the screen is
                    // black, and the player's GENuseObject animation plays once.
                    case 608:
                        GameObject.Find("ClaraMesh").renderer.enabled = true;

                        GameObject.Find("Clara").transform.position = new Vector3(2.200137f,0.8043067f,9.260828f);
                        GameObject.Find("Clara").transform.rotation = Quaternion.Euler(-0.4885101f, -78.78674f, 3.50531f);

                        player.transform.position = new Vector3(1.970858f,0.7997997f,8.89986f);
                        player.transform.rotation = Quaternion.Euler(0f, 2.82f, 0f);

                        player.animation["GENuseObject"].wrapMode = WrapMode.Once;
                        player.animation.Play("GENuseObject");

                        GameObject.Find("story3_5").GetComponent<Translator>().OnLaunchStoryText();

                        HOTween.To(this, 2f, 
                        new TweenParms().Prop("currentBlackBGalpha", 0, false));


                        // No relative flag is passed, so these are absolute end values. The
                        // completion enters 609 after 8s.
                        HOTween.To(playerCamera.cameraTransform, 8f, 
                        new TweenParms().Prop("position", new Vector3(4.437189f,1.080037f, 5.935352f)).Prop("rotation", new Vector3(27.95396f,-154.6673f, 22.57214f))
                        .OnComplete(OnGoToNextSubSequence));
                        break;
    

                    // End of this path. A 12s fade to black is followed by OnExitToMainMenu, which
                    // kills every tween and loads Intro.
                    case 609:
                        GameObject.Find("story3_6").GetComponent<Translator>().OnLaunchStoryText();
						sCinematicTitle = Translator.getString("thanks4p");
						setCinematicTitleAlpha(1,3f);

                        HOTween.To(this, 12f, 
						new TweenParms().Prop("currentBlackBGalpha", 1, false)
						.OnComplete(OnExitToMainMenu)); 
	
                    break;

                    #endregion


                    
                    #region level4
                    // Entered from the Level4 opening's camera tween. distance is set to 2 and
                    // then straight to 6, so the 1s tween to 2 starts from 6. Update waits here
                    // for 4 kills.
                    case 301:
                        playerCamera.distance = 2f;
                        playerCamera.setActive(true);
                        player.setActive(true);
                        setCinematicTitleAlpha(0,2f);

                        playerCamera.distance = 6f;
                        HOTween.To(playerCamera, 1f, 
                        new TweenParms().Prop("distance", 2));
                    break; 

                    // arrow_target becomes secretNumbers and its particles start. A pick within
                    // 2.3 units enters 303.
                    case 302: 
                        player.arrow_target = GameObject.Find("secretNumbers").transform;
                        player.arrow_target.particleSystem.Play();

                        break; 

                    // arrow_target is still secretNumbers, so its particles stop. The 1s fade to
                    // black enters 304.
                    case 303: //cutscene mode

                        player.setActive(false);
                        playerCamera.setActive(false);

                        player.arrow_target.particleSystem.Stop();

                        HOTween.To(this, 1f, 
                        new TweenParms().Prop("currentBlackBGalpha", 1)
                        .OnStepComplete(OnGoToNextSubSequence)); 

                        
                        break; 
		 
                    // Brings black back down over 0.5s, then crossfades the music out and
                    // cameraJohn's audio in over 4s. OnLaunchLabCinematic builds the camera tour
                    // and sets subsequence to 399.
                    case 304: //cambiar camara
                        HOTween.To(this, 0.5f, 
                        new TweenParms().Prop("currentBlackBGalpha", 0)); 
                            
                        HOTween.To(backgroundMusic, 4, 
                        new TweenParms().Prop("volume", 0)); 

                        GameObject.Find("cameraJohn").transform.GetComponent<AudioSource>().Play();
                        HOTween.To(GameObject.Find("cameraJohn").transform.GetComponent<AudioSource>(), 4, 
                        new TweenParms().Prop("volume", 1)); 

                        player.recoverFullHealth();
                        OnLaunchLabCinematic();
                        break; 

                    // Entered from the lab tour's final callback as 399 + 1. The player is moved
                    // to miniGamePosition and plays GENSwimming in PingPong mode, while the camera
                    // rides cameraTraveler along the bolt points.
                    case 400://launch mini game
                        backgroundMusic.Stop();

                        player.arrow_target = GameObject.Find("cameraTraveler").transform;

                        player.transform.position = GameObject.Find("miniGamePosition").transform.position;
                        player.transform.rotation = GameObject.Find("miniGamePosition").transform.rotation;

                        player.activateLamp(false);
                        player.setActive(false);  

                        GameObject.Find("Gun").renderer.enabled = false;
                        
                        player.gameObject.animation["GENSwimming"].wrapMode = WrapMode.PingPong;
                        player.gameObject.animation.Play("GENSwimming");

                        // DestroyImmediate is used so that later Finds in this frame no longer see
                        // the zombie.
                        DestroyImmediate(GameObject.Find("Zombie"));


                        HOTween.To(this, 0.5f, 
                        new TweenParms().Prop("currentBlackBGalpha", 0)); 

                        Sequence anim = new Sequence(new SequenceParms());

                        playerCamera.setTarget(player.arrow_target);

                        // The rail visits the Lightbolt1 to Lightbolt3 positions at 2s per leg, so
                        // one pass takes 6s before YoyoInverse runs it back.
                        for(int i=1; i<4;i++)
                        {
                            Transform railPoint = GameObject.Find("Lightbolt"+i).transform;

                            anim.Append(HOTween.To(player.arrow_target, 2f, new TweenParms().Prop("position",  railPoint.position, false)
                            .Prop("rotation", railPoint.rotation, false) ));
                        }

                        playerCamera.setActive(true);

                        sCinematicTitle = Translator.getString("actionLab");
                        currentTextAlpha = 1;

                        // Loops forever (-1) back and forth along the three bolt points, until
                        // HOTween.Kill or a level load.
                        anim.loops = -1;
                        anim.loopType = LoopType.YoyoInverse;

                        anim.Play();
                    break; 

                    // Entered when Update's bolt loop breaks at index 3. With the camera script
                    // off, the camera flies to cameraJohn over 6s and then enters 402, while the
                    // story text and both sparkle emitters start.
                    case 401://launch jhon camera
                        playerCamera.setActive(false);
                        player.arrow_target = GameObject.Find("cameraJohn").transform;

                        HOTween.To(playerCamera.cameraTransform, 6f, 
                        new TweenParms().Prop("position", player.arrow_target.position, false).Prop("rotation",player.arrow_target.rotation, false).OnComplete(OnGoToNextSubSequence));
                       
                        player.arrow_target.GetComponent<Translator>().OnLaunchStoryText();


                        GameObject.Find("SparkleParticles").particleEmitter.emit = true;
                       GameObject.Find("SparkleParticlesSecondary").particleEmitter.emit = true;

                        // Hides the actionLab title set at step 400.
                        currentTextAlpha = 0;

                        break; 

                    // An 8s fade to black whose completion loads the next level.
                    case 402: //climax final  
                        HOTween.To(this, 8f, 
                        new TweenParms().Prop("currentBlackBGalpha", 1).OnComplete(OnLoadNextLevel));
                    break; 
                    #endregion


                    #region level1_2_1
                    // Entered from the Level1_2_1 opening tween. Control returns, the arrow points
                    // to FirstDoor, and a pick within 2.3 units enters 502.
                    case 501:

                        playerCamera.setTarget(player.transform);
                        
                        player.setActive(true);
    
                        playerCamera.setActive(true);

                       

                        HOTween.To(playerCamera, 1.5f, 
                        new TweenParms().Prop("distance", 1.2f).Ease(EaseType.EaseInCubic));


                        player.arrow_target = GameObject.Find("FirstDoor").transform;

                        setCinematicTitleAlpha(0,6f);
                        break;

                    case 502: //fin
                        // Deactivation is broadcast only when "Enemies" has children.
                        if(GameObject.Find("Enemies").transform.childCount > 0)
                        {
                            GameObject.Find("Enemies").BroadcastMessage("OnDeActivateEnemy");
                        }

                        player.setActive(false);

                        playerCamera.setTarget(player.arrow_target);
                        playerCamera.distance = 2.32f;


                        backgroundEffects.clip = Resources.Load("sounds/old-door-open-2") as AudioClip;
                        backgroundEffects.Play();

                        // The door turns 0.9 degrees about y, relative, over 4s, while black fades
                        // in over 4.4s and then loads the next level.
                        HOTween.To(player.arrow_target, 4f, 
                        new TweenParms().Prop("rotation",  new Vector3(0f, 0.9f, 0f), true));

                        // Zeroed first so the fade to 1 always runs its full range.
                        currentBlackBGalpha = 0f;
                        HOTween.To(this, 4.4f, 
                        new TweenParms().Prop("currentBlackBGalpha", 1)
                        .OnStepComplete(OnLoadNextLevel));


                        break;
                    #endregion

                    #region level1_0_2
                    // Same entry as 501, but arrow_target keeps exitToFinal2 from the Level1_0_2
                    // opening, and a pick within 2.3 units of it enters 512.
                    case 511:

                        playerCamera.setTarget(player.transform);

                        player.setActive(true);

                        playerCamera.setActive(true);

                        

                        HOTween.To(playerCamera, 1.5f, 
                        new TweenParms().Prop("distance", 1.2f).Ease(EaseType.EaseInCubic));


                        setCinematicTitleAlpha(0,6f);
                        break;

                    // Exit for Level1_0_2, the same pattern as 502, applied to exitToFinal2.
                    case 512: //fin
                        if(GameObject.Find("Enemies").transform.childCount > 0)
                        {
                            GameObject.Find("Enemies").BroadcastMessage("OnDeActivateEnemy");
                        }

                        player.setActive(false);

                        playerCamera.setTarget(player.arrow_target);
                        playerCamera.distance = 2.32f;


                        backgroundEffects.clip = Resources.Load("sounds/old-door-open-2") as AudioClip;
                        backgroundEffects.Play();

                        HOTween.To(player.arrow_target, 4f, 
                        new TweenParms().Prop("rotation",  new Vector3(0f, 0.9f, 0f), true));

                        currentBlackBGalpha = 0f;
                        HOTween.To(this, 4.4f, 
                        new TweenParms().Prop("currentBlackBGalpha", 1)
                        .OnStepComplete(OnLoadNextLevel));


                        break;
                    #endregion

                    #region level1_0
                    // Entered from the Level1_0 opening's camera tween. The lock game then runs
                    // against FirstDoor, through Update's reset, OnPlayerWantToPick's progress and
                    // OnGUI's bar.
                    case 201:
                        player.arrow_target = GameObject.Find("FirstDoor").transform;

                        playerCamera.setTarget(player.transform);

                        player.setActive(true);

                        HOTween.To(playerCamera, 2f, 
                        new TweenParms().Prop("distance", 1.2f).Ease(EaseType.EaseInCubic));

                        currentTextFGAlpha = 0f;
                        setCinematicTitleAlpha(0,2f);
                        break;

                    // Entered when lock progress passes 0.9. FirstDoor swings to 147 degrees about
                    // y, absolute, and the arrow moves to brick_opener.
                    case 202:
                        currentTextFGAlpha = 0f;
                        setCinematicTitleAlpha(0,0.1f);

                        // The star child marks a door that can still be used. Destroying it
                        // immediately also lets later FindChild("star") checks return null.
                        DestroyImmediate(player.arrow_target.FindChild("star").gameObject);

                        HOTween.To(player.arrow_target, 3.2f, 
                        new TweenParms().Prop("rotation",  new Vector3(0f, 147f, 0f)).Ease(EaseType.EaseOutCirc));

                        backgroundEffects.Stop();
                        backgroundEffects.volume = 0.6f;
                        backgroundEffects.clip = Resources.Load("sounds/old-door-open-2") as AudioClip;
                        backgroundEffects.Play();

                        player.arrow_target = GameObject.Find("brick_opener").transform;
                        break;

                    // Entered from a pick within 2.3 units of brick_opener. Its star is removed,
                    // and the brick slides 0.06 units over 6s before entering 204.
                    case 203:
                        DestroyImmediate(player.arrow_target.FindChild("star").gameObject);

                        backgroundEffects.clip = Resources.Load("sounds/stone_rock_grinding_slow-006") as AudioClip;
                        backgroundEffects.Play();

                        HOTween.To(player.arrow_target, 6f, 
                        new TweenParms().Prop("position", new Vector3(0.06f,0f,0f), true)
                        .OnStepComplete(OnGoToNextSubSequence));
                        break;

                    // Fire needs at least two children with ParticleEmitters and an AudioSource.
                    // Fire moves to a fixed local position over 20s while puerta_metal4 lowers 3
                    // units. The Fire tween's callback enters 205, and Update's 204 case applies
                    // damage meanwhile.
                    case 204:
                        GameObject.Find("Fire").transform.GetChild(0).GetComponent<ParticleEmitter>().enabled = true;
                        GameObject.Find("Fire").transform.GetChild(1).GetComponent<ParticleEmitter>().enabled = true;
                        GameObject.Find("Fire").GetComponent<AudioSource>().Play();

                        sCinematicTitle = Translator.getString("firerun");
                        setCinematicTitleAlpha(1,1f);

                        HOTween.To(GameObject.Find("puerta_metal4").transform, 20f, 
                        new TweenParms().Prop("localPosition", new Vector3(0f,-3f,0f), true));

                        HOTween.To(GameObject.Find("Fire").transform, 20f, 
                        new TweenParms().Prop("localPosition", new Vector3(-2.379986f,0.1516683f,2.474487f), false)
                        .OnStepComplete(OnGoToNextSubSequence));

                        player.arrow_target = GameObject.Find("puerta_metal4").transform;
                        break;

                    // Fire is removed and the arrow moves to MobDungeonTextureA5. A pick within
                    // 2.3 units of it enters 206.
                    case 205:
                        DestroyImmediate(GameObject.Find("Fire"));

                        setCinematicTitleAlpha(0,1f);

                        player.arrow_target = GameObject.Find("MobDungeonTextureA5").transform;
                        break;

                    // Exit for Level1_0. The camera frames the door at distance 4, the door turns
                    // 6 degrees, and black fades over 4s before the next level loads.
                    case 206:
                        if(GameObject.Find("Enemies").transform.childCount > 0)
                        {
                            GameObject.Find("Enemies").BroadcastMessage("OnDeActivateEnemy");
                        }

                        player.setActive(false);

                        playerCamera.setTarget(player.arrow_target);
                        playerCamera.distance = 4f;

                        backgroundEffects.clip = Resources.Load("sounds/old-door-open-2") as AudioClip;
                        backgroundEffects.Play();

                        HOTween.To(player.arrow_target, 4f, 
                        new TweenParms().Prop("rotation",  new Vector3(0f, 6f, 0f), true));

                        HOTween.To(this, 4f, 
                        new TweenParms().Prop("currentBlackBGalpha", 1).OnStepComplete(OnLoadNextLevel));
                        break;
                    #endregion
                    
                    #region level1_1
                    // Entered from the Level1_1 opening tween. arrow_target is brick_secret1, and
                    // pick case 211 handles both secret bricks.
                    case 211: 
                        playerCamera.setTarget(player.transform);

                        player.setActive(true);

                        playerCamera.setActive(true);


                        player.arrow_target = GameObject.Find("brick_secret1").transform;

                        HOTween.To(playerCamera, 2f, 
                        new TweenParms().Prop("distance", 1.2f).Ease(EaseType.EaseInCubic));


                        currentTextFGAlpha = 0f;
                        setCinematicTitleAlpha(0,2f);
                        break;

                    // Entered once both brick stars are gone. The arrow moves to palanca1 and the
                    // lever puzzle in pick case 212 begins.
                    case 212:

                        player.arrow_target = GameObject.Find("palanca1").transform;

                        // Pre-opens the second door to its final angle without animation.
                        GameObject.Find("SecondDoor").transform.rotation = Quaternion.Euler(0f,260,0f);

                        // The title snaps to 1 and then fades to 0 over 8s.
                        sCinematicTitle = Translator.getString("palancas_game");
                        currentTextAlpha = 1;

                        setCinematicTitleAlpha(0,8f);
                        break;

                    // Entered when the levers match story_puzzle_sol. lock_1_1 is removed,
                    // secret_zombie1_2_1 to _3 are activated, puerta_metal2 rises 1.77 units, and
                    // the arrow moves to Chest1.
                    case 213:
                        DestroyImmediate(GameObject.Find("lock_1_1"));

                        for(int i=1; i<4;i++)
                        {
                            GameObject.Find("secret_zombie1_2_"+i).GetComponent<Enemy>().setActive(true);
                        }

                        HOTween.To(GameObject.Find("puerta_metal2").transform, 6f, 
                        new TweenParms().Prop("localPosition",  new Vector3(0f, 1.77f, 0f), true));

                        backgroundEffects.clip = Resources.Load("sounds/doorOpen") as AudioClip;
                        backgroundEffects.Play();
                        player.arrow_target = GameObject.Find("Chest1").transform;
                        break;

                    // Entered from a pick within 2.3 units of Chest1. It opens the chest, flies
                    // the key to the player and sends the arrow back to FirstDoor.
                    case 214: //open secret door and abrir chest

                        sCinematicTitle = Translator.getString("goBack1_1");

                        backgroundEffects.clip = Resources.Load("sounds/lockOpen") as AudioClip;
                        backgroundEffects.Play();

                        // The sequence runs 1 + 1 + 0.5 + 3 = 5.5s before its last tween enters
                        // 215.
                        Sequence s5 = new Sequence(new SequenceParms());
                        
                        s5.Append(HOTween.To(GameObject.Find("Chest1:cover").transform, 1f, 
                        new TweenParms().Prop("rotation", new Vector3(-45,0,0), true).Ease(EaseType.EaseOutQuad) ));
                        
                        s5.Append(HOTween.To(GameObject.Find("silver_key").transform, 1f, 
                        new TweenParms().Prop("position", player.transform.position + Vector3.up, false)));
                        
                        s5.Append(HOTween.To(GameObject.Find("silver_key").transform, 0.5f, 
                        new TweenParms().Prop("localScale", Vector3.zero, false).Ease(EaseType.EaseOutQuint)));
                        
                        s5.Append(HOTween.To(this, 3f, 
                        new TweenParms().Prop("currentTextAlpha", 1, false)  
                        .OnStepComplete(OnGoToNextSubSequence))); 

                        // arrow_target switches before Play. The sequence's tweens already hold
                        // their own transforms, so this does not affect them.
                        player.arrow_target = GameObject.Find("FirstDoor").transform;
                        s5.Play();

                        // i takes the values 1 and 2, activating secret_zombie3_1 and
                        // secret_zombie3_2.
                        for(int i=1; i<3;i++)
                        {
                            GameObject.Find("secret_zombie3_"+i).GetComponent<Enemy>().OnActivateEnemy();
                        }

                    break;

                    // Only fades the title. A pick within 2.3 units of FirstDoor enters 216.
                    case 215:
                        setCinematicTitleAlpha(0,4f);

                    break;

                    // Exit for Level1_1, turning FirstDoor 6 degrees at camera distance 2.3.
                    case 216:
                        if(GameObject.Find("Enemies").transform.childCount > 0)
                        {
                            GameObject.Find("Enemies").BroadcastMessage("OnDeActivateEnemy");
                        }

                        player.setActive(false);

                        playerCamera.setTarget(player.arrow_target);
                        playerCamera.distance = 2.3f;

                        backgroundEffects.clip = Resources.Load("sounds/old-door-open-2") as AudioClip;
                        backgroundEffects.Play();

                        HOTween.To(player.arrow_target, 4f, 
                        new TweenParms().Prop("rotation",  new Vector3(0f, 6f, 0f), true));

                        HOTween.To(this, 4f, 
                        new TweenParms().Prop("currentBlackBGalpha", 1).OnStepComplete(OnLoadNextLevel));

                    break;
                    #endregion

                    #region level1_0_1
                    // Entered from the Level1_0_1 opening tween. The arrow points to ExitDoor, and
                    // a pick within 2.3 units enters 222.
                    case 221:
                        playerCamera.setTarget(player.transform);

                        player.setActive(true);

                        playerCamera.setActive(true);


                        player.arrow_target = GameObject.Find("ExitDoor").transform;

                        HOTween.To(playerCamera, 2f, 
                        new TweenParms().Prop("distance", 1.2f).Ease(EaseType.EaseInCubic));

                        currentTextFGAlpha = 0f;
                        setCinematicTitleAlpha(0,2f);
                        break;
                        
                    // Exit for Level1_0_1, turning ExitDoor 6 degrees at camera distance 2.3.
                    case 222: //fin
                        if(GameObject.Find("Enemies").transform.childCount > 0)
                        {
                            GameObject.Find("Enemies").BroadcastMessage("OnDeActivateEnemy");
                        }

                        player.setActive(false);

                        playerCamera.setTarget(player.arrow_target);
                        playerCamera.distance = 2.3f;


                        backgroundEffects.clip = Resources.Load("sounds/old-door-open-2") as AudioClip;
                        backgroundEffects.Play();

                        HOTween.To(player.arrow_target, 4f, 
                        new TweenParms().Prop("rotation",  new Vector3(0f, 6f, 0f), true));

                        HOTween.To(this, 4f, 
                        new TweenParms().Prop("currentBlackBGalpha", 1).OnStepComplete(OnLoadNextLevel));


                        break;
                    #endregion 
                     
                    #region level1_2 
                    // The Level1_2 opening starts at 229, so its zoom callback lands here. The
                    // arrow points to Room1Door.
                    case 230:
                        playerCamera.setTarget(player.transform);

                        player.setActive(true);

                        playerCamera.setActive(true);

                       

                        HOTween.To(playerCamera, 1.5f, 
                        new TweenParms().Prop("distance", 1.2f).Ease(EaseType.EaseInCubic));


                        player.arrow_target = GameObject.Find("Room1Door").transform;

                        setCinematicTitleAlpha(0,6f);
                        break;

                    // Entered from a pick near Room1Door. The door turns -110 degrees, relative;
                    // its star is removed and SecondDoor's star starts.
                    case 231:
                        HOTween.To(player.arrow_target, 2f, 
                        new TweenParms().Prop("rotation",  new Vector3(0f, -110, 0f), true));
                        // arrow_target still refers to Room1Door here, because it is reassigned
                        // two statements later.
                        DestroyImmediate(player.arrow_target.FindChild("star").gameObject);

                        backgroundEffects.clip = Resources.Load("sounds/doorOpen") as AudioClip;
                        backgroundEffects.Play();

                        player.arrow_target = GameObject.Find("SecondDoor").transform;

                        player.arrow_target.FindChild("star").particleSystem.Play();
                        break;

                    // Entered from a pick near SecondDoor. The arrow moves to brick4, but pick
                    // case 232 decides for itself which brick is which.
                    case 232:
                        DestroyImmediate(player.arrow_target.FindChild("star").gameObject);

                        backgroundEffects.clip = Resources.Load("sounds/old-door-open-2") as AudioClip;
                        backgroundEffects.Play();

                        HOTween.To(player.arrow_target, 2f, 
                        new TweenParms().Prop("rotation",  new Vector3(0f, -100, 0f), true));

                        player.arrow_target = GameObject.Find("brick4").transform;
                    break;

                    // Entered from a pick on the brick held in safeBrick. ThirdDoor snaps to -33
                    // degrees and the arrow moves to SilverLamp.
                    case 233:
                        GameObject.Find("ThirdDoor").transform.rotation = Quaternion.Euler(0f, -33f, 0f);

                        backgroundEffects.clip = Resources.Load("sounds/doorOpen") as AudioClip;
                        backgroundEffects.Play();

                        player.arrow_target = GameObject.Find("SilverLamp").transform;

                        sCinematicTitle = Translator.getString("goSilverLamp");
                        currentTextAlpha = 1;

                        setCinematicTitleAlpha(0,8f);
                        break;
                    
                    // Entered from a pick near SilverLamp. The note shows over the gold overlay on
                    // a 1 + 4 + 16 + 2 = 23s schedule, then the lamp flies to the player over 2.4s
                    // and enters 235. Clicking the note instead kills every tween, clears the
                    // overlay and enters 235 at once.
                    case 234:
                        
                        player.setActive(false);
                        currentNote = "lampnote";

                        Sequence s6 = new Sequence(new SequenceParms());
                        s6.Append(HOTween.To(this, 1f, 
                        new TweenParms().Prop("currentVintageBGa", 1)));
                        
                        s6.Append(HOTween.To(this, 4f, 
                        new TweenParms().Prop("currentTextFGAlpha", 1)));
                        
                        s6.Append(HOTween.To(this, 16f, 
                        new TweenParms().Prop("currentTextFGAlpha", 0)));

                        s6.Append(HOTween.To(this, 2f, 
                        new TweenParms().Prop("currentVintageBGa", 0)));

                        // The end point is captured now, where the player stood when 234 began.
                        s6.Append(HOTween.To(player.arrow_target, 2.4f, 
                        new TweenParms().Prop("position", player.transform.position, false).Ease(EaseType.EaseInExpo).OnStepComplete(OnGoToNextSubSequence) )); 
                        s6.Play();

                        GameObject.Find("LampPickSparks").particleEmitter.enabled = true;

                    break;

                    // Restores control, activates zombie2, removes SilverLamp and turns the lamp
                    // on, tweening lamppower to 100. Clearing currentNote switches the note layer
                    // off.
                    case 235:

                        GameObject.Find("zombie2").GetComponent<Enemy>().setActive(true);

                        sCinematicTitle = Translator.getString("gotSilverLamp");
                        currentTextAlpha = 1;

                        player.arrow_target = GameObject.Find("FourthDoor").transform;

                        player.arrow_target.FindChild("star").particleSystem.Play();
                        
                        player.setActive(true);
                        playerCamera.setTarget(player.transform);

                        setCinematicTitleAlpha(0,8f);

                        DestroyImmediate(GameObject.Find("SilverLamp"));
                        
                        player.activateLamp(true);

                        HOTween.To(player, 1.3f, 
                        new TweenParms().Prop("lamppower", 100, false).Ease(EaseType.EaseOutElastic));

                        currentNote = string.Empty;
                        break;

                    // Entered from a pick near FourthDoor. The door turns 75 degrees, the arrow
                    // moves to ExitDoor, and every enemy under Enemies is activated.
                    case 236:

                        DestroyImmediate(player.arrow_target.FindChild("star").gameObject);
                        
                        HOTween.To(player.arrow_target, 1.55f, 
                        new TweenParms().Prop("rotation",  new Vector3(0f, 75f, 0f), true));

                        player.arrow_target = GameObject.Find("ExitDoor").transform;
                        player.arrow_target.FindChild("star").particleSystem.Play();

                        GameObject.Find("Enemies").BroadcastMessage("OnActivateEnemy");
                    break;
                      
                    // Exit for Level1_2, entered from a pick near ExitDoor. The camera frames it
                    // and black fades over 4s before the next level loads.
                    case 237:

                        if(GameObject.Find("Enemies").transform.childCount > 0)
                        {
                            GameObject.Find("Enemies").BroadcastMessage("OnDeActivateEnemy");
                        }

                        player.setActive(false);

                        playerCamera.setTarget(player.arrow_target);
                        playerCamera.distance = 2.32f;


                        backgroundEffects.clip = Resources.Load("sounds/old-door-open-2") as AudioClip;
                        backgroundEffects.Play();

                        HOTween.To(this, 4f, 
                        new TweenParms().Prop("currentBlackBGalpha", 1).OnStepComplete(OnLoadNextLevel));

                    break;
                    #endregion
                }

                break;


        }
    }
    
    /// <summary>
    /// Kills all tweens before loading so that no callback runs on objects that have been
    /// destroyed.
    /// </summary>
    [ContextMenu("5OnExitToMainMenu")]
    public void OnExitToMainMenu()
    {
      
        HOTween.Kill();
        Application.LoadLevel("Intro");

    }
    
    /// <summary>
    /// Moves the main camera through each child of LevelStories in order. Children with a
    /// Translator trigger their text on arrival and get 3 to 6 seconds; others get 2 to 5. The
    /// player walk uses the summed time, e.g. 4.4 + 3 + 2 = 9.4s for two stories with zero random
    /// extra. Random.Range(0, i%4) excludes its max, so child 0 always gets 0 extra.
    /// </summary>
    private void OnLaunchLabCinematic()
    {
        // The starting value covers the door sequence and the closing fade: four 0.6s tweens make
        // 2.4s, plus the final 2s black fade, 4.4s in total.
        float finalDelay = 4.4f;

        Translator.showStories = true;

        // Looked up again by name instead of through the cached levelStories field.
        Transform storiesHolder = GameObject.Find("LevelStories").transform;

        Sequence sequence = new Sequence(new SequenceParms());
        //launch doors animation

        Transform myCamera = Camera.main.transform;
        // door_part_a's scale drops 0.2139809 on y, relative, and scifidoor plays when it
        // finishes.
        sequence.Append(HOTween.To(GameObject.Find("door_part_a").transform, 0.6f, new TweenParms().Prop("localScale" , new Vector3(0,-0.2139809f,0), true).OnStepComplete(OnPlaySFX, new object[1]{"scifidoor"})));

        sequence.Append(HOTween.To(GameObject.Find("door_part_b").transform, 0.6f, new TweenParms().Prop("localScale" , new Vector3(-0.9928316f,0,0), true)));

        sequence.Append(HOTween.To(GameObject.Find("door_part_a").transform, 0.6f, new TweenParms().Prop("localPosition" , new Vector3(0,-1.33f,0), true).Ease(EaseType.EaseOutBounce)));

        sequence.Append(HOTween.To(GameObject.Find("door_part_b").transform, 0.6f, new TweenParms().Prop("localPosition" , new Vector3(0,1.33f,0), true).Ease(EaseType.EaseOutBounce)));

        // Each child appends one camera leg, so the tour follows the children's order in the
        // hierarchy.
        for(int i = 0; i<storiesHolder.childCount;i++)
        {
            Transform story = storiesHolder.GetChild(i);
            Translator storyText = story.GetComponent<Translator>();

            float delay = 0;
            
			if(storyText != null)
			{
				// -1 means no distance check can pass, so stories here only appear through
				// OnLaunchStoryText.
				storyText.showStoryDistance = -1f;
				// i%4 caps the random extra. Child 5 gives Range(0,1), which is always 0, while
				// child 3 gives Range(0,3), which is 0, 1 or 2 seconds.
				delay = 3f + Random.Range(0,i%4);

				sequence.Append(HOTween.To(myCamera, delay, new TweenParms().
                                           Prop("position", story.position, false).
                                           Prop("rotation", story.rotation, false).
                                           OnStepComplete(storyText.OnLaunchStoryText)));
			}
			else
			{
				delay = 2f + Random.Range(0,i%4);
				sequence.Append(HOTween.To(myCamera, delay, new TweenParms().
                                           Prop("position", story.position, false).
                                           Prop("rotation", story.rotation, false) ));
			}
            
            finalDelay += delay;
        }

		// This fade's OnComplete increments subsequence, so the value must already be 399 when it
		// fires. The assignment at the end of this method happens long before the roughly
		// finalDelay seconds the sequence takes.
		sequence.Append(HOTween.To(this, 2f, 
		new TweenParms().Prop("currentBlackBGalpha", 1)
		.OnComplete(OnGoToNextSubSequence)));

       
        sequence.Play();

        // The player walks to cameraTraveler over finalDelay, the same length as the sequence, so
        // the walk and the tour end together.
        player.setStateWhileInactive(Player.CharacterState.Sneaking);
         Transform parkAt = GameObject.Find("cameraTraveler").transform;
         player.transform.LookAt(parkAt);

        HOTween.To(player.transform, finalDelay, 
        new TweenParms().Prop("position", parkAt.position).Ease(EaseType.EaseInOutBack));
        
        // Set after the sequence is built so that its final OnComplete increments to 400 and
        // starts the minigame.
        subsequence = 399;
    }

    /// <summary>
    /// Absolute tween of currentTextAlpha. Callers set sCinematicTitle first, so the new text
    /// appears as it fades in.
    /// </summary>
    private void setCinematicTitleAlpha(float alpha, float time)
    {
        HOTween.To(this, time, 
		new TweenParms().Prop("currentTextAlpha", alpha, false));
    }

    /// <summary>
    /// Public so that HOTween can call it as an OnStepComplete handler with a TweenEvent.
    /// </summary>
    public void OnPlaySFX(TweenEvent data)
    {
        // Expects the parms object array created at each OnStepComplete call site, with the sound
        // name in slot 0.
        backgroundEffects.clip = Resources.Load("sounds/" + data.parms[0]) as AudioClip;
        backgroundEffects.Play();
    }

    /// <summary>
    /// Scene-specific opening. Every named case except Intro and Level0 sets levelState to
    /// GAME_MISSION and subsequence one below its first step, then starts a tween whose callback
    /// enters that step. Level0 instead calls OnGoToNextSubSequence directly from 0.
    /// </summary>
    private void OnLaunchCinematics()
    {
        switch(levelState)
        {
            case LevelStates.GAME_MISSION_INTRO:
			// Dispatch is by scene name, so renaming a scene silently skips its intro.
			switch(Application.loadedLevelName)
			{
                // The Intro scene runs no story here.
                case "Intro":
                    break;
    
                // Level0 stays in GAME_MISSION_INTRO and runs intro steps 1 to 6 before switching
                // to mission step 100.
                case "Level0": 
                    
                    GameObject.Find("SandB_ParticleSystem").particleEmitter.emit = false;
                    
                    player.setActive(false);
                    player.changeFootStepAudio(Resources.Load("sounds/Footstep_water") as AudioClip);

                    // Starting at 0 means the direct call below enters intro step 1.
                    subsequence = 0;
                    currentBlackBGalpha = 1f;
                    currentTextAlpha = 0f;
                    currentVintageBGa= 0f;

                    sCinematicTitle = Translator.getString("game_intro");

                    backgroundAtmosphere.clip = Resources.Load("sounds/distant_storm") as AudioClip;
                    backgroundAtmosphere.loop = true;
                    backgroundAtmosphere.volume = 0.42f;
                    backgroundAtmosphere.Play();

                    OnGoToNextSubSequence();                
                    break;

                //LEVEL1_0
                case "Level1_0": 


                    player.setActive(false);
                    player.setStateWhileInactive(Player.CharacterState.Idle);

                    // Switching state before the zoom's callback fires ensures the callback enters
                    // mission step 201.
                    levelState = LevelStates.GAME_MISSION;

                     //drop door sound
                    backgroundEffects.clip = Resources.Load("sounds/wall_closing") as AudioClip;
                    backgroundEffects.loop = false;
                    backgroundEffects.volume = 0.4f;
                    backgroundEffects.Play();

                    playerCamera.setTarget(GameObject.Find("thornStorm").transform) ;
                    playerCamera.setActive(true);

                    subsequence = 200;
                    sCinematicTitle = Translator.getString("intro_1_0");

                    Translator.showStories = true;

                    setCinematicTitleAlpha(1,1f);
                    // The 2.2s zoom's callback enters 201.
                    HOTween.To(playerCamera, 2.2f, 
                                new TweenParms().Prop("distance", 1).Ease(EaseType.EaseOutCubic)
                                .OnStepComplete(OnGoToNextSubSequence));
                    break;
                
                //LEVEL1_1
                case "Level1_1":

                    // Offset so the first increment enters 211.
                    subsequence = 210;

                    player.setActive(false);
                    player.setStateWhileInactive(Player.CharacterState.Idle);

                    levelState = LevelStates.GAME_MISSION;

                    backgroundEffects.clip = Resources.Load("sounds/old-door-open-2") as AudioClip;
                    backgroundEffects.loop = false;
                    backgroundEffects.volume = 0.4f;
                    backgroundEffects.Play();

                    playerCamera.setActive(true);

                    //puzlzle solution
                    if(UnityEngine.Random.Range(0,101) > 50) 
                    {
                        // Range(0,101) returns 0 to 100, so each roll exceeds 50 for 50 of 101
                        // values. The first roll picks 2_2 about half the time, the second picks
                        // 2_3 about a quarter of the time, and otherwise the story set on
                        // story_puzzle_sol in the scene stays.
                        GameObject.Find("story_puzzle_sol").GetComponent<Translator>().story = Translator.Stories.LEVEL1_STORY_2_2;
                    }
                    else if(UnityEngine.Random.Range(0,101) > 50)
                    {
                        GameObject.Find("story_puzzle_sol").GetComponent<Translator>().story = Translator.Stories.LEVEL1_STORY_2_3;
                    }

                    playerCamera.distance = 8f;

                    HOTween.To(playerCamera, 0.4f, 
                                new TweenParms().Prop("distance", 2).Ease(EaseType.EaseOutCubic)
                                .OnStepComplete(OnGoToNextSubSequence));
                    
                    sCinematicTitle = Translator.getString("intro_1_1");

                    Translator.showStories = true;

                    setCinematicTitleAlpha(1,1f);
                    break;

                //LEVEL1_0_1
                case "Level1_0_1": //FirstDoor


                    subsequence = 220;

                    player.setActive(false);
                    player.setStateWhileInactive(Player.CharacterState.Idle);

                    levelState = LevelStates.GAME_MISSION;

                    backgroundEffects.clip = Resources.Load("sounds/old-door-open-2") as AudioClip;
                    backgroundEffects.loop = false;
                    backgroundEffects.volume = 0.4f;
                    backgroundEffects.Play();

                    playerCamera.setTarget(GameObject.Find("FirstDoor").transform);
                    playerCamera.setActive(true);
                    sCinematicTitle = Translator.getString("intro_1_0_1");

                    Translator.showStories = true;

                    setCinematicTitleAlpha(1,1f);
                    HOTween.To(playerCamera, 2.2f, 
                    new TweenParms().Prop("distance", 1).Ease(EaseType.EaseOutCubic)
                    .OnStepComplete(OnGoToNextSubSequence));
                    break;
                
                //LEVEL1_2
                case "Level1_2": //HiddenWall

                    // Offset so the first increment enters 230.
                    subsequence = 229;
                    player.setActive(false);
                    player.setStateWhileInactive(Player.CharacterState.Idle);

                    levelState = LevelStates.GAME_MISSION;

					backgroundEffects.clip = Resources.Load("sounds/stone_rock_grinding_slow-006") as AudioClip;
					backgroundEffects.loop = false;
					backgroundEffects.volume = 0.4f;
					backgroundEffects.Play();

                    playerCamera.transform.LookAt(GameObject.Find("hiddenwall").transform);
                    sCinematicTitle = Translator.getString("intro_1_2");

                    Translator.showStories = true;

                    setCinematicTitleAlpha(1,1f);

					playerCamera.distance = 4f;

                    HOTween.To(playerCamera, 1.55f, 
                    new TweenParms().Prop("distance", 2).Ease(EaseType.EaseOutCubic)
                    .OnStepComplete(OnGoToNextSubSequence));

                    // hiddenwall turns -90 degrees about y, relative, in step with the 1.55s zoom.
                    HOTween.To(GameObject.Find("hiddenwall").transform, 1.55f, 
                    new TweenParms().Prop("rotation", new Vector3(0,-90,0), true));

			
					//art story
					
					if(UnityEngine.Random.Range(0,101) > 50) 
					{
						// Set in about half the openings, for 51 to 100 out of 0 to 100. Pick case
						// 232 treats any story other than 4_1 as making brick4 the brick held in
						// safeBrick.
						GameObject.Find("artHelp").GetComponent<Translator>().story = Translator.Stories.LEVEL1_STORY_4_2;
                    }
  
                    break;

                case "Level4":
                
                    subsequence = 300;
                    playerCamera.distance = 5f;
                    playerCamera.setTarget(player.transform);
                    // The camera script stays inactive while its transform is placed and tweened.
                    // Step 301 reactivates it.
                    playerCamera.setActive(false);

                sCinematicTitle = Translator.getString("intro_4_1");

                Translator.showStories = true;

                setCinematicTitleAlpha(1,1f);

                playerCamera.transform.position = new Vector3(-6.6f,1.065505f,-1.746516f);
                    playerCamera.transform.rotation = Quaternion.Euler(3.18f,80.05f,0);

                    levelState = LevelStates.GAME_MISSION;

                    currentBlackBGalpha = 1f;
                    HOTween.To(this, 1f, 
                    new TweenParms().Prop("currentBlackBGalpha", 0, false));

                    // The 4s camera tween's callback enters 301.
                    HOTween.To(playerCamera.cameraTransform, 4f, 
                    new TweenParms().Prop("position", new Vector3(-7.044816f,1.065505f,-1.746516f), false).Prop("rotation", new Vector3(3.18f,80.05f,0), false)
                    .OnStepComplete(OnGoToNextSubSequence));

                break;

                case "Level1_2_1":
                   
                    subsequence = 500;
                    
                    player.setActive(false);
                    player.setStateWhileInactive(Player.CharacterState.Idle);

                    levelState = LevelStates.GAME_MISSION;
                    
                    // The camera frames zombie2_1 while the distance eases from 8 to 2, and the
                    // callback enters 501.
                    playerCamera.setTarget(GameObject.Find("zombie2_1").transform);
                    playerCamera.setActive(true);

                   

                    sCinematicTitle = Translator.getString("intro_1_2_1");

                    Translator.showStories = true;

                    setCinematicTitleAlpha(1,1f);
                    playerCamera.distance = 8f;

                    HOTween.To(playerCamera, 1.55f, 
                    new TweenParms().Prop("distance", 2).Ease(EaseType.EaseOutCubic)
                    .OnStepComplete(OnGoToNextSubSequence));

                break;

                case "Level1_0_2":
                    
                    subsequence = 510;
                    
                    player.setActive(false);
                    player.setStateWhileInactive(Player.CharacterState.Idle);
                    
                    levelState = LevelStates.GAME_MISSION;
                    
                    // This arrow_target is the one that pick case 511 measures against and that
                    // step 512 frames and turns.
                    player.arrow_target = GameObject.Find("exitToFinal2").transform;
                    
                    playerCamera.setTarget(player.arrow_target);
                    playerCamera.setActive(true);
                    
                    
                    
                    sCinematicTitle = Translator.getString("intro_1_0_2");
                    
                    Translator.showStories = true;
                    
                    setCinematicTitleAlpha(1,1f);
                    playerCamera.distance = 8f;
                    
                    HOTween.To(playerCamera, 4.55f, 
                               new TweenParms().Prop("distance", 2).Ease(EaseType.EaseOutCubic)
                               .OnStepComplete(OnGoToNextSubSequence));
                    
                    break;

                case "Level1_3":

                    subsequence = 600;

                    Translator.showStories = true;
                    
                    player.setActive(false);
                    player.setStateWhileInactive(Player.CharacterState.Idle);
                    
                    levelState = LevelStates.GAME_MISSION;
                    
                    // lock becomes arrow_target. Pick case 601 measures against it, and step 602
                    // shrinks it.
                    player.arrow_target = GameObject.Find("lock").transform;
                    
                    playerCamera.setTarget(player.arrow_target) ;
                    playerCamera.setActive(true);
                    
                    sCinematicTitle = Translator.getString("intro_1_3");
                    
                    setCinematicTitleAlpha(1,1f);
                    
                    playerCamera.distance = 4f;
                    HOTween.To(playerCamera, 2.55f, 
                               new TweenParms().Prop("distance", 2).Ease(EaseType.EaseOutCubic)
                               .OnStepComplete(OnGoToNextSubSequence));

                break;
              
            }
		break;
        }
    }

    /// <summary>
    /// Entry point for the pick action. It is debounced to once per second and dispatches on the
    /// current step. In GAME_MISSION it then broadcasts OnPlayerWantToViewStory to LevelStories'
    /// children, which cases that return skip.
    /// </summary>
    public void OnPlayerWantToPick() 
    {
        // Every pick is debounced, including repeated lever toggles in the puzzle.
        if(pickCooldown > 0f)
        {
            return;
        }

        // The cooldown starts before the state check, so picks in other states also start it.
        pickCooldown = 1f;

        switch(levelState)
        {
            
            case LevelStates.GAME_MISSION:  

                switch(subsequence)
                {
                    //walk to arrow
                    case 100:
                    case 106:
                    case 108:
                        
                        // arrow_target is the letter at 100, the chest at 106 and the lock at 108.
                        if(Vector3.Distance(player.arrow_target.position, player.transform.position) < 3f)
                        {
                            OnGoToNextSubSequence();
                            return;
                        }

                        if(subsequence == 106 )
                        {

                            // Shows the need-key hint only while no title is visible, so repeated
                            // picks do not stack fades.
                            if(currentTextAlpha == 0f && Vector3.Distance(GameObject.Find("lock").transform.position, player.transform.position ) < 3f)
                            {
                                // The hint fades in over 3s and out over 3s, so it takes 6s to
                                // clear.
                                Sequence s = new Sequence(new SequenceParms());

                                sCinematicTitle = Translator.getString("need_key");
                                s.Append(HOTween.To(this, 3f, 
                                new TweenParms().Prop("currentTextAlpha", 1, false)));

                                s.Append(HOTween.To(this, 3f, 
                                new TweenParms().Prop("currentTextAlpha", 0, false)));

                                s.Play();
                                return;
                            }
                           
                        }

                    break;

                    // Steps 101 and 110 advance on any pick, with no distance check.
                    case 101:
                    case 110:
                        OnGoToNextSubSequence();
                        return;

                    case 201: //lock the door game

                        if(Vector3.Distance(player.arrow_target.position, player.transform.position) < 2f)
                        {
                            // Each accepted pick adds 0.07, and with the 1s cooldown that is at
                            // most one pick per second.
                            lockGameProgress += 0.07f;
                            
                            // Needs 13 accepted picks: 13*0.07 = 0.91 > 0.9.
                            if(lockGameProgress > 0.9)
                            {
                                OnGoToNextSubSequence();
                            }
                            else
                            {
                                // The lock sound restarts only after the previous play has ended.
                                if(!backgroundEffects.isPlaying)
                                {
                                    if(backgroundEffects.clip.name!="lockOpen")
                                    {
                                        backgroundEffects.clip = Resources.Load("sounds/lockOpen") as AudioClip;
                                    }
                                    
                                    backgroundEffects.Play();
                                }

                                // The lock_game hint starts only from a fully hidden title, so
                                // later picks do not restart its fade.
                                if(currentTextAlpha == 0f )
                                {
                                    sCinematicTitle = Translator.getString("lock_game");
                                    setCinematicTitleAlpha(1,1f);
                                }
                            }
                        }

                    break;

                    // Proximity steps: 202 uses brick_opener, 205 MobDungeonTextureA5, 213 Chest1
                    // and 215 FirstDoor, each within 2.3 units.
                    case 202:
                    case 205:
                    case 213:
                    case 215:

                         if(Vector3.Distance(player.arrow_target.position, player.transform.position) < 2.3f)
                        {
                            OnGoToNextSubSequence();
                        }

                    break;

                    case 211: //brick door 

                        //verify for 2 stars
                        Transform brick1 = GameObject.Find("brick_secret1").transform;

                        Transform brick2 = GameObject.Find("brick_secret2").transform;

                        // A brick counts as pressed once its star child has been removed. When
                        // both bricks are in range, brick1 is handled first and brick2 waits for a
                        // later pick.
                        if(brick1.FindChild("star") != null && Vector3.Distance(player.transform.position, brick1.position) < 2.3f)
                        {
                            DestroyImmediate(brick1.FindChild("star").gameObject);

                            HOTween.To(brick1, 1f, 
                            new TweenParms().Prop("position", new Vector3(0.1f,0,0), true));

                             // The handlers are bound to the Enemy components found now, at pick
                             // time. With a single loop, the step-complete and complete callbacks
                             // fire together when the wall finishes.
                             HOTween.To(GameObject.Find("secret_wall1").transform, 2.4f, 
                            new TweenParms().Prop("position", new Vector3(0,-1.47f,0), true)
                            .OnStepComplete(GameObject.Find("secret_zombie1_1").GetComponent<Enemy>().OnActivateEnemy)
                            .OnComplete(GameObject.Find("secret_zombie1_2").GetComponent<Enemy>().OnActivateEnemy));


                            backgroundEffects.clip = Resources.Load("sounds/stone_rock_grinding_slow-006") as AudioClip;
                            backgroundEffects.Play();
                        }
                        else if(brick2.FindChild("star") != null && Vector3.Distance(player.transform.position, brick2.position) < 2.3f)
                        {
                            DestroyImmediate(brick2.FindChild("star").gameObject);

                            HOTween.To(brick2, 2f, 
                            new TweenParms().Prop("position", new Vector3(-0.1f,0,0), true));

                            HOTween.To(GameObject.Find("secret_wall2").transform, 4f, 
                            new TweenParms().Prop("position", new Vector3(0,-1.47f,0), true));  

                            backgroundEffects.clip = Resources.Load("sounds/stone_rock_grinding_slow-006") as AudioClip;
                            backgroundEffects.Play();
                        }


                        //if both are done move next
                        if(brick1.FindChild("star") == null && brick2.FindChild("star") == null)
                        {
                            // This is checked after the branches above, so the pick that removes
                            // the second star also advances. DestroyImmediate makes FindChild
                            // return null within the same call.
                            OnGoToNextSubSequence();
                        }
                    break;

                    case 212: //palancas puzzle
                    
                        //cual palanca?
                        var p1 =  GameObject.Find("palanca_mango1").transform;
                        var p2 =  GameObject.Find("palanca_mango2").transform;
                        var p3 =  GameObject.Find("palanca_mango3").transform;

                        bool changed = false;

                        // Only the first lever within 1 unit toggles per pick, checked in the
                        // order p1, p2, p3.
                        if(Vector3.Distance(player.transform.position, p1.position) < 1f)
                        {
                            // Exact float compares on euler z. This relies on only ever writing 0
                            // or 326 and on eulerAngles returning those same values.
                            if(p1.rotation.eulerAngles.z == 0)
                            {
                                // Toggles between z 326 and z 0, always at y 90.
                                p1.rotation = Quaternion.Euler(0,90f,326);
                            }
                            else
                            {
                                p1.rotation = Quaternion.Euler(0,90f,0);
                            }

                            changed = true;

                        }
                        else if(Vector3.Distance(player.transform.position, p2.position) < 1f)
                        {
                            if(p2.rotation.eulerAngles.z == 0)
                            {
                                p2.rotation = Quaternion.Euler(0,90f,326);
                            }
                            else
                            {
                                p2.rotation = Quaternion.Euler(0,90f,0);
                            }

                            changed = true;

                        }
                        else  if(Vector3.Distance(player.transform.position, p3.position) < 1f)
                        {
                            if(p3.rotation.eulerAngles.z == 0)
                            {
                                p3.rotation = Quaternion.Euler(0,90f,326);
                            }
                            else
                            {
                                p3.rotation = Quaternion.Euler(0,90f,0);
                            }

                            changed = true;

                        }

                        if(changed)
                        {
                            // Reads clip.name, which relies on the Level1_1 opening having already
                            // assigned a clip to this source.
                            if(backgroundEffects.clip.name!="lever")
                            {
                                backgroundEffects.clip = Resources.Load("sounds/lever") as AudioClip;
                            }
                            
                            backgroundEffects.Play();

                             // The target pattern comes from the story chosen at the Level1_1
                             // opening, so the solution varies between plays.
                             Translator.Stories story = GameObject.Find("story_puzzle_sol").transform.GetComponent<Translator>().story;

                            // Each story maps to one lever pattern (0 = up, 326 = pulled). Only
                            // the three listed stories can be solved.
                            if((story == Translator.Stories.LEVEL1_STORY_2_1 
                            && p1.rotation.eulerAngles.z == 0 &&
                            p2.rotation.eulerAngles.z == 326 &&
                            p3.rotation.eulerAngles.z == 0)

                            || (story == Translator.Stories.LEVEL1_STORY_2_2 
                            && p1.rotation.eulerAngles.z == 326 &&
                            p2.rotation.eulerAngles.z == 0 &&
                            p3.rotation.eulerAngles.z == 326)
                            
                            || (story == Translator.Stories.LEVEL1_STORY_2_3 
                            && p1.rotation.eulerAngles.z == 0 &&
                            p2.rotation.eulerAngles.z == 0 &&
                            p3.rotation.eulerAngles.z == 326))
                            {
                                OnGoToNextSubSequence();
                            }
                        }
                    break;

                    // Proximity steps in Level1_2: 230 uses Room1Door, 231 SecondDoor, 233
                    // SilverLamp, 235 FourthDoor and 236 ExitDoor, each within 2.3 units.
                    case 230:
                     case 231:
                     case 233:
                     case 235:
                     case 236:
                        if(Vector3.Distance(player.arrow_target.position, player.transform.position) < 2.3f)
                        {
                            OnGoToNextSubSequence();
                        }
                       
					break;

					case 232: //art
						Transform safeBrick;
						Transform trapBrick;

						// Which brick is safe depends on the artHelp story chosen in Level1_2's
						// opening (4_2 with about 50% chance). Stepping near the wrong brick plays
						// the fall and reloads the level.
						if(GameObject.Find("artHelp").GetComponent<Translator>().story == Translator.Stories.LEVEL1_STORY_4_1)
						{
							safeBrick = GameObject.Find("brick3").transform;
							trapBrick = GameObject.Find("brick4").transform;
						}
						else
						{
							safeBrick = GameObject.Find("brick4").transform;
							trapBrick = GameObject.Find("brick3").transform;
						}

						// The trap brick is tested first, so standing within 1 unit of both counts
						// as the trap.
						if(Vector3.Distance(player.transform.position, trapBrick.position) < 1f) //salto a muerte!
						{
						
							player.animation.CrossFade(player.fallDyingAnimation.name);
							// Disables the Player component so input stops during the death
							// animation.
							player.enabled = false;
							
							backgroundEffects.clip = Resources.Load("sounds/wall_closing") as AudioClip;
							backgroundEffects.loop = false;
							backgroundEffects.volume = 0.4f;
							backgroundEffects.Play();
							
							// The camera switches to camDeadSpotPit at distance 3 for the fall.
							playerCamera.setTarget(GameObject.Find("camDeadSpotPit").transform) ;
							playerCamera.distance = 3f;	
						
							// Both bricks move 0.2 units on x, relative, in this branch and in the
							// other.
							HOTween.To(safeBrick, 2f, 
							new TweenParms().Prop("position", new Vector3(0.2f,0,0), true));

							HOTween.To(trapBrick, 2f, 
							new TweenParms().Prop("position", new Vector3(0.2f,0,0), true));
							
							// The two floor halves rotate 80 and -80 degrees about x, relative,
							// over 1s.
							HOTween.To(GameObject.Find("trap_floor1").transform, 1f,
							           new TweenParms().Prop("rotation", new Vector3(80f,0,0), true));
						
							HOTween.To(GameObject.Find("trap_floor2").transform, 1f,
							           new TweenParms().Prop("rotation", new Vector3(-80f,0,0), true));

							// The player drops 2 units over 2s, then black fades over 4s and the
							// scene reloads, about 6s in all.
							Sequence dieSequence = new Sequence(new SequenceParms());
							
							dieSequence.Append(HOTween.To(player.transform, 2f,
							new TweenParms().Prop("position", new Vector3(0f,-2f,0), true)));
							
							dieSequence.Append(HOTween.To(this, 4f, 
							new TweenParms().Prop("currentBlackBGalpha", 1).OnStepComplete(OnReloadLevel)));
							
							dieSequence.Play();

							// Enables the ParticleEmitter on every child of pitBlood.
							for(int i=0;i<GameObject.Find("pitBlood").transform.childCount;i++)
							{
								GameObject.Find("pitBlood").transform.GetChild(i).GetComponent<ParticleEmitter>().enabled = true;
							}
						}
						else if(Vector3.Distance(player.transform.position, safeBrick.position) < 1f) 
						{
							HOTween.To(safeBrick, 2f, 
							new TweenParms().Prop("position", new Vector3(0.2f,0,0), true));

							HOTween.To(trapBrick, 2f, 
							new TweenParms().Prop("position", new Vector3(0.2f,0,0), true));
							
							OnGoToNextSubSequence();
						}
					break;

					// Proximity steps: 221 uses ExitDoor, 302 secretNumbers, 501 FirstDoor, 511
					// exitToFinal2 and 601 lock, each within 2.3 units.
					case 221:
					case 302:
					case 501:
					case 511:
					case 601:

						if(Vector3.Distance(player.arrow_target.position, player.transform.position) < 2.3f)
						{
							OnGoToNextSubSequence();
						}
					
						break;
                }

               //streaming story interaction
				if(levelStories != null)
				{
					// Runs for every mission pick that did not return above, including picks that
					// just advanced a step.
					if(levelStories.childCount > 0)
					{
						levelStories.BroadcastMessage("OnPlayerWantToViewStory"); //player in range
					}
				}
                break;
        }
    }
        
    /// <summary>
    /// Reloads the current scene by its build index. The trap-brick death sequence in pick case 232
    /// calls it.
    /// </summary>
    public void OnReloadLevel()
    {
        Application.LoadLevel(Application.loadedLevel);
    }
    
  

    /// <summary>
    /// Used as the completion callback of each level's closing fade, passing the current scene name
    /// to Game.LoadNextLevel.
    /// </summary>
    public void OnLoadNextLevel()
    {
        Game.LoadNextLevel(Application.loadedLevelName);
    }

}
