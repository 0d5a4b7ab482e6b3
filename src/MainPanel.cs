/*
 * Builds the lobby's main menu: six buttons cloned from one prefab into a layout group, each
 * labelled in Russian or English from Lang.Selected and wired to a handler. Most handlers first
 * call CloseOtherWindows, which closes the other lobby panels through their static Instance
 * properties, and then open a single panel by calling its InitPanel. The created buttons are kept
 * in AllButtons so ClosePanel can destroy them, after which InitPanel can build them again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class MainPanel : MonoBehaviour
{
    public GameObject ButtonPrefab;
    public LayoutGroup ParentBtnObject;

    /// <summary>
    /// Every button InitPanel creates, in creation order; ClosePanel destroys them and then empties
    /// the list.
    /// </summary>
    private List<GameObject> AllButtons = new List<GameObject>();

    public static MainPanel Instance { get; private set; }

    void Start()
    {
        // Instance is assigned before InitPanel so the button handlers can already reach this
        // menu.
        Instance = this;
        InitPanel();
    }

    /// <summary>
    /// Each block repeats the same steps: clone the prefab, parent it, bind its click handler, set
    /// its label, record it. Nothing checks AllButtons first, so calling this again without
    /// ClosePanel adds a second set of six buttons.
    /// </summary>
    public void InitPanel() {

        //Play Button
        GameObject individualPlay = Instantiate(ButtonPrefab) as GameObject; //Instantiate button we want to add
        // Each newly parented child becomes the last sibling, so the layout shows the buttons in
        // creation order: Play, Server, Stats, Shop, Options, Quit.
        individualPlay.transform.SetParent(ParentBtnObject.transform, false); //Set parent of button. false makes not override parent bounds
        individualPlay.GetComponent<Button>().onClick.AddListener(() => { PlayGame(); });


        // Only RU gets a translated label from Lang; every other language falls back to the
        // English literal.
        if (Lang.Selected == Language.RU) {
            individualPlay.GetComponentInChildren<Text>().text = Lang.QuickPlayRU;
        } else {
            individualPlay.GetComponentInChildren<Text>().text = "PLAY";
        }
        AllButtons.Add(individualPlay);


        //Server Button
        GameObject individualServer = Instantiate(ButtonPrefab) as GameObject; //Instantiate button we want to add
        individualServer.transform.SetParent(ParentBtnObject.transform, false); //Set parent of button. false makes not override parent bounds
        individualServer.GetComponent<Button>().onClick.AddListener(() => { OpenServerWindow(); });

        if (Lang.Selected == Language.RU) {
            individualServer.GetComponentInChildren<Text>().text = Lang.ServersRU;
        } else {
            individualServer.GetComponentInChildren<Text>().text = "SERVER";
        }
        AllButtons.Add(individualServer);



        //Stats Button
        GameObject individualStats = Instantiate(ButtonPrefab) as GameObject; //Instantiate button we want to add
        individualStats.transform.SetParent(ParentBtnObject.transform, false); //Set parent of button. false makes not override parent bounds
        individualStats.GetComponent<Button>().onClick.AddListener(() => { OpenStats(); });

        if (Lang.Selected == Language.RU) {
            individualStats.GetComponentInChildren<Text>().text = Lang.PlStatsRU;
        } else {
            individualStats.GetComponentInChildren<Text>().text = "STATS";
        }
        AllButtons.Add(individualStats);




        //Shop Buttons
        GameObject individualShop = Instantiate(ButtonPrefab) as GameObject; //Instantiate button we want to add
        individualShop.transform.SetParent(ParentBtnObject.transform, false); //Set parent of button. false makes not override parent bounds
        individualShop.GetComponent<Button>().onClick.AddListener(() => { OpenShopWindow(); });
        if (Lang.Selected == Language.RU) {
            individualShop.GetComponentInChildren<Text>().text = Lang.ShopRU;
        } else {
            individualShop.GetComponentInChildren<Text>().text = "SHOP";
        }

        AllButtons.Add(individualShop);




        //Options Button
        GameObject individualOptions = Instantiate(ButtonPrefab) as GameObject; //Instantiate button we want to add
        individualOptions.transform.SetParent(ParentBtnObject.transform, false); //Set parent of button. false makes not override parent bounds
        individualOptions.GetComponent<Button>().onClick.AddListener(() => { OpenOptionsWindow(); });

        if (Lang.Selected == Language.RU) {
            individualOptions.GetComponentInChildren<Text>().text = Lang.OptionsRU;
        } else {
            individualOptions.GetComponentInChildren<Text>().text = "OPTIONS";
        }
        AllButtons.Add(individualOptions);



        //Quit Button
        GameObject individualExit = Instantiate(ButtonPrefab) as GameObject; //Instantiate button we want to add
        individualExit.transform.SetParent(ParentBtnObject.transform, false); //Set parent of button. false makes not override parent bounds
        individualExit.GetComponent<Button>().onClick.AddListener(() => { OpenQuitWindow(); });

        if (Lang.Selected == Language.RU) {
            individualExit.GetComponentInChildren<Text>().text = Lang.QuitRU;
        } else {
            individualExit.GetComponentInChildren<Text>().text = "QUIT";
        }
        AllButtons.Add(individualExit);




    }

    public void ClosePanel(){

        // Other windows are closed before the buttons are destroyed, so no panel is left open over
        // an empty menu.
        CloseOtherWindows();

        if (AllButtons.Count > 0) {
            foreach (GameObject button in AllButtons) {
                Destroy(button);
            }
        }
        // Clearing drops references to destroyed objects, so a later ClosePanel does not destroy
        // them a second time.
        AllButtons.Clear();
    }

    //For manual stats showing in UnityInspector
    public void SelectStatsFromScript() {
        Debug.Log("Select stats from script");
    }


    //---Buttons Commands ---
    void PlayGame(){
        // Unlike the other handlers, Play does not close other windows first, so the mode panel
        // opens over whatever is already showing.
        GlobalModePanel.Instance.InitPanel();
    }
    void OpenServerWindow(){
        CloseOtherWindows();
        ServerPanel.Instance.InitPanel();
    }
    void OpenStats(){
        CloseOtherWindows();
        PlayerStats.Instance.InitPanel();
        // InitPanel shows the stats panel and UpdateInfo fills its texts; UpdateInfo re-runs
        // InitPanel while the panel is active, so this path runs InitPanel twice.
        PlayerStats.Instance.UpdateInfo();
    }
    void OpenShopWindow(){
        CloseOtherWindows();
        WeaponShop.Instance.InitPanel();
    }
    /// <summary>
    /// A public handler with the same two steps as OpenShopWindow, callable from outside this
    /// class.
    /// </summary>
    public void WeaponShopWindow(){
        CloseOtherWindows();
        WeaponShop.Instance.InitPanel();
    }

    public void CarShopWindow() {
        CloseOtherWindows();
        CarShop.Instance.InitPanel();
    }
    void OpenOptionsWindow(){
        CloseOtherWindows();
        OptionsPanel.Instance.InitPanel();
    }

    void OpenQuitWindow(){
        // Application.Quit has no effect in the Unity editor, only in a built player.
        Application.Quit();
    }
    //----------------


    //Close already opened different shop windows
    void CloseOtherWindows() {
        // Closes thirteen panels in turn. Each static Instance must already be assigned, normally
        // in that panel's Start; a null one throws and the panels after it stay open. The chat
        // panel opened by OpenChatPanel is not closed here.
        PlayerStats.Instance.ClosePanel();
        WeaponShop.Instance.ClosePanel();
        CarShop.Instance.ClosePanel();
        ServerPanel.Instance.ClosePanel();
        OptionsPanel.Instance.ClosePanel();
        LeaderBoard.Instance.CloseLeaderBoard();
        AwardsPanel.Instance.ClosePanel();
        CasePanel.Instance.ClosePanel();
        GlobalModePanel.Instance.ClosePanel();
        MinigamesPanel.Instance.ClosePanel();
        AddMoneyPanel.Instance.ClosePanel();
        ArmorShop.Instance.ClosePanel();
        SecondaryMeleeShop.Instance.ClosePanel();
    }

    public void OpenMinigamesPanel() {
        // Closes only the add-money panel, so the minigames panel opens on top of any other window
        // still showing.
        AddMoneyPanel.Instance.ClosePanel();
        MinigamesPanel.Instance.InitPanel();
    }
    public void LeaderBoardWindow() {
        CloseOtherWindows();
        // The stats panel is reopened right after CloseOtherWindows closed it, so the leaderboard
        // shows next to the player's profile; OpenAwardsWindow does the same for awards.
        PlayerStats.Instance.InitPanel();
        LeaderBoard.Instance.OpenLeaderBoard();
    }

    public void OpenAwardsWindow() {
        CloseOtherWindows();
        PlayerStats.Instance.InitPanel();
        AwardsPanel.Instance.InitPanel();
    }

    public void OpenChatPanel() {
        // The chat panel opens without closing anything else.
        TwitchChatExample.Instance.InitPanel();
    }

    public void OpenArmorWindow() {
        CloseOtherWindows();
        ArmorShop.Instance.InitPanel();
    }

    public void OpenSecondaryMelee() {
        CloseOtherWindows();
        SecondaryMeleeShop.Instance.InitPanel();
    }

}
