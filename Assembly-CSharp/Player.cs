using UnityEngine;

/// <summary>
/// The player's character. While active the virtual joystick walks it; while inactive it plays
/// the animation the story sets. It takes damage, shoots its gun and uses the soulseek lamp.
/// </summary>
public class Player : MonoBehaviour {
	public enum CharacterState {
		Idle,
		Walking,
		Sneaking
	}

	public int enemiesKilled = 0;
	public Transform arrow_target;
	public Vector2 joyPadForce = Vector2.zero;
	public float lamppower = 0f;
	public GameObject lamp;
	public AnimationClip fallDyingAnimation;

	private const float walkSpeed = 2.5f;
	private const float gunDamage = 50f;
	private const float lampDamage = 50f;
	private const float lampCost = 10f;

	private float health = 100f;
	private bool active = true;
	private bool hasLamp = false;
	private CharacterState stateWhileInactive = CharacterState.Idle;
	private CharacterState playing = CharacterState.Idle;
	private AudioSource footSteps;
	private Level level;

	void Awake() {
		footSteps = gameObject.AddComponent<AudioSource>();
		footSteps.playOnAwake = false;
		footSteps.loop = true;
	}

	void Start() {
		level = (Level)FindObjectOfType(typeof(Level));
	}

	void Update() {
		if(!active) {
			playState(stateWhileInactive);
			return;
		}

		if(joyPadForce == Vector2.zero) {
			playState(CharacterState.Idle);
			footSteps.Stop();
			return;
		}

		// The joystick's y grows downwards on the screen, so pushing it up walks away from the
		// camera.
		Transform cam = Camera.main.transform;
		Vector3 forward = new Vector3(cam.forward.x, 0f, cam.forward.z).normalized;
		Vector3 right = new Vector3(cam.right.x, 0f, cam.right.z).normalized;
		Vector3 direction = (right * joyPadForce.x - forward * joyPadForce.y).normalized;

		transform.position += direction * walkSpeed * Time.deltaTime;
		transform.rotation = Quaternion.LookRotation(direction);

		playState(CharacterState.Walking);
		if(!footSteps.isPlaying)
			footSteps.Play();
	}

	void playState(CharacterState state) {
		if(state != playing) {
			playing = state;
			animation.CrossFade(state.ToString());
		}
	}

	public void setActive(bool value) {
		active = value;
		joyPadForce = Vector2.zero;
	}

	public bool IsActive() {
		return active;
	}

	public void setStateWhileInactive(CharacterState state) {
		stateWhileInactive = state;
	}

	public void changeFootStepAudio(AudioClip clip) {
		footSteps.clip = clip;
	}

	public void OnReceiveDamage(float damage) {
		if(health <= 0f)
			return;

		health = Mathf.Clamp(health - damage, 0f, 100f);

		// Dead: the level starts again.
		if(health == 0f)
			Application.LoadLevel(Application.loadedLevel);
	}

	public void recoverFullHealth() {
		health = 100f;
	}

	public void activateLamp(bool value) {
		hasLamp = value;
		if(lamp)
			lamp.SetActive(value);
	}

	public bool HasLamp() {
		return hasLamp;
	}

	// A tap on an enemy with the lamp charged.
	public void OnPlayerWantToHit(RaycastHit hit) {
		Enemy enemy = hit.transform.GetComponent<Enemy>();
		if(enemy) {
			enemy.OnReceiveDamage(lampDamage);
			lamppower = Mathf.Clamp(lamppower - lampCost, 0f, 100f);
		}
	}

	// The gun fires straight ahead from chest height; walls stop the shot.
	public void OnPlayerWantToShoot() {
		RaycastHit hit;
		if(Physics.Raycast(new Ray(transform.position + Vector3.up, transform.forward), out hit, 13.0f,
			1 << LayerMask.NameToLayer("Enemies") | 1 << LayerMask.NameToLayer("Walls")))
		{
			Enemy enemy = hit.transform.GetComponent<Enemy>();
			if(enemy)
				enemy.OnReceiveDamage(gunDamage);
		}
	}

	public void OnPlayerWantToPick() {
		if(level)
			level.OnPlayerWantToPick();
	}

	void OnTriggerEnter(Collider other) {
		if(other.tag == "Traps" && level)
			level.OnPlayerTriggerTrap(other.transform);
	}
}
