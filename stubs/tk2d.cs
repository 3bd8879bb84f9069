// Stand-in for 2D Toolkit (tk2d), a renderer: nothing is drawn; sprites and text meshes keep what
// they would show, a UI item is pressed by the host, and the UI audio manager prints the clip.
using System;
using UnityEngine;

public class tk2dTextMesh : Component
{
	public string text = "";

	public void Commit() { }
}

public class tk2dSprite : Component
{
	public string spriteName;
	public Color color = new Color(1, 1, 1, 1);

	public void SetSprite(string name)
	{
		spriteName = name;
	}
}

public class tk2dClippedSprite : Component
{
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dUIItem : Component
{
	public event Action OnClick;

	public void SimulateClick()
	{
		if (OnClick != null)
			OnClick();
	}
}

public class tk2dUIAudioManager
{
	public static readonly tk2dUIAudioManager Instance = new tk2dUIAudioManager();

	public void Play(AudioClip clip)
	{
		Debug.Log("sound: " + clip.name);
	}
}
