/*
 * Spins two UI transforms clockwise each physics step, the indicator about twice as fast, as a
 * busy animation.
 */
using UnityEngine;


public class BusyIndicator : MonoBehaviour 
{
	public RectTransform TicTac;
	public RectTransform TicTacIndicator;
	
	// Use this for initialization
	void Awake () 
	{
		TicTac.Rotate(new Vector3(0f, 0f, 0f));
		TicTacIndicator.Rotate(new Vector3(0f, 0f, 0f));
	}

	void FixedUpdate () 
	{
		TicTac.Rotate(new Vector3(0f, 0f, -1.9f));
		TicTacIndicator.Rotate(new Vector3(0f, 0f, -3.9f));
	}
}
