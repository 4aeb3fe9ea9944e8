using UnityEngine;

/// <summary>
/// Sets the target object's active state when clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick ()
	{
		// Does nothing without a target. Setting state false hides the target instead.
		if (target != null) NGUITools.SetActive(target, state);
	}
}
