/*
 * Drives one enemy through a small state machine, where Update dispatches on runningEnemyState
 * each frame. StartChasing either tweens a melee enemy toward a point or, if a projectile prefab
 * is set, goes straight to StartAttack, which switches to ATTACKING and turns the enemy. Attacking
 * then strikes on a timer, either directly or by launching a projectile that reports damage
 * through OnDestroyProjectile. OnReceiveShoot lowers health and calls Die at zero, which sets
 * DYING so Dying can fade and destroy the object. Once DYING is set, StartChasing and StartAttack
 * return early.
 */
using UnityEngine;

public class RunnerEnemy : MonoBehaviour {
	public enum RunningEnemyStates {
		IDLE,
		WALKING,
		ATTACKING,
		DYING
	}

	/// <summary>
	/// Update does nothing in IDLE or WALKING, because walking movement is driven entirely by the
	/// tween.
	/// </summary>
	public RunningEnemyStates runningEnemyState = RunningEnemyStates.IDLE;
	public float attackPower = 10f;
	public float attackWaitTime = 0.9f;
	public float health = 100f;

	private RunnerLevel runnerLevel;
	public GameObject projectileObject;

	// Working attack stuff
	private float attackTimer = 0.9f;
	/// <summary>
	/// Set by Die, and Dying waits 1.2 seconds after it before fading.
	/// </summary>
	private float deathTime = 0;

	public AudioClip createdSound;
	public AudioClip attackSound;
	public AudioClip hitSound;
	public AudioClip projectileSound;
	public AudioClip dieSound;
	AudioSource enemySounds;

	Holoville.HOTween.Tweener currentTween;

	void Awake ( ) {
		runnerLevel = GameObject.Find ( "RunnerLevel" ).GetComponent<RunnerLevel>();

		// Init sounds
		enemySounds = gameObject.AddComponent<AudioSource>();
		enemySounds.volume = 0.4f;
		enemySounds.loop = false;
		if(createdSound) {
			enemySounds.clip = createdSound;
			enemySounds.Play();
		}
	}

	void Dying ( ) {
		if(Time.time - deathTime > 1.2f) {
			Renderer[] childsRenderers = transform.GetComponentsInChildren<Renderer>();
			if(childsRenderers == null || childsRenderers.Length == 0) {
				gameObject.SetActive(false);
				DestroyImmediate ( gameObject );
				return;
			}
			
			foreach( Renderer i in childsRenderers ) {
				if( !i.material.HasProperty("_Color") )
					continue;

				// Alpha drops by half of deltaTime per frame, so a fade from 1 to below 0.1 takes
				// about 1.8 seconds at any frame rate. The whole object is destroyed as soon as
				// any one renderer crosses 0.1.
				var newAlpha = i.material.color.a - Time.deltaTime / 2.0f;
				if(newAlpha < 0.1f) {
					gameObject.SetActive(false);
					DestroyImmediate ( gameObject );
					return;
				}

				// Resets RGB to white, so any tint is replaced and only alpha carries over.
				i.material.color = new Color( 1f, 1f, 1f, newAlpha );
			}
		}
	}

	void Update( ) {
		switch(runningEnemyState) {
			case RunningEnemyStates.DYING:
				Dying ();
				break;
			case RunningEnemyStates.WALKING:
				break;
			case RunningEnemyStates.ATTACKING:
				Attacking();
			break;
		}
	}

	// Received when enemy start chasing
	public void StartChasing ( Vector3 destiny ) {
		if(runningEnemyState == RunningEnemyStates.DYING)
			return;

		runningEnemyState = RunningEnemyStates.WALKING;
		
		// Melee path: the tween lasts distance + 2 + Random.Range(2,5) seconds, and the integer
		// range gives 2 to 4. For example, a distance of 10 gives 14 to 16 seconds. StartAttack
		// runs when the tween step completes.
		if( projectileObject == null ) {
			animation.Play ( "walk" );
			// Walk forward depending of distance + extra movement
			currentTween = Holoville.HOTween.HOTween.To ( transform, Vector3.Distance ( transform.position, destiny ) + 2 + Random.Range ( 2, 5 ), new Holoville.HOTween.TweenParms().Prop("position", destiny).OnStepComplete(StartAttack));
		}
		else
			StartAttack ();

		transform.LookAt ( Camera.main.transform );
	}

	// Switch to attack state and turn towards the player
	public void StartAttack () {
		if(runningEnemyState == RunningEnemyStates.DYING)
			return;

		// The rotation tween faces along the camera's reversed forward rather than toward its
		// position.
		runningEnemyState = RunningEnemyStates.ATTACKING;
		
		// Look his opponent
		Holoville.HOTween.HOTween.To ( transform, 2, new Holoville.HOTween.TweenParms().Prop("rotation", Quaternion.LookRotation ( -Camera.main.transform.forward )));
	}

	// Send the attack power to the player once the projectile puff...
	public void OnDestroyProjectile ( Holoville.HOTween.TweenEvent data ) {
		// Damage counts only if the enemy is still alive on arrival. parms[0] is the projectile
		// passed to OnStepComplete.
		if(runningEnemyState != RunningEnemyStates.DYING)
			runnerLevel.OnAttackedByEnemy ( attackPower);
		DestroyImmediate ( (GameObject)data.parms[0] );
	}

	// Attacking status
	void Attacking () {
		if(health == 0) {
			Die ();
		}
		else if(projectileObject != null) {
			if(!animation.IsPlaying ( "attack1" )) {
				// The timer only advances while no attack animation plays, so the wait counts from
				// the end of the previous attack.
				if(attackTimer >= attackWaitTime) {
					attackTimer = 0f;
						
					animation.wrapMode = WrapMode.Once;
					animation.Play( "attack1" );
					attackTimer = 0f;

					// Projectile attack
					enemySounds.clip = projectileSound;
					enemySounds.Play();
					
					// Spawned at the collider's centre and tweened to the camera's position over 2
					// seconds. It is parented to the enemy.
					GameObject obj = (GameObject)Instantiate ( projectileObject, collider.bounds.center, transform.rotation );
					obj.transform.LookAt ( Camera.main.transform );
					Holoville.HOTween.HOTween.To ( obj.transform, 2, new Holoville.HOTween.TweenParms().Prop("position", Camera.main.transform.position).Ease(Holoville.HOTween.EaseType.EaseOutElastic).OnStepComplete(OnDestroyProjectile, obj ));
					obj.transform.parent = transform;
				}
				else
					attackTimer += Time.deltaTime;
			}
		}
		else {
			if(!animation.IsPlaying ( "attack1" ) && !animation.IsPlaying ( "attack2" )) {
				if(attackTimer >= attackWaitTime) {
					attackTimer = 0f;
						
					animation.wrapMode = WrapMode.Once;
					// The integer range yields 1 or 2, picking attack1 or attack2. Damage lands at
					// animation start.
					animation.Play( "attack" + Random.Range ( 1, 3 ) );
					runnerLevel.OnAttackedByEnemy ( attackPower);
					attackTimer = 0f;

					// Melee attack
					enemySounds.clip = attackSound;
					enemySounds.Play();
				}
				else
					attackTimer += Time.deltaTime;
			}
		}
	}

	// Enemy has been destroyed !!
	void Die () {
		// Disabling the collider prevents the dead enemy from taking further hits.
		collider.enabled = false;
		animation.Play ( "death" );
		deathTime = Time.time;

		Renderer[] childsRenderers = transform.GetComponentsInChildren<Renderer>();
		foreach( Renderer i in childsRenderers ) {
			if( i ) {
				Texture tex = i.material.GetTexture ( 0 );
				// The texture is saved and restored around the shader swap so the fade in Dying
				// keeps the enemy's look.
				i.material.shader = Resources.Load<Shader> ( "TintedAlphaBlend" );
				i.material.SetTexture ( 0, tex );
			}
		}
		
		if(dieSound != null) {
			enemySounds.clip = dieSound;
			enemySounds.volume = 0.4f;
			enemySounds.loop = false;
			enemySounds.Play();
		}

		runningEnemyState = RunningEnemyStates.DYING;

		// Stops a running walk tween so the corpse neither moves on nor triggers StartAttack.
		if(currentTween != null && !currentTween.isComplete)
			currentTween.Kill();
	}

	// Received when player is shooting
	public bool OnReceiveShoot ( float damage, Vector3 position ) {
		// Returns true only for the shot that kills.
		if(health == 0f)
			return false;

		// Each hit pushes the attack timer back by attackWaitTime, clamped to 0..attackWaitTime.
		// For example, 0.5 with a wait of 0.9 becomes 0.
		attackTimer = Mathf.Clamp ( attackTimer - attackWaitTime, 0, attackWaitTime );

		// Subtract hp
		health = Mathf.Clamp ( health - damage, 0, health );

		// Instantiate Bloodshot
		Instantiate ( Resources.Load<GameObject> ( "BloodSplash/BloodSplash.0" + Random.Range ( 1, 5 ) ), position, Quaternion.identity );

		// Out of health
		if(health == 0) {
			Die ();
			return true;
		}

		// Play sound clip
		if(hitSound != null) {
			enemySounds.clip = hitSound;
			enemySounds.volume = 0.4f;
			enemySounds.loop = false;
			// The hit sound starts 0.3 to 0.4 seconds late.
			enemySounds.PlayDelayed( 0.2f + Random.Range ( 0.1f, 0.2f) );
		}

		return false;
	}
}
