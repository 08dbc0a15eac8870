/*
 * Holds one game account as static state: version tag, player, and id-keyed dictionaries of bag
 * items, map points and pets, plus the log inherited from AccountLog. newAccount or
 * initFromJSONString fills that state, and toJSON turns all of it into one JSON object with the
 * keys initFromJSONString reads back. Every save method serializes the whole account. saveAccount
 * passes the string through accountJson under locker to a handler queued on
 * DBAssetFactory.execEvents, while saveAccountSync writes at once. uploadData sends the same JSON
 * and, when the reply is ok, drops the log entries it sent and saves again. The record classes
 * below each pair a JSON constructor with a toJson that uses the same keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// All members are static, so exactly one account is loaded at a time, and AccountLog's static
    /// log and its helpers are reached here without a prefix.
    /// </summary>
    public class Account : AccountLog
    {
        /// <summary>
        /// Raised by one on every saveAccount and cleared when an upload takes its snapshot, so a
        /// value above zero means changes exist locally that no upload holds.
        /// </summary>
        public static int CHANGE_FLAG = 0;

        /// <summary>
        /// tag, player and the three dictionaries are null before the first newAccount or
        /// initFromJSONString and after clear(); toJSON and every save method dereference them, so
        /// one of those two must run first.
        /// </summary>
        public static Tag tag;

        public static Player player;

        /// <summary>
        /// Keyed by BagItem.id; addBagItem hands out ids from ITEMS_ID, and the key must equal the
        /// item's id because only the values are serialized.
        /// </summary>
        public static Dictionary<int, BagItem> items;

        /// <summary>
        /// Keyed by MapPoint.id as taken from the data or the caller; no counter hands out these
        /// ids, unlike items and pets.
        /// </summary>
        public static Dictionary<int, MapPoint> mapPoints;

        /// <summary>
        /// Keyed by MyPet.id, handed out from PET_ID by addMyPets.
        /// </summary>
        public static Dictionary<int, MyPet> myPets;

        /// <summary>
        /// The latest sign-in, stored beside the account rather than in the log's signInLogs array;
        /// it may be null, which signInLogToJson and toSignInLog pass through as null.
        /// </summary>
        public static SignInLog lastSignInLog;

        //自动生成id, 当前物品的id
        private static int ITEMS_ID = 0;

        //当前精灵的id
        private static int PET_ID = 0;
        /// <summary>
        /// Guards the pair accountJson and accountJsonId between saveAccount and the handler that
        /// writes them.
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// The newest serialized account not yet written, or null when nothing waits; a later
        /// saveAccount overwrites it, so saves made before the handler runs collapse into one write
        /// of the latest.
        /// </summary>
        private static string accountJson;
        /// <summary>
        /// The account whose file accountJson is written to, taken with it.
        /// </summary>
        private static string accountJsonId;

        //建立新账号
        public static void newAccount()
        {
            tag = new Tag();
            player = new Player();
            items = new Dictionary<int, BagItem>();
            mapPoints = new Dictionary<int, MapPoint>();
            myPets = new Dictionary<int, MyPet>();
            lastSignInLog = null;

            // Counters restart at zero, so the first addBagItem and the first addMyPets both give
            // id 1.
            ITEMS_ID = 0;
            PET_ID = 0;

            newLog();
        }

        //从字符串建立账号
        public static void initFromJSONString(string json)
        {
            JSONObject js = new JSONObject(json, false);

            tag = new Tag(js["tag"]);
            player = new Player(js["player"]);
            // toBagItems and toMyPets raise ITEMS_ID and PET_ID to the largest ids read but never
            // lower them, and they are not zeroed here; loading items with ids 3, 7 and 5 onto a
            // counter of 0 leaves it at 7, so the next addBagItem gives 8.
            items = toBagItems(js["bagItems"]);
            mapPoints = toMapPoints(js["mapPoints"]);
            myPets = toMyPets(js["myPets"]);
            lastSignInLog = toSignInLog(js["lastSignInLog"]);

            // readLog takes the "log" member, or starts an empty log when the data has none.
            readLog(js);
        }

        //转化为josn字符串
        public static JSONObject toJSON()
        {
            // Builds a fresh object on each call; key names must match initFromJSONString so a
            // saved or uploaded account loads back, and writeLog attaches the log under "log".
            JSONObject js = new JSONObject();
            js["tag"] = tag.toJson();
            js["player"] = player.toJson();
            js["bagItems"] = bagItemsToJson();
            js["mapPoints"] = mapPointsToJson();
            js["myPets"] = myPetsToJson();
            js["lastSignInLog"] = signInLogToJson();
            writeLog(js);
            return js;
        }

        //清空账号信息
        public static void clear()
        {
            // ITEMS_ID and PET_ID keep their values here; only newAccount zeroes them.
            tag = null;
            player = null;
            items = null;
            mapPoints = null;
            myPets = null;
            lastSignInLog = null;

            clearLog();
        }

        public static SignInLog toSignInLog(JSONObject jo)
        {
            // A missing member gives null, so an account without a sign-in keeps lastSignInLog
            // null after loading.
            if (jo == null)
            {
                return null;
            }
            return new SignInLog(jo);
        }

        public static JSONObject signInLogToJson()
        {
            if (lastSignInLog == null)
            {
                return null;
            }
            return lastSignInLog.toJson();
        }

        //从json对象中转化 BagItems
        public static Dictionary<int, BagItem> toBagItems(JSONObject jo)
        {
            Dictionary<int, BagItem> bagItems = new Dictionary<int, BagItem>();
            if (jo != null)
            {
                // Each array element becomes one BagItem; Dictionary.Add throws on a repeated id,
                // so data with duplicate item ids fails to load.
                for (int i = 0; i < jo.Count; i++)
                {
                    BagItem item = new BagItem(jo[i]);
                    bagItems.Add(item.id, item);
                    if (item.id > ITEMS_ID)
                    {
                        ITEMS_ID = item.id;
                    }
                }
            }
            return bagItems;
        }

        //转化为Json对象字符串
        public static JSONObject bagItemsToJson()
        {
            JSONObject js = new JSONObject(JSONObject.Type.ARRAY);
            // Only the values are written, as an array in the dictionary's enumeration order; each
            // item carries its own id, which toBagItems uses to rebuild the key.
            foreach (BagItem item in items.Values)
            {
                js.Add(item.toJson());
            }
            return js;
        }

        //从json对象中转化 MapPoint
        public static Dictionary<int, MapPoint> toMapPoints(JSONObject jo)
        {
            Dictionary<int, MapPoint> points = new Dictionary<int, MapPoint>();
            if (jo != null)
            {
                for (int i = 0; i < jo.Count; i++)
                {
                    MapPoint mapPonint = new MapPoint(jo[i]);
                    // Duplicate ids make Dictionary.Add throw and stop the load.
                    points.Add(mapPonint.id, mapPonint);
                }
            }
            return points;
        }

        //转化为Json对象字符串
        public static JSONObject mapPointsToJson()
        {
            JSONObject js = new JSONObject(JSONObject.Type.ARRAY);
            foreach (MapPoint mapPoint in mapPoints.Values)
            {
                js.Add(mapPoint.toJson());
            }
            return js;
        }

        //从json对象中转化 MyPet
        public static Dictionary<int, MyPet> toMyPets(JSONObject jo)
        {
            Dictionary<int, MyPet> pets = new Dictionary<int, MyPet>();
            if (jo != null)
            {
                for (int i = 0; i < jo.Count; i++)
                {
                    // Same as toBagItems, with PET_ID taking the largest pet id.
                    MyPet pet = new MyPet(jo[i]);
                    pets.Add(pet.id, pet);
                    if (pet.id > PET_ID)
                    {
                        PET_ID = pet.id;
                    }
                }
            }
            return pets;
        }

        //转化为Json对象字符串
        public static JSONObject myPetsToJson()
        {
            JSONObject js = new JSONObject(JSONObject.Type.ARRAY);
            foreach (MyPet pet in myPets.Values)
            {
                js.Add(pet.toJson());
            }
            return js;
        }

        //添加 MyPet
        public static void addMyPets(MyPet pet)
        {
            // Pre-increment: with PET_ID at 4 the pet gets id 5 and PET_ID stays 5; any id the
            // caller set is overwritten, and nothing is saved until a save method runs.
            PET_ID++;
            pet.id = PET_ID;
            myPets.Add(pet.id, pet);
        }

        //添加 BagItem
        public static void addBagItem(BagItem item)
        {
            // Same scheme as addMyPets: the item gets ITEMS_ID + 1, which is then kept as the
            // counter.
            ITEMS_ID++;
            item.id = ITEMS_ID;
            items.Add(item.id, item);
        }

        //保存玩家信息
        public static void savePlayer()
        {
            // Each of these save methods writes the whole account, not just the part in its name.
            saveAccount();
        }

        //保存物品信息
        public static void saveBagItems()
        {
            saveAccount();
        }

        //保存关卡信息
        public static void saveMapPoints()
        {
            saveAccount();
        }

        //保存精灵信息
        public static void saveMyPets()
        {
            saveAccount();
        }

        //保存日志信息
        public static void saveLog()
        {
            saveAccount();
        }

        //保存所有账号信息
        public static void saveAccount()
        {
            //将账号信息转化为json字符串
            JSONObject js = toJSON();
            // Serialization runs on the calling thread before the lock, so the lock only covers
            // the two assignments.
            string json = js.ToString();
            lock (locker)
            {
                // Json and account id are set together under the lock so the writer never pairs
                // one account's data with another's id; a snapshot still waiting is replaced by
                // this one.
                accountJson = json;
                accountJsonId = player.accountId;
            }
            //数据线程去写json字符串到本地
            DBAssetFactory.execEvents += saveAccountInDBThread;
            // Counts calls, not files written: three saves before the handler runs raise it by 3
            // though only one write follows.
            CHANGE_FLAG++;
        }

        //保存所有账号信息
        public static void saveAccountSync()
        {
            //将账号信息转化为json字符串
            JSONObject js = toJSON();
            string json = js.ToString();
            // Writes on the calling thread before returning, without the lock, and leaves
            // accountJson and CHANGE_FLAG untouched.
            writeJson(json, player.accountId);
        }

        /// <summary>
        /// 数据线程去写json字符串到本地
        /// </summary>
        private static void saveAccountInDBThread()
        {
            string json = null;
            string accountId = null;
            if (accountJson != null)
            {
                // The pending pair is copied and cleared inside the lock, and the file is written
                // outside it, so saveAccount never waits on disk work.
                lock (locker)
                {
                    json = accountJson;
                    accountId = accountJsonId;
                    accountJson = null;
                }
            }

            if (json != null)
            {
                writeJson(json, accountId);
            }
        }

        /// <summary>
        /// 写入本地
        /// </summary>
        private static void writeJson(string json, string accountId)
        {
            // A null string writes nothing; otherwise the bytes from Util.encodeJSON replace the
            // whole file named by appending accountId to Constants.GAME_PATH.
            if (json != null)
            {
                //json字符串转化操作
                byte[] content = Util.encodeJSON(json);

                //写入文件
                File.WriteAllBytes(Constants.GAME_PATH + accountId, content);
            }
        }

        /// <summary>
        /// 上传数据
        /// </summary>
        public static void uploadData()
        {
            // Sends the full account with its log; the snapshot is taken now, so changes made
            // before the reply arrive are not in it and stay pending.
            List<JSONObject> sent = logEntries();
            CHANGE_FLAG = 0;
            // The lambda carries the sent list into the callback, so the later removal is limited
            // to entries that were in this request.
            new HttpServerAPI.UploadJsonData { json = toJSON().ToString() }.go(r => uploadCallback(r, sent));
        }

        /// <summary>
        /// 上传数据的回调
        /// </summary>
        /// <param name="r"></param>
        private static void uploadCallback(HttpServerAPI.ServerAPIRet r, List<JSONObject> sent)
        {
            // When isOk is false nothing here changes, so the log keeps the entries and the next
            // upload sends them again.
            HttpServerAPI.UploadJsonDataRet ret = r as HttpServerAPI.UploadJsonDataRet;

            if (ret.isOk)
            {
                // Logs already sent are dropped and the account is saved again so the file no
                // longer holds them; a log added while the upload was in progress stays.
                AccountLog.clearLog(sent);
                saveAccount();
                // Cancels the raise made by that saveAccount; changes made since the snapshot
                // stay pending.
                CHANGE_FLAG--;
            }
        }
    }

    /// <summary>
    /// 物品
    /// </summary>
    public class BagItem
    {
        /// <summary>
        /// The key in Account.items; addBagItem assigns it, so an item built with the parameterless
        /// constructor has 0 until added.
        /// </summary>
        public int id;
        public int itemId;
        public int itemNum;

        public BagItem() { }

        /// <summary>
        /// Reads the same keys toJson writes, so an item round-trips through the account file and
        /// an upload.
        /// </summary>
        public BagItem(JSONObject jo)
        {
            jo.GetField(ref id, "id");
            jo.GetField(ref itemId, "itemId");
            jo.GetField(ref itemNum, "itemNum");
        }

        public JSONObject toJson()
        {
            JSONObject json = new JSONObject();
            json.AddField("id", id);
            json.AddField("itemId", itemId);
            json.AddField("itemNum", itemNum);
            return json;
        }

        public override string ToString()
        {
            return toJson().ToString();
        }
    }

    /// <summary>
    /// 关卡
    /// </summary>
    public class MapPoint
    {
        public int id;                  //关卡Id
        public int levelId;             //关卡config表对应id
        public int star;                //获得星数
        public DateTime lastPlayTime;    //最后记录的游戏时间
        public int maxScore;            //关卡历史最高分

        public bool isWined;            //当前是否胜利
        public int playTimes;           //尝试次数
        public int winTimes;            //胜利次数
        public int lossTimes;           //失败次数

        public MapPoint() { }

        /// <summary>
        /// Reads the keys toJson writes; lastPlayTime goes out through Util.d2s and comes back
        /// through Util.j2d, so those two must stay matched.
        /// </summary>
        public MapPoint(JSONObject jo)
        {
            jo.GetField(ref id, "id");
            jo.GetField(ref levelId, "levelId");
            jo.GetField(ref star, "star");

            lastPlayTime = Util.j2d(jo.GetField("lastPlayTime"));
            jo.GetField(ref maxScore, "maxScore");

            jo.GetField(ref isWined, "isWined");
            jo.GetField(ref playTimes, "playTimes");
            jo.GetField(ref winTimes, "winTimes");
            jo.GetField(ref lossTimes, "lossTimes");
        }

        public JSONObject toJson()
        {
            JSONObject json = new JSONObject();
            json.AddField("id", id);
            json.AddField("levelId", levelId);
            json.AddField("star", star);

            json.AddField("lastPlayTime", Util.d2s(lastPlayTime));
            json.AddField("maxScore", maxScore);

            json.AddField("isWined", isWined);
            json.AddField("playTimes", playTimes);
            json.AddField("winTimes", winTimes);
            json.AddField("lossTimes", lossTimes);
            return json;
        }

        public override string ToString()
        {
            return toJson().ToString();
        }
    }

    /// <summary>
    /// 精灵
    /// </summary>
    public class MyPet
    {
        public int id;
        public int petLevelId;
        public int petStarId;

        public MyPet() { }

        public MyPet(JSONObject jo)
        {
            jo.GetField(ref id, "id");
            jo.GetField(ref petLevelId, "petLevelId");
            jo.GetField(ref petStarId, "petStarId");
        }

        public JSONObject toJson()
        {
            JSONObject json = new JSONObject();
            json.AddField("id", id);
            json.AddField("petLevelId", petLevelId);
            json.AddField("petStarId", petStarId);
            return json;
        }

        public override string ToString()
        {
            return toJson().ToString();
        }
    }

    /// <summary>
    /// 玩家
    /// </summary>
    public class Player
    {
        public int id;
        public string nickname;         //昵称
        /// <summary>
        /// accountId names the local file that saveAccount and saveAccountSync write, and is copied
        /// into accountJsonId with each queued save.
        /// </summary>
        public String accountId;
        public String accountKey;

        //当前积分
        public int gold;
        public int rare;
        public int gem;

        //总获得星星数
        public int star;
        public int starTotal;

        //体力
        public int energy;              //体力
        public DateTime energyCDStartTime;  //体力恢复当前开始时间

        public DateTime lastLoginTime;   //最后登录时间

        public int mapPoint;            //非设计通关的，默认都是 0

        //当前选择的宠物(当前包的精灵id)
        public int selectPet1;
        public int selectPet2;
        public int selectPet3;
        public int selectPet4;
        public int selectPet5;

        //签到
        public int signInDay;           //连续签到的天数
        public DateTime regTime;         //注册时间
        public int head;                //头像

        public bool isOpenMusic;        //音乐开关
        public bool isOpenAudio;        //音效开关

        //guidanceDone和guidanceSteps
        //只是用于记录玩家的guide章节的进行进度，每行表示1-2个guide章节的进度，直接判断对应的字符是否为1就可以了
        public string guidanceDone;
        //只是用于记录玩家的guide章节中是否有未完成的新手指引，判断对应的字符是否为0就可以了
        public string guidanceSteps;

        /// <summary>
        /// Sound and music start on for a new player.
        /// </summary>
        public Player()
        {
            isOpenMusic = true;
            isOpenAudio = true;
        }

        /// <summary>
        /// This constructor does not run Player(), so the two sound switches start false before
        /// GetField reads them; the three dates use Util.j2d as in MapPoint.
        /// </summary>
        public Player(JSONObject jo)
        {
            jo.GetField(ref id, "id");
            jo.GetField(ref nickname, "nickname");
            jo.GetField(ref accountId, "accountId");
            jo.GetField(ref accountKey, "accountKey");
            jo.GetField(ref gold, "gold");
            jo.GetField(ref rare, "rare");
            jo.GetField(ref gem, "gem");
            jo.GetField(ref star, "star");
            jo.GetField(ref starTotal, "starTotal");
            jo.GetField(ref energy, "energy");

            energyCDStartTime = Util.j2d(jo.GetField("energyCDStartTime"));
            lastLoginTime = Util.j2d(jo.GetField("lastLoginTime"));

            jo.GetField(ref mapPoint, "mapPoint");
            jo.GetField(ref selectPet1, "selectPet1");
            jo.GetField(ref selectPet2, "selectPet2");
            jo.GetField(ref selectPet3, "selectPet3");
            jo.GetField(ref selectPet4, "selectPet4");
            jo.GetField(ref selectPet5, "selectPet5");
            jo.GetField(ref signInDay, "signInDay");
            regTime = Util.j2d(jo.GetField("regTime"));
            jo.GetField(ref head, "head");
            jo.GetField(ref isOpenMusic, "isOpenMusic");
            jo.GetField(ref isOpenAudio, "isOpenAudio");

            jo.GetField(ref guidanceDone, "guidanceDone");
            jo.GetField(ref guidanceSteps, "guidanceSteps");
        }

        public JSONObject toJson()
        {
            JSONObject json = new JSONObject();
            json.AddField("id", id);
            json.AddField("nickname", nickname);
            json.AddField("accountId", accountId);
            json.AddField("accountKey", accountKey);
            json.AddField("gold", gold);
            json.AddField("rare", rare);
            json.AddField("gem", gem);
            json.AddField("star", star);
            json.AddField("starTotal", starTotal);
            json.AddField("energy", energy);

            json.AddField("energyCDStartTime", Util.d2s(energyCDStartTime));
            json.AddField("lastLoginTime", Util.d2s(lastLoginTime));

            json.AddField("mapPoint", mapPoint);
            json.AddField("selectPet1", selectPet1);
            json.AddField("selectPet2", selectPet2);
            json.AddField("selectPet3", selectPet3);
            json.AddField("selectPet4", selectPet4);
            json.AddField("selectPet5", selectPet5);
            json.AddField("signInDay", signInDay);
            json.AddField("regTime", Util.d2s(regTime));
            json.AddField("head", head);
            json.AddField("isOpenMusic", isOpenMusic);
            json.AddField("isOpenAudio", isOpenAudio);

            json.AddField("guidanceDone", guidanceDone);
            json.AddField("guidanceSteps", guidanceSteps);

            return json;
        }

        public override string ToString()
        {
            return toJson().ToString();
        }
    }

    /// <summary>
    /// 版本标识
    /// </summary>
    public class Tag
    {
        public string os;
        public string platform;
        public string channel;
        public int ver;
        public int modifys;

        public Tag() { }

        /// <summary>
        /// Reads the keys toJson writes; toJSON stores the result under "tag".
        /// </summary>
        public Tag(JSONObject jo)
        {
            jo.GetField(ref os, "os");
            jo.GetField(ref platform, "platform");
            jo.GetField(ref channel, "channel");
            jo.GetField(ref ver, "ver");
            jo.GetField(ref modifys, "modifys");
        }

        public JSONObject toJson()
        {
            JSONObject json = new JSONObject();
            json.AddField("os", os);
            json.AddField("platform", platform);
            json.AddField("channel", channel);
            json.AddField("ver", ver);
            json.AddField("modifys", modifys);
            return json;
        }

        public override string ToString()
        {
            return toJson().ToString();
        }
    }
}
