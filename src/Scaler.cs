/*
 * Animates the player's size changes and a damage blink on the player's sprite, mesh and box
 * collider. Growing and shrinking step the sprite scale through three ratios over a duration. Each
 * step moves the transform so the bottom edge stays put and resizes the collider. The blink
 * toggles mesh visibility under a fixed tween id that StopBlink also uses.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class Scaler : MonoBehaviour
{
	private Transform myTransfrom;
	
	private tk2dSprite sprite;
	
	public float heigh;
	private bool activeState;
	private MeshRenderer mesh;
	private BoxCollider2D boxCollider2D;
	private float currentHeigh;
	private float currentWidth;
	private Player player;
	
	void Awake ()
	{
		myTransfrom = transform;
		sprite = GetComponent<tk2dSprite> (); 
		mesh = GetComponent<MeshRenderer> ();
		boxCollider2D = GetComponent<BoxCollider2D> ();
		player = GetComponent<Player> ();
		// Starts at the inspector height, which is treated as the height at scale 0.7, the small
		// state.
		currentHeigh = heigh;
	}

	public void Blink(){
		Sequence sequence = DOTween.Sequence ();
		// Toggles the mesh every 0.03 s for 1000 loops, about 30 seconds in all, unless StopBlink
		// kills id 11 first.
		sequence.AppendInterval (0.03f).AppendCallback (()=>{
			// If the object was deactivated mid-blink the tween ends itself instead of touching
			// the mesh.
			if(!gameObject.activeSelf){
				DOTween.Kill(11);
				return;
			}
			activeState = !activeState;
			mesh.enabled = activeState;
		}).SetLoops(1000, LoopType.Restart).SetId(11).OnComplete(()=>{
			if(!gameObject.activeSelf){
				DOTween.Kill(11);
				return;
			}
			activeState = true;
			mesh.enabled = true;
		});
	}

	public void StopBlink(){
		DOTween.Kill (11);
		mesh.enabled = true;
	}
	
	void ResetScaleAndPosition(bool isLeft, float ratio, bool isGrowUp){
		// Height scales linearly with ratio around the 0.7 base: heigh 0.7 gives 0.8 at ratio 0.8
		// and 1.0 at ratio 1.
		float height = isGrowUp ? heigh * ratio / 0.7f: heigh * ratio / 0.7f;
		// Moving by half the height change keeps the bottom at the same y; from 0.7 to 1.0 the
		// center rises 0.15.
		myTransfrom.position = new Vector3 (myTransfrom.position.x, myTransfrom.position.y - currentHeigh * 0.5f + height * 0.5f);
		currentHeigh = height;
		sprite.scale = new Vector3 (Math.Abs(ratio), Math.Abs(ratio), Math.Abs(ratio));
		player.SetSpriteScale(sprite.scale);
		// CurrentWidth reads the collider's own width, so only the height changes here.
		ResizeCollider (new Vector2 (CurrentWidth, height), Vector3.zero);
	}
	
	public void GrowUp(bool isLeft, float duration, float targetScale){
		
		float currentSkillWidth = Player.DEFAULT_SKILL_WIDTH;
		
		// Ratio 0.8 at once, 0.9 at half the duration and 1.0 at the end; GrowDown runs 0.9, 0.8
		// and 0.7 the same way.
		ResetScaleAndPosition (isLeft, 0.8f, true);
		
		DOTween.Sequence ().AppendInterval (duration * 0.5f).AppendCallback (()=> {
			// The skin width read at the midpoint overwrites the default and is written back once
			// the final collider size is set.
			currentSkillWidth = GetComponent<Prime31.CharacterController2D>().skinWidth;
			ResetScaleAndPosition(isLeft, 0.9f, true);
		}).AppendInterval(duration * 0.5f).AppendCallback(()=>{
			ResetScaleAndPosition (isLeft, 1f, true);
		}).AppendCallback (()=>{
			// After the last step the collider is set to the fixed large standing size with zero
			// center, replacing the ratio-based size.
			ResizeCollider(Player.PLAYER_LARGE_STAND_SIZE, Vector2.zero);
			GetComponent<Prime31.CharacterController2D>().skinWidth = currentSkillWidth;
		});
	}
	
	public void GrowDown(bool isLeft, float duration){
		
		float currentSkillWidth = Player.DEFAULT_SKILL_WIDTH;
		
		ResetScaleAndPosition (isLeft, 0.9f, false);
		
		DOTween.Sequence ().AppendInterval (duration * 0.5f).AppendCallback (()=> {
			currentSkillWidth = GetComponent<Prime31.CharacterController2D>().skinWidth;
			ResetScaleAndPosition(isLeft, 0.8f, false);
		}).AppendInterval(duration * 0.5f).AppendCallback(()=>{
			ResetScaleAndPosition (isLeft, 0.7f, false);
		}).AppendCallback (()=>{
			// Shrinking ends on the fixed small standing size and its own center offset, not the
			// zero center the steps used.
			ResizeCollider(Player.PLAYER_SMALL_STAND_SIZE, Player.PLAYER_SMALL_STAND_CENTER);
			GetComponent<Prime31.CharacterController2D>().skinWidth = currentSkillWidth;
		});
	}
	
	public float CurrentHeigh{
		get{
			return currentHeigh;
		}
	}
	
	public float CurrentWidth{
		get{
			return boxCollider2D.size.x;
		}
	}
	
	public void ResizeCollider(Vector2 size, Vector2 center){
		boxCollider2D.size = size;
		boxCollider2D.center = center;
	}
}
