/*
 * Draws the in-game touch and mouse controls with OnGUI and turns the player's input into calls on
 * the Player component found at start. Each OnGUI call rescales its layout to the screen, then
 * draws either the pause menu or, while the player is active, a pause button, a floating joystick,
 * pick and shoot buttons and enemy taps. The joystick, the touch buttons and the enemy hits share
 * tId and notThisId so that one finger drives only one of them. Pausing stops Time.timeScale and
 * HOTween, and both menu buttons undo that.
 */
using UnityEngine;
using Holoville.HOTween;

public class Menu : MonoBehaviour {
	
	public GUISkin MenuSkin;
	public GUIStyle btnAction;
	public GUIStyle btnShoot;

	/// <summary>
	/// Stays null when no object named "Player" exists, and then OnGUI draws no controls.
	/// </summary>
	Player player;

	float w;
	float h;
	/// <summary>
	/// Scale from design coordinates to the screen: with a design width of 1024 on a 2048-pixel
	/// screen, wr is 2, so pickRect's x of 914 lands at 1828.
	/// </summary>
	float wr;
	float hr;
	
	private string stick_bg = "GUI/analog_left_background";
	private string stick = "GUI/analog_left_joy";
	/// <summary>
	/// Sizes are fixed in pixels and not scaled; the joystick methods set only the positions,
	/// resting at (20, 148).
	/// </summary>
	private Rect	stickbg_r = new Rect(0, 0, 256, 256);
	private Rect	stick_r = new Rect(0, 0, 96, 96);

	/// <summary>
	/// True once the finger has moved the knob off the pad centre; the pad is drawn and force is
	/// sent only while it is set.
	/// </summary>
	bool padMoving = false;
	/// <summary>
	/// Finger holding the joystick, or -1 when none; the mouse path uses 1.
	/// </summary>
	int tId = -1;	
	/// <summary>
	/// Finger already used in this OnGUI call, either by releasing the stick or by pressing a
	/// button; OnGUI clears it before the controls are checked.
	/// </summary>
	int notThisId = -1;
	
	bool paused=false;
	GUIStyle btnPause;
	GUIStyle btnsPaused;
	AudioSource guiSounds;
	
	
	void Start()
	{
		GameObject pl = GameObject.Find ("Player");
		if(pl)
		{
			player = pl.GetComponent<Player>();
		}
		
		btnPause = new GUIStyle();
		btnsPaused = new GUIStyle ();
		btnPause.normal.background = Resources.Load<Texture2D>("GUI/btnPause");
		
		btnsPaused.font = Resources.Load<Font>("zero_and_zero_is");
		btnsPaused.normal.textColor = Color.white;
		btnsPaused.hover.textColor = Color.yellow;		
		
		// Sound played on pause, resume and exit.
		guiSounds = gameObject.AddComponent<AudioSource>();
		guiSounds.playOnAwake = false;
		guiSounds.loop = false;
		guiSounds.volume = 0.8f;
		guiSounds.clip = Resources.Load<AudioClip>("sounds/menuStart");
	
	}
	
	void OnDrawPauseMenu()
	{

		// Dims the whole screen with the black texture at 80% opacity before drawing the buttons
		// over it.
		Color saved = GUI.color;
		GUI.color = new Color(1,1,1,0.8f);
		GUI.DrawTexture(new Rect(0,0,w,h),Resources.Load<Texture>("GUI/blackBG"));
		GUI.color = saved;
		
		// Font scales with width, so wr of 2 gives size 110.
		btnsPaused.fontSize = (int)(wr*55);

		if(GUI.Button(new Rect(w/2 - 140*wr,300*hr,300*wr, 60*hr),Translator.getString("btnResume"),btnsPaused))
		{
			HOTween.Play();
			Time.timeScale = 1.0f;
			paused=false;
			guiSounds.Play();
		}
		else if(GUI.Button(new Rect(w/2-200*wr,444*hr,300*wr, 60*hr),Translator.getString("btnExitMain"),btnsPaused))
		{
			guiSounds.Play();
			// Timescale is static and would stay at 0 in the loaded scene, so it is restored
			// before leaving.
			HOTween.Kill();
			Time.timeScale = 1.0f;
			Application.LoadLevel("Intro");
		}
		
		
	}

	void OnGUI()
	{
		Color saved = GUI.color;
		w = Screen.width;
		h = Screen.height;

		wr = w / Game.Width;
		hr = h / Game.Height;
		
		
		// While paused no controls are drawn or checked.
		if(paused)
		{
			OnDrawPauseMenu();
			return;
		}
		
		
		
		if(player != null && player.IsActive())
		{
		
			Rect pickRect = new Rect(914*wr,518*hr, 93*wr,111*hr);
			// Both sides use wr, so the shoot button stays square whatever the aspect ratio.
			Rect shootRect = new Rect(801*wr,626*hr, 134*wr,134*wr);

			Rect pauseRect = new Rect(10*wr,10*hr,93*wr,93*hr);

			notThisId = -1;
			
			GUI.color = new Color(1,1,1,0.8f);
			// Returning here skips the controls for the rest of this event.
			if(Input.GetKey(KeyCode.Escape) || GUI.Button(pauseRect,"", btnPause))
			{
				guiSounds.Play();
				Time.timeScale = 0.0f;
				HOTween.Pause();
				paused=true;
				return;
			}

			
			GUI.color = saved;
	
			if(Game.control == Game.controlTypes.KEYBOARD_MOUSE)
			{
				drawJoyMousePad(1.0f);
			}
			else
			{
				drawJoyPad(1.0f);
			}
			
			// The chain lets one action fire per OnGUI call: mouse presses first, then touch
			// releases, then enemy taps, which need no button fired and a lamp with power above 1.
			if(GUI.Button (pickRect,"", btnAction))
			{
				player.OnPlayerWantToPick();
			}
			else
			if(GUI.Button (shootRect,"", btnShoot))
			{	
				player.OnPlayerWantToShoot();
			}
			else
			if(checkButtonTouched(pickRect,h))
			{
				player.OnPlayerWantToPick();
			}
			else
			if(checkButtonTouched(shootRect,h))
			{	
				player.OnPlayerWantToShoot();
			}
			else if(player.HasLamp() && player.lamppower > 1.0f)
			{
				check3dObjectsHit();
			}
		
		}
	
		GUI.color = saved;
	}
	
	void checkEnemyHittedFrom(Vector3 position)
	{
		// Touch and mouse positions start at the bottom left, which ScreenPointToRay expects, so
		// no flip is needed here.
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		// Walls are in the mask so that a wall nearer than an enemy takes the hit, and the tag
		// check then rejects it.
		if(Physics.Raycast(ray,out hit,13.0f,
			1 << LayerMask.NameToLayer("Enemies") | 1 << LayerMask.NameToLayer("Walls")))
		{
			if(hit.transform.tag == "Enemies")
			{			
				player.OnPlayerWantToHit(hit);
			}		 
		}
		
	}
	
	void check3dObjectsHit()
	{		
		// A click or touch lasts the whole frame while OnGUI runs for each of its events, so it
		// is taken at the repaint alone and hits once.
		if(Event.current.type != EventType.Repaint)
		return;
		if(Game.control == Game.controlTypes.KEYBOARD_MOUSE)
		{
			if(Input.GetMouseButtonDown(0))
			checkEnemyHittedFrom(Input.mousePosition);		
		}
		else
		{
			// Only new touches count, skipping the moving stick's finger and the finger already
			// used this call.
			for(int i=0;i<Input.touchCount;i++)
			{
				Touch touch = Input.GetTouch(i);
				if(touch.fingerId == tId && padMoving || touch.fingerId == notThisId)
				{
				continue;
				}
			
				if(touch.phase == TouchPhase.Began)
				{	

					checkEnemyHittedFrom(touch.position);
				}
			}
		}
	}
	
	/// <summary>
	/// Fires on a touch released inside rectArea and marks that finger so the later checks skip it.
	/// </summary>
	bool checkButtonTouched(Rect rectArea,float height)
	{	
		// Taken at the repaint alone, as the hits are, so one release presses once.
		if(Event.current.type != EventType.Repaint)
		return false;
		for(int i=0;i<Input.touchCount;i++)
		{
			Touch touch = Input.GetTouch(i);
			// The joystick finger can never press pick or shoot, even when it is lifted over one
			// of them: drawJoyPad keeps it in notThisId as it lets go of the pad.
			if(touch.fingerId == tId || touch.fingerId == notThisId)
			{
				continue;
			}
			
			if(touch.phase == TouchPhase.Ended)
			{
				// Flips y into GUI space: with a height of 768, a touch at y 100 is tested at y
				// 668.
				if(rectArea.Contains(new Vector2(touch.position.x,height -touch.position.y)))
				{
					notThisId = touch.fingerId;
					return true;
				}
			}
		}
		
		return false;
	}
	
	void drawJoyPad(float ar)
	{
		// Touches are followed at the repaint alone, the event that the buttons' touches are
		// taken at.
		if(Input.touchCount <= 0 || Event.current.type != EventType.Repaint)
		return;
		
		 Vector2 touch_pos = Vector2.zero;		

		// With no stick finger, a new touch places the pad; otherwise the held finger moves the
		// knob.
		if(tId == -1)
		{
			for(int i=0; i<Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				if(touch.phase!=TouchPhase.Began)
				continue;
						
				touch_pos = new Vector2(touch.position.x, h-touch.position.y);
				
				// With a 256-pixel pad, the pad is centred on the touch only if x lies between 84
				// and w/2-64 and y between 64 and h-64; otherwise it goes to the resting place.
				if(touch_pos.x < w/2-stickbg_r.width/4 && touch_pos.x > 20+stickbg_r.width/4 
					&& touch_pos.y > stickbg_r.height/4 && touch_pos.y < h-stickbg_r.height/4 )
				{
					stickbg_r.x=touch_pos.x-stickbg_r.width/2;
					stickbg_r.y=touch_pos.y-stickbg_r.height/2;					
				}
				else
				{
					stickbg_r.x = 20;
					stickbg_r.y = stickbg_r.height/2+20;
				}
				
				stick_r.x = stickbg_r.x + stickbg_r.width/2 - stick_r.width/2;
				stick_r.y = stickbg_r.y + stickbg_r.height/2 - stick_r.height/2;
				
				// Only a touch on the left half takes the stick; right-half touches move the rects
				// but leave tId at -1, so nothing is drawn.
				if(touch_pos.x<w/2) 
				{
					tId = touch.fingerId;
					break;
				}
			}
		}
		else
		{

			for(int i=0; i<Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				if(touch.fingerId!=tId)
				continue;
				
			
				touch_pos = new Vector2(touch.position.x, h-touch.position.y);
				
				/*
				 * touch release, touch failed
				 */
				  if(touch.phase==TouchPhase.Ended || touch.phase==TouchPhase.Canceled)
				{
					 // Kept in notThisId so that the button checks later in this call ignore the
					 // lifted finger.
					 notThisId = tId;
					 tId=-1;
					 padMoving=false;
					 stickbg_r.x = 20;
					 stickbg_r.y = stickbg_r.height/2+20;
					 stick_r.x = stickbg_r.x + stickbg_r.width/2 - stick_r.width/2;
					 stick_r.y = stickbg_r.y + stickbg_r.height/2 - stick_r.height/2;
					 player.joyPadForce = Vector2.zero;
				}
				else
				{
					// Within 127 pixels of the centre, about the pad's radius, the knob follows
					// the finger exactly.
					float d = Vector2.Distance(touch_pos, stickbg_r.center);
					
					if(d<=127.0f)
					{
						stick_r.x = touch_pos.x - stick_r.width/2;
						stick_r.y = touch_pos.y - stick_r.height/2;
					}
					else
					{
						// Beyond that radius the knob's centre is clamped to the background's box,
						// centred on the pad, so it stays on the pad however far the finger travels.
						stick_r.x = Mathf.Clamp(touch_pos.x-stick_r.width/2, 
							stickbg_r.x-stick_r.width/2,
							stickbg_r.x+stickbg_r.width-stick_r.width/2);
						stick_r.y = Mathf.Clamp(touch_pos.y-stick_r.height/2, 
							stickbg_r.y-stick_r.height/2, 
							stickbg_r.y+stickbg_r.height-stick_r.height/2);
					}

					if(d!=0 && padMoving == false)
					padMoving = true;
				
				}

			break;
				
			}
		}

		
		if(tId > -1 && padMoving)
		{	
 			GUI.color = new Color(1,1,1,0.6f);
			GUI.DrawTexture (   stickbg_r, Resources.Load<Texture>(stick_bg) , ScaleMode.StretchToFill
				, true ,ar);
 			GUI.DrawTexture (   stick_r, Resources.Load<Texture>(stick) , ScaleMode.StretchToFill
				, true ,ar);
			// Only the direction is sent: a knob 30 pixels right of centre gives (1, 0), the same
			// as one 120 pixels right.
			player.joyPadForce = (stick_r.center-stickbg_r.center).normalized;
		}

	}
	
	/// <summary>
	/// Runs the same place, follow and release cycle with the left mouse button on every GUI event,
	/// and it does not set notThisId on release.
	/// </summary>
	void drawJoyMousePad(float ar)
	{

		Vector2 mouse_pos;
		float d;
      
     
	
		mouse_pos = new Vector2(Input.mousePosition.x, h-Input.mousePosition.y);
		if(tId == -1)
		{
	
				if(Input.GetMouseButtonDown(0))
				{						

					if(mouse_pos.x < w/2-stickbg_r.width/4 && mouse_pos.x > 20+stickbg_r.width/4 
						&& mouse_pos.y > stickbg_r.height/4 && mouse_pos.y < h-stickbg_r.height/4 )
					{
						stickbg_r.x=mouse_pos.x-stickbg_r.width/2;
						stickbg_r.y=mouse_pos.y-stickbg_r.height/2;					
					}
					else
					{
						stickbg_r.x = 20;
						stickbg_r.y = stickbg_r.height/2+20;
					}
					
					stick_r.x = stickbg_r.x + stickbg_r.width/2 - stick_r.width/2;
					stick_r.y = stickbg_r.y + stickbg_r.height/2 - stick_r.height/2;
					
					if(mouse_pos.x<w/2) 
					{
						// Marks the mouse as holding the stick, since a mouse has no finger id.
						tId = 1;
					}
				}
		}
		else
		{

		/*
		 * touch release, touch failed
		 */
		  if(Input.GetMouseButtonUp(0))
		{
			 tId=-1;
			 padMoving=false;
			 stickbg_r.x = 20;
			 stickbg_r.y = stickbg_r.height/2+20;
			 stick_r.x = stickbg_r.x + stickbg_r.width/2 - stick_r.width/2;
			 stick_r.y = stickbg_r.y + stickbg_r.height/2 - stick_r.height/2;
			 player.joyPadForce = Vector2.zero;
		}
		else
		{
			 // Same 127-pixel follow radius and clamp as the touch pad.
			 d = Vector2.Distance(mouse_pos, stickbg_r.center);
			
			if(d<=127.0f)
			{
				stick_r.x = mouse_pos.x - stick_r.width/2;
				stick_r.y = mouse_pos.y - stick_r.height/2;
			}
			else
			{
				stick_r.x = Mathf.Clamp(mouse_pos.x-stick_r.width/2, 
					stickbg_r.x-stick_r.width/2,
					stickbg_r.x+stickbg_r.width-stick_r.width/2);
				stick_r.y = Mathf.Clamp(mouse_pos.y-stick_r.height/2, 
					stickbg_r.y-stick_r.height/2, 
					stickbg_r.y+stickbg_r.height-stick_r.height/2);
			}
			if(d!=0 && padMoving == false)
			padMoving = true;
		
		}		
			
		}

		
		if(tId > -1 && padMoving)
		{	
 			GUI.color = new Color(1,1,1,0.6f);
			GUI.DrawTexture (   stickbg_r, Resources.Load<Texture>(stick_bg) , ScaleMode.StretchToFill
				, true ,ar);
 			GUI.DrawTexture (   stick_r, Resources.Load<Texture>(stick) , ScaleMode.StretchToFill
				, true ,ar);

			player.joyPadForce = (stick_r.center-stickbg_r.center).normalized;
		}

	}
	


}
