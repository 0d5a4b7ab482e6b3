// Stand-in for Photon PUN: the room list, rooms, players and scores live on the stand-in server
// (stubs/Server); RPCs run the [PunRPC] methods on the view's own object; callbacks such as
// OnJoinedRoom and OnLeftRoom are sent to the scene on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using PlayFab;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object> { }
}

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }
public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true, IsOpen = true, CleanupCacheOnLeave = true;
    public string[] CustomRoomPropertiesForLobby = new string[0];
    public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
}

public class RoomInfo
{
    public string Name { get; internal set; }
    public int PlayerCount { get; internal set; }
    public byte MaxPlayers { get; internal set; }
    public ExitGames.Client.Photon.Hashtable CustomProperties { get; internal set; } = new ExitGames.Client.Photon.Hashtable();
    public override string ToString() => Name;
}

public class Room : RoomInfo
{
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable props)
    {
        foreach (var p in props) CustomProperties[p.Key] = p.Value;
        PhotonNetwork.Send("props", new JsonObject { ["room"] = Name, ["props"] = PhotonNetwork.ToJson(props) });
    }
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName { get; internal set; }
    public bool IsLocal => ID == PhotonNetwork.player.ID;
    internal int score;
    public int GetScore() => score;
    public void SetScore(int s) { score = s; if (IsLocal && PhotonNetwork.inRoom) PhotonNetwork.Send("score", new JsonObject { ["room"] = PhotonNetwork.room.Name, ["id"] = ID, ["score"] = s }); }
    public void AddScore(int s) => SetScore(score + s);
    public override string ToString() => NickName;
}

public class PhotonView : MonoBehaviour
{
    /// <summary>Views are made by this client unless the host marks one remote.</summary>
    public bool isMine = true;
    public int viewID;

    /// <summary>
    /// The target is ignored. Each component here with a PunRPC method of this name and argument
    /// count runs it at once on this client only, whereas PUN sends the call to the players the
    /// target names and keeps buffered calls for later joiners.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        foreach (Component c in GetComponents<Component>())
        {
            var m = c.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.IsDefined(typeof(PunRPC), true) && x.GetParameters().Length == parameters.Length);
            if (m != null) m.Invoke(c, parameters);
        }
    }
}

public static class PhotonNetwork
{
    static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(5) };
    public static ConnectionState connectionState { get; private set; } = ConnectionState.Disconnected;
    public static bool connected => connectionState == ConnectionState.Connected;
    public static bool connecting => connectionState == ConnectionState.Connecting;
    public static bool connectedAndReady => connected;
    public static bool insideLobby => connected && !inRoom;
    public static bool inRoom => room != null;
    public static Room room { get; private set; }
    public static PhotonPlayer player { get; private set; } = NewPlayer();
    /// <summary>
    /// ID here is a random number picked once per client. In PUN it is the actor number the room
    /// assigns on joining.
    /// </summary>
    static PhotonPlayer NewPlayer() => new PhotonPlayer { ID = new System.Random().Next(1, int.MaxValue), NickName = "" };
    public static string playerName { get => player.NickName; set => player.NickName = value; }
    static PhotonPlayer[] players = new PhotonPlayer[0];
    static int masterId, refreshedFrame = -1;

    public static PhotonPlayer[] playerList { get { Refresh(); return players; } }
    public static bool isMasterClient { get { Refresh(); return inRoom && masterId == player.ID; } }

    internal static JsonNode Send(string what, JsonObject body)
    {
        try
        {
            var content = new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json");
            HttpResponseMessage r = http.PostAsync(PlayFabSettings.ServerUrl.TrimEnd('/') + "/photon/" + what, content).GetAwaiter().GetResult();
            JsonNode answer = JsonNode.Parse(r.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            return answer?["error"] != null ? null : answer;
        }
        catch (Exception) { connectionState = ConnectionState.Disconnected; room = null; return null; }
    }

    internal static JsonObject ToJson(ExitGames.Client.Photon.Hashtable props)
    {
        var o = new JsonObject();
        foreach (var p in props ?? new ExitGames.Client.Photon.Hashtable())
            o[p.Key.ToString()] = p.Value is int i ? JsonValue.Create(i) : p.Value == null ? null : JsonValue.Create(p.Value.ToString());
        return o;
    }

    static ExitGames.Client.Photon.Hashtable FromJson(JsonNode node)
    {
        var h = new ExitGames.Client.Photon.Hashtable();
        foreach (var p in node?.AsObject() ?? new JsonObject())
            h[p.Key] = p.Value is JsonValue v && v.TryGetValue(out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : (object)p.Value?.ToString();
        return h;
    }

    static RoomInfo ReadRoom(JsonNode n, RoomInfo r)
    {
        r.Name = (string)n["name"];
        r.MaxPlayers = (byte)(int)n["maxPlayers"];
        r.PlayerCount = n["players"].AsArray().Count;
        r.CustomProperties = FromJson(n["props"]);
        return r;
    }

    static void Refresh()
    {
        if (!inRoom || refreshedFrame == Engine.FrameCount) return;
        refreshedFrame = Engine.FrameCount;
        JsonNode n = Send("room", new JsonObject { ["room"] = room.Name });
        if (n == null || !n["players"].AsArray().Any(p => (int)p["id"] == player.ID))
        {
            room = null; players = new PhotonPlayer[0];
            Engine.Post(() => Engine.Broadcast("OnLeftRoom"));
            return;
        }
        Apply(n);
    }

    static void Apply(JsonNode n)
    {
        ReadRoom(n, room);
        masterId = (int)n["master"];
        players = n["players"].AsArray().Select(p => (int)p["id"] == player.ID ? player : new PhotonPlayer { ID = (int)p["id"], NickName = (string)p["name"], score = (int)p["score"] }).ToArray();
        player.score = (int)n["players"].AsArray().First(p => (int)p["id"] == player.ID)["score"];
    }

    /// <summary>A new client process: not connected, no room, a new player (the host's start).</summary>
    public static void ResetClient()
    {
        connectionState = ConnectionState.Disconnected;
        room = null;
        players = new PhotonPlayer[0];
        player = NewPlayer();
    }

    /// <summary>
    /// Blocks on one HTTP request and returns its outcome. PUN's connect returns at once and
    /// finishes in the background.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        connectionState = ConnectionState.Connecting;
        bool ok = Send("connect", new JsonObject { ["version"] = gameVersion }) != null;
        connectionState = ok ? ConnectionState.Connected : ConnectionState.Disconnected;
        if (ok) Engine.Post(() => { Engine.Broadcast("OnConnectedToMaster"); Engine.Broadcast("OnJoinedLobby"); });
        return ok;
    }

    public static void Disconnect()
    {
        if (inRoom) LeaveRoom();
        connectionState = ConnectionState.Disconnected;
        Engine.Post(() => Engine.Broadcast("OnDisconnectedFromPhoton"));
    }

    public static RoomInfo[] GetRoomList()
    {
        if (!connected) return new RoomInfo[0];
        JsonNode n = Send("list", new JsonObject());
        return n == null ? new RoomInfo[0] : n["rooms"].AsArray().Select(r => ReadRoom(r, new RoomInfo())).ToArray();
    }

    static bool Join(string roomName, RoomOptions options, bool create)
    {
        if (!connected) return false;
        var body = new JsonObject { ["room"] = roomName, ["create"] = create, ["id"] = player.ID, ["name"] = player.NickName };
        if (options != null)
        {
            body["maxPlayers"] = (int)options.MaxPlayers;
            body["props"] = ToJson(options.CustomRoomProperties);
            body["lobbyProps"] = new JsonArray(options.CustomRoomPropertiesForLobby.Select(p => (JsonNode)JsonValue.Create(p)).ToArray());
        }
        JsonNode n = Send("join", body);
        if (n == null)
        {
            Engine.Post(() => Engine.Broadcast("OnPhotonJoinRoomFailed"));
            return false;
        }
        room = new Room();
        refreshedFrame = Engine.FrameCount;
        Apply(n);
        Engine.Post(() => Engine.Broadcast("OnJoinedRoom"));
        return true;
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions options, TypedLobby lobby) => Join(roomName, options, true);
    public static bool JoinRoom(string roomName) => Join(roomName, null, false);

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (!inRoom) return false;
        Send("leave", new JsonObject { ["room"] = room.Name, ["id"] = player.ID });
        room = null;
        players = new PhotonPlayer[0];
        Engine.Post(() => Engine.Broadcast("OnLeftRoom"));
        return true;
    }

    public static bool CloseConnection(PhotonPlayer kickPlayer)
    {
        if (!isMasterClient) return false;
        Send("leave", new JsonObject { ["room"] = room.Name, ["id"] = kickPlayer.ID });
        refreshedFrame = -1;
        return true;
    }

    /// <summary>
    /// Only loads the scene on this client. PUN's LoadLevel also pauses incoming messages while
    /// loading.
    /// </summary>
    public static void LoadLevel(string levelName) => SceneManager.LoadScene(levelName);

    /// <summary>
    /// Destroys the object on this client only, whereas PUN destroys a networked object on every
    /// client.
    /// </summary>
    public static void Destroy(GameObject go) => UnityEngine.Object.Destroy(go);
}
