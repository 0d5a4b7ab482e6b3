// Stand-in for the Photon cloud: rooms with their players, master client, scores and custom
// properties, of which the lobby-visible ones are listed.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public class PhotonService
    {
        class Player { public int Id; public string Name; public int Score; }
        class Room
        {
            public string Name;
            public int MaxPlayers;
            public JsonObject Props = new JsonObject();
            public List<string> LobbyProps = new List<string>();
            public List<Player> Players = new List<Player>();
        }

        readonly List<Room> rooms = new List<Room>();

        public string Call(string what, JsonObject req, out int status)
        {
            lock (rooms)
            {
                JsonNode answer = Dispatch(what, req);
                status = answer == null ? 400 : 200;
                return (answer ?? new JsonObject { ["error"] = "Failed" }).ToJsonString();
            }
        }

        JsonNode Dispatch(string what, JsonObject req)
        {
            Room room = rooms.FirstOrDefault(r => r.Name == (string)req["room"]);
            switch (what)
            {
                case "connect":
                    return new JsonObject();
                case "list":
                    // The lobby list here includes each room's players with ids, names and scores,
                    // whereas Photon's lobby room list gives only player counts.
                    return new JsonObject { ["rooms"] = new JsonArray(rooms.Select(r => Describe(r, true)).ToArray()) };
                case "room":
                    return room == null ? null : Describe(room, false);
                case "join":
                    // Player ids come from the request here, whereas Photon assigns actor numbers
                    // itself.
                    int id = (int)req["id"];
                    if (room == null)
                    {
                        if (!(bool)req["create"]) return null;
                        room = new Room { Name = (string)req["room"], MaxPlayers = (int?)req["maxPlayers"] ?? 0 };
                        room.Props = req["props"]?.DeepClone().AsObject() ?? new JsonObject();
                        room.LobbyProps = req["lobbyProps"]?.AsArray().Select(p => (string)p).ToList() ?? new List<string>();
                        rooms.Add(room);
                    }
                    if (!room.Players.Any(p => p.Id == id))
                    {
                        if (room.MaxPlayers > 0 && room.Players.Count >= room.MaxPlayers) return null;
                        room.Players.Add(new Player { Id = id, Name = (string)req["name"] });
                    }
                    return Describe(room, false);
                case "leave":
                    if (room == null) return null;
                    room.Players.RemoveAll(p => p.Id == (int)req["id"]);
                    if (room.Players.Count == 0) rooms.Remove(room);
                    return new JsonObject();
                case "props":
                    if (room == null) return null;
                    // A null value is kept as a null entry here, whereas Photon removes a custom
                    // property that is set to null.
                    foreach (var p in req["props"].AsObject()) room.Props[p.Key] = p.Value?.DeepClone();
                    return new JsonObject();
                case "score":
                    Player player = room?.Players.FirstOrDefault(p => p.Id == (int)req["id"]);
                    if (player == null) return null;
                    player.Score = (int)req["score"];
                    return new JsonObject();
                default:
                    return null;
            }
        }

        static JsonNode Describe(Room r, bool lobbyOnly)
        {
            var props = new JsonObject();
            foreach (var p in r.Props)
                if (!lobbyOnly || r.LobbyProps.Contains(p.Key)) props[p.Key] = p.Value?.DeepClone();
            return new JsonObject
            {
                ["name"] = r.Name,
                ["maxPlayers"] = r.MaxPlayers,
                ["master"] = r.Players.Count > 0 ? r.Players[0].Id : 0,
                ["props"] = props,
                ["players"] = new JsonArray(r.Players.Select(p => (JsonNode)new JsonObject { ["id"] = p.Id, ["name"] = p.Name, ["score"] = p.Score }).ToArray()),
            };
        }
    }
}
