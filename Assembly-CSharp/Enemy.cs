using UnityEngine;

/// <summary>
/// A zombie. While active it walks to the player once within chaseDistance and attacks it within
/// reach. The player's gun and lamp hurt it; with no health left it dies and counts as a kill.
/// </summary>
public class Enemy : MonoBehaviour {
	public float chaseSpeed = 1f;
	public float chaseDistance = 8f;

	private const float reach = 1f;
	private const float attackPower = 10f;
	private const float attackWaitTime = 1.5f;

	private float health = 100f;
	private float attackTimer = 0f;
	private bool active = false;
	private Player player;

	void Awake() {
		GameObject pl = GameObject.Find("Player");
		if(pl)
			player = pl.GetComponent<Player>();
	}

	public void setActive(bool value) {
		active = value;
	}

	public void OnActivateEnemy() {
		setActive(true);
	}

	public void OnDeActivateEnemy() {
		setActive(false);
	}

	void Update() {
		if(!active || player == null)
			return;

		Vector3 toPlayer = player.transform.position - transform.position;
		toPlayer.y = 0f;
		float distance = toPlayer.magnitude;

		if(distance > chaseDistance)
			return;

		transform.rotation = Quaternion.LookRotation(toPlayer);

		// The clamped step can leave it a hair outside reach through float rounding: that counts as in reach.
		if(distance > reach + 0.001f) {
			transform.position += toPlayer.normalized * Mathf.Clamp(chaseSpeed * Time.deltaTime, 0f, distance - reach);
		}
		else {
			// One blow every attackWaitTime seconds while the player stays within reach.
			attackTimer += Time.deltaTime;
			if(attackTimer >= attackWaitTime) {
				attackTimer = 0f;
				player.OnReceiveDamage(attackPower);
			}
		}
	}

	public void OnReceiveDamage(float damage) {
		if(health <= 0f)
			return;

		health -= damage;

		if(health <= 0f) {
			player.enemiesKilled++;
			Destroy(gameObject);
		}
	}
}
