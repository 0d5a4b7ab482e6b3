using UnityEngine;


public class BusyIndicator : MonoBehaviour 
{
	public RectTransform TicTac;
	public RectTransform TicTacIndicator;
	
	// Use this for initialization
	void Awake () 
	{
		TicTac.Rotate(new Vector3(0f, 0f, (float)0));
		TicTacIndicator.Rotate(new Vector3(0f, 0f, (float)0));
	}

	/// <summary>
	/// The turn is per physics step. At the default 0.02 s step, that is 95°/s and 195°/s
	/// clockwise.
	/// </summary>
	void FixedUpdate () 
	{
		TicTac.Rotate(new Vector3(0f, 0f, (float)-1.9));
		TicTacIndicator.Rotate(new Vector3(0f, 0f, (float)-3.9));
	}
}
