/*
 * Activates an object once the player comes close. It polls the horizontal distance to the player
 * with InvokeRepeating and adjusts the polling rate to that distance. When the distance drops
 * below activeRange, it sets isActive, calls DoActiveAction for subclasses, and stops polling.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DynamicObjectBase : ObjectBase 
{
	public float activeRange = 6;

	private float currentCheckActiveDuration;
	
	protected void Start()
	{
		base.Start();
		InvokeRepeating("DoCheckActive", 0 , currentCheckActiveDuration);
	}
		
	private void Awake()
	{
		base.Awake();
	}

	public virtual void DoActiveAction(){}

	private void DoCheckActive()
	{
		// Skips work once activated, or when no player transform is cached, such as in edit mode.
		if(isActive || playerTrans == null)
		{
			return;
		}		
		distance = playerTrans.position.x - myTransform.position.x;
		distance = distance > 0 ? distance : -distance;
		
		//check / second
		if(distance > 15)
		{
			// The invoke is only restarted when the interval actually changes, because each
			// restart cancels and reschedules the polling.
			if(currentCheckActiveDuration != 2)
			{
				currentCheckActiveDuration = 2;
				CancelInvoke("DoCheckActive");
				InvokeRepeating("DoCheckActive", 0 , currentCheckActiveDuration);
			}
		}
		else if(distance > activeRange + 3)
		{
			if(currentCheckActiveDuration != 0.5f)
			{
				currentCheckActiveDuration = 0.5f;
				CancelInvoke("DoCheckActive");
				InvokeRepeating("DoCheckActive", 0 , currentCheckActiveDuration);
			}
		}
		else 
		{
			if(currentCheckActiveDuration != 0.0167f)
			{
				currentCheckActiveDuration = 0.0167f;
				CancelInvoke("DoCheckActive");
				InvokeRepeating("DoCheckActive", 0 , currentCheckActiveDuration);
			}
		}

		// isActive plus the cancel make DoActiveAction run only once per activation.
		if(distance < activeRange)
		{
			isActive = true;
			DoActiveAction();
			CancelInvoke("DoCheckActive");
		}
		
	}	
}
