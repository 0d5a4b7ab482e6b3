using UnityEngine;

/// <summary>
/// On a weapon prefab: puts a skin's material on the weapon's renderer.
/// </summary>
public class skinMan : MonoBehaviour
{
    public void updateSkin(string prefabName)
    {
        wepItem wep = GetComponent<wepItem>();
        skinItem[] shared = Lobby.Instance ? Lobby.Instance.customSkinsAllWep : roomManager.Instance.customSkinsAllWep;
        foreach (skinItem skin in wep.customSkins)
        {
            if (skin.prefabName == prefabName)
                GetComponentInChildren<Renderer>(true).material = skin.material;
        }
        foreach (skinItem skin in shared)
        {
            if (skin.prefabName == prefabName)
                GetComponentInChildren<Renderer>(true).material = skin.material;
        }
    }
}
