// Stand-in for the Armor Blitz game server (absent), written for this project: SendServerRequest, the JSON requests
// of ServerRequestData ({userId, requestID, method, ...data}) answered in the layouts the game's readers parse.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameServerService
    {
        public string SendServerRequest(string sendData)
        {
            return Run(() =>
            {
                JObject req;
                try { req = JObject.Parse(sendData); }
                catch (Exception) { return json(fail(new JObject(), "Request is not JSON")); }

                Player p = player((string)req["userID"] ?? (string)req["userId"]);
                switch ((string)req["requestID"] + "/" + (string)req["method"])
                {
                    case "ACHIEVEMENTS/GetDailyAchievementsForUser": return json(daily_achievements(req, p));
                    case "ACHIEVEMENTS/LogDailyAchievement": return json(log_daily_achievement(req, p));
                    case "DROPTABLE/TABLE_GET": return json(table_get(req, p));
                    case "DROPTABLE/NONE": return json(item_drop(req));
                    case "EVENT/eventInfoForUser": return json(event_info(req, p));
                    case "EVENT/logEventProgress": return json(log_event_progress(req, p));
                    case "BLUE_PRINT/GetTanks": return json(lab_tanks(req, p));
                    case "BLUE_PRINT/BuyTank": return json(lab_buy(req, p));
                    default: return json(fail(req, "Unknown request"));
                }
            });
        }

        static JObject reply(JObject req, bool success)
        {
            return new JObject { ["requestID"] = req["requestID"], ["method"] = req["method"], ["success"] = success };
        }

        static JObject ok(JObject req, JToken resultMsg)
        {
            JObject r = reply(req, true);
            r["resultMsg"] = resultMsg;
            return r;
        }

        static JObject fail(JObject req, string why)
        {
            JObject r = reply(req, false);
            r["resultMsg"] = why;
            return r;
        }

        // A data field sent as a JSON object, or as JSON text in a string ("" or missing gives an empty object).
        static JObject data_object(JToken t)
        {
            if (t is JObject) return (JObject)t;
            string s = t == null ? "" : t.ToString().Trim();
            return s.StartsWith("{") ? JObject.Parse(s) : new JObject();
        }

        static bool to_bool(JToken t)
        {
            bool b;
            return t != null && (bool.TryParse(t.ToString(), out b) ? b : to_int(t) != 0);
        }

        // --- ACHIEVEMENTS: today's daily list for the player, chosen at the first request of the UTC day

        JObject achievement_json(JToken a, Player p)
        {
            return new JObject
            {
                ["id"] = a["id"], ["title"] = a["title"], ["description"] = a["description"],
                ["completed"] = p.dailyProgress[(string)a["id"]], ["required"] = a["required"],
                ["reward"] = a["reward"], ["rewardAmount"] = a["rewardAmount"]
            };
        }

        List<JToken> todays_achievements(Player p, int playerLevel)
        {
            JToken list = data["dailyAchievements"]["list"];
            if (p.dailyDate != today() || p.dailyProgress.Count == 0)
            {
                List<JToken> open = list.Where(a => (int)a["minLevel"] <= playerLevel).ToList();
                int perDay = Math.Min((int)data["dailyAchievements"]["perDay"], open.Count);
                p.dailyDate = today();
                p.dailyProgress.Clear();
                for (int i = 0; i < perDay; i++)
                    p.dailyProgress[(string)open[(day_number() * perDay + i) % open.Count]["id"]] = 0;
            }
            return list.Where(a => p.dailyProgress.ContainsKey((string)a["id"])).ToList();
        }

        JObject daily_achievements(JObject req, Player p)
        {
            JObject r = reply(req, true);
            r["achievements"] = new JArray(todays_achievements(p, to_int(req["playerLevel"])).Select(a => achievement_json(a, p)));
            return r;
        }

        // "completed" is the progress count (or true for done); the reward is mailed when the achievement completes.
        JObject log_daily_achievement(JObject req, Player p)
        {
            JToken a = todays_achievements(p, to_int(req["playerLevel"])).FirstOrDefault(x => (string)x["id"] == (string)req["achievementId"]);
            if (a == null)
                return fail(req, "Not one of today's achievements");
            string id = (string)a["id"];
            int required = (int)a["required"], before = p.dailyProgress[id];
            bool done;
            int count = bool.TryParse((string)req["completed"], out done) ? (done ? required : 0) : to_int(req["completed"]);
            p.dailyProgress[id] = Math.Min(required, Math.Max(before, count));
            bool justCompleted = before < required && p.dailyProgress[id] >= required;
            if (justCompleted)
                p.mail.Add(new Gift { msgName = "Daily Achievement: " + a["title"], msgDesc = (string)a["description"], itemId = (string)a["reward"], itemQuantity = (string)a["rewardAmount"] });

            JObject r = reply(req, true);
            r.Merge(achievement_json(a, p));
            r["justCompleted"] = justCompleted;
            return r;
        }

        // --- DROPTABLE: the daily login calendar (one step per UTC day), and drops rolled from a table

        static JObject reward_json(JToken entry)
        {
            return new JObject { ["itemID"] = entry["itemID"], ["itemType"] = entry["itemType"], ["minValue"] = entry["minValue"], ["maxValue"] = entry["maxValue"] };
        }

        JToken roll(List<JToken> entries)
        {
            int total = entries.Sum(e => e["weight"] == null ? 1 : (int)e["weight"]);
            int pick = random.Next(total);
            foreach (JToken e in entries)
            {
                pick -= e["weight"] == null ? 1 : (int)e["weight"];
                if (pick < 0) return e;
            }
            return entries.Last();
        }

        JObject table_get(JObject req, Player p)
        {
            string tableID = (string)req["tableID"];
            JArray table = data["dropTables"][tableID ?? ""] as JArray;
            if (table == null || table.Count == 0)
                return fail(req, "Unknown table " + tableID);
            if (tableID != "DAILY_CALENDAR")
                return ok(req, new JObject { ["itemReward"] = reward_json(roll(table.ToList())) });
            if (p.calendarDate == today())
                return fail(req, "Daily reward already claimed");
            p.calendarDate = today();
            p.calendarProgress = p.calendarProgress % table.Count + 1;
            return ok(req, new JObject { ["progress"] = p.calendarProgress, ["itemReward"] = reward_json(table[p.calendarProgress - 1]) });
        }

        // dropParameter: {"exclusive": bool, "itemAcquired": [{"itemID"}...]}; exclusive leaves out what was acquired.
        JObject item_drop(JObject req)
        {
            JArray table = data["dropTables"][(string)req["tableID"] ?? ""] as JArray;
            if (table == null || table.Count == 0)
                return fail(req, "Unknown table " + req["tableID"]);
            JObject param = data_object(req["dropParameter"]);
            List<JToken> entries = table.ToList();
            if (to_bool(param["exclusive"]))
            {
                var acquired = new HashSet<string>((param["itemAcquired"] as JArray ?? new JArray()).Select(x => (string)x["itemID"]));
                entries = entries.Where(e => !acquired.Contains((string)e["itemID"])).ToList();
            }
            if (entries.Count == 0)
                return fail(req, "All items of the table have been acquired");
            return ok(req, new JObject { ["itemReward"] = reward_json(roll(entries)) });
        }

        // --- EVENT: the events running now, with the player's progress per clear condition

        List<JToken> active_events()
        {
            return data["events"].Where(e => DateTime.Parse((string)e["eventStart"], CultureInfo.InvariantCulture) <= Now() && Now() < DateTime.Parse((string)e["eventEnd"], CultureInfo.InvariantCulture).AddDays(1)).ToList();
        }

        JObject tracker_bucket(JToken ev, string conditionID, Player p)
        {
            List<JToken> steps = ev["achievementEntry"].Where(a => (string)a["conditionID"] == conditionID).ToList();
            int value;
            p.eventValues.TryGetValue((string)ev["eventID"] + "/" + conditionID, out value);
            return new JObject
            {
                ["conditionID"] = conditionID, ["clearCondition"] = steps[0]["clearCondition"],
                ["curLevel"] = steps.Count(a => (int)a["incReq"] <= value), ["curValue"] = value
            };
        }

        JObject event_info(JObject req, Player p)
        {
            List<JToken> events = active_events();
            if (events.Count == 0)
                return fail(req, "No event running");
            var list = new JArray();
            foreach (JToken ev in events)
            {
                var buckets = new JArray(ev["achievementEntry"].Select(a => (string)a["conditionID"]).Distinct().Select(c => tracker_bucket(ev, c, p)));
                list.Add(new JObject { ["eventInfo"] = ev.DeepClone(), ["userInfo"] = new JObject { ["eventIDRef"] = ev["eventID"], ["progressEntries"] = buckets } });
            }
            return ok(req, new JObject { ["events"] = list });
        }

        // updateRequest: {"conditionID", "increValue"}; applied to the running event that has the condition.
        JObject log_event_progress(JObject req, Player p)
        {
            JObject update = data_object(req["updateRequest"]);
            string conditionID = (string)update["conditionID"];
            JToken ev = active_events().FirstOrDefault(e => e["achievementEntry"].Any(a => (string)a["conditionID"] == conditionID));
            if (ev == null)
                return fail(req, "No running event has condition " + conditionID);
            string key = (string)ev["eventID"] + "/" + conditionID;
            int value;
            p.eventValues.TryGetValue(key, out value);
            p.eventValues[key] = value + to_int(update["increValue"]);

            JObject r = reply(req, true);
            r["eventResponses"] = new JObject { ["resultMsg"] = new JArray(new JObject { ["eventID"] = ev["eventID"], ["trackerBucket"] = tracker_bucket(ev, conditionID, p) }) };
            return r;
        }

        // --- BLUE_PRINT: the research lab's stock for the UTC day, each slot bought once a day

        List<JToken> lab_stock(Player p)
        {
            JArray stock = (JArray)data["researchLab"]["stock"];
            int slots = Math.Min((int)data["researchLab"]["slots"], stock.Count);
            if (p.labDate != today())
            {
                p.labDate = today();
                p.labBought.Clear();
            }
            return Enumerable.Range(0, slots).Select(i => stock[(day_number() * slots + i) % stock.Count]).ToList();
        }

        JObject lab_tanks(JObject req, Player p)
        {
            List<JToken> stock = lab_stock(p);
            var tanks = new JArray(stock.Select((t, i) => new JObject { ["slot"] = i, ["tankID"] = t["tankID"], ["cost"] = t["cost"], ["purchased"] = p.labBought.Contains(i) }));
            return ok(req, new JObject { ["tanks"] = tanks, ["refreshSeconds"] = (int)(Now().Date.AddDays(1) - Now()).TotalSeconds });
        }

        JObject lab_buy(JObject req, Player p)
        {
            List<JToken> stock = lab_stock(p);
            int slot = req["slot"] == null ? -1 : to_int(req["slot"]);
            if (slot < 0 || slot >= stock.Count)
                return fail(req, "No such slot");
            if (p.labBought.Contains(slot))
                return fail(req, "Already bought today");
            p.labBought.Add(slot);
            return ok(req, new JObject { ["slot"] = slot, ["tankID"] = stock[slot]["tankID"], ["cost"] = stock[slot]["cost"] });
        }
    }
}
