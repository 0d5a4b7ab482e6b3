// Stand-in for the PlayFab client SDK: PlayFabClientAPI's calls the game makes, sent as JSON to
// the stand-in server (stubs/Server) at GAME_SERVER_URL; callbacks arrive on the next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace PlayFab
{
    /// <summary>
    /// Only a few codes are listed, whereas the PlayFab SDK's enum has many more.
    /// </summary>
    public enum PlayFabErrorCode
    {
        Success,
        UnknownError,
        ConnectionError,
        NotAuthenticated,
        InvalidParams,
        InvalidUsername,
        InvalidPassword,
        InvalidUsernameOrPassword,
        UsernameNotAvailable,
        DuplicateUsername,
        UserisNotValid,
        AccountNotFound,
        NameNotAvailable,
        InsufficientFunds,
    }

    public class PlayFabError
    {
        public int HttpCode;
        public PlayFabErrorCode Error;
        public string ErrorMessage = "";
        public Dictionary<string, List<string>> ErrorDetails;
    }

    public static class PlayFabSettings
    {
        /// <summary>
        /// This stub never reads TitleId, so requests carry only the TitleId their caller sets. The
        /// SDK fills it in from here when a login or register request leaves it empty.
        /// </summary>
        public static string TitleId;
        /// <summary>The stand-in server: GAME_SERVER_URL, else this machine's port 5080.</summary>
        public static string ServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5080";
    }

    public static class PlayFabClientAPI
    {
        static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(5) };
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
        static string sessionTicket;

        /// <summary>Posts one call to the server at once and delivers its answer on the next frame.</summary>
        internal static void Call<TResult>(string api, object request, Action<TResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabError error = null;
            TResult result = default;
            try
            {
                var message = new HttpRequestMessage(HttpMethod.Post, PlayFabSettings.ServerUrl.TrimEnd('/') + "/Client/" + api)
                {
                    Content = new StringContent(JsonSerializer.Serialize(request, request.GetType(), json), Encoding.UTF8, "application/json")
                };
                if (sessionTicket != null) message.Headers.Add("X-Authorization", sessionTicket);
                // Send blocks the calling thread until the answer arrives or the 5-second timeout
                // passes, whereas the PlayFab SDK makes its calls without blocking.
                HttpResponseMessage response = http.Send(message);
                using JsonDocument doc = JsonDocument.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                JsonElement root = doc.RootElement;
                if (root.TryGetProperty("error", out JsonElement code))
                {
                    error = new PlayFabError { HttpCode = (int)response.StatusCode, ErrorMessage = root.GetProperty("errorMessage").GetString() };
                    // A code name not in this enum leaves Error at its default, Success, yet the
                    // error callback still runs with the message.
                    Enum.TryParse(code.GetString(), out error.Error);
                    if (root.TryGetProperty("errorDetails", out JsonElement details) && details.ValueKind == JsonValueKind.Object)
                        error.ErrorDetails = details.Deserialize<Dictionary<string, List<string>>>();
                }
                else
                {
                    JsonElement data = root.GetProperty("data");
                    if (data.TryGetProperty("SessionTicket", out JsonElement ticket)) sessionTicket = ticket.GetString();
                    result = data.Deserialize<TResult>(json);
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is JsonException)
            {
                error = new PlayFabError { Error = PlayFabErrorCode.ConnectionError, ErrorMessage = "Cannot reach the server: " + e.Message };
            }
            Engine.Post(() => { if (error == null) resultCallback?.Invoke(result); else errorCallback?.Invoke(error); });
        }

        public static void RegisterPlayFabUser(ClientModels.RegisterPlayFabUserRequest r, Action<ClientModels.RegisterPlayFabUserResult> ok, Action<PlayFabError> fail) => Call("RegisterPlayFabUser", r, ok, fail);
        public static void LoginWithPlayFab(ClientModels.LoginWithPlayFabRequest r, Action<ClientModels.LoginResult> ok, Action<PlayFabError> fail) => Call("LoginWithPlayFab", r, ok, fail);
        public static void UpdateUserTitleDisplayName(ClientModels.UpdateUserTitleDisplayNameRequest r, Action<ClientModels.UpdateUserTitleDisplayNameResult> ok, Action<PlayFabError> fail) => Call("UpdateUserTitleDisplayName", r, ok, fail);
        public static void UpdatePlayerStatistics(ClientModels.UpdatePlayerStatisticsRequest r, Action<ClientModels.UpdatePlayerStatisticsResult> ok, Action<PlayFabError> fail) => Call("UpdatePlayerStatistics", r, ok, fail);
        public static void GetPlayerStatistics(ClientModels.GetPlayerStatisticsRequest r, Action<ClientModels.GetPlayerStatisticsResult> ok, Action<PlayFabError> fail) => Call("GetPlayerStatistics", r, ok, fail);
        public static void GetUserData(ClientModels.GetUserDataRequest r, Action<ClientModels.GetUserDataResult> ok, Action<PlayFabError> fail) => Call("GetUserData", r, ok, fail);
        public static void UpdateUserData(ClientModels.UpdateUserDataRequest r, Action<ClientModels.UpdateUserDataResult> ok, Action<PlayFabError> fail) => Call("UpdateUserData", r, ok, fail);
        public static void GetPlayerCombinedInfo(ClientModels.GetPlayerCombinedInfoRequest r, Action<ClientModels.GetPlayerCombinedInfoResult> ok, Action<PlayFabError> fail) => Call("GetPlayerCombinedInfo", r, ok, fail);
        public static void SubtractUserVirtualCurrency(ClientModels.SubtractUserVirtualCurrencyRequest r, Action<ClientModels.ModifyUserVirtualCurrencyResult> ok, Action<PlayFabError> fail) => Call("SubtractUserVirtualCurrency", r, ok, fail);
        public static void AddUserVirtualCurrency(ClientModels.AddUserVirtualCurrencyRequest r, Action<ClientModels.ModifyUserVirtualCurrencyResult> ok, Action<PlayFabError> fail) => Call("AddUserVirtualCurrency", r, ok, fail);
        public static void GetLeaderboard(ClientModels.GetLeaderboardRequest r, Action<ClientModels.GetLeaderboardResult> ok, Action<PlayFabError> fail) => Call("GetLeaderboard", r, ok, fail);
        public static void GetLeaderboardAroundPlayer(ClientModels.GetLeaderboardAroundPlayerRequest r, Action<ClientModels.GetLeaderboardAroundPlayerResult> ok, Action<PlayFabError> fail) => Call("GetLeaderboardAroundPlayer", r, ok, fail);
        public static void GetTitleData(ClientModels.GetTitleDataRequest r, Action<ClientModels.GetTitleDataResult> ok, Action<PlayFabError> fail) => Call("GetTitleData", r, ok, fail);
    }
}

namespace PlayFab.ClientModels
{
    /// <summary>
    /// These models hold only the fields the game uses; the SDK's classes carry many more.
    /// </summary>
    public class RegisterPlayFabUserRequest { public string TitleId, Username, Password, DisplayName, Email; public bool? RequireBothUsernameAndEmail; }
    public class RegisterPlayFabUserResult { public string PlayFabId, SessionTicket, Username; }
    public class LoginWithPlayFabRequest { public string TitleId, Username, Password; }
    public class LoginResult { public string PlayFabId, SessionTicket; public bool NewlyCreated; }
    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName; }
    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class StatisticValue { public string StatisticName; public int Value; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }
    public class GetPlayerStatisticsRequest { public List<string> StatisticNames; }
    public class GetPlayerStatisticsResult { public List<StatisticValue> Statistics = new List<StatisticValue>(); }
    public class UserDataRecord { public string Value; }
    public class GetUserDataRequest { public string PlayFabId; public List<string> Keys; }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>(); }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; }
    public class UpdateUserDataResult { }
    public class GetPlayerCombinedInfoRequestParams { public bool GetUserVirtualCurrency; }
    public class GetPlayerCombinedInfoRequest { public string PlayFabId; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class GetPlayerCombinedInfoResultPayload { public Dictionary<string, int> UserVirtualCurrency; }
    public class GetPlayerCombinedInfoResult { public string PlayFabId; public GetPlayerCombinedInfoResultPayload InfoResultPayload = new GetPlayerCombinedInfoResultPayload(); }
    public class SubtractUserVirtualCurrencyRequest { public string VirtualCurrency; public int Amount; }
    public class AddUserVirtualCurrencyRequest { public string VirtualCurrency; public int Amount; }
    public class ModifyUserVirtualCurrencyResult { public string VirtualCurrency; public int Balance, BalanceChange; }
    public class PlayerLeaderboardEntry { public string PlayFabId, DisplayName; public int StatValue, Position; }
    public class GetLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard = new List<PlayerLeaderboardEntry>(); }
    public class GetLeaderboardAroundPlayerRequest { public string PlayFabId, StatisticName; public int? MaxResultsCount; }
    public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard = new List<PlayerLeaderboardEntry>(); }
    public class GetTitleDataRequest { public List<string> Keys; }
    public class GetTitleDataResult { public Dictionary<string, string> Data = new Dictionary<string, string>(); }
}
