/*
 * Asks PlayFab title data for the key "Version" and, when it differs from the Version field, shows
 * a message in the selected language through Lobby. UpdateVersion only opens UpdateURL. The
 * request is asynchronous, so the message appears only once the callback runs.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;

/// <summary>
/// Compares this build's Version with the title data "Version" and sends an old build to the store.
/// </summary>
public class VersionControl : MonoBehaviour
{
    public static VersionControl Instance { get; private set; }
    public string Version = "1.85";
    public string UpdateURL;

    void Awake()
    {
        Instance = this;
    }

    public void CheckVersionInfo()
    {
        var request = new GetTitleDataRequest { Keys = new List<string> { "Version" } };
        PlayFabClientAPI.GetTitleData(request, (result) =>
        {
            string version;
            // The strings are compared for equality, so any difference, older or newer, shows the
            // message; null data or a missing key shows nothing.
            if (result.Data != null && result.Data.TryGetValue("Version", out version) && version != Version)
            {
                if (Lang.Selected == Language.RU)
                    Lobby.Instance.ShowErrorWindow("Доступна новая версия " + version + ". Обновите игру!", 3);
                else
                    Lobby.Instance.ShowErrorWindow("New version " + version + " is available. Please update!", 3);
            }
        }, (error) =>
        {
            Debug.Log(error.ErrorMessage);
        });
    }

    public void UpdateVersion()
    {
        Application.OpenURL(UpdateURL);
    }
}
