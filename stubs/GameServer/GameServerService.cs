// Stand-in for the Armor Blitz game server (absent), written for this project: answers IArmorBlitzServerServices
// with plain logic over what it stores (in memory, and in the state file when one is given).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using ArmorBlitzServerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Gift
    {
        public string msgName, msgDesc, itemId, itemQuantity;
    }

    public class Player
    {
        public string email, name, saveData = "", mainTankID = "", ipAddress, deviceID, osVersion, deviceToken;
        public int mainTankLevel, maxFriendCount = 20;
        public DateTime lastLogin;
        public bool pushOpt = true;
        public List<string> friends = new List<string>(), friendRequests = new List<string>();
        public List<Gift> mail = new List<Gift>();
        public int calendarProgress;
        public string calendarDate = "", dailyDate = "", labDate = "";
        public Dictionary<string, int> dailyProgress = new Dictionary<string, int>();
        public Dictionary<string, int> eventValues = new Dictionary<string, int>();
        public List<int> labBought = new List<int>();
    }

    public class LeaderboardEntry
    {
        public string userName, tankID = "", lastResetDate = "";
        public int tankLevel, userPt, curPlayerProgress = 1, coreCount;
    }

    public class ServerState
    {
        public Dictionary<string, Player> players = new Dictionary<string, Player>();
        public Dictionary<string, string> names = new Dictionary<string, string>();
        public Dictionary<string, LeaderboardEntry> leaderboard = new Dictionary<string, LeaderboardEntry>();
        public DateTime seasonEnd;
        public List<JObject> pushQueue = new List<JObject>(), receipts = new List<JObject>(), reports = new List<JObject>(), records = new List<JObject>();
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public partial class GameServerService : IArmorBlitzServerServices
    {
        public ServerState state = new ServerState();
        public JObject data;
        public Func<DateTime> Now = () => DateTime.UtcNow;
        readonly string stateFile;
        readonly Random random = new Random();

        public GameServerService(string dataFile, string stateFile)
        {
            data = JObject.Parse(File.ReadAllText(dataFile));
            this.stateFile = stateFile;
            if (stateFile != null && File.Exists(stateFile))
                state = JsonConvert.DeserializeObject<ServerState>(File.ReadAllText(stateFile));
        }

        T Run<T>(Func<T> op)
        {
            lock (state)
            {
                roll_season();
                T result = op();
                if (stateFile != null)
                    File.WriteAllText(stateFile, JsonConvert.SerializeObject(state, Formatting.Indented));
                return result;
            }
        }

        void Run(Action op) { Run(() => { op(); return 0; }); }

        Player player(string email)
        {
            email = email ?? "";
            Player p;
            if (!state.players.TryGetValue(email, out p))
                state.players[email] = p = new Player { email = email };
            return p;
        }

        Player by_name(string name)
        {
            string email;
            return name != null && state.names.TryGetValue(name, out email) ? player(email) : null;
        }

        string today() { return Now().ToString("yyyyMMdd"); }
        int day_number() { return (int)(Now().Date - new DateTime(2000, 1, 1)).TotalDays; }
        static string json(JToken t) { return t.ToString(Formatting.None); }
        static int to_int(JToken t) { int i; return t != null && int.TryParse(t.ToString(), out i) ? i : 0; }

        public void AddGift(string userEmail, Gift gift) { Run(() => player(userEmail).mail.Add(gift)); }

        // --- Session and save

        public bool LogInUser(string userEmail, DateTime timeInput)
        {
            return Run(() =>
            {
                DateTime device = timeInput.Kind == DateTimeKind.Local ? timeInput.ToUniversalTime() : timeInput;
                if (Math.Abs((device - Now()).TotalMinutes) > (double)data["loginToleranceMinutes"])
                    return false;
                player(userEmail).lastLogin = Now();
                return true;
            });
        }

        public bool CreateUserAccount(string userEmail, string userID)
        {
            return Run(() =>
            {
                string owner;
                if (string.IsNullOrEmpty(userID) || state.names.TryGetValue(userID, out owner) && owner != userEmail)
                    return false;
                Player p = player(userEmail);
                if (p.name == null)
                    p.mail.AddRange(data["welcomeMail"].ToObject<List<Gift>>());
                else if (p.name != userID)
                    state.names.Remove(p.name);
                p.name = userID;
                state.names[userID] = userEmail;
                return true;
            });
        }

        public string GetPlayerSaveData(string userEmail, string userID, string deviceID, string androidVer, string ipAddr)
        {
            return Run(() =>
            {
                Player p;
                if (!state.players.TryGetValue(userEmail ?? "", out p))
                    return "";
                p.deviceID = deviceID;
                p.osVersion = androidVer;
                p.ipAddress = ipAddr;
                return p.saveData;
            });
        }

        public void UpdateSaveData(string userEmail, string userName, string mainTankID, int mainTankLevel, int maxFriendCount, string saveData, string playerIPAddr)
        {
            Run(() =>
            {
                Player p = player(userEmail);
                if (!string.IsNullOrEmpty(userName) && !state.names.ContainsKey(userName))
                    state.names[userName] = userEmail;
                if (!string.IsNullOrEmpty(userName) && state.names[userName] == userEmail)
                    p.name = userName;
                p.mainTankID = mainTankID;
                p.mainTankLevel = mainTankLevel;
                p.maxFriendCount = maxFriendCount;
                p.saveData = saveData ?? "";
                p.ipAddress = playerIPAddr;
            });
        }

        public string GetPlayerMailBox(string userEmail)
        {
            return Run(() =>
            {
                Player p = player(userEmail);
                if (p.mail.Count == 0)
                    return "";
                string mail = json(new JObject { ["gifts"] = JArray.FromObject(p.mail) });
                p.mail.Clear();
                return mail;
            });
        }

        // --- Friends (players are named by their userName)

        public string GetUserFriendData(string userID)
        {
            return Run(() =>
            {
                Player me = by_name(userID);
                var friends = new JArray();
                var requests = new JArray();
                foreach (Player f in (me == null ? new List<string>() : me.friends).Select(by_name).Where(f => f != null))
                    friends.Add(new JObject { ["userID"] = f.name, ["tankID"] = f.mainTankID, ["tankLevel"] = f.mainTankLevel,
                        ["timeStamp"] = f.lastLogin.ToString("yyyy-MM-ddTHH:mm:ss"), ["lastUsedTimeStamp"] = 0 });
                foreach (Player f in (me == null ? new List<string>() : me.friendRequests).Select(by_name).Where(f => f != null))
                    requests.Add(new JObject { ["userID"] = f.name, ["tankID"] = f.mainTankID, ["tankLevel"] = f.mainTankLevel });
                return json(new JObject { ["friendList"] = friends, ["friendReqList"] = requests });
            });
        }

        // 0 sent, 1 no such player, 2 already friends, 3 already requested, 4 friend list full, 5 own name.
        public int SendFriendRequest(string userID, string reqID)
        {
            return Run(() =>
            {
                Player me = by_name(userID), target = by_name(reqID);
                if (me == null || target == null) return 1;
                if (me == target) return 5;
                if (me.friends.Contains(reqID)) return 2;
                if (target.friendRequests.Contains(userID)) return 3;
                if (me.friends.Count >= me.maxFriendCount) return 4;
                target.friendRequests.Add(userID);
                return 0;
            });
        }

        // 0 confirmed, 1 no such request, 4 a friend list is full.
        public int ConfirmFriendRequest(string userID, string reqID)
        {
            return Run(() =>
            {
                Player me = by_name(userID), other = by_name(reqID);
                if (me == null || other == null || !me.friendRequests.Contains(reqID)) return 1;
                if (me.friends.Count >= me.maxFriendCount || other.friends.Count >= other.maxFriendCount) return 4;
                me.friendRequests.Remove(reqID);
                other.friendRequests.Remove(userID);
                me.friends.Add(reqID);
                other.friends.Add(userID);
                return 0;
            });
        }

        public void RejectFriendRequest(string userID, string targetID)
        {
            Run(() => { Player me = by_name(userID); if (me != null) me.friendRequests.Remove(targetID); });
        }

        public bool DeleteFriend(string userID, string targetID)
        {
            return Run(() =>
            {
                Player me = by_name(userID), other = by_name(targetID);
                bool removed = me != null && me.friends.Remove(targetID);
                if (other != null) other.friends.Remove(userID);
                return removed;
            });
        }

        public bool CheckFriendReqExists(string userID)
        {
            return Run(() => { Player me = by_name(userID); return me != null && me.friendRequests.Count > 0; });
        }

        public string GetFriendList(int userLevel)
        {
            return Run(() => json(new JObject { ["friendList"] = new JArray(state.players.Values
                .Where(p => p.name != null && Math.Abs(p.mainTankLevel - userLevel) <= 5)
                .Select(p => new JObject { ["userID"] = p.name, ["tankID"] = p.mainTankID, ["tankLevel"] = p.mainTankLevel })) }));
        }

        // --- PvE leaderboard (by userName; a season ends every seasonDays, paying cores by rank percentile)

        void roll_season()
        {
            int days = (int)data["leaderboard"]["seasonDays"];
            if (state.seasonEnd == default(DateTime))
                state.seasonEnd = Now().Date.AddDays(days);
            while (Now() >= state.seasonEnd)
            {
                List<LeaderboardEntry> ranked = ranking();
                for (int i = 0; i < ranked.Count; i++)
                {
                    int percent = (int)Math.Ceiling((i + 1) * 100.0 / ranked.Count);
                    JToken reward = data["leaderboard"]["rewards"].FirstOrDefault(r => percent <= (int)r["topPercent"]);
                    ranked[i].coreCount += reward == null ? 0 : (int)reward["cores"];
                }
                foreach (LeaderboardEntry e in state.leaderboard.Values)
                {
                    e.userPt = 0;
                    e.curPlayerProgress = 1;
                }
                state.seasonEnd = state.seasonEnd.AddDays(days);
            }
        }

        List<LeaderboardEntry> ranking()
        {
            return state.leaderboard.Values.Where(e => e.userPt > 0).OrderByDescending(e => e.userPt).ThenBy(e => e.userName, StringComparer.Ordinal).ToList();
        }

        JObject leaderboard_json(LeaderboardEntry e, List<LeaderboardEntry> ranked)
        {
            int rank = ranked.IndexOf(e) + 1;
            return new JObject
            {
                ["userName"] = e.userName, ["tankID"] = e.tankID, ["tankLevel"] = e.tankLevel, ["userPt"] = e.userPt,
                ["userRank"] = rank > 0 ? rank : -1, ["curPlayerProgress"] = e.curPlayerProgress,
                ["userPercentile"] = rank > 0 ? (int)Math.Ceiling(rank * 100.0 / ranked.Count) : -1,
                ["lastResetDate"] = e.lastResetDate, ["coreCount"] = e.coreCount
            };
        }

        LeaderboardEntry entry(string userName)
        {
            LeaderboardEntry e;
            if (!state.leaderboard.TryGetValue(userName ?? "", out e))
                e = new LeaderboardEntry { userName = userName ?? "" };
            return e;
        }

        public void SendLeaderboardResult(string userData)
        {
            Run(() =>
            {
                JObject r = JObject.Parse(userData);
                string name = (string)r["userName"];
                if (string.IsNullOrEmpty(name)) return;
                LeaderboardEntry e = entry(name);
                if (!state.leaderboard.ContainsKey(name))
                    e.lastResetDate = today();
                state.leaderboard[name] = e;
                e.tankID = (string)r["tankID"] ?? "";
                e.tankLevel = to_int(r["tankLevel"]);
                e.userPt += to_int(r["userPt"]);
                e.curPlayerProgress += to_int(r["curPlayerProgress"]);
            });
        }

        public string GetLeaderboardData(string userID)
        {
            return Run(() => json(leaderboard_json(entry(userID), ranking())));
        }

        public string ResetPlayerProgress(string userName)
        {
            return Run(() =>
            {
                LeaderboardEntry e = entry(userName);
                if (state.leaderboard.ContainsKey(e.userName) && string.CompareOrdinal(e.lastResetDate, today()) < 0)
                {
                    e.curPlayerProgress = 1;
                    e.lastResetDate = today();
                }
                return json(leaderboard_json(e, ranking()));
            });
        }

        public string GetTopLeaderboardData(int basePlacement)
        {
            return Run(() =>
            {
                List<LeaderboardEntry> ranked = ranking();
                return json(new JObject { ["userData"] = new JArray(ranked.Skip(Math.Max(0, basePlacement)).Take(4).Select(e => leaderboard_json(e, ranked))) });
            });
        }

        public TimeSpan GetLeaderboardRemainingTime()
        {
            return Run(() => state.seasonEnd - Now());
        }

        public int GetLeaderboardReward(string userName)
        {
            return Run(() =>
            {
                LeaderboardEntry e = entry(userName);
                int cores = e.coreCount;
                e.coreCount = 0;
                return cores;
            });
        }

        // --- Push notifications

        public void UpdatePushNotificationOpt(string userID, bool userOpt) { Run(() => player(userID).pushOpt = userOpt); }

        public bool GetPlayerNotificationOpt(string userID) { return Run(() => player(userID).pushOpt); }

        public string register_device(string gameUserID, string deviceRegistrationID)
        {
            return Run(() =>
            {
                player(gameUserID).deviceToken = deviceRegistrationID;
                record("device", new JObject { ["userID"] = gameUserID, ["token"] = deviceRegistrationID });
                return "device/" + gameUserID + "/" + deviceRegistrationID;
            });
        }

        string queue_push(string userID, string key, DateTime time, string msg)
        {
            state.pushQueue.RemoveAll(n => (string)n["pushNotificationKey"] == key);
            state.pushQueue.Add(new JObject { ["userID"] = userID, ["pushNotificationKey"] = key, ["timeStamp"] = time, ["msg"] = msg, ["deviceToken"] = player(userID).deviceToken });
            return key;
        }

        public string queue_push_notification(string userName, string deviceARN, DateTime timeTrigger, string pushMsg, int pushID)
        {
            return Run(() => queue_push(userName, userName + "_" + pushID, timeTrigger, pushMsg));
        }

        public void queue_push_notification_data(PushNotificationData pushDataObj)
        {
            Run(() => queue_push(pushDataObj.userID, pushDataObj.pushNotificationKey, pushDataObj.timeStamp, pushDataObj.msg));
        }

        public void RemovePushNotification(string userID, string notificationID)
        {
            Run(() => state.pushQueue.RemoveAll(n => (string)n["userID"] == userID && (string)n["pushNotificationKey"] == notificationID));
        }

        // --- Reports kept as they come

        void record(string kind, JObject fields) { fields["kind"] = kind; fields["time"] = Now(); state.records.Add(fields); }

        public void SendReceiptVerification(string transactionID, string userID, string receipt)
        {
            Run(() => state.receipts.Add(new JObject { ["transactionID"] = transactionID, ["userID"] = userID, ["receipt"] = receipt, ["time"] = Now() }));
        }

        public void SendExceptionReport(string userID, string exceptionDescription, Exception e)
        {
            Run(() => state.reports.Add(new JObject { ["userID"] = userID, ["description"] = exceptionDescription, ["exception"] = e == null ? "" : e.ToString(), ["time"] = Now() }));
        }

        public void SendBattleEngageData(string userEmailInput, string battleInput, Dictionary<string, int> tankInput)
        {
            Run(() => record("battleEngage", new JObject { ["userEmail"] = userEmailInput, ["battle"] = battleInput, ["tanks"] = JObject.FromObject(tankInput ?? new Dictionary<string, int>()) }));
        }

        public void SendBattleResultData(string s_userEmailInput, string s_battleNameInput, bool b_winInput)
        {
            Run(() => record("battleResult", new JObject { ["userEmail"] = s_userEmailInput, ["battle"] = s_battleNameInput, ["win"] = b_winInput }));
        }

        public void SendTileClearData(string s_userEmail, string s_tileID)
        {
            Run(() => record("tileClear", new JObject { ["userEmail"] = s_userEmail, ["tileID"] = s_tileID }));
        }

        public void StoreTankDropData(string tableID, string droppedTank)
        {
            Run(() => record("tankDrop", new JObject { ["tableID"] = tableID, ["tank"] = droppedTank }));
        }

        public void UploadBanData(string banData) { Run(() => record("ban", new JObject { ["data"] = banData })); }

        public void UploadDevSaveFile(string userID, string saveFile) { Run(() => record("devSave", new JObject { ["userID"] = userID, ["save"] = saveFile })); }

        // --- Status and the template operations

        public string GetServerStatus(string serverRef)
        {
            return Run(() =>
            {
                DateTime now = Now();
                JObject status = (JObject)data["servers"][serverRef ?? ""]?.DeepClone() ?? new JObject { ["ServerUp"] = false };
                status["Year"] = now.Year;
                status["Month"] = now.Month;
                status["Day"] = now.Day;
                status["Hour"] = now.Hour;
                status["Minute"] = now.Minute;
                status["Second"] = now.Second;
                return json(status);
            });
        }

        public string GetData(int value) { return value.ToString(); }

        public CompositeType GetDataUsingDataContract(CompositeType composite) { return composite; }
    }
}
