/*
 * Sets up the app-wide persistent manager. Start attaches the connector and the three hub
 * components, then requests the domain config over HTTP; a second callback reuses the config text
 * saved in PlayerPrefs. Both paths end in OnGetConfigSuccess, which starts Facebook, publishes the
 * config through the static DomainConfig field and raises GetConfigSuccess. Each public On...
 * method updates user or account state where needed and raises the matching static event.
 */
using System;

using Assets.Scripts.Configs;
using Assets.Scripts.Connection.Connector;
using Assets.Scripts.Connection.GameHubs;
using Assets.Scripts.Connection.GameHubs.Tournament;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.Enums;
using Assets.Scripts.Models.Account;

using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;

public class GameManager : BDontDestroySingleton<GameManager>
{
    public static string GameConfigUrl = "https://game.example/gameapi/api/Domain/GetDomainConfig";

    /// <summary>
    /// These events are static, so subscribers need no instance. Each is raised only when it has
    /// handlers. GetConfigSuccess can fire more than once: from OnGetConfigSuccess and again from
    /// LoadedCallback.
    /// </summary>
    public static event Action GetConfigSuccess;
    public static event Action LoadCommonAssetSuccess;
    public static event Action UpdateAccountSuccess;
    public static event Action LoginSuccess;

    public static event Action LogoutSuccess;

    [HideInInspector]
    public Connector Connector;
    [HideInInspector]
    public TourChatHub TourChatHub;
    [HideInInspector]
    public PokerTourHub PokerTourHub;
    [HideInInspector]
    public PokerHub PokerHub;

    [HideInInspector]
    public EGame CurGame;

    [HideInInspector]
    public EUserState UserState;
    [HideInInspector]
    public ELoginType LoginType = ELoginType.Email;
    [HideInInspector]
    public Common.Models.ConfigGame.EPokerRoomType PokerRoomType;

    [HideInInspector]
    public Sprite AvatarFacebook;

    public static AccountModel AccountInfo;
    public static GameConfig GameConfig;
    public static DomainConfig DomainConfig;

    public EMoneyType PokerMoneyType = EMoneyType.Chip;

    public Sprite[] VipSprite = new Sprite[7];

    private void Start()
    {
        // The connector and hubs are created at runtime, which is why their fields are hidden from
        // the Inspector. The cookie settings are on the connector before the config request is
        // sent.
        Connector = gameObject.AddComponent<Connector>();
        PokerTourHub = gameObject.AddComponent<PokerTourHub>();
        PokerHub = gameObject.AddComponent<PokerHub>();
        TourChatHub = gameObject.AddComponent<TourChatHub>();

        Connector.AuthenCookieName = ".game.example";
        Connector.AuthenCookieDomain = ".game.example";

        Connector.GET(GameConfigUrl, false, delegate (HTTPResponse response)
        {
            // An empty response leaves nothing to parse. The user is told, and the app quits once
            // the message is confirmed; the saved copy is not tried on this path.
            if (string.IsNullOrEmpty(response.DataAsText))
            {
                PopupManager.Instance.ShowConfirmMessage("Không kết nối được tới hệ thống", Application.Quit);
                return;
            }
            GameConfig = new GameConfig {DomainConfig = new DomainConfig()};
            GameConfig.DomainConfig = JsonConvert.DeserializeObject<DomainConfig>(response.DataAsText);
            // Asset bundles are kept in a folder named after the first six characters of the app
            // version, or the whole version when it is shorter.
            GameConfig.DomainConfig.AssetBundleUrl += Application.version.Substring(0, Math.Min(6, Application.version.Length)) + "/";
            Connector.DomainConfig = GameConfig.DomainConfig;
            OnGetConfigSuccess();
            // The raw text is cached without the version suffix. This lets the second callback
            // append the suffix without doubling it. The cache is written only after subscribers
            // have run.
            PlayerPrefs.SetString("domainconfig", response.DataAsText);
        }, delegate
        {
            // Reads the text saved by the first callback on an earlier run. If nothing was saved,
            // the app quits after the message.
            string data = PlayerPrefs.GetString("domainconfig");
            if (string.IsNullOrEmpty(data))
            {
                PopupManager.Instance.ShowConfirmMessage("Không kết nối được tới hệ thống", Application.Quit);
                return;
            }
            GameConfig = new GameConfig { DomainConfig = new DomainConfig() };
            GameConfig.DomainConfig = JsonConvert.DeserializeObject<DomainConfig>(data);
            // As above, version 1.10.25 gives the folder 1.10.2/ and version 1.2 gives 1.2/.
            GameConfig.DomainConfig.AssetBundleUrl += Application.version.Substring(0, Math.Min(6, Application.version.Length)) + "/";
            Connector.DomainConfig = GameConfig.DomainConfig;
            OnGetConfigSuccess();
        });
    }

    private void LoadedCallback()
    {
        // Resets both poker hubs but not the chat hub. Then it raises GetConfigSuccess again
        // without reloading the config.
        if (Instance.PokerTourHub)
        {
            Instance.PokerTourHub.Reset();
        }
        if (Instance.PokerHub)
        {
            Instance.PokerHub.Reset();
        }

        if (GetConfigSuccess != null)
        {
            GetConfigSuccess();
        }
    }

    protected override void Awake()
    {
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = -1;
        // Assigned before base.Awake, so the base singleton already holds the callback while its
        // own Awake runs.
        LoadedAction = LoadedCallback;
        base.Awake();
    }

    private void OnApplicationQuit()
    {
        // The hubs are added in Start, so each is checked for Unity null in case the app quits
        // before they exist.
        if (PokerTourHub)
        {
            PokerTourHub.Reset();
        }

        if (PokerHub)
        {
            PokerHub.Reset();
        }

        if (TourChatHub)
        {
            TourChatHub.Reset();
        }
    }

    private void OnGetConfigSuccess()
    {
        // The static DomainConfig is assigned before the event is raised, so handlers can read it.
        InitFacebook();
        DomainConfig = GameConfig.DomainConfig;

        if (GetConfigSuccess != null)
        {
            GetConfigSuccess();
        }
    }

    public void OnLoadCommonAssetSuccess()
    {
        if (LoadCommonAssetSuccess != null)
        {
            LoadCommonAssetSuccess();
        }
    }

    public void OnUpdateAccountSuccess()
    {
        if (UpdateAccountSuccess != null)
        {
            UpdateAccountSuccess();
        }
    }

    public void OnLoginSuccess()
    {
        UserState = EUserState.NotChooseGame;
        if (LoginSuccess != null)
        {
            LoginSuccess();
        }
    }

    public void OnLogoutSuccess()
    {
        UserState = EUserState.NotLogin;
        // The session cookie is replaced by an empty one. AccountInfo is cleared before
        // LogoutSuccess, so handlers see the logged-out state.
        Connector.AuthenCookie = new BestHTTP.Cookies.Cookie(string.Empty, string.Empty);
        AccountInfo = null;
        if (LogoutSuccess != null)
        {
            LogoutSuccess();
        }
    }

    private void InitFacebook()
    {
        // Adds a new FacebookManager component on each call, then initialises it through its
        // Instance.
        gameObject.AddComponent<FacebookManager>();
        FacebookManager.Instance.Init();
    }
}
