/*
 * Keeps the account's event log as one JSON object whose members are arrays named energyLogs,
 * playLogs, signInLogs, eggLogs and payLogs, each created on the first add of that kind. Every add
 * stamps the record with an id from getId and appends its toJson. Account loads the log with
 * readLog and embeds it with writeLog. For an upload it takes the entries with logEntries and
 * later removes just those with clearLog(sent).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Data
{
    public class AccountLog
    {
        /// <summary>
        /// Null until newLog or readLog runs; the add methods and logEntries use it directly.
        /// </summary>
        public static JSONObject log;

        public static void newLog()
        {
            log = new JSONObject();
        }

        public static void readLog(JSONObject json)
        {
            log = json["log"];
            if (log == null)
            {
                log = new JSONObject();
            }
        }

        public static void writeLog(JSONObject json)
        {
            json["log"] = log;
        }

        public static void clearLog()
        {
            log = new JSONObject();
        }

        /// <summary>
        /// The entries the log holds now, as an upload sends them.
        /// </summary>
        public static List<JSONObject> logEntries()
        {
            List<JSONObject> entries = new List<JSONObject>();
            if (log.list != null)
            {
                // Flattens every array member into one list; that list holds the same objects as
                // the arrays, which is what lets clearLog(sent) find them.
                foreach (JSONObject js in log.list)
                {
                    entries.AddRange(js.list);
                }
            }
            return entries;
        }

        /// <summary>
        /// Drops the given entries, once they are uploaded; entries added since stay.
        /// </summary>
        public static void clearLog(List<JSONObject> sent)
        {
            if (log.list != null)
            {
                foreach (JSONObject js in log.list)
                {
                    // Only arrays present now are scanned; an entry added after logEntries ran is
                    // not in sent and stays.
                    js.list.RemoveAll(e => sent.Contains(e));
                }
            }
        }

        public static void addEnergyLog(EnergyLog v)
        {
            string id = getId();
            v.id = id;
            JSONObject js = log["energyLogs"];
            if (js == null)
            {
                js = new JSONObject(JSONObject.Type.ARRAY);
                log["energyLogs"] = js;
            }
            // toJson makes a new object, so later changes to v are not in the log; v.id is set
            // first so the stored entry carries it.
            js.Add(v.toJson());
        }

        public static void addPlayLog(PlayLog v)
        {
            string id = getId();
            v.id = id;
            JSONObject js = log["playLogs"];
            if (js == null)
            {
                js = new JSONObject(JSONObject.Type.ARRAY);
                log["playLogs"] = js;
            }
            js.Add(v.toJson());
        }

        public static void addSignInLog(SignInLog v)
        {
            string id = getId();
            v.id = id;
            JSONObject js = log["signInLogs"];
            if (js == null)
            {
                js = new JSONObject(JSONObject.Type.ARRAY);
                log["signInLogs"] = js;
            }
            js.Add(v.toJson());
        }

        public static void addEggLog(EggLog v)
        {
            string id = getId();
            v.id = id;
            JSONObject js = log["eggLogs"];
            if (js == null)
            {
                js = new JSONObject(JSONObject.Type.ARRAY);
                log["eggLogs"] = js;
            }
            js.Add(v.toJson());
        }

        public static void addPayLog(PayLog v)
        {
            string id = getId();
            v.id = id;
            JSONObject js = log["payLogs"];
            if (js == null)
            {
                js = new JSONObject(JSONObject.Type.ARRAY);
                log["payLogs"] = js;
            }
            js.Add(v.toJson());
        }

        /// <summary>
        /// Starts at 0 and is not stored, so after a restart the clock alone sets the next id; if
        /// two calls read the same millisecond value N, the second returns N + 1.
        /// </summary>
        private static long lastId;

        private static string getId()
        {
            // The time to the millisecond, moved on past the last id so that two logs in the same
            // millisecond still get their own.
            lastId = Math.Max(long.Parse(DateTime.Now.ToString("yyyyMMddHHmmssfff")), lastId + 1);
            return lastId.ToString();
        }
    }
}
