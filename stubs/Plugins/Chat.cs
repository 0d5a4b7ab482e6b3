// Stand-in for the Twitch chat panel plug-in: it only shows its panel; there is no Twitch here,
// so its status stays NotConnected.
using UnityEngine;
using UnityEngine.UI;

public class TwitchChatExample : MonoBehaviour
{
    public static TwitchChatExample Instance { get; private set; }
    public GameObject Panel;
    public Text StatusText;
    public IRCStatus Status = IRCStatus.NotConnected;

    void Awake() => Instance = this;

    public void InitPanel()
    {
        Panel.SetActive(true);
        StatusText.text = Status.ToString();
    }

    public void ClosePanel() => Panel.SetActive(false);
}
