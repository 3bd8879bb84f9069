/*
 * Plays a random one of three death sounds, then destroys the enemy.
 */
using UnityEngine;

public class Enemies : MonoBehaviour {
	public void die()
	{
		GameObject.Find("SoundManager").SendMessage("play_audio_die" + Random.Range(1, 4), SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
