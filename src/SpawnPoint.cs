/*
 * An empty component with no fields, and its Start does nothing.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour {
	void Start () {
	
	}
}
