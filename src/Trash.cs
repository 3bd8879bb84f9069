/*
 * Destroys its own object when explode is called, and does nothing else.
 */
using UnityEngine;

public class Trash : MonoBehaviour {
	public void explode()
	{
		Destroy(gameObject);
	}
}
