/*
 * Implements one half of a balance-scale platform pair. When the player lands on it from above, it
 * heads down to lowerTarget while its partner rises to its higherTarget. Leaving the platform
 * stops both. Update moves toward the current target at speed and stops itself and its partner on
 * arrival. lowerTarget is only computed in DoActiveAction, so the platform must be activated
 * before it can move down.
 */
using UnityEngine;

public class Conveyor : DynamicObjectBase 
{
	public Conveyor balanceCoveyor;

	private bool playerStandOn; 

	public float speed {get;set;}
	
	private float deltaStep;
	
	private Vector3 target;
	
	public Transform higherTarget; 

	private Vector3 lowerTarget; 

	private bool stop = true;

	private float baseRadius = 0.15f;

	private float conveyorHalfHigh = 0.15f;

	public override void DoActiveAction ()
	{
		// The drop equals the partner's rise gap minus the base radius and half conveyor height.
		// With the partner at y=0 and its higher target at y=1, the drop is 1-0.15-0.15 = 0.7.
		float lowerTargetY =  myTransform.position.y - (balanceCoveyor.higherTarget.position.y - balanceCoveyor.gameObject.transform.position.y - baseRadius - conveyorHalfHigh);
		lowerTarget = new Vector3(myTransform.position.x , lowerTargetY , 0);
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		// Only landing on top counts. Side or underside contact does not tip the pair.
		if(col.CompareTag("Player") && CollideFromAbove(col))
		{
			playerStandOn = true;
			player.IncreaseSkinWidth();
			MoveDown();
			balanceCoveyor.MoveUp();
		}
	}

	private void OnTriggerExit2D(Collider2D col)
	{ 
		if(playerStandOn && col.CompareTag("Player"))
		{
			playerStandOn = false;
			player.ResetSkillWidth();
			balanceCoveyor.Stop();
			Stop();
		}
	}

	public void Stop()
	{
		stop = true;
	}

	public void	MoveUp()
	{
		stop = false;
		target = higherTarget.position;
	}

	private void	MoveDown()
	{
		stop = false;
		target = lowerTarget;
	}

	private void Update()
	{
		if(stop)
		{
			return;
		}
		float step = speed * Time.deltaTime;
		myTransform.position = Vector3.MoveTowards(myTransform.position , target , step);
		// Exact comparison works because MoveTowards returns the target itself once it is within
		// one step.
		if(myTransform.position == target)
		{
			balanceCoveyor.Stop();
			stop = true;			
		}
	}
}
