/*
 * Keeps kill-feed lines added by the promo RPC in a list that only grows. Each GUI pass draws them
 * as labels 25 pixels apart from the top left, worded in Russian or English by the selected
 * language.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The kill feed: promotions sent to everyone in the room.
/// </summary>
public class killFeedChat : MonoBehaviour
{
    public static killFeedChat Instance { get; private set; }
    public List<string> feed = new List<string>();

    void Awake()
    {
        Instance = this;
    }

    [PunRPC]
    public void promo(string player, string rank)
    {
        if (Lang.Selected == Language.RU)
            feed.Add(player + " " + Lang.PromotedRU + " " + rank);
        else
            feed.Add(player + " promoted to " + rank);
    }

    void OnGUI()
    {
        for (int i = 0; i < feed.Count; i++)
        {
            GUI.Label(new Rect(10, 10 + 25 * i, 500, 25), feed[i]);
        }
    }
}
