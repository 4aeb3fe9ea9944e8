/*
 * Game-over popup: it plays its jingle at Start, and each button plays a click, hides the popup,
 * then reloads the current scene or loads HomeScene.
 */
using UnityEngine;

public class GameOver : BaseUIManager
{
	private void Start()
	{
		SoundManager.Instance.playSfx("music_game_over");
	}

	public void OnReplayClick()
	{
		SoundManager.Instance.playSfx("click");
		this.Hide(delegate
		{
			GameManager.ReloadCurrentScence();
		});
	}

	public void OnHomeClick()
	{
		SoundManager.Instance.playSfx("click");
		this.Hide(delegate
		{
			Application.LoadLevel("HomeScene");
		});
	}
}
