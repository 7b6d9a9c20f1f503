/*
 * Runs an on-rails shooting level: the main camera is tweened from node to node of runnerNodes,
 * and at nodes that spawn objects it stops until they are gone. The state goes IDLE, then
 * TRAVELING after the opening fade. It becomes PREPARE_OBJECTS while moving to a node with spawns,
 * and PLAYING on arrival, when enemies are sent toward a point ahead of the camera. It returns to
 * TRAVELING once the node has no children. Update handles shots from a six-round revolver by mouse
 * or touch, plus limited camera sway, while OnGUI draws ammo, reload and pause buttons, the damage
 * overlay, the story title and the fades. Health falls through OnAttackedByEnemy and reloads the
 * level at zero; after the last node a fade-out loads the next level.
 */
using UnityEngine;
using Holoville.HOTween;
public class RunnerLevel : MonoBehaviour {

	public Vector3 initCameraPosition = Vector3.zero;
	public Vector3 initCameraRotation = Vector3.zero;
	public enum RunnerStates {
		IDLE,
		TRAVELING,
		PREPARE_OBJECTS,
		PLAYING
		
	}
	
public	RunnerStates runnerState = RunnerStates.IDLE;
public	RunnerNode[] runnerNodes;
	/// <summary>
	/// Index before the first node visited, since OnGoToNextNode increments currentNode before
	/// using it; the default -1 starts the run at node 0.
	/// </summary>
	public int startNode = -1;
	private int currentNode = -1;

	private float health = 100f;
	/// <summary>
	/// Rounds left, from 0 to 6: each shot fired takes one and the reload button refills to 6.
	/// </summary>
	private short bullets = 6; //revolver


	//Sounds:
public 	AudioClip shootGun;
public 	AudioClip reloadGun;
public	AudioClip reloadingGun; //while aming
	
public	AudioClip gotHit1sfx;
public	AudioClip gotHit2sfx;
	
	
	//the sounds source
	private AudioSource shootSounds;
	private AudioSource playerSounds;
	

	/// <summary>
	/// Screen size and its ratio to Game.Width and Game.Height, refreshed on each OnGUI call; GUI
	/// rects are laid out in reference units multiplied by wr and hr.
	/// </summary>
	private float w;
	private float h;
	
	
	private float wr;
	private float hr;
	
	private GUIStyle	reloadButton;
	private GUIStyle	lblTitle;
	/// <summary>
	/// Seconds left after a reload during which check3dObjectsHit ignores input while counting this
	/// down.
	/// </summary>
	private float 		reloadingTime;

	private Rect rPauseButton;
	private Rect rReloadButton;
	
	private	bool paused = false;
	
	private GUIStyle	btnPause;
	private GUIStyle	btnsPaused;
	private AudioSource	guiSounds;
	
	private string currentStoryText = string.Empty;
	
	
	
	
	//camera moving powaap:
	private Vector3 zeroAc, curAc;
	/// <summary>
	/// zeroAc is the rest tilt taken at Start and curAc the smoothed difference from it; axisV and
	/// axisH are this frame's camera turn in degrees.
	/// </summary>
	private float axisV, axisH;
	
	/// <summary>
	/// Sum of the turns applied since arriving at the current node, kept within 12 degrees each way
	/// and reset to zero in OnGoToNextNode.
	/// </summary>
	private float rotated_x, rotated_y;
	
	
/// <summary>
/// HOTween animates these by their names as strings, so renaming them breaks the fades; 1 means a
/// fully black screen or a fully visible title.
/// </summary>
public 	float currentBlackBGalpha; //Animatable
public 	float currentTextAlpha; //Animatable
	
	
	
	
	
	
	
	void Start () {
		
		
		Camera.main.transform.position = initCameraPosition;
		Camera.main.transform.rotation = Quaternion.Euler(initCameraRotation);
		
		
		
		shootSounds					= gameObject.AddComponent<AudioSource>();
		shootSounds.loop			= false;
		shootSounds.volume			= .5f;
		shootSounds.clip			= shootGun;
		
		
		playerSounds				= gameObject.AddComponent<AudioSource>();
		playerSounds.loop			= false;
		playerSounds.volume			= .4f;
		playerSounds.clip			= gotHit1sfx;
		
		
		reloadButton				= new GUIStyle();
		reloadButton.font			= Resources.Load<Font>("zero_and_zero_is");
		reloadButton.normal.background = null;
		reloadButton.normal.textColor= Color.white;
		
		// Takes the tilt at start as neutral, so sway reacts only to changes from how the device
		// was held then.
		zeroAc						= Input.acceleration;
		curAc						= Vector3.zero;
		
		
		
		currentNode					= startNode;
		
		
		
		
		if (runnerNodes == null) {
			Debug.Log("Set the runner nodes!");
			Application.Quit();
		
			
		} else {
		
			//Black BG
			currentBlackBGalpha			= 1;
			// Fades the black cover from 1 to 0 over 2 seconds; OnStartRunner then starts the
			// camera toward the first node.
			HOTween.To(this, 2, new TweenParms().Prop("currentBlackBGalpha", 0, false).OnStepComplete(OnStartRunner));
		}
		
		
		btnPause					= new GUIStyle();
		btnsPaused					= new GUIStyle();
		lblTitle					= new GUIStyle();
		
		
		
		
		lblTitle.normal.background	= Resources.Load<Texture2D>("GUI/label");
		lblTitle.font				= Resources.Load<Font>("DK Trashtype");
		lblTitle.normal.textColor	= Color.white;
		lblTitle.alignment			= TextAnchor.MiddleCenter;
		lblTitle.wordWrap			= true;
		
		
		
		btnPause.normal.background	= Resources.Load<Texture2D>("GUI/btnPause");
			
		btnsPaused.font				= Resources.Load<Font>("zero_and_zero_is");
		btnsPaused.normal.textColor	= Color.white;
		btnsPaused.hover.textColor	= Color.yellow;
			
			
		guiSounds					= gameObject.AddComponent<AudioSource>();
		guiSounds.playOnAwake		= false;
		guiSounds.loop				= false;
		guiSounds.volume			= .8f;
		guiSounds.clip				= Resources.Load<AudioClip>("sounds/menuStart");
		
		
		// The story title is looked up by scene name, and when one exists it fades in over 4
		// seconds and out over 6.
		currentStoryText			= Translator.getString(Application.loadedLevelName);
		
		if (!currentStoryText.Equals(string.Empty)) {
			
			Sequence sequence = new Sequence(new SequenceParms());
			sequence.Append(HOTween.To(this, 4, new TweenParms().Prop("currentTextAlpha", 1)));
			sequence.Append(HOTween.To(this, 6, new TweenParms().Prop("currentTextAlpha", 0)));
			sequence.Play();
		}
		
		Game.SaveProgress();
	}
	
	private void OnDrawPauseMenu() {
		

		Color prevColor = GUI.color;
		GUI.color = new Color(1,1,1,.8f);
		GUI.DrawTexture(new Rect(0,0,w,h), Resources.Load<Texture>("GUI/blackBG"));
		GUI.color = prevColor;
		
		btnsPaused.fontSize = (int)(wr * 55);
		
		rPauseButton = new Rect(w/2-140 *  wr, 300*hr, 300 * wr, 60 * hr);
		if (GUI.Button(rPauseButton, Translator.getString("btnResume"), btnsPaused)) {
			// Undoes the pause button in OnGUI by resuming all tweens and restoring the time
			// scale.
			HOTween.Play();
			Time.timeScale = 1;
			paused = false;
			guiSounds.Play();
			
			
		} else if (GUI.Button(new Rect(w/2-200*  wr, 444*hr, 300 * wr, 60 * hr), Translator.getString("btnExitMain"), btnsPaused)) {
			guiSounds.Play();
			// Kills every tween and resets the time scale before loading, because Time.timeScale
			// is static and keeps its value across scene loads.
			HOTween.Kill();
			Time.timeScale = 1;
			Application.LoadLevel("Intro");
		}
		
		
	}
	
	
	/// <summary>
	/// Called when the opening fade ends; TRAVELING makes OnGoToNextNode advance to the next node.
	/// </summary>
	public void OnStartRunner() {
		
		runnerState = RunnerStates.TRAVELING;
		OnGoToNextNode();
		
	}
	
	
	void OnGUI() {
		
		
		w			= Screen.width;
		h			= Screen.height;
		
		wr			= w / Game.Width;
		hr			= h / Game.Height;
		
		Color prevColor	= GUI.color;
		
		if (paused) {
			
			OnDrawPauseMenu();
			
			return;
			
		}
		
		
		
		rReloadButton	= new Rect(10*wr, h -80*hr, 300 * wr, 80 * hr);
		
		
		if (bullets > 0) {
			
			Rect rAmmoStep = new Rect(0, h-132*hr, 64 * wr, 128 * hr);
			Texture tAmmoStep = Resources.Load<Texture>("GUI/bullet");
			
			// Bullets are drawn right to left from a 10-unit right margin, each 64 units wide:
			// bullet 1 spans w-74wr to w-10wr, bullet 2 w-138wr to w-74wr.
			for (int i = 1; i <= bullets; i ++) {
				
				rAmmoStep.x	= w-10*wr - (64 * wr*i);
				
				
				GUI.DrawTexture(rAmmoStep, tAmmoStep);
				
			}	
			
		}
		
		
			
			
		
		// Offered only with fewer than 6 rounds and no reload in progress.
		if (reloadingTime <= 0 && bullets < 6) {
			reloadButton.fontSize = (int)(50 * wr);
			if (GUI.Button(rReloadButton, Translator.getString("reload"), reloadButton)) {
				bullets = 6;
				shootSounds.clip = reloadingGun;
				shootSounds.Play();
				reloadingTime = .4f;
				
			}
		}
		
		
		if (health < 100) {
			
			// Health regenerates at 2.2 per second, and the blood overlay's alpha is (100 -
			// health)/100. For example, at health 60 the overlay is at 40% opacity. OnGUI runs for
			// each GUI event of a frame, so the health is raised at the repaint alone.
			if (Event.current.type == EventType.Repaint)
			health = Mathf.Clamp(health + Time.deltaTime * 2.2f, 0, 100);
							
			 		GUI.color		= new Color(1,1,1, (100-health) / 100);
					GUI.DrawTexture(new Rect(0,0,w,h), Resources.Load<Texture>("GUI/blood_splatter_alpha"));
			   		GUI.color		= prevColor;
		}
		
		
		
		
		
		
		//STORY TITLE
		if (currentTextAlpha > 0) {
			GUI.color		= new Color(1,1,1, currentTextAlpha);
			
			lblTitle.fontSize	= (int)(23 * wr);
			
			GUI.Label(new Rect(284 * wr, 21 * hr, 458 * wr, 67 * hr), currentStoryText, lblTitle);
			
			GUI.color		= prevColor;
			
		}
		
		
		// Drawn after the rest of the HUD so the fade covers it.
		if (currentBlackBGalpha > 0) {
			GUI.color		= new Color(0,0,0, currentBlackBGalpha);
			GUI.DrawTexture(new Rect(0,0,w,h), Resources.Load<Texture>("GUI/blackBG"));
			
			GUI.color		= prevColor;
			
		}
		
		
		GUI.color		= new Color(1,1,1,.8f);
		if (GUI.Button(new Rect(10*wr, 10*hr, 93* wr, 93 * hr), string.Empty, btnPause)) {
			guiSounds.Play();
			// Zero time scale plus paused tweens freeze the camera path, and Update returns at
			// once while paused.
			Time.timeScale = 0;
			HOTween.Pause();
			paused = true;
			
		}
		
		
	}
	
	
	/// <summary>
	/// Handles one shot at a screen position whose origin is bottom-left. Taps on the reload or
	/// pause button are ignored. Otherwise a round is spent, but an empty gun only plays the
	/// reloadGun sound and nothing is hit.
	/// </summary>
	private void checkObjectHittedFrom(Vector3 position) {
		
			// Flips y to the top-left origin of GUI rects so the point can be tested against
			// rReloadButton and rPauseButton.
			Vector2 mouse	=	new Vector2(position.x, h-position.y);
				
			if (rReloadButton.Contains(mouse) || rPauseButton.Contains(mouse)) {
					
			}else {
				
				
				if (bullets > 0) {
					
					bullets--;
					
					// A sound starts only when the last one has finished, so rapid shots still
					// each spend a round without cutting the sound off.
					if (!shootSounds.isPlaying) {
					
					if (shootSounds.clip != shootGun) shootSounds.clip = shootGun;
					
						shootSounds.Play();
					}
					
					
				} else {
					if (!shootSounds.isPlaying) {
					
					if (shootSounds.clip != reloadGun) shootSounds.clip = reloadGun;
					
						shootSounds.Play();
						}
						return;
				}
				
				
				Ray ray 		= Camera.main.ScreenPointToRay(position);
				RaycastHit hit;
				
				// The ray reaches at most 21 units and hits only the Enemies and Walls layers; the
				// reaction is then chosen by the hit object's tag.
				if (Physics.Raycast(ray, out hit, 21, 1 << LayerMask.NameToLayer("Enemies") | 1 <<  LayerMask.NameToLayer("Walls"))) {
					
					if (hit.transform.tag == "Enemies") {
						RunnerEnemy enemy = hit.transform.GetComponent<RunnerEnemy>();
						if (enemy.runningEnemyState != RunnerEnemy.RunningEnemyStates.DYING) {
							// Damage is an integer from 6 to 11, since the integer Random.Range
							// excludes its upper bound. A true result spawns sacredGround 1.5
							// units below the hit, rising by the camera's up vector over 3 or 4
							// seconds; otherwise a hit effect appears.
							if (enemy.OnReceiveShoot(UnityEngine.Random.Range(6,12)   , hit.point   ) ) {
								GameObject sacred	=	(GameObject) Instantiate(Resources.Load<GameObject>("fx/sacredGround"), hit.point - new Vector3(0,1.5f,0), Quaternion.identity);
								
								HOTween.To(sacred.transform, 2 + UnityEngine.Random.Range(1,3), new TweenParms().Prop("position", Camera.main.transform.up, true).Ease(EaseType.EaseInCirc));
								
								
								
							} else {
								
								Instantiate(Resources.Load<GameObject>("fx/hitEffect1Base"), hit.point - new Vector3(0,1.5f,0), Quaternion.identity);
								
								
								
							}
						
						}
						
						
						
						
					
					}else if (hit.transform.tag == "Walls") {
						
						Instantiate	(Resources.Load<GameObject>("fx/gunSparks"), hit.point, Quaternion.identity);
						
					}
					
					
					
				}
}
			
			
		
	}
	
	
	/// <summary>
	/// Runs every frame outside IDLE. For 0.4 seconds after a reload it only counts down; after
	/// that each new mouse press, or each touch that began this frame, becomes a shot.
	/// </summary>
	private void check3dObjectsHit() {
		
		
		
		if (reloadingTime > 0 ) {
			
			reloadingTime -= Time.deltaTime;
			return;
		}
		
		// A fixed top-left area of 100 by 100 reference units, so taps near the pause button don't
		// shoot.
		rPauseButton = new Rect(0,0, 100 * wr, 100 * hr);
		
		
		if (Game.control == Game.controlTypes.KEYBOARD_MOUSE){
				if (Input.GetMouseButtonDown(0)) {
				checkObjectHittedFrom(Input.mousePosition);
					
				}
		
		} else {
			for (int i = 0; i < Input.touchCount; i ++) {
		
				
				Touch touch = Input.GetTouch(i);
				
				if (touch.phase == TouchPhase.Began ) {
					
					checkObjectHittedFrom(touch.position);
					
				}
			}
			
			
		}
		
		
	}
	
	/// <summary>
	/// Turns the camera a little each frame, from the accelerometer or the keyboard axes, keeping
	/// the total turn since arrival within 12 degrees each way.
	/// </summary>
	private void moveInGameCameraWithSensors(RunnerNode node) {
		
		
		
		float max_vx = 10;
		float max_vy = 10;
		float min_vx = .5f;
		
		float max_rotation_x = 	12;
		float max_rotation_y = 	12;
		
		
		// Low-pass filters the tilt: each frame curAc moves deltaTime/0.5 of the way to the new
		// reading, about 3% per frame at 60 fps.
		curAc =  Vector3.Lerp(curAc,  Input.acceleration - zeroAc, Time.deltaTime / min_vx);
		
		if (Game.control == Game.controlTypes.SENSORS) {
			// Tilt is scaled by 10 and clamped to one degree per frame, with 0.5 added on the
			// vertical axis.
			axisV = Mathf.Clamp(curAc.y * max_vy + min_vx, -1, 1);
			axisH = Mathf.Clamp(curAc.x * max_vx, -1, 1);
			
		} else {
			
			// Keys give at most 6 degrees per second.
			axisV = Input.GetAxisRaw ("Vertical") * Time.deltaTime * 6;
			axisH = Input.GetAxisRaw ("Horizontal") * Time.deltaTime * 6;
			
		}
		
		
		
		if (axisV == 0 && axisH == 0) return;
		
		
		
		if (axisV > 0) {
			// Shortens the step so the sum lands exactly on the limit: rotated_x 11.5 with axisV 1
			// gives axisV 0.5 and rotated_x 12.
			if(rotated_x + axisV > max_rotation_x) axisV -= rotated_x + axisV - max_rotation_x;
		} else if (axisV < 0) {
			if(rotated_x + axisV < -max_rotation_x) axisV -= rotated_x + axisV - -max_rotation_x;
		}
		
		rotated_x = Mathf.Clamp(rotated_x + axisV, -max_rotation_x, max_rotation_x);
		
		
		if (axisH > 0) {
			if(rotated_y + axisH > max_rotation_y) axisH -= rotated_y + axisH - max_rotation_y;
		} else if (axisH < 0) {
			if(rotated_y + axisH < -max_rotation_y) axisH -= rotated_y + axisH - -max_rotation_y;
		}
		
		rotated_y = Mathf.Clamp(rotated_y + axisH, -max_rotation_y, max_rotation_y);		
		
		// Rotate uses the camera's own space by default, so the turn adds to the pose the node
		// tween left.
		Camera.main.transform.Rotate(new Vector3(axisV, axisH, 0));
		
		
	}
	
	
	
	
	
	
	
	/// <summary>
	/// Shooting works in every state but IDLE; sway and the cleared-node check run only in PLAYING.
	/// </summary>
	void Update () {
		
		if (paused) return;
		
		switch (runnerState) {
			
		case RunnerStates.TRAVELING:
		case RunnerStates.PREPARE_OBJECTS:
			check3dObjectsHit();
		
			break;
		case RunnerStates.PLAYING:
			
			
			
			check3dObjectsHit();
			
			RunnerNode node = runnerNodes[currentNode];
			moveInGameCameraWithSensors(node);
			
			// Spawned objects were parented to the node, so zero children means all have left it
			// and the camera moves on.
			if (node.transform.childCount == 0) {
				
				//Next Node
				
				
				runnerState = RunnerStates.TRAVELING;
				OnGoToNextNode();
			}
			
			break;
		
		}		
		
	}
	
	
	/// <summary>
	/// Called by OnStartRunner, by Update when a node is cleared, and at the end of each camera
	/// tween. In TRAVELING it starts the move to the next node and picks the state for the tween's
	/// end; in PREPARE_OBJECTS it starts the fight on arrival.
	/// </summary>
	private void OnGoToNextNode() {
		
		
		
		switch (runnerState) {
		case RunnerStates.TRAVELING:
			
			currentNode++;
			
			// Past the last node the run ends instead of moving.
			if (currentNode > runnerNodes.Length-1) {
				
				OnRunFinished();
				return;
			}
			
			RunnerNode node = runnerNodes[currentNode];
			
			
			// Moves and turns the camera to the node's transform over timeToNext seconds with its
			// easing, then calls this method again.
			HOTween.To(Camera.main.transform, node.timeToNext, new TweenParms().Prop("position", node.transform.position, false).Ease(node.easeType).Prop("rotation", node.transform.rotation, false).Ease(node.easeType).OnStepComplete(this.OnGoToNextNode));
			
			if (node.createObjects.Length > 0) {
				
				for (int i = 0; i < node.createObjects.Length; i ++) {
					
					// Arrays are paired by index, so objectsPositions needs at least as many
					// entries as createObjects.
					GameObject spawned = (GameObject)Instantiate(node.createObjects[i], node.objectsPositions[i].position, node.objectsPositions[i].rotation);
					// The marker goes at once rather than at the end of the frame, and each spawn
					// becomes a child of the node, which is what Update counts.
					DestroyImmediate(node.objectsPositions[i].gameObject);
					spawned.transform.parent = node.transform;
					
				}
				
				// With spawns, the tween's end starts PLAYING; without, the state stays TRAVELING
				// and the tween's end moves straight on.
				runnerState = RunnerStates.PREPARE_OBJECTS;
				
				
			} else 	runnerState = RunnerStates.TRAVELING;
			
			
			
			
			
			
			break;
		
		
			//Enemies stand waiting for target
		case RunnerStates.PREPARE_OBJECTS:
		
			//give camera init rotation
			rotated_x	=	rotated_y	= 0;
			
			// PLAYING lets Update run camera sway and the cleared-node check.
			runnerState	=	RunnerStates.PLAYING;
			
			
			
			RunnerNode node1 = runnerNodes[currentNode];
			
			
			Vector3 from = Camera.main.transform.position;
			// Aims half a step forward and downward, more steeply the higher the camera: at height
			// 2.6 the downward part is 1.12.
			Vector3 rayDir = Camera.main.transform.forward/2 + new Vector3(0,	-   .12f -Camera.main.transform.position.y/2.6f,0	);
			
			Debug.DrawRay(from, rayDir, Color.red, 8 );
			
			RaycastHit hit1;
			// If this meets a wall within 16 units, enemies head to the hit point; otherwise they
			// head to the camera's position.
			if (Physics.Raycast(from, rayDir, out hit1, 16,  1 << LayerMask.NameToLayer("Walls"))) {
				
				//Unit must go to the point:
				
				from = hit1.point;
			}
			
			
			for (int i = 0; i < node1.transform.childCount; i ++) {
				
				Transform child			= 	node1.transform.GetChild(i);
				
				if (child) {
					
					
					RunnerEnemy enemy		= 	child.GetComponent<RunnerEnemy>();
					if (enemy) {
						
						// Each target is jittered up to 0.2 along x and up to 0.2 toward negative
						// z so enemies don't share one spot.
						enemy.StartChasing(from + new Vector3( UnityEngine.Random.Range(-.2f, .2f), 0,   UnityEngine.Random.Range(-.2f, 0) ) );
						
					}
					
				}
					
			}
			
			
			
			
			
			break;
		
		
		}
		
		
	}
	
	public void OnAttackedByEnemy(float damage ) {
		
		// The upper bound is the current health, so health never rises here and negative damage
		// does nothing.
		health = Mathf.Clamp(health - damage, 0, health);
		
		if (health == 0) {
			//Restart level:
			Application.LoadLevel(Application.loadedLevel);
			return;
		}
		
		// Below 50 health plays gotHit1sfx, otherwise gotHit2sfx.
		if (health < 50) {
			playerSounds.clip = gotHit1sfx;
		} else playerSounds.clip = gotHit2sfx;
		
		playerSounds.loop = false;
		
		playerSounds.Play();
		
	}
	
	
	
	
	
	private void OnRunFinished() {
		// IDLE stops shooting; the screen fades to black over 2 seconds, then OnLoadNextLevel asks
		// Game for the next level.
		runnerState = RunnerStates.IDLE;
		HOTween.To(this, 2, new TweenParms().Prop("currentBlackBGalpha", 1, false).OnStepComplete(this.OnLoadNextLevel));
	}
	
	
	public void OnLoadNextLevel() {
		
		Game.LoadNextLevel(Application.loadedLevelName);
		
	}
	
	
	
}
