using UnityEngine;

public class RotateAround : DynamicObjectBase {
	
	public override void DoStart () {
		
	}
	
	public override void DoActiveAction () {
		
	}
	
	void Update () {
		Vector3 point = new Vector3(myTransform.position.x, myTransform.position.y - 20, myTransform.position.z);
		 
		myTransform.RotateAround(point, new Vector3(0, 0, 1), 20 * Time.deltaTime);
	}
}
