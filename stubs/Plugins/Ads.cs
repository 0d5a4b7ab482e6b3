// Stand-in for the ad SDK: an interstitial is only counted and printed; no ad network here.
using UnityEngine;

public class TappxManagerUnity : MonoBehaviour
{
    public static TappxManagerUnity instance;
    public int interstitialsShown;

    void Awake() => instance = this;

    public void interstitialShow()
    {
        interstitialsShown++;
        System.Console.WriteLine("AD interstitial shown");
    }
}
