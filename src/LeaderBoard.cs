/*
 * Shows a ten-row page of the "KillsTotal" PlayFab leaderboard in a window and marks the local
 * player's row and rank. Opening the window first asks for the player's own position, and that
 * answer loads the page starting at it. The paging buttons move a shared start index and reload
 * through RenewInfo. The start index and the player's zero-based position are used by the paging
 * limits, by the button states in CalculateLBSwitch and by the row builder. Both PlayFab calls
 * fill these values asynchronously, so answers can arrive after later clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class LeaderBoard : MonoBehaviour
{
    public GameObject LeadBoardWindow;
    public GameObject LeadBoardContainer;
    public GameObject LeadBoardPrefab;
    public Text PosText;
    public Button IncreaseButton, DecreaseButton;

    private int showLBFrom;
    private int MyPosition;

    /// <summary>
    /// Set in Start, so it is null until this component has started.
    /// </summary>
    public static LeaderBoard Instance { get; private set; }

    void Start()
    {
        Instance = this;
        // The window stays hidden until OpenLeaderBoard is called.
        CloseLeaderBoard();
    }

    public void OpenLeaderBoard()
    {
        showLBFrom = 0;
        LeadBoardWindow.SetActive(true);
        // GetMyPosition only starts a request, so the page is shown from its answer.
        GetMyPosition(ShowPlayerPos);
        // Rows are cleared at once, so the old page is gone while the requests wait.
        ClearLeaderBoard();
    }

    public void CloseLeaderBoard()
    {
        LeadBoardWindow.SetActive(false);
    }

    public void RenewInfo() {
        // The position request and the page request run independently, so either answer may come
        // first; the page's own answer also updates the rank if the player is on it.
        GetMyPosition();
        ClearLeaderBoard();
        GetLeaderboard(showLBFrom, 10);
    }

    public void ClearLeaderBoard()
    {
        // GetComponentsInChildren includes the container's own transform at index 0, so the loop
        // starts at 1 and destroys only the rows.
        Transform[] childList = LeadBoardContainer.GetComponentsInChildren<Transform>();

        for (int i = 1; i <= childList.Length - 1; i++)
        {
            Destroy(childList[i].gameObject);
        }
    }

    /// <summary>
    /// Sets the paging buttons from the start index and MyPosition: start 0 disables Decrease; with
    /// MyPosition 40 and start 90, 90 + 10 &gt;= 100 disables Increase; with MyPosition 150 and
    /// start 150, 160 &gt; 150 disables it too.
    /// </summary>
    public void CalculateLBSwitch() {
        if(showLBFrom < 10) {
            DecreaseButton.interactable = false;
        } else {
            DecreaseButton.interactable = true;
        }

        if(MyPosition <= 100 && (showLBFrom + 10) >= 100 || MyPosition > 100 && (showLBFrom + 10) > MyPosition ) {
            IncreaseButton.interactable = false;
        } else {
            IncreaseButton.interactable = true;
        }
    }

    public void ShowPlayerPos() {
        ClearLeaderBoard();
        // Starts the page at the player's zero-based position, so the player's row is the first of
        // the ten.
        showLBFrom = MyPosition;
        GetLeaderboard(showLBFrom, 10);
    }

    public void ShowTop() {
        ClearLeaderBoard();
        showLBFrom = 0;
        GetLeaderboard(showLBFrom, 10);
    }

    public void IncreaseLBCount() {
        showLBFrom += 10;
        
        // Limits the start: with MyPosition 50 and start 80, adding 10 gives 90, which stays; from
        // 90 it gives 100 and is pulled back to 90. With MyPosition 150 and start 140, 150 is not
        // above 150 and stays.
        if(MyPosition <= 90 && showLBFrom > 90) {
            showLBFrom = 90;
        } else if(MyPosition > 90 && showLBFrom > MyPosition) {
            showLBFrom = MyPosition;
        }

        RenewInfo();
    }

    public void DecreaseLBCount() {
        showLBFrom -= 10;
        // Keeps the start at zero or above, so 5 - 10 = -5 becomes 0.
        if(showLBFrom < 0) {
            showLBFrom = 0;
        }

        RenewInfo();
    }

    public void GetMyPosition(System.Action answered = null) {

        // Asks for up to two entries around the local player; the player is picked out by a
        // display name equal to the lobby name, since the results can hold a neighbour.
        var request = new GetLeaderboardAroundPlayerRequest {
            StatisticName = "KillsTotal",
            MaxResultsCount = 2
        };

        PlayFabClientAPI.GetLeaderboardAroundPlayer(request, result => {
            if (result.Leaderboard.Count == 0)
            {
                Debug.LogError("No leedboard available");
            }
            else
            {
                foreach (PlayerLeaderboardEntry playerLeadBord in result.Leaderboard)
                {
                    if (playerLeadBord.DisplayName == Lobby.Instance.playerName)
                    {
                        ShowYourPosition(playerLeadBord.Position);
                    }
                }
            }
            // Runs after a successful answer even if no entry matched; the error path never calls
            // it, so OpenLeaderBoard then loads no page.
            answered?.Invoke();
        }, error => {
            Debug.Log("Got error retrieving leedboard");
            Debug.Log(error.ErrorMessage);
        });
    }

    private void ShowYourPosition(int pos) {
        if(Lang.Selected == Language.RU) {
            // Positions are zero-based, so the shown rank is one higher: position 0 reads as rank
            // 1.
            PosText.text = "ТВОЯ ПОЗИЦИЯ: " + (pos + 1).ToString();
        } else {
            PosText.text = "YOUR RANK: " + (pos + 1).ToString();
        }

        MyPosition = pos;
    }

    public void GetLeaderboard(int startPosition, int rowCount) {
        var request = new GetLeaderboardRequest {
            StatisticName = "KillsTotal",
            StartPosition = startPosition,
            MaxResultsCount = rowCount
        };

        PlayFabClientAPI.GetLeaderboard(request, result => {
            if (result.Leaderboard.Count == 0)
            {
                Debug.LogError("No leedboard available");
            }
            else
            {
                // Buttons are set before the rows are built, from MyPosition as it stood when this
                // answer came.
                CalculateLBSwitch();

                foreach (PlayerLeaderboardEntry playerLeadBord in result.Leaderboard)
                {
                    GameObject PlayerLB = Instantiate(LeadBoardPrefab);
                    // Passing false keeps the prefab's local layout under the container instead of
                    // its world placement.
                    PlayerLB.transform.SetParent(LeadBoardContainer.transform, false);

                    PlayerLB.transform.GetChild(0).GetComponent<Text>().text = (playerLeadBord.Position + 1).ToString();
                    // The local player's row updates the rank label and MyPosition and turns the
                    // rank, name and score red.
                    if (playerLeadBord.DisplayName == Lobby.Instance.playerName) {
                        ShowYourPosition(playerLeadBord.Position);

                        PlayerLB.transform.GetChild(0).GetComponent<Text>().color = Color.red;
                        PlayerLB.transform.GetChild(1).GetComponent<Text>().color = Color.red;
                        PlayerLB.transform.GetChild(2).GetComponent<Text>().color = Color.red;
                    }
                    PlayerLB.transform.GetChild(1).GetComponent<Text>().text = playerLeadBord.DisplayName;
                    PlayerLB.transform.GetChild(2).GetComponent<Text>().text = playerLeadBord.StatValue.ToString();
                }
            }
        }, error => {
            Debug.Log("Got error retrieving leedboard");
            Debug.Log(error.ErrorMessage);
        });
    }
}
