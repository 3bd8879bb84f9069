/*
 * At start, puts this particle system's renderer on the "player" sorting layer at order 5.
 */
using UnityEngine;

public class Particle : MonoBehaviour {
	void Start(){
		particleSystem.renderer.sortingLayerName = "player";
		particleSystem.renderer.sortingOrder = 5;
	}
}
