/*
 * Moves each direct child to a random x from -6 to 5 and y from 1 to 7 at start.
 */
using UnityEngine;

public class RandomPosition : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	foreach(Transform column in transform){
		Vector3 rand = new Vector3(Random.Range(-6f,5f), Random.Range(1f,7f),transform.position.z);
		column.transform.position = rand;
	}

	}
}
