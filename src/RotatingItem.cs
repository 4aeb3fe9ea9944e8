/*
 * Once active, spins about its z axis by speed degrees every frame, starting from the rotation
 * captured in DoActiveAction, and can follow a path. Calls OnDangerousCollide on the game
 * manager's player when a Player-tagged collider enters its trigger.
 */
using UnityEngine;

public class RotatingItem : BaseEnemy {

	
	public float speed;
	public  bool repeat = true;
	private Vector3 rotation;
	Quaternion quaternion = new Quaternion();

	public override void DoActiveAction()
	{
		rotation = myTransform.localRotation.eulerAngles;

		if(moveController.moveByPath == true)
		{
			moveController.StartMovingByPath();
		}
	}
	
	void Update () 
	{
		if(isActive == false)return;
		// The step is per frame, so the spin rate follows the frame rate.
		rotation.z -= speed;
		quaternion.eulerAngles = rotation;
		myTransform.localRotation = quaternion;
	}	
	

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            GameManager.Instance.Player.OnDangerousCollide();
        }
    }
}
