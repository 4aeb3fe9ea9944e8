/*
 * Base class for level objects. Awake caches the transform. Start caches the player, player
 * transform and animator, then calls DoStart for subclasses. The below/above tests cast a
 * horizontal line just outside the object's bottom or top edge, inset by widthPadding. They report
 * true only when the first collider hit is the one passed in.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ObjectBase : MonoBehaviour 
{ 
	public float heigh;
	
	public float width;

	protected bool isDeath = false;

	protected bool isActive;

	protected Player player;

	protected Transform playerTrans;

	/// <summary>
	/// Gap between the object's edge and the probe line, so the line does not start inside the
	/// object.
	/// </summary>
	private float rayCastMargin = 0.02f;

	private float widthPadding = 0.02f;

	protected tk2dSpriteAnimator animator;

	protected bool isExcuteEditorMode;

	public bool autoCalculateColliderFromMesh = true;

	public Transform myTransform {get; protected set;}

	protected float distance;

	private Vector2 GetBelowRayPos()
	{
		Vector2 belowRay = myTransform.position;
		belowRay.x -= width/2 - widthPadding;
		belowRay.y -= heigh/2 + rayCastMargin;
		return belowRay;
	}

	protected bool CollideFromBelow(Collider2D col)
	{
		Vector2 belowRay = GetBelowRayPos();
		// For width 1 and heigh 1 at the origin, the line runs from (-0.48,-0.52) to (0.48,-0.52).
		// If a different collider is hit first, the result is false.
		RaycastHit2D rayHit = Physics2D.Linecast(belowRay, belowRay + Vector2.right * (width - 2 * widthPadding));
		if(rayHit.collider == col)
		{
			return true;
		}
		return false;
	}

	protected bool CollideFromAbove(Collider2D col)
	{
		Vector2 aboveRay = GetAboveRayPos();
		RaycastHit2D rayHit = Physics2D.Linecast(aboveRay, aboveRay + Vector2.right * (width - 2 * widthPadding));
		if(rayHit.collider == col)
		{
			return true;
		}
		return false;
	}

	private Vector2 GetAboveRayPos()
	{
		Vector2 aboveRay = myTransform.position;
		aboveRay.y += heigh/2 + rayCastMargin;
		aboveRay.x -=  width/2 - widthPadding;
		return aboveRay;
	}

	protected bool CollideFromLeft()
	{
		// This only checks that the player's y is within 0.5 of the object's y. No horizontal
		// position is tested.
		if(playerTrans.position.y < myTransform.position.y + 0.5f)
		{
			if(playerTrans.position.y > myTransform.position.y - 0.5f)
			{
				return true;
			}
		}
		return false;
	}
	
	protected void Awake()
	{
		myTransform = transform;
	}

	protected void Start()
	{
		if(!isExcuteEditorMode)
		{
			this.player = GameManager.Instance.Player;
		    this.playerTrans = GameManager.Instance.PlayerTrans;
		}
		this.animator = GetComponent<tk2dSpriteAnimator>();
		// DoStart runs after the references are cached, so overrides can use the animator and
		// player.
		DoStart();
	}

	public virtual void DoStart(){}			

	public float Width
	{
	    get{return width ; }
	}

	public float Heigh
	{
		 get{return heigh;}
	}
}
