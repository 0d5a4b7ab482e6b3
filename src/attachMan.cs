/*
 * Swaps the barrel or sight shown on a weapon. A setter looks in the weapon's own attachment list
 * for the prefab whose attachItem carries the given prefabName, destroys the copy shown before,
 * and parents a fresh copy under this object. One reference per slot is kept in a field.
 */
using UnityEngine;

/// <summary>
/// On a weapon prefab: shows a copy of the chosen barrel or sight attachment on the weapon.
/// </summary>
public class attachMan : MonoBehaviour
{
    GameObject barrel;
    GameObject sight;

    public void setBarrelAttachment(string prefabName)
    {
        barrel = Attach(barrel, GetComponent<wepItem>().barrelAttachments, prefabName);
    }

    public void setSightAttachment(string prefabName)
    {
        sight = Attach(sight, GetComponent<wepItem>().sightAttachments, prefabName);
    }

    GameObject Attach(GameObject current, GameObject[] attachments, string prefabName)
    {
        foreach (GameObject attachment in attachments)
        {
            if (attachment.GetComponent<attachItem>().prefabName == prefabName)
            {
                if (current)
                    Destroy(current);
                GameObject copy = Instantiate(attachment, transform);
                copy.name = attachment.name;
                return copy;
            }
        }
        // With no match, including an empty list, the current copy stays on show, so an unknown
        // name never clears the slot.
        return current;
    }
}
