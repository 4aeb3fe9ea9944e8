/*
 * Fills the game-over texts with the saved life, score, coin and world values, plays the game-over
 * music, then resets progress by checkpoint; replay reloads the current scene and home loads
 * HomeScene.
 */
using UnityEngine;

public class GameOverManager : MonoBehaviour {

	public tk2dTextMesh marioLife;
	public tk2dTextMesh score, coin;
    public tk2dTextMesh worldInfoAbove;
	
	// Use this for initialization
	void Start () {
        SoundManager.Instance.playSfx("music_game_over");
		marioLife.text = ""+PrefManager.CurrentLife();
		score.text = ""+PrefManager.CurrentScore();
		coin.text = ""+PrefManager.CurrentCoin();
        worldInfoAbove.text = "" + PrefManager.LevelToWorld(PrefManager.GetCurrentLevel());
        // This runs after the texts are set, so they show the values from before the reset.
        GameManager.ResetAllGameByCheckPoint();
	}
	
	public void OnReplayClick(){
        SoundManager.Instance.playSfx("click");
        GameManager.ReloadCurrentScence();
    }
	
	public void OnHomeClick(){
        SoundManager.Instance.playSfx("click");
        Application.LoadLevel("HomeScene");
    }
}
