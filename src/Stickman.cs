using UnityEngine;

/// <summary>
/// The player. His score rises with the distance run while he lives; an enemy, trash or dart that
/// touches him ends the run and shows the game over panel.
/// </summary>
public class Stickman : MonoBehaviour {
	public static bool	bDieGameOver = false;
	public static float	ratiospeed = 1;
	public static int	_iCountDieAds = 0;	//deaths counted for the interstitial
	public static int	_iCountDieRate = 0;	//deaths counted for the rating prompt
	public int			iScore;
	public GameObject	gameover;
	float	_fDistance;

	void Update()
	{
		if (!bDieGameOver) {
			_fDistance += 10 * ratiospeed * Time.deltaTime;
			iScore = (int)_fDistance;
		}
	}

	void OnTriggerEnter2D(Collider2D coll)
	{
		if (bDieGameOver)
			return;
		if (coll.gameObject.tag == "enemy" || coll.gameObject.tag == "trash" || coll.gameObject.tag == "tieu") {
			bDieGameOver = true;
			_iCountDieAds++;
			_iCountDieRate++;
			GameObject.Find("SoundManager").SendMessage("play_audio_dead", SendMessageOptions.DontRequireReceiver);
			gameover.SetActive(true);
		}
	}
}
