/*
 * Sets up a pair of balanced conveyors and draws the lines that connect them. Start gives both
 * conveyors the shared speed and activation range. Every frame Update redraws three two-point
 * lines from the anchor transforms: the left conveyor down to the base, across the base, and up to
 * the right conveyor.
 */
using UnityEngine;

public class ConveyerGroup : MonoBehaviour 
{
	public Transform ConveyorLeftPos;
	
	public Transform ConveyorRighPos;
	
	public Transform BaseLeftPos;
	
	public Transform BaseRightPos;
	
	public Conveyor conveyorLeft;

	public Conveyor conveyorRight;
	
	public LineRenderer ConveyorLeftLine;
	
	public LineRenderer BaseLine;
	
	public LineRenderer ConveyorRightLine;

	public float speed;	

	public float activeRange;

	private void Start()
	{
		conveyorLeft.speed = speed;
		conveyorLeft.activeRange = activeRange;
		conveyorRight.speed = speed;
		// The right conveyor's range is extended by the horizontal offset between the two higher
		// targets. With activeRange 6 and an offset of 4, its range is 10.
		conveyorRight.activeRange = activeRange + (conveyorRight.higherTarget.position.x - conveyorLeft.higherTarget.position.x);
	}

	
	private void Update()
	{
		ConveyorLeftLine.SetPosition(0 , ConveyorLeftPos.position);
		ConveyorLeftLine.SetPosition(1 , BaseLeftPos.position);
		
		BaseLine.SetPosition(0 , BaseLeftPos.position);
		BaseLine.SetPosition(1 , BaseRightPos.position);
		
		ConveyorRightLine.SetPosition(0 , BaseRightPos.position);
		ConveyorRightLine.SetPosition(1 , ConveyorRighPos.position);		
		
	}
}
