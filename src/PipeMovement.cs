/*
 * Moves the player through pipes with DOTween tweens. Entering slides the player into a pipe, then
 * fades, swaps between the main and bonus maps, and leaves the Player component disabled. Exiting
 * starts the player at the exit pipe's position and slides them out, then re-enables Player. Both
 * paths turn off the pipe's player collision while moving and lower the sprite's sorting order.
 */
using UnityEngine;
using DG.Tweening;

public class PipeMovement : MonoBehaviour
{
	private Player player;
	private Transform myTransform;
	private MapManager mapManager;
	private bool inMainMap = true;
	public float movePipeSpeed = 1;
	void Start ()
	{
		player = GetComponent<Player> ();
		mapManager = FindObjectOfType<MapManager> ();
		myTransform = transform;
	}

	void MoveHoriziontal (float distance, System.Action callback)
	{
		// Duration is distance over speed, so it is always positive: distance -2 at speed 1 gives
		// 2 seconds. The callback runs once the move ends.
		DOTween.Sequence ().Append (myTransform.DOMoveX (myTransform.position.x + distance, (distance < 0 ? -distance : distance) / movePipeSpeed)).AppendCallback (delegate() {
			callback ();
		});
	}

	void MoveVertical (float distance, System.Action callback)
	{
		DOTween.Sequence ().Append (myTransform.DOMoveY (myTransform.position.y + distance, (distance < 0 ? -distance : distance) / movePipeSpeed)).AppendCallback (delegate() {
			callback ();
		});
	}

	public void SetupMap ()
	{
		if (inMainMap)
			mapManager.SetupBonusMap ();
		else
			mapManager.SetupMainMap ();
		// The flag flips on every call, so calls alternate bonus, main, bonus.
		inMainMap = !inMainMap;
	}

	public void MoveIntoPipe (EntryPipe entryPipe)
	{
		SoundManager.Instance.playSfx ("down_pipe");
		player.enabled = false;
		player.GetComponent<tk2dSprite> ().SortingOrder = 1;
		entryPipe.DisableCollidePlayer ();
		if (entryPipe.entry == IEntry.Horiziontal) {
			// Moves the player forward by their own width. Player stays disabled, since
			// MoveOutPipe turns it back on.
			MoveHoriziontal (player.Scaler.CurrentWidth, delegate() {
				FadeEffect.FadeIn (1, 1);
				player.SetIdle ();
				entryPipe.ReenableCollidePlayer ();
				SetupMap ();
			});
		} else {
			// Snaps the player to the pipe's centre x before sinking by their own height.
			Vector3 pos = GameManager.Instance.PlayerTrans.position;
			pos.x = entryPipe.transform.position.x;
			player.transform.position = pos;
			MoveVertical (-player.Scaler.CurrentHeigh, delegate() {
				FadeEffect.FadeIn (1, 1);
				entryPipe.ReenableCollidePlayer ();
				player.SetIdle ();
				SetupMap ();
			});
		}
	}

	public void MoveOutPipe (EntryPipe entryPipe, bool up)
	{
		GameManager.Instance.PlayerTrans.position = entryPipe.transform.position;
		player.enabled = false;
		player.GetComponent<tk2dSprite> ().SortingOrder = -1;
		entryPipe.DisableCollidePlayer ();
		if (entryPipe.entry == IEntry.Horiziontal) {
			MoveHoriziontal (-entryPipe.Width / 2, delegate() {
				entryPipe.ReenableCollidePlayer ();
				player.SetIdle ();
				player.enabled = true;
				player.GetComponent<tk2dSprite> ().SortingOrder = 3;
			});
		} else {
			// Clears the pipe plus half the player: pipe height 2 and player height 1 give a move
			// of 1.5, up or down.
			MoveVertical (up ? entryPipe.Heigh * .5f + player.Scaler.CurrentHeigh * .5f : -(entryPipe.Heigh * .5f + player.Scaler.CurrentHeigh * .5f), delegate() {
				player.SetIdle ();
				player.enabled = true;
				player.GetComponent<tk2dSprite> ().SortingOrder = 4;
				entryPipe.ReenableCollidePlayer ();
			});
		}
	}
}
