// Stand-in for the PlayFab service: accounts, display names, user data, statistics and
// leaderboards, virtual currencies and title data, kept as JSON in the server's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StandIn
{
    public class Account
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string PlayFabId { get; set; }
        public string DisplayName { get; set; }
        public Dictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, int> Statistics { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, int> Currency { get; set; } = new Dictionary<string, int>();
    }

    public class PlayFabService
    {
        class Failure : Exception
        {
            public readonly string Code;
            public Failure(string code, string message) : base(message) { Code = code; }
        }

        class State
        {
            public List<Account> Accounts { get; set; } = new List<Account>();
            public Dictionary<string, string> Sessions { get; set; } = new Dictionary<string, string>();
        }

        readonly string folder;
        readonly State state;
        readonly JsonObject title;

        public PlayFabService(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
            string statePath = Path.Combine(folder, "playfab.json");
            state = File.Exists(statePath) ? JsonSerializer.Deserialize<State>(File.ReadAllText(statePath)) : new State();
            string titlePath = Path.Combine(folder, "title.json");
            if (!File.Exists(titlePath)) titlePath = Path.Combine(AppContext.BaseDirectory, "title.json");
            title = JsonNode.Parse(File.ReadAllText(titlePath)).AsObject();
        }

        void Save() => File.WriteAllText(Path.Combine(folder, "playfab.json"), JsonSerializer.Serialize(state));

        public string Call(string api, string ticket, JsonObject req, out int status)
        {
            lock (state)
            {
                try
                {
                    JsonNode data = Dispatch(api, ticket, req);
                    status = 200;
                    Save();
                    return new JsonObject { ["code"] = 200, ["status"] = "OK", ["data"] = data }.ToJsonString();
                }
                catch (Failure f)
                {
                    status = 400;
                    // Every failure answers HTTP 400 and carries no numeric errorCode, whereas
                    // PlayFab includes an errorCode and uses other HTTP statuses for some errors.
                    return new JsonObject { ["code"] = 400, ["error"] = f.Code, ["errorMessage"] = f.Message }.ToJsonString();
                }
            }
        }

        static string Str(JsonObject req, string key) => req[key]?.GetValue<string>();
        static int Int(JsonObject req, string key, int fallback) => req[key] == null ? fallback : req[key].GetValue<int>();

        JsonNode Dispatch(string api, string ticket, JsonObject req)
        {
            if (api == "RegisterPlayFabUser") return Register(req);
            if (api == "LoginWithPlayFab") return Login(req);
            // A ticket stays valid as long as it is in the saved state, even across restarts,
            // whereas PlayFab session tickets expire.
            if (ticket == null || !state.Sessions.TryGetValue(ticket, out string id))
                throw new Failure("NotAuthenticated", "This API method does not allow anonymous callers.");
            Account me = state.Accounts.First(a => a.PlayFabId == id);
            switch (api)
            {
                case "UpdateUserTitleDisplayName":
                    SetDisplayName(me, Str(req, "DisplayName"));
                    return new JsonObject { ["DisplayName"] = me.DisplayName };
                case "UpdatePlayerStatistics":
                    foreach (JsonNode s in req["Statistics"]?.AsArray() ?? new JsonArray())
                        me.Statistics[(string)s["StatisticName"]] = (int)s["Value"];
                    return new JsonObject();
                case "GetPlayerStatistics":
                    // Entries carry no Version field, unlike PlayFab's statistic values.
                    return new JsonObject { ["Statistics"] = new JsonArray(me.Statistics.Select(s => (JsonNode)new JsonObject { ["StatisticName"] = s.Key, ["Value"] = s.Value }).ToArray()) };
                case "GetUserData":
                    Account owner = Str(req, "PlayFabId") == null ? me : state.Accounts.FirstOrDefault(a => a.PlayFabId == Str(req, "PlayFabId")) ?? throw new Failure("AccountNotFound", "User not found");
                    var records = new JsonObject();
                    // Records hold only Value, without the LastUpdated and Permission fields that
                    // PlayFab returns.
                    foreach (var d in owner.Data) records[d.Key] = new JsonObject { ["Value"] = d.Value };
                    return new JsonObject { ["Data"] = records };
                case "UpdateUserData":
                    foreach (var d in req["Data"]?.AsObject() ?? new JsonObject())
                        if (d.Value == null) me.Data.Remove(d.Key); else me.Data[d.Key] = (string)d.Value;
                    return new JsonObject();
                case "GetPlayerCombinedInfo":
                    var currency = new JsonObject();
                    foreach (var c in me.Currency) currency[c.Key] = c.Value;
                    // Only the currency balances are returned, whatever InfoRequestParameters asks
                    // for, unlike PlayFab.
                    return new JsonObject { ["PlayFabId"] = me.PlayFabId, ["InfoResultPayload"] = new JsonObject { ["UserVirtualCurrency"] = currency } };
                case "AddUserVirtualCurrency":
                    return Modify(me, Str(req, "VirtualCurrency"), Int(req, "Amount", 0));
                case "SubtractUserVirtualCurrency":
                    return Modify(me, Str(req, "VirtualCurrency"), -Int(req, "Amount", 0));
                case "GetLeaderboard":
                    return Leaderboard(Str(req, "StatisticName"), Int(req, "StartPosition", 0), Int(req, "MaxResultsCount", 10), null);
                case "GetLeaderboardAroundPlayer":
                    // Any PlayFabId in the request is ignored, so the board always centres on the
                    // caller, whereas PlayFab can centre it on another player.
                    return Leaderboard(Str(req, "StatisticName"), 0, Int(req, "MaxResultsCount", 10), me);
                case "GetTitleData":
                    var keys = req["Keys"]?.AsArray().Select(k => (string)k).ToList();
                    var titleData = new JsonObject();
                    foreach (var t in title["TitleData"].AsObject())
                        if (keys == null || keys.Contains(t.Key)) titleData[t.Key] = (string)t.Value;
                    return new JsonObject { ["Data"] = titleData };
                default:
                    throw new Failure("InvalidParams", "Unknown API " + api);
            }
        }

        JsonNode Register(JsonObject req)
        {
            string user = Str(req, "Username") ?? "", password = Str(req, "Password") ?? "";
            if (!Regex.IsMatch(user, "^[A-Za-z0-9]{3,20}$"))
                throw new Failure("InvalidUsername", "Invalid username: 3 to 20 letters or digits.");
            if (password.Length < 6 || password.Length > 100)
                throw new Failure("InvalidPassword", "Invalid password: 6 to 100 characters.");
            if (state.Accounts.Any(a => a.Username.Equals(user, StringComparison.OrdinalIgnoreCase)))
                throw new Failure("UsernameNotAvailable", "Username not available");
            var account = new Account { Username = user, Password = password, PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() };
            if (Str(req, "DisplayName") != null) SetDisplayName(account, Str(req, "DisplayName"));
            foreach (var d in title["InitialDeposit"].AsObject()) account.Currency[d.Key] = (int)d.Value;
            state.Accounts.Add(account);
            // No EntityToken is returned here, unlike PlayFab's register and login results.
            return new JsonObject { ["PlayFabId"] = account.PlayFabId, ["SessionTicket"] = NewSession(account), ["Username"] = user };
        }

        JsonNode Login(JsonObject req)
        {
            Account account = state.Accounts.FirstOrDefault(a => a.Username.Equals(Str(req, "Username") ?? "", StringComparison.OrdinalIgnoreCase));
            if (account == null) throw new Failure("AccountNotFound", "User not found");
            if (account.Password != Str(req, "Password")) throw new Failure("InvalidUsernameOrPassword", "Invalid username or password");
            return new JsonObject { ["PlayFabId"] = account.PlayFabId, ["SessionTicket"] = NewSession(account), ["NewlyCreated"] = false };
        }

        string NewSession(Account account)
        {
            string ticket = account.PlayFabId + "-" + Guid.NewGuid().ToString("N");
            state.Sessions[ticket] = account.PlayFabId;
            return ticket;
        }

        void SetDisplayName(Account account, string name)
        {
            if (name == null || name.Length < 3 || name.Length > 25)
                throw new Failure("InvalidParams", "Invalid display name: 3 to 25 characters.");
            if (state.Accounts.Any(a => a != account && name.Equals(a.DisplayName, StringComparison.OrdinalIgnoreCase)))
                throw new Failure("NameNotAvailable", "The display name entered is not available.");
            account.DisplayName = name;
        }

        JsonNode Modify(Account me, string currency, int change)
        {
            if (currency == null || !me.Currency.ContainsKey(currency))
                throw new Failure("InvalidParams", "Unknown virtual currency " + currency);
            if (me.Currency[currency] + change < 0)
                throw new Failure("InsufficientFunds", "Insufficient funds");
            me.Currency[currency] += change;
            return new JsonObject { ["VirtualCurrency"] = currency, ["Balance"] = me.Currency[currency], ["BalanceChange"] = change };
        }

        JsonNode Leaderboard(string stat, int start, int count, Account around)
        {
            count = Math.Clamp(count, 1, 100);
            List<Account> ranked = state.Accounts.Where(a => a.Statistics.ContainsKey(stat ?? ""))
                .OrderByDescending(a => a.Statistics[stat]).ToList();
            if (around != null)
            {
                int me = ranked.IndexOf(around);
                start = me < 0 ? 0 : Math.Max(0, Math.Min(me - (count - 1) / 2, ranked.Count - count));
            }
            var board = new JsonArray();
            for (int i = Math.Max(start, 0); i < ranked.Count && i < start + count; i++)
                board.Add(new JsonObject { ["PlayFabId"] = ranked[i].PlayFabId, ["DisplayName"] = ranked[i].DisplayName, ["StatValue"] = ranked[i].Statistics[stat], ["Position"] = i });
            return new JsonObject { ["Leaderboard"] = board };
        }
    }
}
