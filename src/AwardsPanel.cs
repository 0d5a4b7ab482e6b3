/*
 * Rebuilds the award list each time the panel opens: each prefab under Resources/Awards becomes a
 * row, marked collected when its name is in an in-memory list that SetAwardCollected fills without
 * duplicates and ClearAwardsCollected empties.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists every award, the collected ones marked.
/// </summary>
public class AwardsPanel : UIElement
{
    public static AwardsPanel Instance { get; private set; }
    public GameObject Panel;
    public GameObject Container;
    public GameObject AwardPrefab;
    List<string> collected = new List<string>();

    void Awake()
    {
        Instance = this;
    }

    public override void InitPanel()
    {
        Panel.SetActive(true);
        UpdateInfo();
    }

    public override void UpdateInfo()
    {
        // Old rows are destroyed first so repeated opens do not stack duplicates; Destroy is
        // deferred to the end of the frame, so the loop over children stays valid.
        foreach (Transform row in Container.transform)
        {
            Destroy(row.gameObject);
        }
        foreach (GameObject award in Resources.LoadAll<GameObject>("Awards"))
        {
            string awardName = award.GetComponent<Award>().NameAwardEN;
            GameObject row = Instantiate(AwardPrefab);
            row.transform.SetParent(Container.transform, false);
            // Matching uses NameAwardEN exactly, so names passed to SetAwardCollected must equal
            // that field character for character.
            row.GetComponentInChildren<Text>(true).text = collected.Contains(awardName) ? awardName + " (collected)" : awardName;
        }
    }

    public override void ClosePanel()
    {
        Panel.SetActive(false);
    }

    public void ClearAwardsCollected()
    {
        collected.Clear();
    }

    public void SetAwardCollected(string awardName)
    {
        if (!collected.Contains(awardName))
            collected.Add(awardName);
    }
}
