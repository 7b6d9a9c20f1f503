using UnityEngine;

/// <summary>
/// One of the lab's lightning bolts: setActive(true) starts it and its effect shows.
/// </summary>
public class LightningBolt : MonoBehaviour {
	public bool started = false;

	public void setActive(bool value) {
		started = value;

		if(particleSystem) {
			if(value)
				particleSystem.Play();
			else
				particleSystem.Stop();
		}
	}
}
