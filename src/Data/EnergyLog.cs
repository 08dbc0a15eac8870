/*
 * Log record types that the AccountLog add methods store: energy changes, payments, finished plays
 * and sign-ins. Each has a parameterless constructor for new records, a constructor that reads the
 * same keys its toJson writes, and a string id that AccountLog fills from getId when the record is
 * added. SignInLog also serves as Account.lastSignInLog, which is saved apart from the log.
 */
using System;

namespace Data
{
    /// <summary>
    /// 产出和消耗的日志
    /// </summary>
    public class EnergyLog
    {
        /// <summary>
        /// Left null on a new record until an AccountLog add method assigns it.
        /// </summary>
        public string id;
        /// <summary>
        /// The three energy values are stored as given, with no arithmetic between them here.
        /// </summary>
        public int lastEnergy;           //修改前的值
        public int addEnergy;            //修改的增量
        public int currentEnergy;        //修改后的值
        //修改的事件类型
        public int eventType;
        public int eventParam;          //目前只有通关的levelId

        public EnergyLog() { }

        /// <summary>
        /// Each GetField call fills one field from the key of the same name that toJson writes.
        /// </summary>
        public EnergyLog(JSONObject jo)
        {
            jo.GetField(ref id, "id");
            jo.GetField(ref lastEnergy, "lastEnergy");
            jo.GetField(ref addEnergy, "addEnergy");
            jo.GetField(ref currentEnergy, "currentEnergy");
            jo.GetField(ref eventType, "eventType");
            jo.GetField(ref eventParam, "eventParam");
        }

        /// <summary>
        /// Builds a new object on each call; AccountLog stores this copy, not the record itself.
        /// </summary>
        public JSONObject toJson()
        {
            JSONObject json = new JSONObject();
            json.AddField("id", id);
            json.AddField("lastEnergy", lastEnergy);
            json.AddField("addEnergy", addEnergy);
            json.AddField("currentEnergy", currentEnergy);
            json.AddField("eventType", eventType);
            json.AddField("eventParam", eventParam);
            return json;
        }

        public override string ToString()
        {
            return toJson().ToString();
        }
    }

    /// <summary>
    /// Payment record stored by AccountLog.addPayLog under "payLogs"; its fields are copied as
    /// given.
    /// </summary>
    public class PayLog
    {
        public string id;
        public int chargeId;
        public int result;
        public int sdkId;

        public PayLog() { }

        public PayLog(JSONObject jo)
        {
            jo.GetField(ref id, "id");
            jo.GetField(ref chargeId, "chargeId");
            jo.GetField(ref result, "result");
            jo.GetField(ref sdkId, "sdkId");
        }

        public JSONObject toJson()
        {
            JSONObject json = new JSONObject();
            json.AddField("id", id);
            json.AddField("chargeId", chargeId);
            json.AddField("result", result);
            json.AddField("sdkId", sdkId);
            return json;
        }

        public override string ToString()
        {
            return toJson().ToString();
        }
    }

    /// <summary>
    /// 游戏日志
    /// </summary>
    public class PlayLog
    {
        public string id;
        public int mapPointId;
        public int levelId;
        public int star;
        /// <summary>
        /// usePets and useItems are kept as plain strings, written and read without parsing.
        /// </summary>
        public string usePets;
        public int useSecond;
        public int useStep;
        public string useItems;
        /// <summary>
        /// isWin is stored as a JSON boolean, the other play values as integers or strings.
        /// </summary>
        public bool isWin;
        public int leftStep;
        public string leftGoals;     //左侧对应没有完成的障碍，{HM6,SJ4} 这样的结构，要读到这个障碍的map表，找到 goaldata 存储的value
        public int score;

        public PlayLog() { }

        /// <summary>
        /// Same key set as toJson, so a play log read back from the account file has the values it
        /// was added with.
        /// </summary>
        public PlayLog(JSONObject jo)
        {
            jo.GetField(ref id, "id");
            jo.GetField(ref mapPointId, "mapPointId");
            jo.GetField(ref levelId, "levelId");
            jo.GetField(ref star, "star");
            jo.GetField(ref usePets, "usePets");
            jo.GetField(ref useSecond, "useSecond");
            jo.GetField(ref useStep, "useStep");
            jo.GetField(ref useItems, "useItems");
            jo.GetField(ref isWin, "isWin");
            jo.GetField(ref leftStep, "leftStep");
            jo.GetField(ref leftGoals, "leftGoals");
            jo.GetField(ref score, "score");
        }

        public JSONObject toJson()
        {
            JSONObject json = new JSONObject();
            json.AddField("id", id);
            json.AddField("mapPointId", mapPointId);
            json.AddField("levelId", levelId);
            json.AddField("star", star);
            json.AddField("usePets", usePets);
            json.AddField("useSecond", useSecond);
            json.AddField("useStep", useStep);
            json.AddField("useItems", useItems);
            json.AddField("isWin", isWin);
            json.AddField("leftStep", leftStep);
            json.AddField("leftGoals", leftGoals);
            json.AddField("score", score);
            return json;
        }

        public override string ToString()
        {
            return toJson().ToString();
        }
    }

    /// <summary>
    /// 签到日志
    /// </summary>
    public class SignInLog
    {
        public string id;
        public int day;                 //连续的第几天签到
        public int signInId;            //签到时，用于选取奖励的id
        /// <summary>
        /// signTime goes out as a string through Util.d2s and back through Util.j2d, like the other
        /// dates in the account.
        /// </summary>
        public DateTime signTime;        //签到的时间

        public SignInLog() { }

        /// <summary>
        /// Used both for entries in the signInLogs array and, through Account.toSignInLog, for the
        /// single lastSignInLog.
        /// </summary>
        public SignInLog(JSONObject jo)
        {
            jo.GetField(ref id, "id");
            jo.GetField(ref day, "day");
            jo.GetField(ref signInId, "signInId");
            signTime = Util.j2d(jo.GetField("signTime"));
        }

        public JSONObject toJson()
        {
            JSONObject json = new JSONObject();
            json.AddField("id", id);
            json.AddField("day", day);
            json.AddField("signInId", signInId);
            json.AddField("signTime", Util.d2s(signTime));
            return json;
        }

        public override string ToString()
        {
            return toJson().ToString();
        }
    }
}
