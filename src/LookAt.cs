/*
 * Turns this object each frame to face LookAtGO when set; Instance holds the most recently started
 * copy.
 */
using UnityEngine;

public class LookAt : MonoBehaviour 
{
    public static LookAt Instance { get; private set; }
    public GameObject LookAtGO;

    void Start()
    {
        Instance = this;
    }

	void Update () 
	{
		if(LookAtGO)
        {
            transform.LookAt(LookAtGO.transform.position);
        }
	}
}
