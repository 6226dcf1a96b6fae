/*
 * Keeps a player's session with a remote duel server over JSON HTTP posts, and reads player names
 * and avatars from Steam. Start waits two frames, restores saved token state and registers Steam
 * callbacks. Login then gets a Steam web-API ticket, posts it and stores the returned auth token
 * and season data, which the round and end-of-run requests reuse. PrepareRoundPvP and
 * PrepareRoundPvE share SendPartyToServer to post the current party, and EndRun posts the run
 * result. Server status codes go through ServerResetCalls to clear run progress or the token, and
 * failures are shown through kingMessage with a menu or continue button.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class DuelServerComs : MonoBehaviour, IWickedSaveable {
    [SerializeField] private bool DEBUG_MODE;
    [SerializeField] private KingMessage kingMessage;
    /// <summary>
    /// Set to false when SendPartyToServer starts. It becomes true only after a round request
    /// returns status 200, or at once in debug mode, so callers can read it after the round
    /// coroutine finishes.
    /// </summary>
    [HideInInspector] public bool PrepareRoundSuccess;

    public enum ComsState { SteamDisconnected, ServerDisconnected, Connected, }
    /// <summary>
    /// Static, so it is shared by every scene. It starts as SteamDisconnected because that is the
    /// first enum value. Start moves it to ServerDisconnected once Steam is initialized, and Login
    /// moves it to Connected.
    /// </summary>
    public static ComsState State;
    public static Action<ComsState> OnComsStateChange;
#pragma warning disable IDE1006 // Naming Styles
    /// <summary>
    /// Login opens the sign form and waits for this to become true. It is also written to the save
    /// data and restored from it.
    /// </summary>
    public static bool TermSigned;
#pragma warning restore IDE1006 // Naming Styles
    public static Action<bool> OnTermSigned;
    public static int RankingPointsServer;
    public static int CurrentSeason;
    public static int CurrentArena;
    public static int TrophyGold;
    public static int TrophySilver;
    public static int TrophyBronze;
    public static Action<int> OnPointsUpdate;

    /// <summary>
    /// These numbers are compared with the statusCode field in server responses. ServerResetCalls
    /// acts on 501 to 503 and Login handles 504. 500 only gets the error message and menu button.
    /// </summary>
    public enum JKServerErrorActions { ReturnToMenu = 500, LoseRunProgress = 501, LoginAgain = 502, LoginAndRun = 503, NeedsSignature = 504, }

    /// <summary>
    /// True when the token was cleared (-1), the Steam ticket is empty, or more than 50 minutes
    /// have passed since the last successful call. For example, with tokenTime at 10:00 and the
    /// time now 10:51, 51 is greater than 50, so Login fetches a new ticket. A tokenTime of
    /// DateTime.MinValue always counts as stale.
    /// </summary>
    private bool NeedsTokenRefresh => serverToken == -1 || steamTicket == "" || (DateTime.UtcNow - tokenTime).TotalMinutes > 50;
    private string steamID;
    private string steamTicket = "";
    private int serverToken;
    private DateTime tokenTime;
    /// <summary>
    /// Steam IDs whose persona data has been reported, either by the persona-state callback or
    /// directly by FetchPlayerData. FetchPlayerData waits on this list.
    /// </summary>
    private List<ulong> steamDataReadyPlayers = new List<ulong>();
    public const string DiscordLink = "https://discord.example/duels";

    /// <summary>
    /// Request URLs are built by plain string concatenation with the path constants below, so this
    /// base must end with a slash.
    /// </summary>
    [SerializeField] private string uriBase = "https://duel-api.example/KingDuel/Duel/";
    private const string uriLogin = "Login";
    private const string uriAdvance = "RunAdvance";
    private const string uriEnd = "RunEnd";
    /// <summary>
    /// The callback objects are kept in fields so the registrations stay referenced while the
    /// component lives.
    /// </summary>
    protected Callback<GetTicketForWebApiResponse_t> getTicketForWebApiCallback;
    protected Callback<PersonaStateChange_t> personaStateChangeCallback;

    public static DuelServerComs Instance;

    #region DEBUG
    /// <summary>
    /// Only takes effect in the editor during play mode. With DEBUG_MODE on, Login reports
    /// Connected without any request, SendPartyToServer loads debugReceiveParty, and EndRun only
    /// refreshes the token time.
    /// </summary>
    private void SetDEBUG() {
        if (!Application.isEditor || !Application.isPlaying) {
            Debug.LogWarning("CAN ONLY ACTIVATE WHILE PLAYING");
            return;
        }
        DEBUG_MODE = true;
        Debug.LogWarning($"{nameof(DuelServerComs)} IS IN DEBUG MODE");
    }
    /// <summary>
    /// A fixed enemy party with only a front hero. SendPartyToServer loads it with difficulty 3
    /// when in debug mode.
    /// </summary>
    private readonly JObject debugReceiveParty = new JObject {
        {"front", new JObject {
            {"xp", 0 },
            {"id", "berserker" },
            {"level", 3 },
            {"skin", 1 },
            {"items", new JArray() },
        }}
    };
    #endregion

    /// <summary>
    /// Keeps the first instance. A later one destroys only this component, not its GameObject.
    /// </summary>
    void Awake() {
        if (Instance) {
            Destroy(this);
            return;
        }
        Instance = this;
    }

    /// <summary>
    /// LoadAndRegister runs after two frames even when Steam is not initialized. In that case
    /// steamID, the callbacks and the SteamDisconnected state stay as they are.
    /// </summary>
    IEnumerator Start() {
        yield return null;
        yield return null;

        LoadAndRegister();

        if (!SteamManager.Initialized)
            yield break;

        steamID = SteamUser.GetSteamID().ToString();
        DuelPartyData.Instance.PlayerID = steamID;
        State = ComsState.ServerDisconnected;

        getTicketForWebApiCallback = Callback<GetTicketForWebApiResponse_t>.Create(SteamCallAux);
        personaStateChangeCallback = Callback<PersonaStateChange_t>.Create(OnPersonaStateChangeHandler);
    }
    /// <summary>
    /// Turns the first m_cubTicket bytes into hex with the dashes removed, so bytes 0x0A, 0xFF
    /// become "0AFF". A non-empty ticket ends Login's wait in IsWaitingForTicket.
    /// </summary>
    private void SteamCallAux(GetTicketForWebApiResponse_t pCallback) => steamTicket = BitConverter.ToString(pCallback.m_rgubTicket, 0, pCallback.m_cubTicket).Replace("-", String.Empty);
    /// <summary>
    /// Each ID is recorded once, and that ends any FetchPlayerData wait for it.
    /// </summary>
    private void OnPersonaStateChangeHandler(PersonaStateChange_t PersonaStateChange) {
        if (!steamDataReadyPlayers.Contains(PersonaStateChange.m_ulSteamID))
            steamDataReadyPlayers.Add(PersonaStateChange.m_ulSteamID);
    }

    /// <summary>
    /// The terms must be signed before any token work. A fresh token returns early with Connected.
    /// Otherwise a new Steam ticket is awaited and posted, and the response decides the next state.
    /// </summary>
    public IEnumerator Login() {

        if (DEBUG_MODE) {
            State = ComsState.Connected;
            OnComsStateChange?.Invoke(State);
            yield break;
        }

        bool signedThisRun = false;

        if (!TermSigned) {
            print("!TermSigned");
            if (!TermsOfService.OpenSignForm()) {
                print("!TermsOfService.OpenSignForm()");
                // LoginAndRun clears both the run progress and the token, so the next attempt
                // starts over.
                ServerResetCalls((int)JKServerErrorActions.LoginAndRun);
                Debug.LogError(kingMessage.SetMessage("Terms of Service required"));
                kingMessage.SetButtonMenu();
                yield break;
            }
            // Checks once per frame, with no timeout, until other code sets TermSigned.
            while (!TermSigned) { yield return null; }   //fast waiting
            signedThisRun = true;
        }

        if (NeedsTokenRefresh) {
            State = ComsState.ServerDisconnected;
            OnComsStateChange?.Invoke(State);
            // The old ticket is cleared first, so IsWaitingForTicket waits for the callback
            // answering this request and not a stale value.
            steamTicket = "";
            SteamUser.GetAuthTicketForWebApi("JKDuel");
            yield return BoolWaiter(IsWaitingForTicket);
        } else {
            State = ComsState.Connected;
            OnComsStateChange?.Invoke(State);
            yield break;
        }

        JObject loginData = new JObject {
            {"steamID", steamID },
            {"ticketCode", steamTicket },
            {"patch",SaveVersion.PrepString(Application.version) }
        };
        // The signature is sent only when it was given during this call.
        if (signedThisRun)
            loginData.Add("signature", TermSigned);

        // Logs a masked copy, so the ticket does not reach the log.
        print(Redacted(loginData));
        string loginJson = JsonConvert.SerializeObject(loginData, Formatting.Indented, new JsonSerializerSettings { Culture = System.Globalization.CultureInfo.InvariantCulture });
        using (UnityWebRequest request = UnityWebRequest.Post(uriBase + uriLogin, loginJson, "application/json")) {
            yield return request.SendWebRequest();
            try {
                if (request.result != UnityWebRequest.Result.Success) {
                    Debug.LogError(kingMessage.SetMessage($"{request.result}: {request.error}"));
                    kingMessage.SetButtonMenu();
                    yield break;
                }
            } catch (Exception ex) {
                Debug.LogError(ex);
                Debug.LogError(kingMessage.SetMessage("Unknown error\nSend the logs to Hollowpine!"));
                kingMessage.SetButtonMenu();
                kingMessage.SetButtonDiscord();
                yield break;
            }
            JObject response = JObject.Parse(request.downloadHandler.text);
            print(Redacted(response));
            // This is the statusCode field in the body, not the HTTP status. A transport failure
            // has already returned above.
            int statusCode = (int)response["statusCode"];
            if (statusCode == 200) {
                serverToken = (int)response["authToken"];
                CurrentSeason = (int)response["season"];
                CurrentArena = (int)response["arena"];
                // Trophy counts are overwritten only when the response includes them, so missing
                // keys keep the earlier values.
                if(response.TryGetValue("winsGold",out var winsGold))
                    TrophyGold = (int)winsGold;
                if(response.TryGetValue("winsSilver",out var winsSilver))
                    TrophySilver = (int)winsSilver;
                if(response.TryGetValue("winsBronze",out var winsBronze))
                    TrophyBronze = (int)winsBronze;
                // Starts the 50-minute window checked by NeedsTokenRefresh.
                RefreshToken();
                State = ComsState.Connected;
            } else if (statusCode == (int)JKServerErrorActions.NeedsSignature) {
                TermSigned = false;
                ClearToken();
                yield return Login();
                yield break;
            } else {
                // In the "Duel First" scene, the mere presence of a seasonChanged key triggers a
                // fresh login. Its value is not read.
                if(SceneManager.GetActiveScene().name == "Duel First" && response.TryGetValue("seasonChanged", out var seasonChanged)) {
                    ClearToken();
                    yield return Login();
                    yield break;
                } else {
                    // Other codes apply their reset action and show the error. State keeps its
                    // earlier value and is broadcast below.
                    ServerResetCalls(statusCode);
                    Debug.LogError(kingMessage.SetMessage(statusCode, (string)response["error"]));
                    kingMessage.SetButtonMenu();
                }
            }
            // Raised both on success and after the generic error branch. The 504 and season-change
            // paths return before this line.
            OnComsStateChange?.Invoke(State);
        }
    }
    private bool IsWaitingForTicket() => steamTicket == "";

    /// <summary>
    /// Masks the ticket and token on a deep clone, so the object actually sent is unchanged. Only
    /// top-level keys are masked, and null input returns null.
    /// </summary>
    private static JObject Redacted(JObject data) {
        if (data == null)
            return null;
        JObject copy = (JObject)data.DeepClone();
        if (copy["ticketCode"] != null)
            copy["ticketCode"] = "***";
        if (copy["authToken"] != null)
            copy["authToken"] = "***";
        return copy;
    }

    /// <summary>
    /// Builds the party payload that both round coroutines post. In debug mode it loads the debug
    /// enemy and returns null, which callers treat as nothing to send.
    /// </summary>
    private UnityWebRequest SendPartyToServer() {
        PrepareRoundSuccess = false;
        DuelPartyData.Instance.PreparePlayerCards();

        JArray bagItems = new JArray();
        // Null or destroyed bag slots are skipped. Only the Index of each remaining item is sent.
        BagData.Instance.BagItems.ForEach(x => {
            if (x)
                bagItems.Add(x.Index);
        });

        // Hero slots 0 to 3 map to front, left, back and right. An empty slot serializes as null.
        DuelHeroCard frontData = DuelPartyData.Instance.PlayerHeroes[0];
        DuelHeroCard leftData = DuelPartyData.Instance.PlayerHeroes[1];
        DuelHeroCard backData = DuelPartyData.Instance.PlayerHeroes[2];
        DuelHeroCard rightData = DuelPartyData.Instance.PlayerHeroes[3];

        JObject partyData = new JObject {
            { "front", frontData?.Serialize() },
            { "left", leftData?.Serialize() },
            { "back" , backData?.Serialize() },
            { "right" ,rightData?.Serialize() },
            {"meta", new JObject {
                { "rerollSpent", ShopData.Instance.RerollGoldSpent },
                { "rerollTimes", ShopData.Instance.RerollTimes },
                { "leftoverGold", ShopData.Instance.Gold },
                { "leftoverItems" , bagItems },
            } },
        };
        // The ticketCode field here carries serverToken, the token from Login, not the Steam
        // ticket.
        JObject jsonObj = new JObject {
            {"steamID", steamID },
            {"ticketCode", serverToken },
            {"patch",SaveVersion.PrepString(Application.version) },
            {"currentTurn",DuelProgressManager.CurrentTurn },
            {"partyData", partyData },
        };
        print("Sending data: " + Redacted(jsonObj));
        //Loads debug party and returns null
        if (DEBUG_MODE) {
            PrepareRoundSuccess = true;
            print("Receiving data: " + debugReceiveParty);
            DuelPartyData.Instance.LoadEnemyParty(debugReceiveParty, 3);
            RefreshToken();
            return null;
        }

        string json = JsonConvert.SerializeObject(jsonObj, Formatting.Indented, new JsonSerializerSettings { Culture = System.Globalization.CultureInfo.InvariantCulture });
        return UnityWebRequest.Post(uriBase + uriAdvance, json, "application/json");
    }

    /// <summary>
    /// On status 200 the enemy party is cleared and not loaded from the response. Other statuses
    /// apply ServerResetCalls and show the error with a menu button.
    /// </summary>
    public IEnumerator PrepareRoundPvP() {
        using UnityWebRequest request = SendPartyToServer();
        if (request != null) {
            yield return request.SendWebRequest();
            try {
                if (request.result == UnityWebRequest.Result.Success) {
                    JObject response = JObject.Parse(request.downloadHandler.text);
                    print("Receiving data: " + response);
                    int statusCode = (int)response["statusCode"];
                    if (statusCode == 200) {
                        DuelPartyData.Instance.ClearEnemyParty();
                        PrepareRoundSuccess = true;
                        RefreshToken();
                    } else {
                        ServerResetCalls(statusCode);
                        Debug.LogError(kingMessage.SetMessage(statusCode, (string)response["error"]));
                        kingMessage.SetButtonMenu();
                        yield break;
                    }
                } else {
                    Debug.LogError(kingMessage.SetMessage($"{request.result}: {request.error}"));
                    kingMessage.SetButtonMenu();
                    yield break;
                }
            } catch (Exception ex) {
                Debug.LogError(ex);
                Debug.LogError(kingMessage.SetMessage("Unknown error\nSend the logs to Hollowpine!"));
                kingMessage.SetButtonMenu();
                kingMessage.SetButtonDiscord();
                yield break;
            }
        }
    }
    /// <summary>
    /// Difficulty defaults to 1 when the response has none. A missing enemyParty loads an empty
    /// object, so the enemy side is still reset.
    /// </summary>
    public IEnumerator PrepareRoundPvE() {
        using UnityWebRequest request = SendPartyToServer();
        if (request != null) {
            yield return request.SendWebRequest();
            try {
                if (request.result == UnityWebRequest.Result.Success) {
                    JObject response = JObject.Parse(request.downloadHandler.text);
                    print("Receiving data: " + response);
                    int statusCode = (int)response["statusCode"];
                    if (statusCode != 200) {
                        ServerResetCalls(statusCode);
                        Debug.LogError(kingMessage.SetMessage(statusCode, (string)response["error"]));
                        kingMessage.SetButtonMenu();
                        yield break;
                    }
                    int difficulty = 1;
                    if(response.TryGetValue("difficulty",out var diff))
                        difficulty = (int)diff;
                    if (response.TryGetValue("enemyParty", out JToken value))
                        DuelPartyData.Instance.LoadEnemyParty(value, difficulty);
                    else
                        DuelPartyData.Instance.LoadEnemyParty(new JObject(), difficulty);
                    PrepareRoundSuccess = true;
                    RefreshToken();
                } else {
                    Debug.LogError(kingMessage.SetMessage($"{request.result}: {request.error}"));
                    kingMessage.SetButtonMenu();
                    yield break;
                }
            } catch (Exception ex) {
                Debug.LogError(ex);
                Debug.LogError(kingMessage.SetMessage("Unknown error\nSend the logs to Hollowpine!"));
                kingMessage.SetButtonMenu();
                kingMessage.SetButtonDiscord();
                yield break;
            }
        }
    }

    /// <summary>
    /// Server-reported errors here get a continue button, while transport failures and exceptions
    /// get the menu button. Debug mode only refreshes the token time.
    /// </summary>
    public IEnumerator EndRun(bool result) {
        if (!DEBUG_MODE) {
            JObject jsonObj = new JObject {
                {"steamID", steamID },
                {"ticketCode", serverToken },
                {"patch",SaveVersion.PrepString(Application.version) },
                {"result", result },
            };
            print("Sending data: " + Redacted(jsonObj));

            string json = JsonConvert.SerializeObject(jsonObj, Formatting.Indented, new JsonSerializerSettings { Culture = System.Globalization.CultureInfo.InvariantCulture });
            using UnityWebRequest request = UnityWebRequest.Post(uriBase + uriEnd, json, "application/json");
            yield return request.SendWebRequest();
            print("EndRun response received");
            try {
                if (request.result == UnityWebRequest.Result.Success) {
                    JObject response = JObject.Parse(request.downloadHandler.text);
                    print("EndRun resp: " + response);
                    if (!response.TryGetValue("statusCode", out JToken statusCode)) {
                        Debug.LogError(kingMessage.SetMessage("Unkown error!"));
                        kingMessage.SetButtonContinue();
                    } else if ((int)statusCode != 200) {
                        Debug.LogError(kingMessage.SetMessage((int)statusCode, (string)response["error"]));
                        kingMessage.SetButtonContinue();
                    } else {
                        if (response.TryGetValue("currentPoints", out JToken value)) {
                            // A value that IsNullOrEmpty reports as empty is stored as 0 before
                            // listeners are notified.
                            RankingPointsServer = value.IsNullOrEmpty() ? 0 : (int)value;
                            OnPointsUpdate?.Invoke(RankingPointsServer);
                        }
                        RefreshToken();
                    }
                } else {
                    Debug.LogError(kingMessage.SetMessage($"{request.result}: {request.error}"));
                    kingMessage.SetButtonMenu();
                }
            } catch (Exception ex) {
                Debug.LogError(ex);
                Debug.LogError(kingMessage.SetMessage("Unknown error\nSend the logs to Hollowpine!"));
                kingMessage.SetButtonMenu();
                kingMessage.SetButtonDiscord();
            }
        } else {
            RefreshToken();
        }
    }

    /// <summary>
    /// Called after each successful server call, so the 50-minute limit counts from the latest
    /// call, not from login.
    /// </summary>
    private void RefreshToken() => tokenTime = DateTime.UtcNow;
    [ContextMenu("Clear Token")]
    private void ClearToken() {
        serverToken = -1;
        steamTicket = "";
        tokenTime = DateTime.MinValue;
        State = ComsState.ServerDisconnected;
    }

    /// <summary>
    /// Checks the condition once per frame. If the condition is already false, it finishes without
    /// yielding.
    /// </summary>
    private IEnumerator BoolWaiter(Func<bool> WaitingBoolFunc) {
        while (WaitingBoolFunc.Invoke()) { yield return null; }
    }

    /// <summary>
    /// An ID that does not parse as a ulong, or Steam not being initialized, returns without any
    /// Steam call.
    /// </summary>
    public void GetPlayerName(string steamID) {
        if (!SteamManager.Initialized)
            return;
        if (!ulong.TryParse(steamID, out ulong ulongID))
            return;
        SteamFriends.GetFriendPersonaName(new CSteamID(ulongID));
    }
    public IEnumerator FetchPlayerData(string playerID) {
        if (!ulong.TryParse(playerID, out ulong ulongID))
            yield break;
        // A true result means Steam will send the data later through the persona callback, so this
        // waits for the ID to appear in the list. Otherwise the data is treated as already present
        // and the ID is marked ready at once.
        if (SteamFriends.RequestUserInformation(new CSteamID(ulongID), false)) {
            yield return BoolWaiter(() => !steamDataReadyPlayers.Contains(ulongID));
        } else if (!steamDataReadyPlayers.Contains(ulongID))
            steamDataReadyPlayers.Add(ulongID);
    }
    /// <summary>
    /// Returns false only for an ID that does not parse. A large-avatar handle of 0 means no avatar
    /// and gives a null icon. A handle of -1 means the large image is not loaded yet, so the medium
    /// avatar is tried and loadedBigImage is set to false.
    /// </summary>
    public bool TryGetPlayerData(string playerID, out string playerName, out Texture2D playerIcon, out bool loadedBigImage) {
        playerName = "";
        playerIcon = null;
        loadedBigImage = true;
        if (!ulong.TryParse(playerID, out ulong ulongID))
            return false;
        CSteamID csteamID = new CSteamID(ulongID);
        playerName = SteamFriends.GetFriendPersonaName(csteamID);
        int iavatar = SteamFriends.GetLargeFriendAvatar(csteamID);
        if (iavatar == 0)
            return true;
        if (iavatar != -1) {
            playerIcon = GetSteamImageAsTexture2D(iavatar);
            return true;
        } else {
            loadedBigImage = false;
            iavatar = SteamFriends.GetMediumFriendAvatar(csteamID);
            if (iavatar == -1)
                return true;
            playerIcon = GetSteamImageAsTexture2D(iavatar);
            return true;
        }
    }

    /// <summary>
    /// When Steam is not initialized, shows the message with both the lethal and continue buttons
    /// and refuses entry.
    /// </summary>
    public bool CanEnterDuels() {
        if (!SteamManager.Initialized) {
            Debug.LogError(kingMessage.SetMessage("Steam not initialized!"));
            kingMessage.SetButtonLethal();
            kingMessage.SetButtonContinue();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only codes 501 to 503 have a reset action here. Any other code changes nothing.
    /// </summary>
    private void ServerResetCalls(int statusCode) {
        switch (statusCode) {
            case (int)JKServerErrorActions.LoseRunProgress:
                DuelProgressManager.Instance.Clear();
                break;
            case (int)JKServerErrorActions.LoginAgain:
                ClearToken();
                break;
            case (int)JKServerErrorActions.LoginAndRun:
                DuelProgressManager.Instance.Clear();
                ClearToken();
                break;
        }
    }

    /// <summary>
    /// Steam gives RGBA rows top row first, while a Unity texture's row 0 is the bottom row, so
    /// pixels are copied into a second texture with the rows reversed. With height 64, row 0 goes
    /// to row 63. The buffer holds width × height × 4 bytes, so 184 × 184 needs 135,424 bytes. The
    /// result is null when either Steam call fails.
    /// </summary>
    private Texture2D GetSteamImageAsTexture2D(int iImage) {
        Texture2D texture = null;

        bool isValid = SteamUtils.GetImageSize(iImage, out uint width, out uint height);

        if (isValid) {
            byte[] image = new byte[width * height * 4];

            isValid = SteamUtils.GetImageRGBA(iImage, image, (int)(width * height * 4));

            if (isValid) {
                texture = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false, true);
                texture.LoadRawTextureData(image);
                texture.Apply();

                int flipWidth = (int)width;
                int flipHeight = (int)height;

                Texture2D flipTexture = new Texture2D(flipWidth, flipHeight);
                for (int x = 0; x < flipWidth; x++) {
                    for (int y = 0; y < flipHeight; y++) {
                        flipTexture.SetPixel(x, (flipHeight - y) - 1, texture.GetPixel(x, y));
                    }
                }
                flipTexture.Apply();
                // The unflipped texture is only a pixel source, so it is destroyed once the copy
                // is applied.
                Destroy(texture);

                return flipTexture;
            }
        }

        return texture;
    }

    /// <summary>
    /// The key under which this component's data is stored in the save manager's data.
    /// </summary>
    public string GetKey() => "DuelServerComs";
    public void LoadAndRegister() {
        // Reset first, so the token counts as stale when no saved time exists.
        tokenTime = DateTime.MinValue;

        if (!WickedSaveManager.Instance)
            return;
        WickedSaveManager.Instance.RegisterSaveable(this);
        JObject storedData = new JObject();
        if (WickedSaveManager.Instance.Data.TryGetValue(GetKey(), out JToken data))
            storedData = (JObject)data;

        // With no saved entry, the defaults stay in place.
        if (storedData.Count == 0)
            return;


        if (storedData.TryGetValue("serverToken", out var st))
            serverToken = (int)st;
        // The time is stored as DateTime ticks, matching GetSavableData.
        if (storedData.TryGetValue("tokenTime", out var tt))
            tokenTime = new DateTime((long)tt);

        if (storedData.TryGetValue(nameof(TermSigned), out var savedSigned))
            TermSigned = (bool)savedSigned;
        if (storedData.TryGetValue(nameof(CurrentSeason), out var savedSeason))
            CurrentSeason = (int)savedSeason;
    }
    /// <summary>
    /// Writes the same four keys that LoadAndRegister reads back.
    /// </summary>
    public JObject GetSavableData() {
        return new JObject {
            {"serverToken",serverToken},
            {"tokenTime",tokenTime.Ticks},
            {nameof(TermSigned),TermSigned},
            {nameof(CurrentSeason),CurrentSeason},
        };
    }
}
