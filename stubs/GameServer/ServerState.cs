// Stand-in for the game's server (HTTP API), in memory on 127.0.0.1: the state it keeps.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// One player, known by the device id the game sends (uid given 1, 2, 3… at first sight).
    /// </summary>
    public class User
    {
        public int Uid;
        public string Device;
        public string Name;
        public string Avatar = "1";
        public string PhoneIp = "127.0.0.1";
        public int Gold = ServerState.StartGold;
        public DateTime LastRename = DateTime.MinValue;
        /// <summary>Levels passed: mode (GameMain.curretModeInt 0..7) → level numbers (1-based).</summary>
        public Dictionary<int, HashSet<int>> Passed = new Dictionary<int, HashSet<int>>();
        public int DuelScore, DuelWins, DuelGames;
        public DateTime AdDate;
        public int AdsToday;

        public UserInfo ToUserInfo()
        {
            return new UserInfo { uid = Uid, nikename = Name, phoneip = PhoneIp, avatar = Avatar, glod = Gold };
        }
    }

    public class Mail
    {
        public int Id, Uid, Gold;
        public string Head, Text;
        public DateTime Sent;
        public bool Opened, Received, Deleted;
    }

    /// <summary>A user's best time (seconds) on one hourly level.</summary>
    public class HourlyResult
    {
        public int Uid, Type, Nid, Time;
        public DateTime At;
    }

    public class Comment
    {
        public int Uid;
        public string Name, Text;
        public DateTime At;
    }

    /// <summary>
    /// Everything the server knows. Every public method takes the lock (Sync), so a duel server in
    /// the same process may call them from its own threads; hold Sync yourself to do several at once.
    /// </summary>
    public class ServerState
    {
        public const int StartGold = 100, WelcomeGold = 50, TipCost = 10, AdGold = 20, AdsPerDay = 3;
        public const int HourlyTypes = 5, HourlyLevels = 24, PageSize = 10, MailDays = 30;
        public static readonly TimeSpan RenameWait = TimeSpan.FromMinutes(5);

        public readonly object Sync = new object();
        public readonly List<User> Users = new List<User>();
        public readonly List<Mail> Mails = new List<Mail>();
        public readonly List<HourlyResult> Hourly = new List<HourlyResult>();
        public readonly List<Comment> Comments = new List<Comment>();
        private int nextMailId = 1;

        /// <summary>The user of a device id, created (with a welcome mail) at first sight.</summary>
        public User UserByDevice(string device)
        {
            lock (Sync)
            {
                device = device ?? string.Empty;
                User u = Users.Find(x => x.Device == device);
                if (u != null) return u;
                u = new User { Uid = Users.Count + 1, Device = device };
                u.Name = "玩家" + u.Uid;
                Users.Add(u);
                AddMail(u.Uid, "欢迎来到数独大作战", "欢迎你，" + u.Name + "！送上" + WelcomeGold + "金币，祝你玩得开心。", WelcomeGold);
                return u;
            }
        }

        public User FindUid(int uid)
        {
            lock (Sync) return Users.Find(x => x.Uid == uid);
        }

        /// <summary>Adds delta (may be negative) to a user's gold; false for an unknown uid or too little gold.</summary>
        public bool AddGold(int uid, int delta)
        {
            lock (Sync)
            {
                User u = FindUid(uid);
                if (u == null || u.Gold + delta < 0) return false;
                u.Gold += delta;
                return true;
            }
        }

        /// <summary>Records one finished duel for the duel ranking.</summary>
        public void RecordDuel(int uid, bool won, int scoreDelta)
        {
            lock (Sync)
            {
                User u = FindUid(uid);
                if (u == null) return;
                u.DuelGames++;
                if (won) u.DuelWins++;
                u.DuelScore = Math.Max(0, u.DuelScore + scoreDelta);
            }
        }

        public int AddMail(int uid, string head, string text, int gold)
        {
            lock (Sync)
            {
                Mails.Add(new Mail { Id = nextMailId, Uid = uid, Head = head, Text = text, Gold = gold, Sent = DateTime.Now });
                return nextMailId++;
            }
        }

        public List<Mail> MailsOf(int uid)
        {
            lock (Sync) return Mails.FindAll(m => m.Uid == uid && !m.Deleted);
        }

        /// <summary>Mails still waiting: a gold mail not yet received, or a plain mail not yet opened.</summary>
        public int PendingMails(int uid)
        {
            lock (Sync) return MailsOf(uid).Count(m => m.Gold > 0 ? !m.Received : !m.Opened);
        }

        /// <summary>Levels passed, all modes together (the guoguan score).</summary>
        public int PassScore(User u)
        {
            lock (Sync) return u.Passed.Values.Sum(s => s.Count);
        }

        /// <summary>The highest level number passed in a mode, 0 for none.</summary>
        public int PassMax(User u, int mode)
        {
            lock (Sync) return u.Passed.TryGetValue(mode, out HashSet<int> s) && s.Count > 0 ? s.Max() : 0;
        }

        /// <summary>Hourly points: (type + 1) * 10 for each hourly level finished.</summary>
        public int HourScore(User u)
        {
            lock (Sync) return Hourly.Where(r => r.Uid == u.Uid).Sum(r => (r.Type + 1) * 10);
        }

        /// <summary>Users ordered by a score, highest first, ties by uid; rank = position + 1.</summary>
        public List<User> Ranking(Func<User, int> score, Func<User, int> then = null)
        {
            lock (Sync)
            {
                return Users.OrderByDescending(score).ThenByDescending(then ?? (u => 0)).ThenBy(u => u.Uid).ToList();
            }
        }

        public List<User> PassRanking() { return Ranking(PassScore); }
        public List<User> HourRanking() { return Ranking(HourScore); }
        public List<User> DuelRanking() { return Ranking(u => u.DuelScore, u => u.DuelWins); }

        /// <summary>The map seed of hourly level nid (1..HourlyLevels) of a type (0..4); a fixed formula, so search and list agree.</summary>
        public static int LevelCode(int type, int nid)
        {
            return (type + 1) * 100000 + nid * 7919 % 100000;
        }

        public static bool IsHourlyLevel(int type, int nid)
        {
            return type >= 0 && type < HourlyTypes && nid >= 1 && nid <= HourlyLevels;
        }

        /// <summary>The nid of a type's level with this code, 0 for none.</summary>
        public static int NidOfCode(int type, int code)
        {
            for (int nid = 1; nid <= HourlyLevels; nid++)
                if (LevelCode(type, nid) == code) return nid;
            return 0;
        }

        /// <summary>Results of one hourly level, fastest first (earlier first on a tie).</summary>
        public List<HourlyResult> Results(int type, int nid)
        {
            lock (Sync) return Hourly.Where(r => r.Type == type && r.Nid == nid).OrderBy(r => r.Time).ThenBy(r => r.At).ToList();
        }

        /// <summary>Keeps a user's best time on an hourly level; true when it was the first finish.</summary>
        public bool RecordHourly(int uid, int type, int nid, int time)
        {
            lock (Sync)
            {
                HourlyResult r = Hourly.Find(x => x.Uid == uid && x.Type == type && x.Nid == nid);
                if (r == null)
                {
                    Hourly.Add(new HourlyResult { Uid = uid, Type = type, Nid = nid, Time = time, At = DateTime.Now });
                    return true;
                }
                if (time < r.Time)
                {
                    r.Time = time;
                    r.At = DateTime.Now;
                }
                return false;
            }
        }

        /// <summary>Ads the user may still watch today.</summary>
        public int AdsLeft(User u)
        {
            lock (Sync) return u.AdDate == DateTime.Today ? Math.Max(0, AdsPerDay - u.AdsToday) : AdsPerDay;
        }

        public static string TimeText(int seconds)
        {
            return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }
    }
}
