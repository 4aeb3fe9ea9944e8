/*
 * Fills a static name-to-prefab table from each PrefabManager's references in Awake. The first
 * name added wins, and the table lasts across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabManager : MonoBehaviour {
	public static Dictionary<string, Transform> Prefabs = new Dictionary<string, Transform>();

	public Transform[] prefabReferences;
	
	private static PrefabManager mInstance = null;
	public static PrefabManager Instance {
		get {
			// Searches the scene again on every access, not just the first one.
			mInstance = FindObjectOfType<PrefabManager>();
			return mInstance;
		}
	}
	
	void Awake() {
		foreach (Transform t in prefabReferences) {
			if (!Prefabs.ContainsKey(t.name)) {		
				Prefabs.Add (t.name, t);
			}
		}
	}
}
