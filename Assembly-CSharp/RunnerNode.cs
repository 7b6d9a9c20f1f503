/*
 * Marks one camera stop: travel time, easing, and objects to spawn.
 */
using UnityEngine;
using Holoville.HOTween;
public class RunnerNode : MonoBehaviour {
	public EaseType easeType;
	public float timeToNext = 1;
	public GameObject[]		createObjects;
	public Transform[]		objectsPositions;
	
}
