/*
 * Plays the game's sound effects. Other objects call a handler by name through SendMessage, such
 * as play_audio_hit2 from Skill1. Each handler checks the saved "sound" preference and, if it is
 * enabled, passes its assigned clip to the tk2d UI audio manager singleton. The handlers are
 * private, but SendMessage finds methods by name whatever their access level.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	//Sound list
	public AudioClip audio_chem;
	public AudioClip audio_hurt;

	public AudioClip audio_jump;

	public AudioClip audio_dead;

	public AudioClip audio_die1;
	public AudioClip audio_die2;
	public AudioClip audio_die3;

	public AudioClip audio_hit1;
	public AudioClip audio_hit2;

	public AudioClip audio_skil1;
	public AudioClip audio_skil2;
	public AudioClip audio_skil3;
	public AudioClip audio_skil_off;

	public AudioClip audio_gameover;

	//Play sound
	void play_audio_chem()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so sound stays silent until "sound" is
		// saved as a nonzero value. Every handler below repeats this check.
		if (PlayerPrefs.GetInt("sound") != 0)
			PlaySound(audio_chem);
	}
	//Play sound
	void play_audio_hurt()
	{
		if (PlayerPrefs.GetInt("sound") != 0)
			PlaySound(audio_hurt);
	}
	//Play sound
	void play_audio_jump()
	{
		if (PlayerPrefs.GetInt("sound") != 0)
			PlaySound(audio_jump);
	}
	//Play sound
	void play_audio_dead()
	{
		if (PlayerPrefs.GetInt("sound") != 0)
			PlaySound(audio_dead);
	}
	//Play sound
	void play_audio_die1()
	{
		if (PlayerPrefs.GetInt("sound") != 0)
			PlaySound(audio_die1);
	}
	//Play sound
	void play_audio_die2()
	{
		if (PlayerPrefs.GetInt("sound") != 0)
			PlaySound(audio_die2);
	}
	//Play sound
	void play_audio_die3()
	{
		if (PlayerPrefs.GetInt("sound") != 0)
			PlaySound(audio_die3);
	}
	//Play sound
	void play_audio_hit1()
	{
		if (PlayerPrefs.GetInt("sound") != 0)
			PlaySound(audio_hit1);
	}
	//Play sound
	void play_audio_hit2()
	{
		if (PlayerPrefs.GetInt("sound") != 0)
			PlaySound(audio_hit2);
	}
	//Play sound
	void play_audio_skil1()
	{
		if (PlayerPrefs.GetInt("sound") != 0)
			PlaySound(audio_skil1);
	}
	//Play sound
	void play_audio_skil2()
	{
		if (PlayerPrefs.GetInt("sound") != 0)
			PlaySound(audio_skil2);
	}
	//Play sound
	void play_audio_skil3()
	{
		if (PlayerPrefs.GetInt("sound") != 0)
			PlaySound(audio_skil3);
	}
	//Play sound
	void play_audio_skil_off()
	{
		if (PlayerPrefs.GetInt("sound") != 0)
			PlaySound(audio_skil_off);
	}
	//Play sound
	void play_audio_gameover()
	{
		if (PlayerPrefs.GetInt("sound") != 0)
			PlaySound(audio_gameover);
	}

	/// <summary>
	/// All playback goes through this one call, so changing the audio backend only means editing
	/// this method.
	/// </summary>
	void PlaySound(AudioClip clip)
	{
		tk2dUIAudioManager.Instance.Play(clip);
	}
}
