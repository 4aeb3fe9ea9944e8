/*
 * Each button saves a game mode, then, if the reset flag is set, wipes game progress and stores
 * the typed starting level, then loads the info scene.
 */
using UnityEngine;

public class ModeScene : MonoBehaviour {

	public UIInput input;
	public UIToggle toggle;
	
	public void OnClassicModeClick() {
		// The mode must be saved first, because the level save during a reset writes under the
		// current mode's key.
		PrefManager.SetGameMode(GameMode.Classic);

		if(PrefManager.GetBool(PrefKey.ResetGame, false))
			ResetGameState();

		GameManager.LoadInfoScene();
	}
	
	public void OnModernModeClick() {
		PrefManager.SetGameMode(GameMode.Modern);
		
		if(PrefManager.GetBool(PrefKey.ResetGame, false))
			ResetGameState();
		
		GameManager.LoadInfoScene();
		}
	
	private void ResetGameState() {
		GameManager.ResetAllGame();
		if(input != null && !string.IsNullOrEmpty(input.value)) {
			PrefManager.SaveCurrentLevel(int.Parse(input.value));
		}
	}
}
