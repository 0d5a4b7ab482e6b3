/*
 * Keeps a single reachable panel that ArmorItem.BuyThisItem opens when the stored balance in the
 * item's currency is below its cost; opening and closing only toggle Panel.
 */
using UnityEngine;

/// <summary>
/// Shown when money is short.
/// </summary>
public class AddMoneyPanel : UIElement
{
    public static AddMoneyPanel Instance { get; private set; }
    public GameObject Panel;
    public float ShowTimer;
    public float ShowX5Timer;

    void Awake()
    {
        Instance = this;
    }

    public override void InitPanel()
    {
        Panel.SetActive(true);
    }

    public override void ClosePanel()
    {
        Panel.SetActive(false);
    }
}
