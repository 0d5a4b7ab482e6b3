/*
 * One entry in the room list. Start reads the map, mode and password from the Photon room's custom
 * properties into the labels and hides the lock icon for rooms without a password. A click on a
 * room that is not full either joins at once or, for a locked room, reuses the lobby's shared
 * password panel by binding its button to this entry. Joining first checks that Photon is
 * connected and ready, then sets the shown player name with a rank prefix and passes the room and
 * map to Lobby.joinRoom.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using PlayFab;
public class RoomUI : MonoBehaviour, IPointerClickHandler
{
	
	/// <summary>
	/// Must be assigned before Start runs, since Start reads it straight away.
	/// </summary>
	public RoomInfo room;
	
	public Text NameRoomText;
	public Text MapNameText;
	public Text PlayersText;
	public Text ModeText;
    public InputField PasswordText;
    public GameObject LockRoom;

    public string Password = string.Empty;

    private void Start()
    {
        object MapN;
        object ZombieC;
        object BotC;
        object Mode;
        object Passw;

        // TryGetValue leaves the out variable null when a key is absent.
        room.CustomProperties.TryGetValue("MapN", out MapN);
        room.CustomProperties.TryGetValue("ZombieC", out ZombieC);
        room.CustomProperties.TryGetValue("BotC", out BotC);
        room.CustomProperties.TryGetValue("Mode", out Mode);
        room.CustomProperties.TryGetValue("Passw", out Passw);
        NameRoomText.text = room.Name;
        MapNameText.text = (string)MapN;
        // An empty string marks an open room; the lock icon is hidden only in that case.
        Password = (string)Passw;

        if (Lang.Selected == Language.RU) {
            ModeText.text = GameMode.Instance.GetRuNameOfMode(((GameModes)Mode));
        } else {
            ModeText.text = ((GameModes)Mode).ToString();
        }


        PlayersText.text = room.PlayerCount + "/" + room.MaxPlayers;

        if (Password == string.Empty) {
            LockRoom.SetActive(false);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
	{

	}

    public void EnterToCloseRoom() {
        Lobby.Instance.EnterPasswPanel.SetActive(false);

        // Exact, case-sensitive comparison of the typed text with the room's stored password.
        if (PasswordText.text == Password) {
            EnterToRoom();
        } else {
            if (Lang.Selected == Language.RU) {
                Lobby.Instance.ShowErrorWindow(Lang.WrongPasswRU, 1, PlayFabErrorCode.Success);
            } else {
                Lobby.Instance.ShowErrorWindow("Wrong password", 1, PlayFabErrorCode.Success);
            }
        }
    }

    void EnterToRoom() {

        // When Photon is not ready, the join is abandoned after showing the connection error.
        if (PhotonNetwork.connectedAndReady == false) {
            PlayFabErrorCode err = PlayFabErrorCode.UnknownError;
            if (Lang.Selected == Language.RU) {
                Lobby.Instance.ShowErrorWindow(Lang.BadInternetCoccnectionRU, 0, err);
            } else {
                Lobby.Instance.ShowErrorWindow("Bad Internet connection. Try again", 0, err);
            }
            return;
        }

        // With rank abbreviation A and name N, the Photon name becomes "[A] N".
        PhotonNetwork.playerName = "[" + Lobby.Instance.curRank.abbreviation + "] " + Lobby.Instance.playerName;
        object MapN;
        room.CustomProperties.TryGetValue("MapN", out MapN);
        Lobby.Instance.joinRoom(room.Name, (string)MapN);
    }

    public void OnPointerClick(PointerEventData eventData)
	{
		// Only rooms below their player limit can be entered; a full room shows an error instead.
		if (room.PlayerCount < room.MaxPlayers)
		{
            
            if (Password == string.Empty) {
                EnterToRoom();
            } else  {
                Lobby.Instance.EnterPasswPanel.SetActive(true);
                // The password panel is shared by every room entry, so old listeners are removed
                // first and its button calls only the last-clicked room's EnterToCloseRoom.
                Lobby.Instance.EnterPasswPanel.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                Lobby.Instance.EnterPasswPanel.GetComponentInChildren<Button>().onClick.AddListener(() => { EnterToCloseRoom(); });
                // Points PasswordText at the shared panel's input field, which EnterToCloseRoom
                // reads later.
                PasswordText = Lobby.Instance.EnterPasswPanel.GetComponentInChildren<InputField>();
                if (Lang.Selected == Language.RU) {
                    Lobby.Instance.EnterPasswPanel.GetComponentInChildren<Text>().text = Lang.ClosedRoomRU;
                }
            }
			
		}
		else
		{
            if (Lang.Selected == Language.RU) {
                Lobby.Instance.ShowErrorWindow("Макс игроков. Выбери другой", 1, PlayFabErrorCode.Success);
            } else {
                Lobby.Instance.ShowErrorWindow("Max Players in room!", 1, PlayFabErrorCode.Success);
            }
        }
	}

	
}
