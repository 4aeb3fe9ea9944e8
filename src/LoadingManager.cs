/*
 * Loading screen that waits five seconds, then loads the scene for the current level stored by
 * PrefManager.
 */
using UnityEngine;

public class LoadingManager : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Invoke("LoadGameScene", 5f);
	}
	
	public void LoadGameScene(){
		Application.LoadLevel(PrefManager.GetCurrentLevel());
	}
}
