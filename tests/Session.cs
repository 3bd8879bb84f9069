using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the host does, on a save folder of its own, and plays it with the
// host's commands.
public abstract class Session : IDisposable
{
	static readonly TextWriter _console = Console.Out;
	protected readonly StringWriter output = new StringWriter();

	static Session()
	{
		// Owned before the store first loads, so that the store's start must consume it.
		AndroidInAppPurchaseManager.instance.inventory.ownedByTest.Add(Shop.GEM_1500);
	}

	protected Session()
	{
		Environment.SetEnvironmentVariable("SAVE_DIR", Directory.CreateTempSubdirectory().FullName);
		Console.SetOut(output);
		Restart();
	}

	// A new start of the program on the same save folder: the statics a new run has, then the menu.
	protected void Restart()
	{
		Engine.quit = false;
		Time.timeScale = 1;
		Stickman.bDieGameOver = false;
		Stickman._iCountDieAds = Stickman._iCountDieRate = 0;
		GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
		AndroidDialog.open.Clear();
		UniRate.Instance.prompting = false;
		AndroidInAppPurchaseManager.instance.paidByTest.Clear();
		AndroidJavaObject.installedPackages.Clear();
		Program.Start();
	}

	protected void Play(params string[] commands)
	{
		foreach (string command in commands)
			Program.Command(command);
	}

	// What the game printed since the last call.
	protected string Printed()
	{
		string printed = output.ToString();
		output.GetStringBuilder().Clear();
		return printed;
	}

	protected static T One<T>() where T : class
	{
		return Engine.objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	protected static bool Showing(string name)
	{
		return GameObject.Find(name) != null;
	}

	protected static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
	}

	// From the menu into the game, then dead on the dart with the game over panel shown.
	protected void PlayAndDie(float seconds = 0.1f)
	{
		Play("click play", "wait " + seconds, "touch tieu", "wait 1");
	}

	public void Dispose()
	{
		Console.SetOut(_console);
	}
}
