/*
 * Connects the in-game HUD to the player: touch-button callbacks and the virtual d-pad set input
 * flags on the Player taken from GameManager at Start, and the Update methods write score, coin,
 * world and shot text. Start also launches a once-per-second countdown from the game's max time
 * and, in Classic mode only, shows the background for levels where IsActiveBGLevel allows it. Each
 * "Down" handler sets a press flag that lasts until release, plus a one-frame-style "down" flag
 * that an Invoke clears shortly after.
 */
using System.Collections;
using UnityEngine;

public class HudManager : MonoBehaviour {
	#region Only Joystick
	/// <summary>
	/// Taken from GameManager in Start; every input handler writes to it, so none may run before
	/// Start.
	/// </summary>
	private Player playerInputController;

	public tk2dSlicedSprite spriteRight;
	public tk2dSlicedSprite spriteLeft;
	public tk2dSlicedSprite spriteJump;
	public tk2dSlicedSprite spriteFire;
	public tk2dSlicedSprite spriteDown;
	#endregion
	#region For Both UI 
	public tk2dTextMesh life;

	public tk2dUIItem buttonDown;

	public GameObject buttonFire;

	public GameObject hand;
	
	public tk2dTextMesh world;
	public tk2dTextMesh message;
	public tk2dTextMesh coin;
	public tk2dTextMesh marioScore;
	public tk2dTextMesh shot;
	
	public tk2dTextMesh time;
	/// <summary>
	/// Counts down from GameManager's maxTime.
	/// </summary>
	private int currentTime = 0;

	public tk2dTextMesh ScoreLabel;

	public GameObject background;
	#endregion

	private VCDPadBase dpad;

	public Camera cam { get; set; }

	void Start () {
		playerInputController = GameManager.Instance.Player;
		// Seeding the countdown here means OnTick sees the max time on its first pass.
		currentTime = GameManager.Instance.maxTime;
		StartCoroutine(OnTick());

		if(life != null) {
			life.text = "X " + PrefManager.CurrentLife();
		}

		GameMode mode = GameManager.Instance.gameMode;

		if(mode == GameMode.Classic) {
			if(IsActiveBGLevel()) {
				SetBackground(true);
			} else {
				SetBackground(false);
			}
		}
	}

	public static bool IsActiveBGLevel() {
		int currentLevel = PrefManager.GetCurrentLevel();
		// Levels that are multiples of 4, from 4 to 32, have no background; every other level has
		// one.
		if(currentLevel == 4 || currentLevel == 8 || currentLevel == 12 || currentLevel == 16 || 
		   currentLevel == 20 || currentLevel == 24 || currentLevel == 28 || currentLevel == 32) {
			return false;
		}
		return true;
	}

	public void SetBackground(bool visible) {
		if(background != null) {
			background.SetActive(visible);
		}
	}

	IEnumerator OnTick() {
        // The first decrement happens before any wait, so a max time of 400 shows 399 at once and
        // reaches 0 after about 399 seconds.
        while(currentTime > 0) {
			currentTime --;
			if(time != null) {
				time.text = currentTime.ToString();
			}
			yield return new WaitForSeconds(1.0f);
		}
		yield return null;
	}

	void Update () {
		// The d-pad is looked up by name each frame until found, so it may appear after this HUD
		// starts.
		if(dpad == null) {
			dpad = VCDPadBase.GetInstance("dpad");
		}

		if (dpad)
		{
			if (dpad.Left)
			{
				playerInputController.keyLeftDown = true;
				playerInputController.keyRightDown = false;
			} else if (dpad.Right) {
				playerInputController.keyLeftDown = false;
				playerInputController.keyRightDown = true;
			} else if (dpad.Up) {
			} else if (dpad.Down) {
				playerInputController.keyLeftDown = false;
				playerInputController.keyRightDown = false;
			}
			else
			{
				playerInputController.keyLeftDown = false;
				playerInputController.keyRightDown = false;
			}
		}
	}
	
	public void ShowMessage(string msg) {
		if(message != null) {
			message.text = msg;
		}
	}

	public void OnReplayClick() {
	}
	
	public void OnDownClick() {
		playerInputController.keyDownPress = true;	
	}
	
	public void OnDownDown() {
		playerInputController.keyDownDown = true;
		playerInputController.keyDownPress = true;
		spriteDown.SetSprite("control_circle_down_act");
		// keyDownDown is a short pulse cleared after 0.1 s, while keyDownPress holds until
		// OnDownRelease.
		Invoke("OnDownAutoUp", 0.1f);
	}
	
	public void OnDownUp() {
		
	}
	
	public void OnDownRelease() {
		playerInputController.keyDownPress = false;
		spriteDown.SetSprite("control_circle_down");

	}
	
	private void OnDownAutoUp() {
		playerInputController.keyDownDown = false;
	}
	
	public void OnUpClick() {
		playerInputController.keyUpPress = true;	
	}
	
	public void OnUpDown() {
		playerInputController.keyUpDown = true;
		playerInputController.keyUpPress = true;
		// Up, jump and fire pulses last 0.05 s, shorter than the 0.1 s down pulse.
		Invoke("OnUpAutoUp", 0.05f);
    }
	
	public void OnUpUp() {
		playerInputController.keyUpDown = false;
	}
	
	public void OnUpRelease() {
		playerInputController.keyUpPress = false;
	}

	private void OnUpAutoUp() {
		playerInputController.keyUpDown = false;
	}
	
	public void OnCtrl1Click() {
		
	}
	
	public void OnCtrl1Down() {
		playerInputController.keyJumpDown = true;
		playerInputController.keyJumpPress = true;
		spriteJump.SetSprite("control_circle_act");
		Invoke("OnCtrl1AutoUp", 0.05f);
	}
	
	/// <summary>
	/// Clears the jump pulse early if the button comes up before the auto-clear fires.
	/// </summary>
	public void OnCtrl1Up() {
		playerInputController.keyJumpDown = false;
	}
	
	public void OnCtrl1Release() {
		playerInputController.keyJumpPress = false;
		spriteJump.SetSprite("control_circle");
	}
	
	private void OnCtrl1AutoUp() {
		playerInputController.keyJumpDown = false;
	}
	
	public void OnCtrl2Click() {
	}
	
	public void OnCtrl2Down()
	{
		playerInputController.keyFireDown = true;
		playerInputController.keyFirePress = true;
		spriteFire.SetSprite("control_circle_fire_active");
		Invoke("OnCtrl2AutoUp", 0.05f);
	}
	
	public void OnCtrl2Up() {
	}
	
	public void OnCtrl2Release() {
		playerInputController.keyFirePress = false;
		spriteFire.SetSprite("control_circle_fire");
	}

	private void OnCtrl2AutoUp() {
		playerInputController.keyFireDown = false;	
	}

	public void OnPauseClick() {
		SoundManager.Instance.playSfx("pause");
		Utils.ShowPause();
	}

	public void BlinkHand() {
		StartCoroutine(StartBlink(5));
	}

	public void ShowFireButton() {
		buttonFire.SetActive(true);
	}

	public void HideFireButton() {
		buttonFire.SetActive(false);
	}

	/// <summary>
	/// The hand starts visible and toggles every 0.5 s; with 5 it flips five times over 2.5 s and
	/// ends hidden.
	/// </summary>
	IEnumerator StartBlink(int time) {
		bool isActive = true;
		while(time > 0) {
			yield return new WaitForSeconds(0.5f);
			isActive = !isActive;
			hand.SetActive(isActive);
			time --;
		}
		yield return null;
	}

	public void UpdateScore(int score) {
		if(marioScore != null) {
			marioScore.text = score.ToString();
		}
	}

	public void UpdateCoin(int coin) {
		if(this.coin != null) {
			this.coin.text = coin.ToString();
		}
	}

	public void UpdateWorld(string world) {
		if(this.world != null) {
			this.world.text = world;
		}
	}

	public void UpdateShot(int maxshot) {
		if(shot != null) {
			shot.text = maxshot.ToString();
		}
	}
}
