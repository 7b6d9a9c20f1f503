using UnityEngine;

/// <summary>
/// Drives the main camera from the player's object. While active it follows its target from
/// behind (the way the target faced when set) and above at distance, so a turn of the target does
/// not swing the camera; while inactive it leaves the camera to the story's tweens.
/// </summary>
public class PlayerCamera : MonoBehaviour {
	public float distance = 2f;
	public Transform cameraTransform;

	private Transform target;
	private Vector3 heading;
	private bool active = true;

	void Awake() {
		if(cameraTransform == null && Camera.main != null)
			cameraTransform = Camera.main.transform;
	}

	public void setTarget(Transform newTarget) {
		target = newTarget;
		heading = newTarget.forward;
	}

	public void setActive(bool value) {
		active = value;
	}

	void LateUpdate() {
		if(!active || target == null || cameraTransform == null)
			return;

		cameraTransform.position = target.position - heading * distance + Vector3.up * (distance / 2f);
		cameraTransform.LookAt(target);
	}
}
