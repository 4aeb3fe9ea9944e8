/*
 * Base for pooled objects. Awake caches the transform, and every enable calls ResetAll, so
 * subclasses can reset state when an instance is reused.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour 
{
	protected Transform myTransform;

	public virtual void Awake()
	{
		myTransform = transform;
	}

	private void OnEnable()
	{
		ResetAll();
	}

	public virtual void ResetAll(){}
}
