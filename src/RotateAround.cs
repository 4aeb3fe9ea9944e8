/*
 * Each frame orbits the object about Z at 20 degrees per second around a pivot 20 units below its
 * start.
 */
using UnityEngine;

public class RotateAround : DynamicObjectBase {
	
	private Vector3 point;
	
	public override void DoStart () {
		point = new Vector3(myTransform.position.x, myTransform.position.y - 20, myTransform.position.z);
	}
	
	public override void DoActiveAction () {
		
	}
	
	void Update () {
		myTransform.RotateAround(point, new Vector3(0, 0, 1), 20 * Time.deltaTime);
	}
}
