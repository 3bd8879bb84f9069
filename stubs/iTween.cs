// Replacement for iTween, written from its callers: ValueTo tweens a number from "from" to "to"
// (linear), sending onupdate to the target each frame and oncomplete once at the end.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }

	Hashtable _args;
	float _elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
			hash[((string)args[i]).ToLower()] = args[i + 1];
		return hash;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		target.AddComponent<iTween>()._args = args;
	}

	float number(string key, float otherwise)
	{
		return _args.ContainsKey(key) ? Convert.ToSingle(_args[key]) : otherwise;
	}

	void Update()
	{
		_elapsed += _args.ContainsKey("ignoretimescale") && (bool)_args["ignoretimescale"] ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = number("time", 1), delay = number("delay", 0);
		if (_elapsed < delay)
			return;
		float done = time > 0 ? Math.Min(1, (_elapsed - delay) / time) : 1;
		float from = number("from", 0);
		if (_args.ContainsKey("onupdate"))
			gameObject.SendMessage((string)_args["onupdate"], from + (number("to", 0) - from) * done);
		if (done < 1)
			return;
		gameObject.components.Remove(this);
		if (_args.ContainsKey("oncomplete"))
			gameObject.SendMessage((string)_args["oncomplete"]);
	}

	void OnDisable()
	{
		gameObject.components.Remove(this);
	}
}
