/*
 * Switches the camera between the main level and a bonus sub-map. Start caches the main map's
 * camera bounds from GameManager, picking the standard or regular set by screen size, and
 * SetupMainMap restores them later. SetupBonusMap applies this map's bounds, background colour and
 * swim mode, and moves the player out of EntryDown. SetupMainMap undoes these and moves the player
 * out of EntryUp.
 */
using UnityEngine;

public class MapManager : MonoBehaviour {
	/// <summary>
	/// The standard pair is used on large screens; cameraMinXAndY and cameraMaxXAndY are used
	/// otherwise.
	/// </summary>
	public Vector2 standardCameraMinXAndY;
	public Vector2 standardCameraMaxXAndY;

	public Vector2 cameraMinXAndY;
	public Vector2 cameraMaxXAndY;
	private Vector2 previousCameraMinXAndY;
	private Vector2 previousCameraMaxXAndY;
	
	private CameraFollow cameraFolow;

	public EntryPipe EntryDown;
	public EntryPipe EntryUp;

	public string music;

	public bool isWaterMap;
	public float maxableY = 3.5f;

	private Color cameraDefaulColor;
	private bool largeScreenSize = true;

	void Start() {
		cameraFolow = GameObject.FindObjectOfType<CameraFollow>();

		cameraDefaulColor = GameManager.Instance.color;

		// Overwrites any music value set in the inspector.
		if(isWaterMap) {
			music = "underwater";
		} else {
			music = "underworld";
		}

		largeScreenSize = GameContext.Instance.largeScreenSize;
		if(largeScreenSize) {
			previousCameraMinXAndY = GameManager.Instance.standarMapMinXY;
			previousCameraMaxXAndY = GameManager.Instance.standarMapMaxXY;
		} else {
			previousCameraMinXAndY = GameManager.Instance.mapMinXY;
			previousCameraMaxXAndY = GameManager.Instance.mapMaxXY;
		}
	}

	public void SetupBonusMap() {
		GameManager.Instance.refHUD().SetBackground(false);

		if(largeScreenSize) {
			cameraFolow.maxXAndY = standardCameraMaxXAndY;
			cameraFolow.minXAndY = standardCameraMinXAndY;
		} else {
			cameraFolow.maxXAndY = cameraMaxXAndY;
			cameraFolow.minXAndY = cameraMinXAndY;
		}

		cameraFolow.ChangeConfig(cameraFolow.maxXAndY, maxableY);

		if(isWaterMap) {
			cameraFolow.GetComponent<Camera>().backgroundColor = Color.blue;
		} else {
			cameraFolow.GetComponent<Camera>().backgroundColor = Color.black;
		}

		GameManager.Instance.PlayerTween.MoveOutPipe(EntryDown, false);

		if(isWaterMap) {
			GameManager.Instance.Player.EnableSwimable();
		}
	}

	public void SetupMainMap() {
		if(HudManager.IsActiveBGLevel()) {
			GameManager.Instance.refHUD().SetBackground(true);
		}

		cameraFolow.GetComponent<Camera>().backgroundColor = cameraDefaulColor;
		
		cameraFolow.maxXAndY = previousCameraMaxXAndY;
		cameraFolow.minXAndY = previousCameraMinXAndY;
		cameraFolow.ChangeConfig(previousCameraMaxXAndY, GameManager.Instance.maxableY);

		// In Modern mode the background is shown even on levels IsActiveBGLevel turns off.
		if(GameManager.Instance.gameMode == GameMode.Modern) {
			GameManager.Instance.refHUD().SetBackground(true);
		}

		GameManager.Instance.PlayerTween.MoveOutPipe(EntryUp, true);

		if(isWaterMap) {
			GameManager.Instance.Player.DisableSwimable();
		}
	}
}
