using UnityEngine;

/// <summary>
/// A car upgrade prefab, owned and installed per car.
/// </summary>
public class attachCarItem : MonoBehaviour
{
    public string prefabName;
    public string displayName;
    public Texture icon;
    public int cost;
    public Currency cur;
    public CarAttachType type;
}
