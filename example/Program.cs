using System;
using UnityEngine;

/// <summary>
/// Does the engine's part for the first scene: builds HomeScene with the game's HomeManager and
/// runs frames until the game asks to quit, then prints what the scene shows and the log.
/// </summary>
public static class Program
{
	public static void Main()
	{
		HomeManager home = null;
		Host.RegisterScene("HomeScene", 0, delegate
		{
			GameObject go = new GameObject("HomeManager");
			go.SetActive(false);
			home = go.AddComponent<HomeManager>();
			home.toggleMusic = go.AddComponent<UISprite>();
			home.toggleSound = new GameObject("SoundToggle").AddComponent<UISprite>();
			home.tweens = new UITweener[] { go.AddComponent<UITweener>() };
			home.tweens[0].enabled = false;
			home.buildMode = BuildMode.AutoDependOnVersionTime;
			home.enableLoadConfig = false;
			go.SetActive(true);
		});
		Application.LoadLevel("HomeScene");
		int frames = Host.RunUntilQuit(3000);

		Console.WriteLine("Scene: " + Application.loadedLevelName + ", " + frames + " frames");
		Console.WriteLine("Music toggle: " + home.toggleMusic.spriteName);
		Console.WriteLine("Sound toggle: " + home.toggleSound.spriteName);
		Console.WriteLine("Quit requested: " + Host.QuitRequested);
		Console.WriteLine("Log:");
		foreach (string line in Host.Log)
		{
			Console.WriteLine("  " + line);
		}
	}
}
