using UnityEngine;

/// <summary>
/// A cosmetic (spray, hat) owned per class under the class name + prefabName.
/// </summary>
public class cosmeticItem : MonoBehaviour
{
    public string prefabName;
}
