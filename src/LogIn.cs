/*
 * Drives the sign-in panel. A first-login window asks only for a name, while a second window asks
 * for name and password when PFab holds a temporary username. Field text is copied into Lobby's
 * playerName and playerPassw, which NewUser and LogInExist check with CheckString before handing
 * them to PFab's registration or sign-in coroutine. Both paths show Lobby's busy and loading
 * panels first. A rejected name or password goes to Lobby's error window with code 4, which
 * closing simply hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogIn : UIElement
{
    /// <summary>
    /// Set in Awake, so it is available before Start runs on objects in the scene.
    /// </summary>
    public static LogIn Instance { get; private set;}

    public GameObject FirstLogInW;
    public GameObject LogInW;

    public InputField FirstLogInLogin;
    public InputField LogInIF;
    public InputField PasswIF;

    public Text CaptionTXT;
    public Text FirstUsernameTXT;
    public Text UsernameTXT;
    public Text PasswTXT;

    public Button NewUserFirstLoginB;
    public Button NewUserB;
    public Button ExistuserB;

    void Awake()
    {
        Instance = this;
    }

    void Start () {
	
	}

    /// <summary>
    /// PFab.TempUsername decides which window opens. Either way the fields are prefilled from
    /// Lobby, and the labels follow the selected language.
    /// </summary>
    public override void InitPanel()
    {
        Lobby.Instance.BusyPanel.SetActive(true);

        if (PFab.Instance.TempUsername != string.Empty)
        {
            LogInW.SetActive(true);
            LogInIF.text = Lobby.Instance.playerName;
            PasswIF.text = Lobby.Instance.playerPassw;
            Debug.Log("Show username passw dialog");
        }
        else
        {
            FirstLogInW.SetActive(true);
            FirstLogInLogin.text = Lobby.Instance.playerName;
            Debug.Log("Show username dialog");
        }

        if (Lang.Selected == Language.RU)
        {
            CaptionTXT.text = Lang.SoldierEnterRU;
            FirstUsernameTXT.text = Lang.UsernameRU;
            NewUserFirstLoginB.GetComponentInChildren<Text>().text = Lang.CreateRU;
            UsernameTXT.text = Lang.UsernameRU;
            PasswTXT.text = Lang.PasswRU;
            ExistuserB.GetComponentInChildren<Text>().text = Lang.EnterRU;
            NewUserB.GetComponentInChildren<Text>().text = Lang.CreateRU;
        }
        else
        {
            CaptionTXT.text = "Soldier, enter your name";
            FirstUsernameTXT.text = "Username:";
            NewUserFirstLoginB.GetComponentInChildren<Text>().text = "CREATE";
            UsernameTXT.text = "Username:";
            PasswTXT.text = "Password:";
            NewUserB.GetComponentInChildren<Text>().text = "CREATE";
            ExistuserB.GetComponentInChildren<Text>().text = "ENTER";
        }
    }

    public override void ClosePanel()
    {
        FirstLogInW.SetActive(false);
        LogInW.SetActive(false);
    }

    public override void UpdateInfo()
    {
        base.UpdateInfo();
    }

    /// <summary>
    /// Copies only the first-login name into Lobby; the password already held there is left as it
    /// is.
    /// </summary>
    public void UpdateLogin()
    {
        Lobby.Instance.playerName = FirstLogInLogin.text;
    }

    public void UpdateLoginPassw()
    {
        Lobby.Instance.playerName = LogInIF.text;
        Lobby.Instance.playerPassw = PasswIF.text;
    }

    /// <summary>
    /// CreateStats runs before the registration coroutine starts, so local prefs are reset whatever
    /// the registration result.
    /// </summary>
    public void NewUser()
    {
        Lobby.Instance.BusyPanel.SetActive(true);
        Lobby.Instance.ShowLoadingWindow();

        if (CheckString(Lobby.Instance.playerName)|| CheckString(Lobby.Instance.playerPassw)) 
        {
            if (Lang.Selected == Language.RU)
                Lobby.Instance.ShowErrorWindow(Lang.ErrorLoginPasswordRU, 4);
            else
                Lobby.Instance.ShowErrorWindow(" The login or password can not contain SPACE symbols, or special characters:/ \\ & $ # ~ ` ", 4);
        }
        else
        {
            Lobby.Instance.CreateStats();
            StartCoroutine(PFab.Instance.RegisterUser(Lobby.Instance.playerName, Lobby.Instance.playerPassw));
            ClosePanel();
        }
    }

    

    /// <summary>
    /// Unlike NewUser, this keeps local prefs and passes the credentials straight to
    /// PFab.UserEnter.
    /// </summary>
    public void LogInExist()
    {
        Lobby.Instance.ShowLoadingWindow();
        Lobby.Instance.BusyPanel.SetActive(true);
        

        if (CheckString(Lobby.Instance.playerName) || CheckString(Lobby.Instance.playerPassw))
        {
            if (Lang.Selected == Language.RU)
                Lobby.Instance.ShowErrorWindow(Lang.ErrorLoginPasswordRU,4);
            else
                Lobby.Instance.ShowErrorWindow(" The login or password can not contain SPACE symbols, or special characters:/ \\ & $ # ~ ` ",4);
        }
        else
        {

            StartCoroutine(PFab.Instance.UserEnter(Lobby.Instance.playerName, Lobby.Instance.playerPassw));
            ClosePanel();
        }
    }

    /// <summary>
    /// Returns true when the text holds a space or any of / \ &amp; $ # ~ `. For example, "my name"
    /// fails on the space, while an empty string passes.
    /// </summary>
    public bool CheckString(string str)
    {
        if (str.Contains("/") ||
        str.Contains("\\") ||
        str.Contains("&") ||
        str.Contains("$") ||
        str.Contains("#") ||
        str.Contains("~") ||
        str.Contains("`") ||
        str.Contains(" "))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
