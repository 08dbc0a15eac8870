/*
 * Holds the game's shared settings and code numbers: server URLs and build identifiers, runtime
 * paths, string-split separators, and integer codes for colors, goals, board elements, energy
 * events, items, shops, map points, eggs, sign-in, charge results, system buttons and sorting
 * orders. Most members are compile-time constants. The static fields can change at runtime, as
 * CENTER_SERVER_URL does when the update manifest carries centerUrl. initConst must run before any
 * path field is read, since each is null until then.
 */
using UnityEngine;
using System.IO;

public class Constants : Data.ConfigData
{
    
    public const string UPDATE_URL = "http://update.game.example/update.php";
    
    public const string ACCOUNT_PRIVATE_KEY = "YOUR_ACCOUNT_PRIVATE_KEY";
    
    public const string JSON_PRIVATE_KEY = "YOUR_JSON_PRIVATE_KEY";

    /// <summary>
    /// The writable root, ending in "/", set by initConst.
    /// </summary>
    public static string BASE_PATH;

    public static string DATA_PATH;

    public static string GAME_PATH;

    public static string CENTER_SERVER_URL = "http://center.game.example:8080/bfCenter/center/getServer";

    public static string API_SERVER_URL = "http://api.game.example:8080/bfapi/";

    public static string GAME_SERVER_URL = null;

    /// <summary>
    /// VERSION, SDK_GROUP and CHANNEL are joined with underscores in the update request. CHANNEL is
    /// also passed when the analytics session starts, and SDK_GROUP is sent with charge requests.
    /// </summary>
    public static string VERSION = "100";

    public static string SDK_GROUP = "1000";

    public static string CHANNEL = "1000000";

    public static string OS = "android";

    /// <summary>
    /// Analytics application id passed to TalkingDataGA.OnStart.
    /// </summary>
    public static string APPID = "YOUR_TALKINGDATA_APP_ID";
    
    public static bool DEBUG = false;

    public static bool isShowExchangeCode = true;

    /// <summary>
    /// Holds LANG_CH or LANG_EN and starts as LANG_CH.
    /// </summary>
    public static int LANG = 0;

    /// <summary>
    /// Separator arrays in the form string.Split takes; SP_4 splits on the two-character string
    /// "@@".
    /// </summary>
    public static char[] SP_1 = new char[] { ',' };

    public static char[] SP_2 = new char[] { '_' };

    public static char[] SP_3 = new char[] { '+' };

    public static string[] SP_4 = new string[] { "@@" };

    public const int LANG_CH = 0;

    public const int LANG_EN = 1;

    /// <summary>
    /// Integer form of no and yes.
    /// </summary>
    public const int INT_NO = 0;

    public const int INT_YES = 1;

    public const int DEFAULT_ELE_OFFECT = 60;

    public const int COLOR_NONE = 0;

    public const int COLOR_PURPLE = 1;

    public const int COLOR_RED = 2;

    public const int COLOR_GREEN = 3;

    public const int COLOR_BLUE = 4;

    public const int COLOR_YELLOW = 5;

    /// <summary>
    /// Valid colors are 1 through COLOR_MAX, which is 5, and 0 means none.
    /// </summary>
    public const int COLOR_MAX = COLOR_YELLOW;

    /// <summary>
    /// Goal codes use their own order: GOAL_GREEN is 1 while COLOR_GREEN is 3, so the two sets
    /// cannot be used in place of each other.
    /// </summary>
    public const int GOAL_GREEN = 1;

    public const int GOAL_RED = 2;

    public const int GOAL_YELLOW = 3;

    public const int GOAL_BLUE = 4;

    public const int GOAL_PURPLE = 5;

    public const int GOAL_MONSTOR = 6;

    public const int GOAL_BOMB = 7;

    public const int GOAL_BOX = 8;

    public const int GOAL_GEM = 9; 

    public const int ELETYPE_ELE = 1;

    public const int ELETYPE_VWALL = 2; //垂直方向

    public const int ELETYPE_HWALL = 3; //水平方向

    public const int ELETYPE_ITEM = 4;

    public const int ENERGE_EVENT_TEST = 0;

    public const int ENERGE_EVENT_LOGIN_INIT = 1;

    public const int ENERGE_EVENT_AUTO_INCREASE = 2;

    public const int ENERGE_EVENT_USE_ITEM = 3;

    public const int ENERGE_EVENT_PLAY_LEVEL = 4;

    public const int ENERGE_EVENT_WIN_NEW_MAP_POINT = 5;

    public const int ENERGE_EVENT_BUY = 6;

    public const int ITEM_LOGIC_NONE = 0;

    public const int ITEM_LOGIC_GEM = 1;

    public const int ITEM_LOGIC_GOLD = 2;

    public const int ITEM_LOGIC_RARE = 3;

    public const int ITEM_LOGIC_ENERGY = 4;

    public const int ITEM_LOGIC_PET = 5;

    public const int ITEM_LOGIC_RAND_ITEM = 6;

    public const int ITEM_LOGIC_DESIGNATED_ITEM = 7;

    public const int ITEM_LOGIC_STEP = 8;

    public const int ITEM_LOGIC_GETPET = 9;

    public const int ITEM_LOGIC_HAMMER = 10;

    public const int ITEM_LOGIC_MAGIC = 11;

    public const int ITEM_LOGIC_RESET = 12;

    public const int ITEM_LOGIC_PERMUTE = 13;

    public const int ITEM_LOGIC_ATKDOUBLE = 14;

    public const int ITEM_LOGIC_PETSKILL = 15;

    public const int ITEM_LOGIC_ADDSTEP = 16;

    public const int ITEM_TYPE_NONE = 0;

    public const int ITEM_TYPE_PIECE = 1;

    public const int ITEM_TYPE_FIGHT = 2;

    public const int ITEM_TYPE_NORMAL = 3;

    public const int ITEM_TYPE_STEP = 4;

    public const int ITEM_TYPE_TASK = 5;

    public const int ITEM_TYPE_MATERIAL = 6;

    public const int ITEM_TYPE_GEMS = 7;
    
    public const int SHOP_TYPE_PACK = 1;
    
    public const int SHOP_TYPE_ITEM = 2;

    public const int MAP_POINT_STAR_ID_OFFSET = 10000;

    public const int MAP_POINT_MAX_STAR = 3;

    public const int MAP_SLICE_POINT_NUM = 20;

    public const int STAR_EXCHANGE_TYPE_PET = 1;

    public const int STAR_EXCHANGE_TYPE_PIECE = 2;

    public const int EGG_TYPE_GOLD = 1;

    public const int EGG_TYPE_GEM = 2;

    public const int EGG_REWARD_TYPE_ITEM = 1;

    public const int EGG_REWARD_TYPE_PET = 2;

    public const int SIGN_LOOP_FIRST = 0;

    public const int SIGN_LOOP_OTHER = 1;

    public const string PET_ACTION_STAY = "daiji";

    public const string PET_ACTION_ATTACK = "gongji";

    public const string PET_ACTION_SKILL = "jineng";

    public const string PET_ACTION_WIN = "huanhu";

    public const string PET_ACTION_EAT = "chi";

    /// <summary>
    /// Result codes sent in the payment result message. For example, closing the phone payment
    /// panel without paying reports CHARGE_CANCEL, which is 3.
    /// </summary>
    public const int CHARGE_OK = 1;

    public const int CHARGE_FAIL = 2;

    public const int CHARGE_CANCEL = 3;
    
    /// <summary>
    /// These are passed to GameService.onSystemBtnClick for the Escape and Home keys.
    /// </summary>
    public const int SYSTEM_BTN_BACK = 1;
    
    public const int SYSTEM_BTN_HOME = 2;
    
    /// <summary>
    /// Sorting orders rise from 0 for the root to 6 for dialogs.
    /// </summary>
    public const int SORTINGORDER_ROOT = 0;
    
    public const int SORTINGORDER_PET = 3;

    public const int SORTINGORDER_ATTACK = 4;
    
    public const int SORTINGORDER_MASK = 5;
    
    public const int SORTINGORDER_DIALOG = 6;
    public static void initConst()
    {
        // BASE_PATH is assigned first because the other two paths append to it. In the other order
        // they would start from null and become the relative paths "data/" and "game/".
        BASE_PATH = getBasePath();
        DATA_PATH = getDataPath();
        GAME_PATH = getGamePath();
    }

    /// <summary>
    /// 获取可读写文件目录
    /// </summary>
    public static string getBasePath()
    {
        // The trailing slash lets callers append file names directly, for example BASE_PATH +
        // "config.json". The folder is created if it is missing.
        string path = Application.persistentDataPath + "/";
        if(!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        return path;
    }

    public static string getDataPath()
    {
        string path = BASE_PATH + "data/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        return path;
    }

    public static string getGamePath()
    {
        string path = BASE_PATH + "game/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        return path;
    }
}
