/*
 * Sends an ApplyDamage RPC to all clients when an object with a PhotonView touches this collider,
 * once on contact and again each physics step it stays, naming World and head.
 */
using UnityEngine;

public class DamagePlane : MonoBehaviour {
    /// <summary>
    /// Zero or less skips that RPC, so stay damage starts off.
    /// </summary>
    public int CollisionStayDamage = 0;
    public int CollisionEnterDamage = 99999;
    
	void Start () {
	
	}
	
	void OnCollisionEnter(Collision collision)
    {
        if(CollisionEnterDamage > 0)
        {
            var pv = collision.gameObject.GetComponent<PhotonView>();
            if(pv)
            {
                pv.RPC("ApplyDamage", PhotonTargets.All, CollisionEnterDamage, "World", "head");
            }
        }
    }

    void OnCollisionStay(Collision collision)
    {
        if(CollisionStayDamage > 0)
        {
            var pv = collision.gameObject.GetComponent<PhotonView>();
            if(pv)
            {
                pv.RPC("ApplyDamage", PhotonTargets.All, CollisionStayDamage, "World", "head");
            }
        }
    }
}
