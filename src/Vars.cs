/*
 * Holds the client's shared session and match state in one lazily created object: profile and
 * login data, lobby, tournament and leaderboard info, current-game values such as dice, bet and
 * cube, UI animation durations and notification flags. Instance creates it on first access, and
 * the constructor keeps only the first object ever built as the shared one. The four notification
 * properties are read-once: each getter returns the stored value and resets it. The in-use item
 * setters also write the id to PlayerPrefs.
 */
using Sfs2X.Entities;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using System;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Core;
using DG.Tweening;
using System.Collections;
using Sfs2X;
using SimpleJSON;
using UnityEngine.Purchasing;


using Sfs2X.Util;

using System.Security.Cryptography.X509Certificates;
using UnityEngine.Events;


public class Vars
{

    /// <summary>
    /// Each entry pairs a product_id with its balance; see MyItem below.
    /// </summary>
    public Vars.MyItem[] myItems;
    public StoreItem[] storePrices;
    public string advertTitle { get; set; }
    public bool lastgame_isWinner;
    public bool isMySettingsOpen;
    public int lastgame_totalPip;
    public int lastgame_totalMoveCount;
    public int myRating;
    public Action<bool> tournamentIsStartedCallback { get; set; }
    public int lastGame_moveCount;
    public int lastGame_betValue;
    public int lastGame_opponentLevel;
    public int lastGame_pip;
    public int myXp;
    public int lastWeekRankForBonus;
    public bool dailyBonusPopupActive;
    public int totalDailyBonus;
    public int dailyBonusForLoginBonus;
    public bool forfeitClicked;
    public bool tutorialsWillShowOnOpen;
    public bool showTutorials;
    public bool showTutorials_leaderboard;

    public int friends_count;
    public int db_day;

    public bool isLeaderboardOpen;
    public SimpleJSON.JSONNode leaderboardUnder;
    public SimpleJSON.JSONNode leaderboardOver;

    public long leaderboardMyWorldRank;
    public int leaderboardMyRating;

    public double leaderboardMyPuan;
    public int totalPlayedMatchCount;

    public string lastSelectedLeaderboardSeason;
    public string lastSelectedLeaderboardType;
    public Sfs2X.Entities.Room[] defaultRooms { get; set; }
    public long leaderboardMyRank;
    public long leaderboardResetRemaining;
    public int totalPlayedInWeek;
    public string iosUniqueID;
    public bool sgReceived;
    public bool tournamentUpdated;
    public string androidUniqueID;


    public string games_group;
    public int openAppCount;
    public int reconnect_timer;
    /// <summary>
    /// Not initialised here, so it stays null until assigned; the same holds for joinRequests,
    /// myTickets and the array fields, while cachedSprites, arrrakip and playedHamle are created
    /// with the object.
    /// </summary>
    public Dictionary<int, int> tournamentSeconds;
    public bool joinRequestActive;

    public bool startupPopupsDisabled;

    public bool relogin;

    public int unfinishedTournamentId;
    public int dailyBonus;
    public bool jgReceived;
    public bool tournamentFirstShow;
    public string ld;
    public bool isLoggedIn;
    public bool jtgReceived;
    public string lastGameLobby;
    public bool exitTournamentClicked;
    public bool openFromUnfinished;
    public int lastClickedTournamentRound;
    public bool checkFriendsShowPopup;
    public bool hasUnfinishedGame;
    public bool startupPopups_starter;
    public string unfinishedGameId;
    public string dice_owner;

    public string activeSpecialOfferBackground;
    public DateTime awakeTime;
    public DateTime localLoginTime;
    public bool timeIsSetted;

    public List<TournamentTicket> myTickets;

    public Sfs2X.Entities.Data.SFSObject lastFBShareObject;

    public SimpleJSON.JSONNode leaderboard_weekly;
    public bool hasPublishPermission;
    public bool game_owner_start;
    public FBPost fbPost;
    public Settings settings;
    public bool guestLogin;
    public string lastEncoded;
    public Purchase_sfs lastSuccessfullPurchase;
    public int buyTournamentId;
    public Action<int> tournamentBuySuccess;
    public bool onlyCountryUpdated;
    public string shareLink;
    private string notificationRedirect;

    public bool newVersionAvailable;

    public bool redirectFromNotification;
    public string advertUrl;
    public string advertRedirectLink;

    private bool notificationBonus;
    private bool cameFromNotification;
    private string notificationMessage;
    public Purchaser purchaser;
    public SimpleJSON.JSONNode systemProducts;
    public bool appStarted;
    public UnityEngine.Purchasing.ProductCollection StoreProducts;
    public int myLevel = 1;
    public int friendsBonusMultiplier = 1000;
    /// <summary>
    /// Backing field for Instance, set by the first constructor call and never cleared, so every
    /// Instance read returns that first object.
    /// </summary>
    static Vars instance;

    public int selectedTournamentRounds;
    public Sfs2X.Entities.Room lastJoinedRoom;
    /// <summary>
    /// Set when the object is constructed, not at login; since Instance builds it lazily, this is
    /// the time of first access unless reassigned.
    /// </summary>
    public DateTime login_date = DateTime.Now;
    public bool reclickEnable = true;
    public int totalInvitableFriends;

    public float animation_newgamebutton_duration = 0.6f;
    public float animation_slide_duration = 0.6f;
    public float animation_popup_duration = 0.6f;
    public float animation_popup_duration_newblack = 0.5f;
    public float animation_notification_duration = 0.6f;
    public float animation_gamescontainer_duration = 0.6f;

    public string lobbyname = string.Empty;
    public bool board_initialized;
    public SimpleJSON.JSONArray lastInvitedIds;
    public int registeredTournamentId;
    public List<Sprite> cachedSprites = new List<Sprite>();

    public System.Collections.ArrayList arrrakip = new System.Collections.ArrayList();
    public Room tournament_room;

    public float animasyon_suresi = 0.3f;
    //INSTANCE DEĞİŞKENLER
    public System.TimeSpan serverTimeDiff;
    public string myName;
    public double myCoins;
    public System.Collections.ArrayList playedHamle = new System.Collections.ArrayList();
    public int myStatus;
    public int joined_gameid;
    public int joinrequest_gameid;
    public int joinrequest_userid;
    public List<JoinRequest> joinRequests;
    public NewGameParams newGameParams;
    public int joined_tournament;
    public int tournament_game_id;
    public int gamepoint;
    public int bet;
    public int betlimit;

    public string vipExpireDate;
    public int collectBonusSeconds;
    public int collectBonusCount;
    public int collectNowBonus;
    public SimpleJSON.JSONNode countryNames;
    public string defaultLanguageString = "EN";
    public int added_bonus;
    public Room room;
    public string roomowner;
    public int hamleA;
    public int hamleB;
    public int hamleAr;
    public int hamleBr;
    public int dice1;
    public int dice2;
    private int TurnNumber;
    public bool inviteCompleted;
    public bool checking_turns = true;
    public bool hasDailyLoginBonus;

    public bool hasRewardedVideo;
    public int playedNumber;
    public bool gameStarted;
    public bool gameEnd;
    public bool myTurn;
    public bool diceSended;
    public bool crawford;
    public bool crawford_played;
    public int piece_moveid;
    public int gameid = 0;
    public int gameno = 0;
    public int minhamle = 0;
    public bool dicechange_clicked;
    public bool eli_kazandim;
    public bool undo_clicked = false;
    public string kupowner = "default";
    private bool Automove_running = false;
    public bool autoapprove_running = false;
    public int kupval;
    public bool kupresponse_waiting = false;
    public int resign_val = 0;
    public bool resign_sended = false;
    public bool rematch_sended = false;
    public int resign_cnt = 0;

    public string oppname;
    public int lastchaty = 0;
    public float last_pieval = 0;
    public bool tween_working = false;
    public string username;
    public bool rematch;
    public bool loggedIn;
    public bool musicOff;
    public bool soundOff;
    public bool chatOff;
    public SimpleJSON.JSONNode info_member;
    public SimpleJSON.JSONNode info_games;
    public SimpleJSON.JSONNode info_dicestats;
    public SimpleJSON.JSONNode leaderboard;
    public SimpleJSON.JSONNode topplayers;
    public string pushRegisterId;
    public bool game_starter;
    public SimpleJSON.JSONNode products;
    public bool guestClicked;
    public bool buyProductClicked;
    public string myBoard = "board_default";
    public string opponentBoard = "board_default";
    public string activeBoard = "board2";
    public bool exit_clicked = true;

    /// <summary>
    /// Plain decimal text of defhamleA, e.g. 5 gives "5".
    /// </summary>
    public string defhamleAstr
    {
        get
        {
            return defhamleA + "";
        }
    }
    public int defhamleA { get; set; }
    public int defhamleB { get; set; }
    /// <summary>
    /// Treats defhamleB as seconds and formats it as mm:ss, e.g. 125 gives "02:05".
    /// TimeSpan.Minutes is only the 0-59 part, so 3725 (1 h 2 min 5 s) also gives "02:05".
    /// </summary>
    public string defhamleBstr
    {
        get
        {
            TimeSpan time = TimeSpan.FromSeconds(defhamleB);
            return string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
        }

    }

    /// <summary>
    /// Backing fields for the in-use properties below; they start at 0 and nothing here reads them
    /// back from PlayerPrefs, so a saved choice shows up only after a setter runs.
    /// </summary>
    private int InUseDiceItem = 0;
    private int InUseBoardItem = 0;

    private int InUseLuckItem = 0;
    private bool ConnectionLostShown = false;

    public int oldRating { get; set; }

    public bool connectionLostShown
    {
        get { return this.ConnectionLostShown; }
        set { this.ConnectionLostShown = value; }
    }

    /// <summary>
    /// Read-once: the getter hands back the stored redirect and replaces it with an empty string,
    /// so read it into a local. Before any set the field is null, so the first read can return
    /// null.
    /// </summary>
    public string NotificationRedirect
    {
        get
        {
            var a = notificationRedirect;
            notificationRedirect = string.Empty;
            return a;
        }
        set
        {
            notificationRedirect = value;
        }
    }

    /// <summary>
    /// Same read-once pattern for a flag: a stored true is returned once, then false until set
    /// again.
    /// </summary>
    public bool NotificationBonus
    {
        get
        {
            var a = notificationBonus;
            notificationBonus = false;
            return a;
        }
        set
        {
            notificationBonus = value;
        }
    }

    /// <summary>
    /// Read-once like NotificationRedirect, including the null on a first read before any set.
    /// </summary>
    public string NotificationMessage
    {

        get
        {
            var a = notificationMessage;
            notificationMessage = string.Empty;
            return a;
        }
        set
        {
            notificationMessage = value;
        }
    }
    /// <summary>
    /// Read-once flag, reset to false by each read.
    /// </summary>
    public bool CameFromNotification
    {
        get
        {
            var a = cameFromNotification;
            cameFromNotification = false;
            return a;
        }
        set
        {
            cameFromNotification = value;
        }
    }

    /// <summary>
    /// The setter writes the id to PlayerPrefs under Constants.IN_USE_DICE before updating the
    /// field; SetInt changes Unity's in-memory prefs, which reach disk on PlayerPrefs.Save or a
    /// normal quit.
    /// </summary>
    public int inUseDiceItem
    {
        get
        {
            return InUseDiceItem;
        }
        set
        {

            PlayerPrefs.SetInt(Constants.IN_USE_DICE, value);
            InUseDiceItem = value;
        }
    }
    /// <summary>
    /// Same write-through pattern as inUseDiceItem, under the board key.
    /// </summary>
    public int inUseBoardItem
    {
        get
        {
            return InUseBoardItem;
        }
        set
        {
            PlayerPrefs.SetInt(Constants.IN_USE_BOARD, value);
            InUseBoardItem = value;
        }
    }
    /// <summary>
    /// Same write-through pattern as inUseDiceItem, under the luck key.
    /// </summary>
    public int inUseLuckItem
    {
        get
        {
            return InUseLuckItem;
        }
        set
        {
            PlayerPrefs.SetInt(Constants.IN_USE_LUCK, value);
            InUseLuckItem = value;
        }
    }
    public int turnNumber
    {
        get
        {
            return TurnNumber;
        }
        set
        {
            TurnNumber = value;
        }
    }

    /// <summary>
    /// Public accessor for the private Automove_running flag, while autoapprove_running is exposed
    /// directly as a field.
    /// </summary>
    public bool automove_rurnning
    {
        get { return Automove_running; }
        set
        {
            Automove_running = value;
        }
    }
    /// <summary>
    /// Serializable so Unity's serializers can read and write its public fields by name.
    /// </summary>
    [Serializable]
    public class MyItem
    {
        public int balance;
        public int product_id;
    }

    /// <summary>
    /// Wraps a MyItem array in an object, so a list of items can be serialized as one object with
    /// an items field.
    /// </summary>
    [Serializable]
    public class MyItemList
    {
        public MyItem[] items;
    }
    /// <summary>
    /// Only the first Vars constructed becomes the shared instance; later new Vars() calls give
    /// independent objects that Instance never returns.
    /// </summary>
    public Vars()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Creates the shared object on first read if none exists yet; the constructor has already set
    /// instance, so the assignment here repeats it.
    /// </summary>
    public static Vars Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Vars();
            }
            return instance;
        }
    }


}
