using UnityEngine;

/// <summary>
/// On the main camera. Counts the run's coins, kills, combo and double kills, shows the blood
/// splash on a kill, and pauses the game from its pause button.
/// </summary>
public class GameController : MonoBehaviour {
	public int			coin;
	public int			kill;
	public int			combo;
	public int			doublekill;
	public Mau			mau;
	public tk2dUIItem	tk2dpause;
	public GameObject	pause;
	float	_timeKill = -100;		//time of the last kill
	float	_timeKillBefore = -100;	//time of the kill before it

	void OnEnable()
	{
		tk2dpause.OnClick += onclick_pause;
	}
	void OnDisable()
	{
		tk2dpause.OnClick -= onclick_pause;
	}
	void onclick_pause()
	{
		Time.timeScale = 0;
		pause.SetActive(true);
	}
	public void coin_calc(int n)
	{
		coin += n;
	}
	public void kill_calc()
	{
		kill++;
		_timeKillBefore = _timeKill;
		_timeKill = Time.time;
		if (!mau.gameObject.activeSelf)
			mau.gameObject.SetActive(true);
	}
	public void combo_calc()
	{
		// A kill within 2 seconds of the one before carries the chain on; a longer gap starts anew.
		combo = _timeKill - _timeKillBefore <= 2 ? combo + 1 : 1;
	}
	public void doublekill_calc()
	{
		if (_timeKill - _timeKillBefore <= 0.5f)
			doublekill++;
	}
}
