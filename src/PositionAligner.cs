/*
 * Holds spacing settings and enemy groups for editing, with constant defaults; no behaviour is
 * defined here.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PositionAligner : MonoBehaviour {
	
	public const float defaultDistanceBetweenEnemy = .69f;
	public const float defaultGroupActiveRange = .001f ;
	
	public BaseEnemy[] groups;
	public float distanceBetweenEnemy;
	public float groupActiveRange;
	public float heighError;
}
