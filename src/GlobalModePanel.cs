/*
 * Shows the global mode selection panel and localizes its labels for Russian. Each time it opens,
 * ServerPanel rebuilds its game modes and refreshes the room list. Choosing a dropdown entry sets
 * GameMode.Instance.Mode and notifies ServerPanel of the change.
 */
using UnityEngine;
using UnityEngine.UI;
public class GlobalModePanel : UIElement
{
    #region UnityInspectorFields

    //кнопка для выбора глобального режима
    public Dropdown GlobalMode;

    //панель выбора глобального режима
    public GameObject SelectModePanel;

    public Text Caption;

    public Text SelectMode;
    public Text PlayText;
    public Text BackTXT;
    public Text ORText;
    public Text SelectServerText;

    public Text MinigamesText;

    #endregion

    #region method
    // Use this for initialization
    private void Start ()
	{
        // Instance stays null until Start runs, and the panel starts hidden.
        Instance = this;
        ClosePanel ();
	}

    public static GlobalModePanel Instance;


    public override void InitPanel ()
    {
        if (Lang.Selected == Language.RU) {
            Caption.text = Lang.SelectModeRU;
            SelectMode.text = Lang.ModeRU;
            ORText.text = Lang.OrRU;
            PlayText.text = Lang.QuickPlayRU;
            SelectServerText.text = Lang.ChooseServerRU;
            MinigamesText.text = Lang.MinigamesRU;
            BackTXT.text = Lang.BackRU;

        }
        SelectModePanel.SetActive (true);
        //после открытия панели сразу обновляем список комнат
        ServerPanel.Instance.InitGameModes ();
        ServerPanel.Instance.RefreshRoomsList();
	}

    public override void UpdateInfo ()
    {
    }

    public override void ClosePanel ()
    {
        SelectModePanel.SetActive (false);
    }

    public void ChangeGlobalMode ()
    {
        // The dropdown index is cast straight to GameModes, so the dropdown options must follow
        // the enum's order; index 0 becomes the enum's first value.
        GameMode.Instance.Mode=(GameModes)GlobalMode.value;
        ServerPanel.Instance.ChangeGameMode (false);
    }

    #endregion method
}
