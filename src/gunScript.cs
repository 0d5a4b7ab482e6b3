using UnityEngine;

/// <summary>
/// A held gun: its weapon data and the ammo left. It fires while the fire zone (1) is pressed.
/// </summary>
public class gunScript : MonoBehaviour
{
    public wepItem wep;
    public int ammo;

    public void AddAmmoForCrystals(wepItem wepItem)
    {
        ammo = wepItem.clipSize * wepItem.magazines;
    }

    void Update()
    {
        if (TouchController.Instance && TouchController.Instance.GetZone(1).JustUniPressed() && ammo > 0)
        {
            Fire();
        }
    }

    /// <summary>
    /// Spends a round and casts a ray forward from the player's camera; a character hit takes the
    /// gun's damage in the part hit.
    /// </summary>
    void Fire()
    {
        ammo--;
        Transform cam = characterControls.Instance.fpsCam.transform;
        RaycastHit hit;
        if (!Physics.Raycast(cam.position, cam.forward, out hit, wep.range))
            return;
        characterControls target = hit.collider.transform.root.GetComponent<characterControls>();
        if (target && target != characterControls.Instance)
        {
            target.GetComponent<PhotonView>().RPC("ApplyDamage", PhotonTargets.All, Random.Range(wep.minDamage, wep.maxDamage + 1), PhotonNetwork.playerName, hit.collider.name);
        }
    }
}
