/*
 * Destroys its own object when explode is called, and does nothing else.
 */
using UnityEngine;

public class phitieu : MonoBehaviour {
	public void explode()
	{
		Destroy(gameObject);
	}
}
