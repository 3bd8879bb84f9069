// Stand-in for UniRate, the rating prompt: it prints the prompt and the store page that would
// open; the host's answer fires the matching event.
using System;
using UnityEngine;

public class UniRate
{
	public static readonly UniRate Instance = new UniRate();
	public event Action OnUserAttemptToRate, OnUserDeclinedToRate, OnUserWantReminderToRate;
	public bool prompting;

	public void PromptIfNetworkAvailable()
	{
		prompting = true;
		Debug.Log("rate prompt: Rate this game? [rate] [decline] [later]");
	}

	public void RateIfNetworkAvailable()
	{
		UniRatePlugin.OpenAndroidRatePage("the game's rating page");
	}

	public void Answer(string word)
	{
		prompting = false;
		Action handler = word == "rate" ? OnUserAttemptToRate : word == "decline" ? OnUserDeclinedToRate : OnUserWantReminderToRate;
		if (handler != null)
			handler();
		if (word == "rate")
			RateIfNetworkAvailable();
	}
}

public static class UniRatePlugin
{
	public static void OpenAndroidRatePage(string url)
	{
		Debug.Log("opens " + url);
	}
}
