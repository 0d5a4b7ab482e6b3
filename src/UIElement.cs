/*
 * Shared base for shop UI components: a Name, an icon and empty virtual panel hooks that
 * subclasses override.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIElement : MonoBehaviour
{
    public string Name;
    public RawImage icon;

    // Use this for initialization
    private void Start()
    {
    }

    public virtual void InitPanel()
    {
    }

    public virtual void UpdateInfo()
    {
    }

    public virtual void ClosePanel()
    {
    }
}
