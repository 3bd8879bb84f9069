// Replacement for Easy Save 2 (ES2): values saved by key in a file in the save folder.
using System;
using System.Globalization;
using UnityEngine;

public static class ES2
{
	public static bool Exists(string key)
	{
		return SaveFile.Read("es2.txt").ContainsKey(key);
	}

	public static void Save<T>(T value, string key)
	{
		SaveFile.Write("es2.txt", key, value);
	}

	public static T Load<T>(string key)
	{
		return (T)Convert.ChangeType(SaveFile.Read("es2.txt")[key], typeof(T), CultureInfo.InvariantCulture);
	}
}
