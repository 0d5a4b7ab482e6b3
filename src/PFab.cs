/*
 * Connects the game to PlayFab. On Start it checks that the internet can be reached, then either
 * logs in with credentials saved in PlayerPrefs or prepares the login panel. After that it keeps
 * the player's profile, the kill statistic and the virtual currency in step between PlayerPrefs
 * and the server. Purchases run as a chain: a public Buy method shows the busy panel, an
 * AskBalanceAndBy coroutine reads the server balance and checks price and currency, and a
 * By...Itself coroutine subtracts the currency and writes ownership keys into PlayerPrefs. The
 * Busy flag keeps requests apart: every coroutine polls it every 0.3 s, and the ones that load
 * data or subtract currency set it before calling the API and clear it in both callbacks.
 * Lobby.Instance must exist when Start runs, because Start uses it without a check.
 */
using UnityEngine;
using System.Collections;
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;
using System;

/// <summary>
/// Reachability result written by Start's callbacks; RegisterUser and UserEnter keep polling until
/// it reads Connected before they send anything.
/// </summary>
public enum InetConnectionState
{
    /// <summary>
    /// Initial value, kept until a connectivity probe reports back.
    /// </summary>
    NotDefined,
    Connected,
    NotConnected,
    /// <summary>
    /// Set at one place only, after both connectivity probes fail; that same branch opens the error
    /// window.
    /// </summary>
    Error
}
	
/// <summary>
/// Persistent component that owns every PlayFab call of the client; other scripts reach it through
/// the static Instance.
/// </summary>
public class PFab : MonoBehaviour {

	/// <summary>
	/// Assigned in Start rather than Awake, so it is null for any script that reads it before this
	/// component's Start has run.
	/// </summary>
	public static PFab Instance { get; private set;} 

	/// <summary>
	/// Cooperative lock shared by the coroutines below: each one waits in 0.3 s steps while it is
	/// true. Queries of the balance and additions of currency only wait on it without taking it.
	/// </summary>
	public bool Busy = false;

	public bool Loaded = false;
	/// <summary>
	/// Credentials kept after a failed login, or after a failed registration once a temp password
	/// exists. UserEnter() copies them back into Lobby and SaveUsernamePassw empties them.
	/// </summary>
	public string TempUsername = string.Empty;
    public string TempPassw = string.Empty;

    /// <summary>
    /// Filled from the login or registration result and sent with the GetUserData and
    /// GetPlayerCombinedInfo requests; it holds no id until one of them succeeds.
    /// </summary>
    public string PlayFabId;
	/// <summary>
	/// Copied from PlayFabSettings.TitleId in Start and put into the login and registration
	/// requests.
	/// </summary>
	public string TitleId;
    public InetConnectionState ConnState = InetConnectionState.NotDefined;

    public void Start()
	{
     

        Instance = this;
        // The loading window stays up until a later path hides it: RegisterUser success,
        // GetAllPlayerPrefs, or SetPlayerStats(1).
        Lobby.Instance.ShowLoadingWindow();

        PlayFabSettings.TitleId = "YOUR_TITLE_ID";

        TitleId = PlayFabSettings.TitleId;
		// Keeps this object, together with its running coroutines, alive across scene loads.
		DontDestroyOnLoad(this);

		// The bool overload only reads saved credentials into Lobby. The coroutine overload
		// started here polls until the connectivity check below sets Connected, so starting it
		// first sends nothing early.
		if(UserEnter())
		{
			StartCoroutine(UserEnter(Lobby.Instance.playerName, Lobby.Instance.playerPassw));
		}
        // Two-stage probe: a failed first request starts a second one, and only when both fail is
        // the state set to Error and the user told.
        StartCoroutine(checkInternetConnection((isConnected) =>
        {
            if (isConnected)
            {
                ConnState = InetConnectionState.Connected;
            }
            else
            {
                StartCoroutine(checkInternetConnection2((isConnected2) =>
                {
                    if (isConnected2)
                    {
                        ConnState = InetConnectionState.Connected;
                    }
                    else
                    {
                        ConnState = InetConnectionState.Error;

                        // Lang.Selected picks the Russian or English text; the two trailing
                        // numbers go to ShowErrorWindow unchanged.
                        if (Lang.Selected == Language.RU && Lobby.Instance != null) Lobby.Instance.ShowErrorWindow("Ошибка интернет соединения. Проверьте подключение!", 2, 0);
                        else if (Lobby.Instance != null) Lobby.Instance.ShowErrorWindow("Internet connection error! Please check connection!", 2, 0);
                    }
                }));
            }
            // When the first probe fails, this log runs before the second probe's callback, so it
            // prints NotDefined in that case.
            Debug.Log("Internet Connection state: " + ConnState);
        })); 

    }

    /// <summary>
    /// Downloads a fixed page with the legacy WWW class. Yielding the WWW resumes the coroutine
    /// when the request completes, and the callback gets true only when the error string is null.
    /// </summary>
    IEnumerator checkInternetConnection(Action<bool> action)
    {
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            action(false);
        }
        else
        {
            action(true);
        }
    }
    /// <summary>
    /// Same probe against a second host; Start calls it only after the first probe has failed.
    /// </summary>
    IEnumerator checkInternetConnection2(Action<bool> action)
    {
        WWW www = new WWW("http://ya.ru");
        yield return www;
        if (www.error != null)
        {
            action(false);
        }
        else
        {
            action(true);
        }
    }

    /// <summary>
    /// Creates a new account with the username as display name and no email required. The loop
    /// waits while another request holds Busy or the connection is not Connected, and it keeps
    /// polling for as long as the state stays Error.
    /// </summary>
    public IEnumerator RegisterUser(string UserName, string Password)
	{

        while (Busy || ConnState != InetConnectionState.Connected)
        {
            yield return new WaitForSeconds(0.3f);
        }
        Busy = true;

        var request = new RegisterPlayFabUserRequest { RequireBothUsernameAndEmail = false, TitleId = TitleId, Username = UserName, Password = Password,  DisplayName = UserName};
        PlayFabClientAPI.RegisterPlayFabUser(request, (result) =>
		{
			Busy = false;

            // Saving the credentials lets the next Start log in directly. The following calls
            // clear awards, upload a fresh profile, push the kill statistic and read the balance;
            // each of these coroutines waits on Busy, so their requests do not overlap.
            PlayFabId = result.PlayFabId;
            SaveUsernamePassw();
            if(AwardsPanel.Instance)
			{
				AwardsPanel.Instance.ClearAwardsCollected();
			}
			StartCoroutine(SetPlayerStats(0));
			StartCoroutine(Instance.SetPfabStatisticData());
			StartCoroutine(AskBalanceAndByItem());
            Debug.Log("Got PlayFabID: " + PlayFabId);
			Debug.Log("(new account) " + result.Username);
			Lobby.Instance.HideLoadingWindow();

        }, (error) =>
		{

            Busy = false;
			// The temp credentials are only overwritten when a temp password is already stored.
			// The login panel is rebuilt and the error window gets the PlayFab error code as its
			// third argument.
			if(Instance.TempPassw != string.Empty)
			{
				TempUsername = UserName;
				TempPassw = Password;
			}
            LogIn.Instance.InitPanel();
            Debug.Log("Error logging in player with custom ID:");
			if(Lobby.Instance)
			{
			    Lobby.Instance.ShowErrorWindow(error.ErrorMessage, 1, error.Error);
			}
		});
	}

	/// <summary>
	/// Logs in with username and password. On success the display name is set from
	/// Lobby.Instance.playerName, not from the UserName parameter, and GetPlayerStats downloads the
	/// saved profile before the version check runs.
	/// </summary>
	public IEnumerator UserEnter(string UserName, string Password)
	{
        while (Busy || ConnState != InetConnectionState.Connected)
        {
            yield return new WaitForSeconds(0.3f);
        }
        Busy = true;

        var request = new LoginWithPlayFabRequest { TitleId = TitleId, Username = UserName, Password = Password };

		PlayFabClientAPI.LoginWithPlayFab(request, (result) =>
		{
			Busy = false;
            PlayFabId = result.PlayFabId;
			Debug.Log("Got PlayFabID: " + PlayFabId);
			Debug.Log("(Enter account)");

				StartCoroutine(SetUserName(Lobby.Instance.playerName));
				StartCoroutine(GetPlayerStats());

            VersionControl.Instance.CheckVersionInfo();

        }, (error) =>
		{
            Busy = false;
            // Kept so that UserEnter() can refill the login form with what the user typed.
            TempUsername = UserName;
			TempPassw = Password;
            LogIn.Instance.InitPanel();
            Debug.Log("Error logging in player with custom ID:");
			if(Lobby.Instance)
			{
			    Lobby.Instance.ShowErrorWindow(error.ErrorMessage, 1, error.Error);
			}
		});
	}

 /// <summary>
 /// Updates the title display name. Unlike login and registration it waits only for Busy, not for
 /// the connection state.
 /// </summary>
 public IEnumerator SetUserName(string plName)
    {
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        Busy = true;
		var request = new UpdateUserTitleDisplayNameRequest { DisplayName = plName };

		PlayFabClientAPI.UpdateUserTitleDisplayName(request, (result) =>
		{
			Busy = false;

			// Success is judged only by the returned DisplayName being non-null; both outcomes are
			// logged at error level.
			if(result.DisplayName != null)
			{
				Debug.LogError("Sucess change username");
			}
			else
			{
				Debug.LogError("ERROR change username");
			}

        }, (error) =>
		{
            Busy = false;
            Debug.Log("Got error change username");
			Debug.Log(error.ErrorMessage);
		});
	}

	/// <summary>
	/// Uploads one statistic, KillsTotal, taken from PlayerPrefs "kills". GetInt returns 0 when the
	/// key is missing, so a fresh install uploads 0, and a stored 42 uploads 42.
	/// </summary>
	public IEnumerator SetPfabStatisticData()
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        Busy = true;
        var request = new UpdatePlayerStatisticsRequest();
		// The list holds one entry; more statistics would be added here as further StatisticUpdate
		// items.
		request.Statistics = new List<StatisticUpdate> {
			new StatisticUpdate { StatisticName = "KillsTotal", Value = PlayerPrefs.GetInt("kills") }
		};

		PlayFabClientAPI.UpdatePlayerStatistics(request, (result) =>
		{
			Debug.Log("Successfully updated user data");
			Busy = false;
		}, (error) =>
		{
            Busy = false;
            Debug.Log(error.ErrorMessage);
		});
	}
	/// <summary>
	/// Reads the player's statistics from the server. An empty list seeds both the profile and the
	/// statistic; otherwise the KillsTotal entry is read into a local.
	/// </summary>
	public IEnumerator GetPfabStatisticData()
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        Busy = true;
        var request = new GetPlayerStatisticsRequest();
		PlayFabClientAPI.GetPlayerStatistics(request, (result) =>
		{
			Debug.Log("Got user data:");
            if (result.Statistics.Count == 0)
            {
                // Busy is cleared before the two upload coroutines start, so the first of them can
                // take the flag on its next poll.
                Busy = false;
                Debug.Log("No user data available");
                StartCoroutine(SetPlayerStats(0));
                StartCoroutine(Instance.SetPfabStatisticData());
            }
            else
            {
            Busy = false;
                int Kills = result.Statistics.Find(x => x.StatisticName == "KillsTotal").Value;
			}

        }, (error) =>
		{
            Busy = false;
            Debug.Log("Got error retrieving user data:");
            Debug.Log(error.ErrorMessage);
        });
	}


	/// <summary>
	/// Downloads every user data key for PlayFabId, since Keys is null. No data at all marks an
	/// account without a saved profile, which is then seeded; otherwise the MainData JSON is
	/// restored into PlayerPrefs.
	/// </summary>
	public IEnumerator GetPlayerStats()
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        Busy = true;
        var request = new GetUserDataRequest { PlayFabId = PlayFabId, Keys = null };
		PlayFabClientAPI.GetUserData(request, (result) =>
		{
			Debug.Log("Got user data:");

            Busy = false;


            // Both null and empty Data take the seeding path, which uploads the statistic and a
            // profile built from the current PlayerPrefs.
            if ((result.Data == null) || result.Data.Count == 0)
			{
				Debug.Log("No user data available");
				StartCoroutine(SetPfabStatisticData());
				StartCoroutine(SetPlayerStats(0));
			}
			else
			{
				// GetAllPlayerPrefs wipes PlayerPrefs, including cash and crystals. The balance
				// query started afterwards writes them back from the server, so this order
				// matters.
				GetAllPlayerPrefs(result.Data["MainData"].Value);
				StartCoroutine(AskBalanceAndByItem());
			}

        }, (error) =>
		{
            Busy = false;
            Debug.Log("Got error retrieving user data:");
			if (Lobby.Instance)
			{
				// This overload of ShowErrorWindow takes no error code.
				Lobby.Instance.ShowErrorWindow(error.ErrorMessage, 1);
			}
		});
	}


	/// <summary>
	/// First sends any pending "addcash" to the server, and AddBucs resets that key. Then it
	/// uploads the profile and the kill statistic.
	/// </summary>
	public void SavePlayerStats()
	{
		AddBucs(PlayerPrefs.GetInt("addcash"));
		StartCoroutine(SetPlayerStats());
		StartCoroutine(Instance.SetPfabStatisticData());
	}
	/// <summary>
	/// Uploads the whole profile as JSON. With clrStats 1 the kill, death, headshot and round
	/// counters are zeroed both locally and in the upload, and the loading window is hidden on
	/// success; any other value keeps them. The JSON is built after the Busy wait, so it captures
	/// PlayerPrefs as they are when the request is sent.
	/// </summary>
	public IEnumerator SetPlayerStats(int clrStats = 0)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        Busy = true;
        // The profile is stored under the single MainData key, the same key GetPlayerStats reads
        // back.
        var request = new UpdateUserDataRequest { Data = new Dictionary<string, string>() { { "MainData", SetAllPlayerPrefs(clrStats) } } };


		PlayFabClientAPI.UpdateUserData(request, (result) =>
		{
			Debug.Log("Successfully updated user data");
            Busy = false;
            if (clrStats == 1)
			{
				Lobby.Instance.HideLoadingWindow();
			}
			// Panels are refreshed only when they exist in the current scene.
			if (PlayerStats.Instance)
			{
				PlayerStats.Instance.UpdateInfo();
			}
			if (AwardsPanel.Instance)
			{
				AwardsPanel.Instance.UpdateInfo();
			}
		}, (error) =>
		{
            Busy = false;
            Debug.Log("Got error setting user data");
			if (Lobby.Instance)
			{
				// Error details are preferred when present, and the plain message is shown
				// otherwise.
				Lobby.Instance.ShowErrorWindow(error.ErrorDetails?.ToString() ?? error.ErrorMessage, 1);
			}
		});
	}

	/// <summary>
	/// Returns true when a non-empty saved name exists, after copying the name and password into
	/// Lobby for the login coroutine. Otherwise it fills the login panel with the temp credentials
	/// or with new random ones and returns false, so Start sends no login.
	/// </summary>
	public bool UserEnter()
	{
		if (PlayerPrefs.HasKey("name") && (PlayerPrefs.GetString("name") != string.Empty))
		{
			Debug.Log("Not First run" + PlayerPrefs.GetString("name"));
			Lobby.Instance.playerName = PlayerPrefs.GetString("name");
			Lobby.Instance.playerPassw = PlayerPrefs.GetString("passw");
			return true;
		}
		else
		{
			Debug.Log("First run");
			// Instance is this object once Start has assigned it; Start calls this method after
			// that point.
			if (Instance.TempUsername != string.Empty)
			{
				Lobby.Instance.playerName = TempUsername;
				Lobby.Instance.playerPassw = TempPassw;
			    LogIn.Instance.InitPanel();
			}
			else
			{
				GenerateRandomNamePassw();
				LogIn.Instance.InitPanel();
			}
			return false;
		}
	}


	/// <summary>
	/// Reads only the virtual currency through GetPlayerCombinedInfo, then decides whether a car or
	/// a car upgrade can be bought. It waits on Busy but does not take it.
	/// </summary>
	IEnumerator AskBalanceAndByCar(NetworkCar car = null, attachCarItem Upgrade = null)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        var request = new GetPlayerCombinedInfoRequest { PlayFabId = PlayFabId, InfoRequestParameters = new GetPlayerCombinedInfoRequestParams { GetUserVirtualCurrency = true } };
		PlayFabClientAPI.GetPlayerCombinedInfo(request, (result) =>
		{
			Debug.Log("Got user data:");

			// With no currency dictionary it only logs, and the busy panel shown by BuyCar stays
			// on.
			if ((result.InfoResultPayload.UserVirtualCurrency == null))
			{
				Debug.Log("No Virtual Currency data available");

			}
			else
			{
				int Crystals = 0;
				int Bucks = 0;

				// TryGetValue leaves 0 for a missing code. In this class "CR" always feeds
				// Crystals and "US" feeds Bucks. Both balances are written to PlayerPrefs so the
				// UI shows the server values.
				result.InfoResultPayload.UserVirtualCurrency.TryGetValue("CR", out Crystals);
				result.InfoResultPayload.UserVirtualCurrency.TryGetValue("US", out Bucks);
				PlayerPrefs.SetInt("cash", Bucks);
				PlayerPrefs.SetInt("crystals", Crystals);
				if (PlayerStats.Instance)
				{
					PlayerStats.Instance.UpdateInfo();
				}

					// A car with no upgrade is priced by car.Cost, anything else by the upgrade.
					// The price must be above 0 and no more than the balance of its own currency:
					// Gold pays from Bucks, Crystals from Crystals. Example: Cost 500, Gold and
					// Bucks 800 buys the car; Cost 900 only hides the busy panel, with no message.
					if (car && !Upgrade)
				{ 
					if (car.Cost > 0 && car.Cost <=  Bucks && car.CostCurrency == Currency.Gold)
					{
						StartCoroutine(ByCarInBucksItself(0, car));
					}

					else if (car.Cost > 0 && car.Cost <= Crystals && car.CostCurrency == Currency.Crystals)
					{
						StartCoroutine(ByCarInCrystalsItself(0, car));
					}
					else
					{
						Lobby.Instance.BusyPanel.SetActive(false);
					}
				}
				else
				{
					// The 0 passed as the amount is replaced inside the purchase coroutine by the
					// upgrade's cost.
					if (Upgrade.cost > 0 && Upgrade.cost <= Bucks && Upgrade.cur == Currency.Gold)
					{
						StartCoroutine(ByCarInBucksItself(0, car, Upgrade));
					}

					else if (Upgrade.cost > 0 && Upgrade.cost <= Crystals && Upgrade.cur == Currency.Crystals)
					{
						StartCoroutine(ByCarInCrystalsItself(0, car, Upgrade));
					}
					else
					{
						Lobby.Instance.BusyPanel.SetActive(false);
					}
				}

			}
        }, (error) =>
		{
            
            Debug.Log("Got error setting user data Ancestor to Arthur");
			Debug.Log(error.ErrorDetails);
			Lobby.Instance.BusyPanel.SetActive(false);
			Lobby.Instance.ShowErrorWindow(error.ErrorDetails?.ToString() ?? error.ErrorMessage, 1);
		});
	}

	/// <summary>
	/// Same balance check for a skin. Both currencies lead to BySkinItself, which picks the
	/// currency code from skinItem.cur itself.
	/// </summary>
	IEnumerator AskBalanceAndBySkin(SkinItem skinItem)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        var request = new GetPlayerCombinedInfoRequest { PlayFabId = PlayFabId, InfoRequestParameters = new GetPlayerCombinedInfoRequestParams { GetUserVirtualCurrency = true } };
		PlayFabClientAPI.GetPlayerCombinedInfo(request, (result) =>
		{
			Debug.Log("Got user data:");

			if ((result.InfoResultPayload.UserVirtualCurrency == null))
			{
				Debug.Log("No Virtual Currency data available");

			}
			else
			{
				int Crystals = 0;
				int Bucks = 0;

				result.InfoResultPayload.UserVirtualCurrency.TryGetValue("CR", out Crystals);
				result.InfoResultPayload.UserVirtualCurrency.TryGetValue("US", out Bucks);
				PlayerPrefs.SetInt("cash", Bucks);
				PlayerPrefs.SetInt("crystals", Crystals);
				if (PlayerStats.Instance)
				{
					PlayerStats.Instance.UpdateInfo();
				}


					// A price of 0, or one above the matching balance, only hides the busy panel.
					if (skinItem.cost > 0 && skinItem.cost <= Crystals && skinItem.cur == Currency.Crystals)
					{
						StartCoroutine(BySkinItself(skinItem));
					}

					else if (skinItem.cost > 0 && skinItem.cost <= Bucks && skinItem.cur == Currency.Gold)
					{
						StartCoroutine(BySkinItself(skinItem));
					}
					else
					{
						Lobby.Instance.BusyPanel.SetActive(false);
					}

			}
        }, (error) =>
		{
            
            Debug.Log("Got error setting user data Ancestor to Arthur");
			Debug.Log(error.ErrorDetails);
			Lobby.Instance.BusyPanel.SetActive(false);
			Lobby.Instance.ShowErrorWindow(error.ErrorDetails?.ToString() ?? error.ErrorMessage, 1);
		});
	}

	/// <summary>
	/// A case is bought with crystals only, and the price is not checked to be above 0 here.
	/// Example: a price of 50 with 120 crystals starts ByCaseInCrystalItself(50); a price of 130
	/// hides the busy panel.
	/// </summary>
	IEnumerator AskBalanceAndByCase(int crystals)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        var request = new GetPlayerCombinedInfoRequest { PlayFabId = PlayFabId, InfoRequestParameters = new GetPlayerCombinedInfoRequestParams { GetUserVirtualCurrency = true } };
		PlayFabClientAPI.GetPlayerCombinedInfo(request, (result) =>
		{
			Debug.Log("Got user data:");

			if ((result.InfoResultPayload.UserVirtualCurrency == null))
			{
				Debug.Log("No Virtual Currency data available");

			}
			else
			{
				int Crystals = 0;
				int Bucks = 0;

				result.InfoResultPayload.UserVirtualCurrency.TryGetValue("CR", out Crystals);
				result.InfoResultPayload.UserVirtualCurrency.TryGetValue("US", out Bucks);
				PlayerPrefs.SetInt("cash", Bucks);
				PlayerPrefs.SetInt("crystals", Crystals);
				if (PlayerStats.Instance)
				{
					PlayerStats.Instance.UpdateInfo();
				}

					if (crystals <= Crystals)
					{
						StartCoroutine(ByCaseInCrystalItself(crystals));
					}
					else
					{
						Lobby.Instance.BusyPanel.SetActive(false);
					}
			}
        }, (error) =>
		{
            
            Debug.Log("Got error setting user data Ancestor to Arthur");
			Debug.Log(error.ErrorDetails);
			Lobby.Instance.BusyPanel.SetActive(false);
			Lobby.Instance.ShowErrorWindow(error.ErrorDetails?.ToString() ?? error.ErrorMessage, 1);
		});
	}


	/// <summary>
	/// Serves three cases. With no arguments it only refreshes the balance, as after login and
	/// registration. With ClrAllCurrency and no items it subtracts the whole "US" balance. With
	/// items it prices an attachment or a weapon.
	/// </summary>
	IEnumerator AskBalanceAndByItem(wepItem WepItem = null, attachItem TypeItem = null, bool ClrAllCurrency = false)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }

        var request = new GetPlayerCombinedInfoRequest { PlayFabId = PlayFabId, InfoRequestParameters = new GetPlayerCombinedInfoRequestParams { GetUserVirtualCurrency = true } };
		PlayFabClientAPI.GetPlayerCombinedInfo(request, (result) =>
		{
			Debug.Log("Got user data:");

			if ((result.InfoResultPayload.UserVirtualCurrency == null))
			{
				Debug.Log("No Virtual Currency data available");

			} else
			{
				int Crystals = 0;
				int Bucks = 0;

				result.InfoResultPayload.UserVirtualCurrency.TryGetValue("CR", out Crystals);
				result.InfoResultPayload.UserVirtualCurrency.TryGetValue("US", out Bucks);
				PlayerPrefs.SetInt("cash", Bucks);
				PlayerPrefs.SetInt("crystals", Crystals);
				if (PlayerStats.Instance)
				{
					PlayerStats.Instance.UpdateInfo();
				}

				// ClearCashe path. Example: Bucks 750 starts ByItemInBucksItself(750), which
				// subtracts 750 and leaves the "US" balance at 0.
				if (ClrAllCurrency && !WepItem && !TypeItem )
				{
					StartCoroutine(ByItemInBucksItself(Bucks));
				}
				else if (TypeItem)
				{
					if (TypeItem.cost > 0 && TypeItem.cost <= Bucks && TypeItem.cur == Currency.Gold)
					{
						StartCoroutine(ByItemInBucksItself(0, WepItem, TypeItem));
					}

					else if (TypeItem.cost > 0 && TypeItem.cost <= Crystals && TypeItem.cur == Currency.Crystals)
					{
						StartCoroutine(ByItemInCrystalItself(0, WepItem, TypeItem));
					}
					else
					{
						Lobby.Instance.BusyPanel.SetActive(false);
					}
				}
				else if (WepItem)
				{
					// A weapon on its own is priced by its own cost and currency; crystals are
					// tested first, but the two currency tests exclude each other.
					if (WepItem.cost > 0 && WepItem.cost <= Crystals && WepItem.cur == Currency.Crystals)
					{
						StartCoroutine(ByItemInCrystalItself(0, WepItem, TypeItem));
					}

					else if (WepItem.cost > 0 && WepItem.cost <= Bucks && WepItem.cur == Currency.Gold)
					{
						StartCoroutine(ByItemInBucksItself(0, WepItem, TypeItem));
					}
					else
					{
						Lobby.Instance.BusyPanel.SetActive(false);
					}
				}
			}

        }, (error) =>
		{
            
            Debug.Log("Got error setting user data Ancestor to Arthur");
			Debug.Log(error.ErrorDetails);
			Lobby.Instance.BusyPanel.SetActive(false);
			Lobby.Instance.ShowErrorWindow(error.ErrorDetails?.ToString() ?? error.ErrorMessage, 1);
		});
	}

	/// <summary>
	/// Same balance check for armor; both currencies lead to ByArmorItself.
	/// </summary>
	IEnumerator AskBalanceAndByArmor(ArmorItem armorItem)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        var request = new GetPlayerCombinedInfoRequest { PlayFabId = PlayFabId, InfoRequestParameters = new GetPlayerCombinedInfoRequestParams { GetUserVirtualCurrency = true } };
		PlayFabClientAPI.GetPlayerCombinedInfo(request, (result) =>
		{
			Debug.Log("Got user data:");

			if ((result.InfoResultPayload.UserVirtualCurrency == null))
			{
				Debug.Log("No Virtual Currency data available");

			}
			else
			{
				int Crystals = 0;
				int Bucks = 0;

				result.InfoResultPayload.UserVirtualCurrency.TryGetValue("CR", out Crystals);
				result.InfoResultPayload.UserVirtualCurrency.TryGetValue("US", out Bucks);
				PlayerPrefs.SetInt("cash", Bucks);
				PlayerPrefs.SetInt("crystals", Crystals);
				if (PlayerStats.Instance)
				{
					PlayerStats.Instance.UpdateInfo();
				}


				if (armorItem.cost > 0 && armorItem.cost <= Crystals && armorItem.cur == Currency.Crystals)
				{
					StartCoroutine(ByArmorItself(armorItem));
				}

				else if (armorItem.cost > 0 && armorItem.cost <= Bucks && armorItem.cur == Currency.Gold)
				{
					StartCoroutine(ByArmorItself(armorItem));
				}
				else
				{
					Lobby.Instance.BusyPanel.SetActive(false);
				}
			}



        }, (error) =>
		{
            
            Debug.Log("Got error setting user data Ancestor to Arthur");
			Debug.Log(error.ErrorDetails);
			Lobby.Instance.BusyPanel.SetActive(false);
			Lobby.Instance.ShowErrorWindow(error.ErrorDetails?.ToString() ?? error.ErrorMessage, 1);
		});
	}

	/// <summary>
	/// Subtracts the armor's price. Currency.Crystals maps to "CR" and every other currency to
	/// "US".
	/// </summary>
	IEnumerator ByArmorItself(ArmorItem armorItem)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        Busy = true;
        string curr;
		if (armorItem.cur == Currency.Crystals)
		{
			curr = "CR";
		}
		else
		{
			curr = "US";
		}
		var request = new SubtractUserVirtualCurrencyRequest { VirtualCurrency = curr, Amount = armorItem.cost };
		PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
		{
			// The balance returned by the server, not a local subtraction, becomes the cached
			// balance.
			Busy = false;
			if (armorItem.cur == Currency.Crystals)
			{
				PlayerPrefs.SetInt("crystals", result.Balance);
			}
			else
			{
				PlayerPrefs.SetInt("cash", result.Balance);
			}
			// Sets the ownership flag, then equips the armor in the slot key "Infantry" plus its
			// armorClass. SetAllPlayerPrefs later collects both through classCos.Equipments and
			// the three armor slots.
			PlayerPrefs.SetInt(armorItem.Name + "owns", 1);

			PlayerPrefs.SetString("Infantry" + armorItem.armorClass, armorItem.Name);
			ArmorShop.Instance.InitPanel();

			StartCoroutine(Instance.SetPlayerStats());
			StartCoroutine(Instance.SetPfabStatisticData());
			if (Lobby.Instance)
			{
				Lobby.Instance.BusyPanel.SetActive(false);
			}

			Debug.Log("Currency subsstract. Total: " + result.Balance);
        }, (error) =>
		{
            Busy = false;
            Debug.Log("Got error substract currency");
			Lobby.Instance.BusyPanel.SetActive(false);
			Lobby.Instance.ShowErrorWindow(error.ErrorDetails?.ToString() ?? error.ErrorMessage, 1);
		});
	}

	/// <summary>
	/// The bucs parameter is replaced by car.Cost for a car alone or by Upgrade.cost when an
	/// upgrade is given; with neither, the passed value is charged.
	/// </summary>
	IEnumerator ByCarInBucksItself(int bucs = 0, NetworkCar car = null, attachCarItem Upgrade = null)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        Busy = true;
        if (car && !Upgrade)
		{ 
			bucs = car.Cost;
		}
		else if (Upgrade)
		{
			bucs = Upgrade.cost;
		}
		var request = new SubtractUserVirtualCurrencyRequest { VirtualCurrency = "US", Amount = bucs };
		PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
		{
			Busy = false;

			PlayerPrefs.SetInt("cash", result.Balance);

			if (car && !Upgrade)
			{
				// The stored value is car.Life rather than 1. SetAllPlayerPrefs copies it into
				// AllCarsLife, and GetAllPlayerPrefs restores it as an int.
				PlayerPrefs.SetInt(car.prefabName + "owns", car.Life);
				PlayerPrefs.SetString("Infantrycar", car.prefabName);
				CarShop.Instance.PreviewCar(car);
			}
			else
			{
				// An upgrade gets an ownership flag under car prefab plus upgrade name, and a
				// selection key under car prefab plus upgrade type that holds the upgrade's name.
				PlayerPrefs.SetInt(car.prefabName + Upgrade.name, 1);
				PlayerPrefs.SetString(car.prefabName + Upgrade.type, Upgrade.name);
				CarShop.Instance.PreviewCar(car);
			}

			StartCoroutine(Instance.SetPlayerStats());
			StartCoroutine(Instance.SetPfabStatisticData());
			if (Lobby.Instance)
			{
				Lobby.Instance.BusyPanel.SetActive(false);
			}

			Debug.Log("Currency subsstract. Total: " + result.Balance);
        }, (error) =>
		{
            Busy = false;
            Debug.Log("Got error substract currency");
			Lobby.Instance.BusyPanel.SetActive(false);
			Lobby.Instance.ShowErrorWindow(error.ErrorDetails?.ToString() ?? error.ErrorMessage, 1);
		});

	}
	/// <summary>
	/// Crystal counterpart of ByCarInBucksItself. It falls back to Upgrade.cost whenever the buy is
	/// not a car without an upgrade.
	/// </summary>
	IEnumerator ByCarInCrystalsItself(int bucs = 0, NetworkCar car = null, attachCarItem Upgrade = null)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        Busy = true;

		if (car && !Upgrade)
		{
			bucs = car.Cost;
		}
		else
		{
			bucs = Upgrade.cost;
		}
		var request = new SubtractUserVirtualCurrencyRequest { VirtualCurrency = "CR", Amount = bucs };
		PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
		{
			Busy = false;

			PlayerPrefs.SetInt("crystals", result.Balance);

			if (car && !Upgrade)
			{
				PlayerPrefs.SetInt(car.prefabName + "owns", car.Life);
				PlayerPrefs.SetString("Infantrycar", car.prefabName);
				CarShop.Instance.PreviewCar(car);
			}
			else
			{
				PlayerPrefs.SetInt(car.prefabName + Upgrade.name, 1);
				PlayerPrefs.SetString(car.prefabName + Upgrade.type, Upgrade.name);
				CarShop.Instance.PreviewCar(car);
			}

			StartCoroutine(Instance.SetPlayerStats());
			StartCoroutine(Instance.SetPfabStatisticData());
			if (Lobby.Instance)
			{
				Lobby.Instance.BusyPanel.SetActive(false);
			}

			Debug.Log("Currency subsstract. Total: " + result.Balance);
        }, (error) =>
		{
            Busy = false;
            Debug.Log("Got error substract currency");
			Lobby.Instance.BusyPanel.SetActive(false);
			Lobby.Instance.ShowErrorWindow(error.ErrorDetails?.ToString() ?? error.ErrorMessage, 1);
		});

	}


	/// <summary>
	/// Subtracts "US" for a weapon, an attachment, or the amount passed in. The attachment's cost
	/// wins over the weapon's, and the parameter is charged only when neither item is given.
	/// </summary>
	IEnumerator ByItemInBucksItself(int bucs = 0, wepItem WepItem = null, attachItem TypeItem = null)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        Busy = true;

		if (TypeItem)
		{
			bucs = TypeItem.cost;
		}
		else if (WepItem)
		{
			bucs = WepItem.cost;
		}
		var request = new SubtractUserVirtualCurrencyRequest { VirtualCurrency = "US", Amount = bucs };
		PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
		{
			Busy = false;

			PlayerPrefs.SetInt("cash", result.Balance);

			// A weapon purchase selects a Secondary-class weapon under "Infantrysec" and any other
			// under "Infantrywep". With no weapon at all, which is the ClearCashe path, only the
			// stats panel is refreshed.
			if (TypeItem == null)
			{
				if (WepItem && WepItem.classWep == ClassWeapoon.Secondary)
				{
					PlayerPrefs.SetInt(WepItem.prefabName + "owns", 1);
					PlayerPrefs.SetString("Infantrysec", WepItem.prefabName);
					SecondaryMeleeShop.Instance.PreviewWep(WepItem);
				}
				else if (WepItem)
				{
					PlayerPrefs.SetInt(WepItem.prefabName + "owns", 1);
					PlayerPrefs.SetString("Infantrywep", WepItem.prefabName);
					WeaponShop.Instance.PreviewWep(WepItem);
				}
				if (!WepItem)
				{
					PlayerStats.Instance.UpdateInfo();
				}
			}
			else
			{
				// The attachment's ownership flag goes under weapon prefab plus attachment name,
				// and its selection under weapon prefab plus attachment type. Skins are previewed
				// in the shop that matches the weapon's class, and other types as upgrades.
				PlayerPrefs.SetInt(WepItem.prefabName + TypeItem.name, 1);
				PlayerPrefs.SetString(WepItem.prefabName + TypeItem.type, TypeItem.name);
				Debug.Log("Int " + WepItem.prefabName + TypeItem.type + " String " + WepItem.prefabName + TypeItem.name);
				if (TypeItem.type == AttachType.skin && WepItem.classWep == ClassWeapoon.Secondary)
				{
					SecondaryMeleeShop.Instance.PreviewSkin(TypeItem, WepItem);
				}
				else if (TypeItem.type == AttachType.skin)
				{
					WeaponShop.Instance.PreviewSkin(TypeItem, WepItem);
				} else
				{
					WeaponShop.Instance.PreviewUpgrade(TypeItem, WepItem);
				}
			}

			StartCoroutine(Instance.SetPlayerStats());
			StartCoroutine(Instance.SetPfabStatisticData());
			if (Lobby.Instance)
			{
				Lobby.Instance.BusyPanel.SetActive(false);
			}

			Debug.Log("Currency subsstract. Total: " + result.Balance);
        }, (error) =>
		{
            Busy = false;
            Debug.Log("Got error substract currency");
			Lobby.Instance.BusyPanel.SetActive(false);
			Lobby.Instance.ShowErrorWindow(error.ErrorDetails?.ToString() ?? error.ErrorMessage, 1);
		});
	}

	/// <summary>
	/// Crystal counterpart of ByItemInBucksItself. Here bucs has no default, and the stats panel is
	/// not refreshed when no weapon is given.
	/// </summary>
	IEnumerator ByItemInCrystalItself(int bucs, wepItem WepItem = null, attachItem TypeItem = null)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        Busy = true;

		if (TypeItem)
		{
			bucs = TypeItem.cost;
		}
		else if (WepItem)
		{
			bucs = WepItem.cost;
		}
		var request = new SubtractUserVirtualCurrencyRequest { VirtualCurrency = "CR", Amount = bucs };
		PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
		{
			Busy = false;

			PlayerPrefs.SetInt("crystals", result.Balance);

			if (TypeItem == null)
			{
				if (WepItem && WepItem.classWep == ClassWeapoon.Secondary)
				{
					PlayerPrefs.SetInt(WepItem.prefabName + "owns", 1);
					PlayerPrefs.SetString("Infantrysec", WepItem.prefabName);
					SecondaryMeleeShop.Instance.PreviewWep(WepItem);
				}
				else if (WepItem)
				{
					PlayerPrefs.SetInt(WepItem.prefabName + "owns", 1);
					PlayerPrefs.SetString("Infantrywep", WepItem.prefabName);
					WeaponShop.Instance.PreviewWep(WepItem);
				}
			}
			else
			{
				PlayerPrefs.SetInt(WepItem.prefabName + TypeItem.name, 1);
				PlayerPrefs.SetString(WepItem.prefabName + TypeItem.type, TypeItem.name);
				Debug.Log("Int " + WepItem.prefabName + TypeItem.type + " String " + WepItem.prefabName + TypeItem.name);
				if (TypeItem.type == AttachType.skin && WepItem.classWep == ClassWeapoon.Secondary)
				{
					SecondaryMeleeShop.Instance.PreviewSkin(TypeItem, WepItem);
				}
				else if (TypeItem.type == AttachType.skin)
				{
					WeaponShop.Instance.PreviewSkin(TypeItem, WepItem);
				}
				else
				{
					WeaponShop.Instance.PreviewUpgrade(TypeItem, WepItem);
				}
			}

			StartCoroutine(Instance.SetPlayerStats());
			StartCoroutine(Instance.SetPfabStatisticData());
			if (Lobby.Instance)
			{
				Lobby.Instance.BusyPanel.SetActive(false);
			}

			Debug.Log("Currency subsstract. Total: " + result.Balance);
        }, (error) =>
		{
            Busy = false;
            Debug.Log("Got error substract currency");
			Lobby.Instance.BusyPanel.SetActive(false);
			Lobby.Instance.ShowErrorWindow(error.ErrorDetails?.ToString() ?? error.ErrorMessage, 1);
		});
	}

	/// <summary>
	/// Subtracts the skin's price in the currency given by skinItem.cur, marks the skin owned and
	/// selects it under "InfantrySkin".
	/// </summary>
	IEnumerator BySkinItself(SkinItem skinItem)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        Busy = true;

		string curr;
		if (skinItem.cur == Currency.Crystals)
		{
			curr = "CR";
		}
		else
		{
			curr = "US";
		}
		var request = new SubtractUserVirtualCurrencyRequest { VirtualCurrency = curr, Amount = skinItem.cost };
		PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
		{
			Busy = false;

			if (skinItem.cur == Currency.Crystals)
			{
				PlayerPrefs.SetInt("crystals", result.Balance);
			}
			else
			{
				PlayerPrefs.SetInt("cash", result.Balance);
			}
			PlayerPrefs.SetInt(skinItem.Name + "owns", 1);
			// SetAllPlayerPrefs uploads "Default" for this key when it is absent.
			PlayerPrefs.SetString("InfantrySkin", skinItem.Name);

			SkinShop.Instance.UpdateInfo();
			StartCoroutine(Instance.SetPlayerStats());
			StartCoroutine(Instance.SetPfabStatisticData());
			if (Lobby.Instance)
			{
				Lobby.Instance.BusyPanel.SetActive(false);
			}

			Debug.Log("Currency subsstract. Total: " + result.Balance);
        }, (error) =>
		{
            Busy = false;
            Debug.Log("Got error substract currency");
			Lobby.Instance.BusyPanel.SetActive(false);
			Lobby.Instance.ShowErrorWindow(error.ErrorDetails?.ToString() ?? error.ErrorMessage, 1);
		});
	}

	/// <summary>
	/// Subtracts a case price in crystals. The case is handed out only in the success callback,
	/// after the server has taken the crystals, and with the same amount.
	/// </summary>
	IEnumerator ByCaseInCrystalItself(int bucs)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        Busy = true;

        var request = new SubtractUserVirtualCurrencyRequest { VirtualCurrency = "CR", Amount = bucs };
		PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
		{
			Busy = false;

			PlayerPrefs.SetInt("crystals", result.Balance);

			StartCoroutine(Instance.SetPlayerStats());
			StartCoroutine(Instance.SetPfabStatisticData());
			if (Lobby.Instance)
			{
				Lobby.Instance.BusyPanel.SetActive(false);
			}

			CasePanel.Instance.BuyCaseItself(bucs);
			Debug.Log("Currency subsstract. Total: " + result.Balance);
        }, (error) =>
		{
            Busy = false;
            Debug.Log("Got error substract currency");
			Lobby.Instance.BusyPanel.SetActive(false);
			Lobby.Instance.ShowErrorWindow(error.ErrorDetails?.ToString() ?? error.ErrorMessage, 1);
		});
	}

	/// <summary>
	/// Costs 1 crystal for weapon ammo or a car weapon refill, and car.RepairCost otherwise. It
	/// does not touch the busy panel, and its error path only logs.
	/// </summary>
	IEnumerator ByAmmoInCrystalItself(wepItem WepItem, NetworkCar car, CarWep cWep)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        int bucs = 1;
        Busy = true;
		if(WepItem || cWep)
		{
			bucs = 1;
		}
		else
		{
			bucs = car.RepairCost;
		}

		var request = new SubtractUserVirtualCurrencyRequest { VirtualCurrency = "CR", Amount = bucs };
		PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
		{
			Busy = false;

			PlayerPrefs.SetInt("crystals", result.Balance);
			if (WepItem)
			{
				// Ammo goes to a gunScript in the character when one exists, otherwise to its
				// projectileLauncher; grenade ammo is set to 1 in both cases.
				if (characterControls.Instance.GetComponentInChildren<gunScript>())
				{
					characterControls.Instance.GetComponentInChildren<gunScript>().AddAmmoForCrystals(WepItem);
				}
				else
				{
					characterControls.Instance.GetComponentInChildren<projectileLauncher>().AddAmmoForCrystals(WepItem);
				}
				characterControls.Instance.GetComponentInChildren<wepManager>().grenadeAmmo = 1;
				if (PlayerGUI.Instance)
				{
					PlayerGUI.Instance.CheckAddAmmoBtn();
				}
			}
			else if (cWep)
			{
				// A car weapon is refilled to a full clip.
				cWep.ammo = cWep.clipSize;
				if (PlayerGUI.Instance)
				{
					PlayerGUI.Instance.CheckRepairCarBtn(car);
				}
			}
			else
			{
				// With neither weapon nor car weapon, the purchase repairs or spawns the car.
				roomManager.Instance.RepairOrSpawnCar();
				if (PlayerGUI.Instance)
				{
					PlayerGUI.Instance.CheckRepairCarBtn(car);
				}
			}
			StartCoroutine(Instance.SetPlayerStats());
				StartCoroutine(Instance.SetPfabStatisticData());

		}, (error) =>
		{
            Busy = false;
            Debug.Log("Got error substract currency");
		});
	}
	/// <summary>
	/// Bucks counterpart for ammo or car repair. The weapon path always goes through gunScript, and
	/// car weapons are not handled here.
	/// </summary>
	IEnumerator ByAmmoInBucksItself(wepItem WepItem, NetworkCar car)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        int bucs = 1;
        Busy = true;
		if (WepItem)
		{
			bucs = 1;
		}
		else
		{
			bucs = car.RepairCost;
		}

		var request = new SubtractUserVirtualCurrencyRequest { VirtualCurrency = "US", Amount = bucs };
		PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
		{
			Busy = false;

			PlayerPrefs.SetInt("cash", result.Balance);
			if (WepItem)
			{
				characterControls.Instance.GetComponentInChildren<gunScript>().AddAmmoForCrystals(WepItem);
				characterControls.Instance.GetComponentInChildren<wepManager>().grenadeAmmo = 1;
				if (PlayerGUI.Instance)
				{
					PlayerGUI.Instance.CheckAddAmmoBtn();
				}
			}
			else
			{
				roomManager.Instance.RepairOrSpawnCar();
				if (PlayerGUI.Instance)
				{
					PlayerGUI.Instance.CheckRepairCarBtn(car);
				}
			}


			StartCoroutine(Instance.SetPlayerStats());
			StartCoroutine(Instance.SetPfabStatisticData());

		}, (error) =>
		{
            Busy = false;
            Debug.Log("Got error substract currency");
		});
	}


	/// <summary>
	/// Server-checked variant of BuyAmmoOrRepairCar. Weapon ammo needs at least 1 crystal, and a
	/// repair pays in car.RepairCurrency. Both repair tests are separate ifs, but one currency
	/// value lets at most one of them run. A low balance gives no message.
	/// </summary>
	IEnumerator AskBalanceAndByAmmo(wepItem WepItem, NetworkCar car)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        var request = new GetPlayerCombinedInfoRequest { PlayFabId = PlayFabId, InfoRequestParameters = new GetPlayerCombinedInfoRequestParams { GetUserVirtualCurrency = true } };
		PlayFabClientAPI.GetPlayerCombinedInfo(request, (result) =>
		{
			Debug.Log("Got user data:");

			if ((result.InfoResultPayload.UserVirtualCurrency == null))
			{
				Debug.Log("No Virtual Currency data available");

			}
			else
			{
				int Crystals = 0;
				int Bucks = 0;

				result.InfoResultPayload.UserVirtualCurrency.TryGetValue("CR", out Crystals);
				result.InfoResultPayload.UserVirtualCurrency.TryGetValue("US", out Bucks);
				PlayerPrefs.SetInt("cash", Bucks);
				PlayerPrefs.SetInt("crystals", Crystals);
				if (WepItem)
				{
					if (1 <= Crystals)
					{
						StartCoroutine(ByAmmoInCrystalItself(WepItem, car, null));
					}
				}
				else if (car)
				{
					if (car.RepairCost > 0 && car.RepairCost <= Crystals && car.RepairCurrency == Currency.Crystals)
					{
						StartCoroutine(ByAmmoInCrystalItself(WepItem, car, null));
					}

					if (car.RepairCost > 0 && car.RepairCost <= Bucks && car.RepairCurrency == Currency.Gold)
					{
						StartCoroutine(ByAmmoInBucksItself(WepItem, car));
					}
				}
			}
        }, (error) =>
		{
            
            Debug.Log("Got error setting user data Ancestor to Arthur");
			Debug.Log(error.ErrorDetails);
		});
	}

	/// <summary>
	/// Adds "US" on the server and caches the new balance. It waits for Busy but does not take it.
	/// </summary>
	IEnumerator AddBucksItself(int bucks)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
		var request = new AddUserVirtualCurrencyRequest { VirtualCurrency = "US", Amount = bucks };
		PlayFabClientAPI.AddUserVirtualCurrency(request, (result) =>
		{
			PlayerPrefs.SetInt("cash", result.Balance);
			Debug.Log("Currency added. Total: " + result.Balance);
			if (Lobby.Instance)
			{
				Lobby.Instance.BusyPanel.SetActive(false);
			}

		}, (error) =>
		{
			Debug.Log("Got error Add currency");
			// On failure the amount is added back to "addcash", so the next SavePlayerStats sends
			// it again. Example: AddBucs(40) resets addcash to 0, and a failure makes it 0 + 40 =
			// 40.
			PlayerPrefs.SetInt("addcash", PlayerPrefs.GetInt("addcash") + bucks);
			Debug.Log(error.ErrorDetails);
			if (Lobby.Instance)
			{
				Lobby.Instance.ShowErrorWindow(error.ErrorDetails?.ToString() ?? error.ErrorMessage, 1);
			}
			if (Lobby.Instance)
			{
				Lobby.Instance.BusyPanel.SetActive(false);
			}
		});
	}

	/// <summary>
	/// Adds "CR" on the server, caches the new balance and refreshes the stats panel. It waits for
	/// Busy but does not take it.
	/// </summary>
	IEnumerator AddCrystalsItself(int crystals)
	{
        while (Busy)
        {
            yield return new WaitForSeconds(0.3f);
        }
        var request = new AddUserVirtualCurrencyRequest { VirtualCurrency = "CR", Amount = crystals };
		PlayFabClientAPI.AddUserVirtualCurrency(request, (result) =>
		{
			PlayerPrefs.SetInt("crystals", result.Balance);
			Debug.Log("Currency added. Total: " + result.Balance);
			if (Lobby.Instance)
			{
				Lobby.Instance.BusyPanel.SetActive(false);
			}
			if (PlayerStats.Instance)
			{
				PlayerStats.Instance.UpdateInfo();
			}

		}, (error) =>
		{
			Debug.Log("Got error Add currency");
			if (Lobby.Instance)
			{
				Lobby.Instance.BusyPanel.SetActive(false);
			}
			Debug.Log(error.ErrorDetails);
			if (Lobby.Instance)
			{
				Lobby.Instance.ShowErrorWindow(error.ErrorDetails?.ToString() ?? error.ErrorMessage, 1);
			}
		});
	}

	/// <summary>
	/// Like the other public Buy methods, it shows the busy panel first; the ask coroutine or the
	/// purchase it starts hides it again.
	/// </summary>
	public void BuyCaseForCrystals(int crystals)
	{
		Lobby.Instance.BusyPanel.SetActive(true);
		StartCoroutine(AskBalanceAndByCase(crystals));
	}

	/// <summary>
	/// "addcash" is zeroed right after the coroutine starts; the coroutine's failure callback
	/// restores the amount.
	/// </summary>
	public void AddBucs(int amount)
	{
		if(Lobby.Instance)
		{
		    Lobby.Instance.BusyPanel.SetActive(true);
		}
		StartCoroutine(AddBucksItself(amount));
		PlayerPrefs.SetInt("addcash", 0);
	}

    /// <summary>
    /// Subtracts the whole "US" balance through the ClrAllCurrency path of AskBalanceAndByItem.
    /// </summary>
    public void ClearCashe()
    {
        StartCoroutine(AskBalanceAndByItem(null, null, true));
    }

    /// <summary>
    /// "addcrystals" is zeroed as soon as the request starts, and the failure path of
    /// AddCrystalsItself does not restore it.
    /// </summary>
    public void AddIronCrystal(int amount)
	{
		if (Lobby.Instance)
		{
			Lobby.Instance.BusyPanel.SetActive(true);
		}
		StartCoroutine(AddCrystalsItself(amount));
		PlayerPrefs.SetInt("addcrystals", 0);
	}


	public void BuySkin(SkinItem skinItem)
	{
		Lobby.Instance.BusyPanel.SetActive(true);
		StartCoroutine(AskBalanceAndBySkin(skinItem));
	}

	public void BuyArmor(ArmorItem armorItem)
	{
		Lobby.Instance.BusyPanel.SetActive(true);
		StartCoroutine(AskBalanceAndByArmor(armorItem));
	}

	/// <summary>
	/// Decides from the cached PlayerPrefs balances instead of asking the server, after disabling
	/// three touch zones. Bucks also counts pending "addcash". Example: cash 300 + addcash 50 = 350
	/// covers a Gold RepairCost of 320, so the bucks path runs, and the server's own balance
	/// decides the result.
	/// </summary>
	public void BuyAmmoOrRepairCar(wepItem WepItem = null, NetworkCar car = null, CarWep cWep = null)
	{
		TouchController.Instance.GetZone(13).Disable();
		TouchController.Instance.GetZone(12).Disable();
		TouchController.Instance.GetZone(11).Disable();

		int Bucks = PlayerPrefs.GetInt("cash") + PlayerPrefs.GetInt("addcash");
		int Crystals = PlayerPrefs.GetInt("crystals");
			// Order of priority: weapon ammo, then car weapon ammo, then car repair; the first two
			// need only 1 crystal.
			if (WepItem)
			{
				if (1 <= Crystals)
				{
					StartCoroutine(ByAmmoInCrystalItself(WepItem, car, cWep));
				}
			}
			else if (cWep)
			{
				if (1 <= Crystals)
				{
					StartCoroutine(ByAmmoInCrystalItself(WepItem, car, cWep));
				}
			}
			else if (car)
			{
				if (car.RepairCost > 0 && car.RepairCost <= Crystals && car.RepairCurrency == Currency.Crystals)
				{
					StartCoroutine(ByAmmoInCrystalItself(WepItem, car, cWep));
				}

				if (car.RepairCost > 0 && car.RepairCost <= Bucks && car.RepairCurrency == Currency.Gold)
				{
					StartCoroutine(ByAmmoInBucksItself(WepItem, car));
				}
			}
	}

	/// <summary>
	/// Entry point for weapons and attachments; passing a weapon with a null attachment buys the
	/// weapon itself.
	/// </summary>
	public void BuyItemForBucs(wepItem WepItem, attachItem TypeItem)
	{
		Lobby.Instance.BusyPanel.SetActive(true);
		StartCoroutine(AskBalanceAndByItem(WepItem, TypeItem));
	}
	/// <summary>
	/// Entry point for cars; a null upgrade buys the car itself.
	/// </summary>
	public void BuyCar(NetworkCar car, attachCarItem Upgrade)
	{
		Lobby.Instance.BusyPanel.SetActive(true);
		StartCoroutine(AskBalanceAndByCar(car, Upgrade));
	}

	/// <summary>
	/// Builds a name of the form "PL" + 1000..99999 + "AB" + 1..899 + "C" + 10..899, for example
	/// PL4821AB77C305. The password follows the same shape but draws its numbers from SecureRange.
	/// </summary>
	public void GenerateRandomNamePassw()
	{
		Lobby.Instance.playerName = "PL" + UnityEngine.Random.Range(1000, 100000) + "AB" + UnityEngine.Random.Range(1, 900) + "C" + UnityEngine.Random.Range(10, 900);
		Lobby.Instance.playerPassw = "QR" + SecureRange(1000, 100000) + "NP" + SecureRange(1, 900) + "D" + SecureRange(10, 900);
	}

	/// <summary>
	/// Returns a value in [min, max) and needs max greater than min. Example (10, 900): the span is
	/// 890, value % 890 lies in 0..889, and the result lies in 10..899. A new provider is created
	/// for each call and disposed by the using block.
	/// </summary>
	static int SecureRange(int min, int max)
	{
		using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
		{
			byte[] bytes = new byte[4];
			rng.GetBytes(bytes);
			uint value = BitConverter.ToUInt32(bytes, 0);
			return min + (int)(value % (uint)(max - min));
		}
	}

	/// <summary>
	/// Saves the credentials shown in Lobby on quit, so the next Start takes the login path.
	/// </summary>
	void OnApplicationQuit()
	{ 
		SaveUsernamePassw();

	}

	/// <summary>
	/// Persists the Lobby credentials under "name" and "passw", which UserEnter() checks, and
	/// clears the temp pair.
	/// </summary>
	public void SaveUsernamePassw()
	{
		PlayerPrefs.SetString("name", Lobby.Instance.playerName);
		PlayerPrefs.SetString("passw", Lobby.Instance.playerPassw);
		Instance.TempUsername = string.Empty;
		Instance.TempPassw = string.Empty;
	}
  
    /// <summary>
    /// Restores PlayerPrefs from the MainData JSON made by SetAllPlayerPrefs. It parses the
    /// profile, wipes all local keys, rewrites scalar settings and stats, lets Lobby reload them,
    /// then restores item, car and award keys.
    /// </summary>
    public void GetAllPlayerPrefs(string AllPrefs)
    {
        Lobby.Instance.HideLoadingWindow();
        Debug.Log("Store player stats to Prefs");
        CBPlayer cB = JsonUtility.FromJson<CBPlayer>(AllPrefs);
        // DeleteAll removes every key, including the saved name and password, so these are written
        // back at once from Lobby to keep automatic login working.
        PlayerPrefs.DeleteAll();
        Debug.Log("====================DElete prefs!!! ");

        PlayerPrefs.SetString("name", Lobby.Instance.playerName);
        PlayerPrefs.SetString("passw", Lobby.Instance.playerPassw);
        PlayerPrefs.SetInt("xp", cB.XP);
        PlayerPrefs.SetInt("kills", cB.Kills);
        PlayerPrefs.SetInt("deaths", cB.Deaths);
        PlayerPrefs.SetInt("headshots", cB.HeadSH);
        PlayerPrefs.SetInt("won", cB.Rounds);
        PlayerPrefs.SetInt("GFX", cB.GraphQual);
        PlayerPrefs.SetFloat("mouse", cB.Sensetive);
        PlayerPrefs.SetFloat("vol", cB.Volume);
        PlayerPrefs.SetInt("music", cB.Sound);
        PlayerPrefs.SetInt("Rec", cB.AD);
        PlayerPrefs.SetInt("Feedback", cB.Feedback);
        PlayerPrefs.SetInt("ABCurrent", cB.ABCurrent);
        PlayerPrefs.SetInt("ABMax", cB.ABMax);

        // Lobby reloads its settings right after the scalar keys are back and before the ownership
        // keys are written.
        Lobby.Instance.LoadPlayerPrefs();
        if (cB.AllWeapItems.Length > 0)
        {
            // Each entry is an ownership key, restored with the value 1.
            for (int i = 0; i <= cB.AllWeapItems.Length - 1; i++)
            {
                PlayerPrefs.SetInt(cB.AllWeapItems[i], 1);
            }
        }

        if (cB.AllItems.Length > 0)
        {
            // AllItems and AllItemValues are parallel arrays: SetAllPlayerPrefs adds every key and
            // its value together, so index i pairs them.
            for (int i = 0; i <= cB.AllItems.Length - 1; i++)
            {
                PlayerPrefs.SetString(cB.AllItems[i], cB.AllItemValues[i]);
            }
        }
        Lobby.Instance.InitSound();

        // The car arrays are null-checked, unlike the weapon and item arrays above; AllCarsLife
        // holds each car's stored life, or 1 for upgrades.
        if (cB.AllCars != null && cB.AllCars.Length > 0 && cB.AllCarsLife.Length > 0)
        {
            for (int i = 0; i <= cB.AllCars.Length - 1; i++)
            {
                PlayerPrefs.SetInt(cB.AllCars[i], cB.AllCarsLife[i]);
            }
        }

        if (cB.AllCarItems != null && cB.AllCarItemsValues != null && cB.AllCarItems.Length > 0)
        {
            for (int i = 0; i <= cB.AllCarItems.Length - 1; i++)
            {
                PlayerPrefs.SetString(cB.AllCarItems[i], cB.AllCarItemsValues[i]);
            }
        }

        if(AwardsPanel.Instance)
        {
            AwardsPanel.Instance.ClearAwardsCollected();
        }

        // Each award key stores its own name as value; SetAllPlayerPrefs later detects awards with
        // HasKey on NameAwardEN.
        if (cB.AllGetAwards != null && cB.AllGetAwards.Length > 0)
        {
            foreach (string award in cB.AllGetAwards)
            {
                PlayerPrefs.SetString(award, award);

                if (AwardsPanel.Instance)
                {
                    AwardsPanel.Instance.SetAwardCollected(award);
                }
            }
        }
        // This call runs whether or not the awards panel exists in the current scene.
        AwardsPanel.Instance.UpdateInfo();
    }


	/// <summary>
	/// Builds the profile JSON from PlayerPrefs. It walks the cars, guns, cosmetics, armor and
	/// awards known to the scene and collects ownership keys and selection key/value pairs. Every
	/// list is de-duplicated with Exists before adding, so a key shared by several items is stored
	/// once with its first value.
	/// </summary>
	public string SetAllPlayerPrefs(int clrStats = 0)
	{
        Debug.Log("Start save Prefs ");
        CBPlayer profile = new CBPlayer();

		profile.plName = Lobby.Instance.playerName;

        profile.XP = PlayerPrefs.GetInt("xp");

		// clrStats 1 zeroes the counters in PlayerPrefs as well as in the profile, so the reset
		// holds after the upload.
		if (clrStats == 1)
		{
			profile.Kills = 0;
			profile.Deaths = 0;
			profile.HeadSH = 0;
			profile.Rounds = 0;
			PlayerPrefs.SetInt("kills", 0);
			PlayerPrefs.SetInt("deaths", 0);
			PlayerPrefs.SetInt("headshots", 0);
			PlayerPrefs.SetInt("won", 0);
		}
		else
		{
			profile.Kills = PlayerPrefs.GetInt("kills");
			profile.Deaths = PlayerPrefs.GetInt("deaths");
			profile.HeadSH = PlayerPrefs.GetInt("headshots");
			profile.Rounds = PlayerPrefs.GetInt("won");
		}

        profile.GraphQual = PlayerPrefs.GetInt("GFX");
        profile.Sound = PlayerPrefs.GetInt("music");
        profile.Volume = PlayerPrefs.GetFloat("vol");
        profile.Sensetive = PlayerPrefs.GetFloat("mouse");
        profile.AD = PlayerPrefs.GetInt("Rec");
        profile.Feedback = PlayerPrefs.GetInt("Feedback");
        // When these keys are absent, the fields keep whatever the new CBPlayer holds.
        if (PlayerPrefs.HasKey("ABCurrent"))
        {
            profile.ABCurrent = PlayerPrefs.GetInt("ABCurrent");
        }
        if (PlayerPrefs.HasKey("ABMax"))
        {
            profile.ABMax = PlayerPrefs.GetInt("ABMax");
        }

        // Kept in pairs: tempString with tempValString, tempCarString with tempCarLife, and
        // tempCarItemString with tempCarItemValString are always added together, so each pair has
        // matching lengths.
        List<string> tempString = new List<string>();
        List<string> tempValString = new List<string>();
        List<string> tempWepString = new List<string>();
        List<string> tempCarString = new List<string>();
        List<int> tempCarLife = new List<int>();
        List<string> tempCarItemString = new List<string>();
        List<string> tempCarItemValString = new List<string>();
        List<string> tempAward = new List<string>();

        // Lobby.Instance.Cars is the list searched for car ownership keys, storing each car's life
        // value.
        foreach (NetworkCar car in Lobby.Instance.Cars)
		{
            if (PlayerPrefs.HasKey(car.prefabName + "owns") && !tempCarString.Exists(x => x == car.prefabName + "owns"))
			{
				tempCarString.Add(car.prefabName + "owns");
				tempCarLife.Add(PlayerPrefs.GetInt(car.prefabName + "owns"));
            }

			// "Infantrycar" does not depend on the car, so Exists makes it stored only once even
			// though it is tested for every car.
			if (PlayerPrefs.HasKey("Infantrycar"))
			{
				if (!tempString.Exists(x => x == "Infantrycar"))
				{
					tempString.Add("Infantrycar");
					tempValString.Add(PlayerPrefs.GetString("Infantrycar"));
				}
                }
			
				// An upgrade's ownership key is car prefab plus upgrade prefabName and is stored
				// with life 1; its selection key is car prefab plus type.
				foreach (attachCarItem Upgrade in car.AllAwalAttachments)
                {
                    
                    if (PlayerPrefs.HasKey(car.prefabName + Upgrade.prefabName) && !tempCarString.Exists(x => x == car.prefabName + Upgrade.prefabName))
                    {
                        tempCarString.Add(car.prefabName + Upgrade.prefabName);
                        tempCarLife.Add(1);
                    }
                    if (PlayerPrefs.HasKey(car.prefabName + Upgrade.type) && !tempCarItemString.Exists(x => x == car.prefabName + Upgrade.type))
                    {
                        tempCarItemString.Add(car.prefabName + Upgrade.type);
                        tempCarItemValString.Add(PlayerPrefs.GetString(car.prefabName + Upgrade.type));
                    }

            }
        }

		// For each gun, the ownership flag, the class-wide primary and secondary selections, and
		// the per-gun attachment selections are gathered.
		foreach (wepItem gun in Lobby.Instance.guns)
        {
            if (PlayerPrefs.HasKey(gun.prefabName + "owns") && !tempWepString.Exists(x => x == gun.prefabName + "owns"))
			{
				tempWepString.Add(gun.prefabName + "owns");
			}

			// The selection keys are built from the gun's classFor name plus "wep" or "sec"; guns
			// of the same class share one key.
			if (PlayerPrefs.HasKey(gun.classFor.name + "wep"))
			{
				if (!tempString.Exists(x => x == gun.classFor.name + "wep"))
				{
					tempString.Add(gun.classFor.name + "wep");
					tempValString.Add(PlayerPrefs.GetString(gun.classFor.name + "wep"));
				}
				}
				if (PlayerPrefs.HasKey(gun.classFor.name + "sec"))
			{
				if (!tempString.Exists(x => x == gun.classFor.name + "sec"))
				{
					tempString.Add(gun.classFor.name + "sec");
					tempValString.Add(PlayerPrefs.GetString(gun.classFor.name + "sec"));
				}
			}

            // Each selection slot stores the chosen attachment's name as its value.
            if (PlayerPrefs.HasKey(gun.prefabName + "sight") )
            {
                if (!tempString.Exists(x => x == gun.prefabName + "sight"))
                {
                    tempString.Add(gun.prefabName + "sight");
                    tempValString.Add(PlayerPrefs.GetString(gun.prefabName + "sight"));
                }
            }
            if (PlayerPrefs.HasKey(gun.prefabName + "barrel"))
            {
                if (!tempString.Exists(x => x == gun.prefabName + "barrel"))
                {
                    tempString.Add(gun.prefabName + "barrel");
                    tempValString.Add(PlayerPrefs.GetString(gun.prefabName + "barrel"));
                }
            }
            if (PlayerPrefs.HasKey(gun.prefabName + "gear"))
            {
                if (!tempString.Exists(x => x == gun.prefabName + "gear"))
                {
                    tempString.Add(gun.prefabName + "gear");
                    tempValString.Add(PlayerPrefs.GetString(gun.prefabName + "gear"));
                }
            }
            if (PlayerPrefs.HasKey(gun.prefabName + "magazine"))
            {
                if (!tempString.Exists(x => x == gun.prefabName + "magazine"))
                {
                    tempString.Add(gun.prefabName + "magazine");
                    tempValString.Add(PlayerPrefs.GetString(gun.prefabName + "magazine"));
                }
            }
            if (PlayerPrefs.HasKey(gun.prefabName + "skin"))
            {
                if (!tempString.Exists(x => x == gun.prefabName + "skin"))
                {
                    tempString.Add(gun.prefabName + "skin");
                    tempValString.Add(PlayerPrefs.GetString(gun.prefabName + "skin"));
                }
            }

            // Attachment and skin ownership flags go into the weapon list, which GetAllPlayerPrefs
            // restores with the value 1.
            foreach (GameObject item in gun.sightAttachments)
            {
                if (PlayerPrefs.HasKey(gun.prefabName + item.name) && !tempWepString.Exists(x => x == gun.prefabName + item.name))
                {
                    tempWepString.Add(gun.prefabName + item.name);
                }
            }
            foreach (GameObject item in gun.barrelAttachments)
            {
                if (PlayerPrefs.HasKey(gun.prefabName + item.name) && !tempWepString.Exists(x => x == gun.prefabName + item.name))
                {
                    tempWepString.Add(gun.prefabName + item.name);
                }
            }
            foreach (GameObject item in gun.gearAttachments)
            {
                if (PlayerPrefs.HasKey(gun.prefabName + item.name) && !tempWepString.Exists(x => x == gun.prefabName + item.name))
                {
                    tempWepString.Add(gun.prefabName + item.name);
                }
            }
            foreach (GameObject item in gun.magazineAttachments)
            {
                if (PlayerPrefs.HasKey(gun.prefabName + item.name) && !tempWepString.Exists(x => x == gun.prefabName + item.name))
                {
                    tempWepString.Add(gun.prefabName + item.name);
                }
            }
            foreach (skinItem item in gun.customSkins)
            {
                if (PlayerPrefs.HasKey(gun.prefabName + item.name) && !tempWepString.Exists(x => x == gun.prefabName + item.name))
                {
                    tempWepString.Add(gun.prefabName + item.name);
                }
            }
			// Skins usable on every weapon come from Lobby when it exists, otherwise from
			// roomManager.
			if (Lobby.Instance)
			{
				foreach (skinItem item in Lobby.Instance.customSkinsAllWep)
				{
					if (PlayerPrefs.HasKey(gun.prefabName + item.name) && !tempWepString.Exists(x => x == gun.prefabName + item.name))
					{
						tempWepString.Add(gun.prefabName + item.name);
					}
				}
			}
			else
			{
				foreach (skinItem item in roomManager.Instance.customSkinsAllWep)
				{
					if (PlayerPrefs.HasKey(gun.prefabName + item.name) && !tempWepString.Exists(x => x == gun.prefabName + item.name))
					{
						tempWepString.Add(gun.prefabName + item.name);
					}
				}
			}

		}

		// Cosmetics are checked only for the current class in Lobby.
		if (Lobby.Instance.cosmetics.Length > 0)
			foreach (cosmeticItem cosm in Lobby.Instance.cosmetics)
			{
				if (PlayerPrefs.HasKey(Lobby.Instance.curClass.name + cosm.prefabName) && !tempWepString.Exists(x => x == Lobby.Instance.curClass.name + cosm.prefabName))
				{
					tempWepString.Add(Lobby.Instance.curClass.name + cosm.prefabName);
				}

				if (PlayerPrefs.HasKey(Lobby.Instance.curClass.name + "cosm"))
				{
					if (!tempString.Exists(x => x == Lobby.Instance.curClass.name + "cosm"))
					{
						tempString.Add(Lobby.Instance.curClass.name + "cosm");
						tempValString.Add(PlayerPrefs.GetString(Lobby.Instance.curClass.name + "cosm"));
					}
				}
			}

		// Skin and armor ownership are read from the cosmeticMan on the first class prefab, taken
		// from Lobby or else from roomManager.
		if (Lobby.Instance)
		{
			cosmeticMan classCos = Lobby.Instance.classPrefabs[0].GetComponent<cosmeticMan>();
			foreach (SkinItem skin in classCos.cosmetics)
			{
				if (PlayerPrefs.HasKey(skin.Name + "owns") && !tempWepString.Exists(x => x == skin.Name + "owns"))
				{
					tempWepString.Add(skin.Name + "owns");
				}
			}
			foreach (ArmorItem armor in classCos.Equipments)
			{
				if (PlayerPrefs.HasKey(armor.Name + "owns") && !tempWepString.Exists(x => x == armor.Name + "owns"))
				{
					tempWepString.Add(armor.Name + "owns");
				}
			}
		}
		else
		{
			cosmeticMan classCos = roomManager.Instance.classPrefabs[0].GetComponent<cosmeticMan>();
			foreach (SkinItem skin in classCos.cosmetics)
			{
				if (PlayerPrefs.HasKey(skin.Name + "owns") && !tempWepString.Exists(x => x == skin.Name + "owns"))
				{
					tempWepString.Add(skin.Name + "owns");
				}
			}
			foreach (ArmorItem armor in classCos.Equipments)
			{
				if (PlayerPrefs.HasKey(armor.Name + "owns") && !tempWepString.Exists(x => x == armor.Name + "owns"))
				{
					tempWepString.Add(armor.Name + "owns");
				}
			}

		}

		// The three armor slots use the same "Infantry" plus armorClass keys that ByArmorItself
		// writes.
		if (PlayerPrefs.HasKey("Infantry" + ArmorClass.Helmet))
		{
			if (!tempString.Exists(x => x == "Infantry" + ArmorClass.Helmet))
			{
				tempString.Add("Infantry" + ArmorClass.Helmet);
				tempValString.Add(PlayerPrefs.GetString("Infantry" + ArmorClass.Helmet));
			}
		}
		if (PlayerPrefs.HasKey("Infantry" + ArmorClass.Neurostimulants))
		{
			if (!tempString.Exists(x => x == "Infantry" + ArmorClass.Neurostimulants))
			{
				tempString.Add("Infantry" + ArmorClass.Neurostimulants);
				tempValString.Add(PlayerPrefs.GetString("Infantry" + ArmorClass.Neurostimulants));
			}
		}
		if (PlayerPrefs.HasKey("Infantry" + ArmorClass.ArmorBody))
		{
			if (!tempString.Exists(x => x == "Infantry" + ArmorClass.ArmorBody))
			{
				tempString.Add("Infantry" + ArmorClass.ArmorBody);
				tempValString.Add(PlayerPrefs.GetString("Infantry" + ArmorClass.ArmorBody));
			}
		}

		// A missing skin selection is uploaded as "Default", so this key is always present in the
		// profile.
		if (PlayerPrefs.HasKey("InfantrySkin"))
		{
			if (!tempString.Exists(x => x == "InfantrySkin"))
			{
				tempString.Add("InfantrySkin");
				tempValString.Add(PlayerPrefs.GetString("InfantrySkin"));
			}
		}
		else
		{
			if (!tempString.Exists(x => x == "InfantrySkin"))
			{
				tempString.Add("InfantrySkin");
				tempValString.Add("Default");
			}
		}
		// Every award prefab under Resources/Awards is checked, and an award counts as earned when
		// its NameAwardEN key exists.
		GameObject[] allAwards = Resources.LoadAll<GameObject>("Awards");
		for (int i = 0; i < allAwards.Length; i++)
		{
			if (PlayerPrefs.HasKey(allAwards[i].GetComponent<Award>().NameAwardEN))
			{
				tempAward.Add(allAwards[i].GetComponent<Award>().NameAwardEN);
			}
		}

		// The lists are copied into the profile's arrays in order. Example: three selection keys
		// give AllItems and AllItemValues of length 3 with matching indices.
		profile.AllItems = new string[tempString.Count];
		for (int i = 0; i <= tempString.Count - 1; i++)
		{
			profile.AllItems[i] = tempString[i];
		}

		profile.AllItemValues = new string[tempValString.Count];
		for (int i = 0; i <= tempValString.Count - 1; i++)
		{
			profile.AllItemValues[i] = tempValString[i];
		}

		profile.AllWeapItems = new string[tempWepString.Count];
		for (int i = 0; i <= tempWepString.Count - 1; i++)
		{
			profile.AllWeapItems[i] = tempWepString[i];
		}

		profile.AllCars = new string[tempCarString.Count];
		for (int i = 0; i <= tempCarString.Count - 1; i++)
		{
			profile.AllCars[i] = tempCarString[i];
		}

		profile.AllCarsLife = new int[tempCarLife.Count];
		for (int i = 0; i <= tempCarLife.Count - 1; i++)
		{
			profile.AllCarsLife[i] = tempCarLife[i];
		}

		profile.AllCarItems = new string[tempCarItemString.Count];
		for (int i = 0; i <= tempCarItemString.Count - 1; i++)
		{
			profile.AllCarItems[i] = tempCarItemString[i];
		}

		profile.AllCarItemsValues = new string[tempCarItemValString.Count];
		for (int i = 0; i <= tempCarItemValString.Count - 1; i++)
		{
			profile.AllCarItemsValues[i] = tempCarItemValString[i];
		}

        profile.AllGetAwards = new string[tempAward.Count];
        for (int i = 0; i <= tempAward.Count - 1; i++)
        {
            profile.AllGetAwards[i] = tempAward[i];
        }

        // The JSON string from JsonUtility.ToJson is what SetPlayerStats uploads as MainData.
        return JsonUtility.ToJson(profile);
	}
}
