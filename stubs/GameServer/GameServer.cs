// Stand-in for the game's server (HTTP API), in memory on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace GameServerStandIn
{
    /// <summary>
    /// The game's HTTP API: POST http://HOST:PORT/name with a MessageData body, answered with
    /// MessageData bytes computed from the request and State. Names the game does not reach get 404.
    /// </summary>
    public partial class GameServer
    {
        private readonly string host;
        private readonly int httpPort;
        private readonly Dictionary<string, Func<Call, byte[]>> handlers;
        private HttpListener listener;
        private volatile bool testOpen;

        /// <summary>Users, mails, results; a duel server in this process looks users up and pays gold here.</summary>
        public ServerState State { get; } = new ServerState();

        public string Host { get { return host; } }

        public GameServer(string host = "127.0.0.1", int httpPort = 8080)
        {
            this.host = host;
            this.httpPort = httpPort;
            handlers = new Dictionary<string, Func<Call, byte[]>>
            {
                ["login"] = Login, ["mailsGlodNotice"] = MailsGlodNotice, ["levelfinish"] = LevelFinish,
                ["Wholechalleing"] = HourlyFinish, ["tipGlod"] = TipGold, ["changePic"] = ChangePic,
                ["fixRank"] = FixRank, ["myRank"] = MyDuelRank, ["versusRank"] = VersusRank,
                ["pageMail"] = PageMail, ["receiveGlod"] = ReceiveGold, ["commenting"] = Commenting,
                ["commentpage"] = CommentPage, ["sexname"] = Rename, ["lookAdNum"] = LookAdNum,
                ["adManager"] = AdManager, ["verRank"] = VerRankRows, ["MyRank"] = MyTimeRow,
                ["MyTimeRank"] = c => MyPage(c, State.HourRanking, TimeRow, "hourly"),
                ["levelTimeRank"] = c => RankPage(c, State.HourRanking, TimeRow),
                ["userpassrank"] = c => MyPage(c, State.PassRanking, PassRow, "pass"),
                ["rankpass"] = c => RankPage(c, State.PassRanking, PassRow), ["usermessage"] = MyPassRow, ["searchwholelevel"] = SearchHourly,
                ["Wholechallengelevel"] = HourlyLevels,
            };
        }

        /// <summary>Lets login answer with the user's UserInfo. Only an in-process call (a test) opens it.</summary>
        public void OpenTestPeriod()
        {
            testOpen = true;
        }

        // Hooks for the duel servers, implemented in MatchServer.cs.
        partial void StartDuelServers();
        partial void StopDuelServers();

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://" + host + ":" + httpPort + "/");
            listener.Start();
            HttpListener l = listener;
            Task.Run(() => Loop(l));
            StartDuelServers();
        }

        public void Stop()
        {
            StopDuelServers();
            HttpListener l = listener;
            listener = null;
            if (l == null) return;
            try { l.Stop(); l.Close(); } catch (ObjectDisposedException) { }
        }

        private async Task Loop(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync(); }
                catch (Exception) { break; }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        /// <summary>One request: its reader, who sent it and what the reply says, for the log line.</summary>
        private class Call
        {
            public MessageData In;
            public string Who = "-";
            public string Summary;
        }

        private void Serve(HttpListenerContext ctx)
        {
            string name = ctx.Request.Url.AbsolutePath.Trim('/');
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                ctx.Request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            Call call = new Call { In = MessageData.CreateMessage(body) };
            byte[] reply = new byte[0];
            int status = 200;
            if (!handlers.TryGetValue(name, out Func<Call, byte[]> handler))
            {
                status = 404;
                call.Summary = "not served (404)";
            }
            else
            {
                try
                {
                    lock (State.Sync) reply = handler(call);
                }
                catch (Exception e)
                {
                    status = 400;
                    reply = new byte[0];
                    call.Summary = "bad request (" + e.GetType().Name + ")";
                }
            }
            Console.WriteLine("[server] " + name + " from " + call.Who + " -> " + (call.Summary ?? (reply.Length == 0 ? "empty" : reply.Length + " bytes")));
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "application/octet-stream";
                ctx.Response.ContentLength64 = reply.Length;
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        // ---- reply helpers ----

        private static byte[] Int(Call c, int value, string what = null)
        {
            c.Summary = c.Summary ?? ((what == null ? "" : what + " ") + value);
            MessageData m = new MessageData();
            m.AddInt(value);
            return m.ToDataBytes();
        }

        private static byte[] Obj(Call c, object value, string what)
        {
            c.Summary = c.Summary ?? what;
            MessageData m = new MessageData();
            m.AddObject(value);
            return m.ToDataBytes();
        }

        private static byte[] Empty(Call c, string why)
        {
            c.Summary = "empty (" + why + ")";
            return new byte[0];
        }

        /// <summary>Reads the device id string that starts most requests; the user is created at first sight.</summary>
        private User Device(Call c)
        {
            User u = State.UserByDevice(c.In.GetString());
            c.Who = u.Device + "/" + u.Uid;
            return u;
        }

        private User ByUid(Call c, int uid)
        {
            User u = State.FindUid(uid);
            c.Who = u == null ? "unknown uid " + uid : u.Device + "/" + uid;
            return u;
        }

        private static int Rank(List<User> ranking, User u)
        {
            return ranking.IndexOf(u) + 1;
        }

        private static int PageOf(int rank)
        {
            return (rank - 1) / ServerState.PageSize + 1;
        }

        /// <summary>Rows of a 1-based page of ten, each with its 1-based rank.</summary>
        private static List<T> Page<T>(List<User> ranking, int page, Func<User, int, T> row)
        {
            int first = (Math.Max(page, 1) - 1) * ServerState.PageSize;
            List<T> rows = new List<T>();
            for (int i = first; i < ranking.Count && i < first + ServerState.PageSize; i++) rows.Add(row(ranking[i], i + 1));
            return rows;
        }

        // ---- account ----

        /// <summary>The test-period expiry check: 4 bytes (period over) unless OpenTestPeriod was called.</summary>
        private byte[] Login(Call c)
        {
            User u = Device(c);
            if (!testOpen) return Int(c, 0, "test period ended:");
            return Obj(c, u.ToUserInfo(), "UserInfo " + u.Name + " gold " + u.Gold);
        }

        private byte[] MailsGlodNotice(Call c)
        {
            User u = Device(c);
            int mails = State.PendingMails(u.Uid), pass = State.PassScore(u), hour = State.HourScore(u);
            MessageData m = new MessageData();
            m.AddInt(mails);
            m.AddInt(u.Gold);
            m.AddInt(pass);
            m.AddInt(hour);
            c.Summary = "mails " + mails + ", gold " + u.Gold + ", passed " + pass + ", hourly " + hour;
            return m.ToDataBytes();
        }

        private byte[] ChangePic(Call c)
        {
            User u = Device(c);
            if (!int.TryParse(c.In.GetString(), out int n) || n < 1) return Int(c, -1, "bad avatar:");
            u.Avatar = n.ToString();
            return Int(c, 1, "avatar " + u.Avatar + ":");
        }

        /// <summary>-1 within five minutes of the last rename or for a blank/too long name, else stored and 1.</summary>
        private byte[] Rename(Call c)
        {
            User u = Device(c);
            string name = (c.In.GetString() ?? string.Empty).Trim();
            if (name.Length == 0 || name.Length > 12) return Int(c, -1, "bad name:");
            if (DateTime.Now - u.LastRename < ServerState.RenameWait) return Int(c, -1, "renamed within 5 minutes:");
            u.Name = name;
            u.LastRename = DateTime.Now;
            return Int(c, 1, "name " + name + ":");
        }

        // ---- gold ----

        private static int LevelGold(int mode)
        {
            return 5 * (mode + 1);
        }

        /// <summary>Gold for a level, paid the first time only; the second time an empty reply.</summary>
        private byte[] LevelFinish(Call c)
        {
            User u = Device(c);
            int mode = c.In.GetInt(), level = c.In.GetInt();
            if (mode < 0 || mode > 7 || level < 1) return Empty(c, "no such level " + mode + "/" + level);
            if (!u.Passed.TryGetValue(mode, out HashSet<int> set)) u.Passed[mode] = set = new HashSet<int>();
            if (!set.Add(level)) return Empty(c, "mode " + mode + " level " + level + " already passed");
            u.Gold += LevelGold(mode);
            return Int(c, LevelGold(mode), "mode " + mode + " level " + level + ", gold " + u.Gold + ", paid");
        }

        private byte[] TipGold(Call c)
        {
            User u = ByUid(c, c.In.GetInt());
            if (u == null || u.Gold < ServerState.TipCost) return Int(c, -1, "too little gold:");
            u.Gold -= ServerState.TipCost;
            return Int(c, 1, "hint bought, gold " + u.Gold + ":");
        }

        private byte[] LookAdNum(Call c)
        {
            User u = Device(c);
            int left = State.AdsLeft(u);
            return left > 0 ? Int(c, 2, left + " ads left, YZAD:") : Int(c, -1, "no ads left today:");
        }

        private byte[] AdManager(Call c)
        {
            int uid = c.In.GetInt();
            string device = c.In.GetString();
            User u = ByUid(c, uid) ?? State.UserByDevice(device);
            c.Who = u.Device + "/" + u.Uid;
            if (State.AdsLeft(u) == 0) return Int(c, -1, "no ads left today:");
            if (u.AdDate != DateTime.Today)
            {
                u.AdDate = DateTime.Today;
                u.AdsToday = 0;
            }
            u.AdsToday++;
            u.Gold += ServerState.AdGold;
            return Int(c, ServerState.AdGold, "ad " + u.AdsToday + " today, gold " + u.Gold + ", reward");
        }

        // ---- mail ----

        private byte[] PageMail(Call c)
        {
            User u = ByUid(c, c.In.GetInt());
            c.In.GetInt();
            List<Mail> mails = u == null ? new List<Mail>() : State.MailsOf(u.Uid);
            if (mails.Count == 0) return Empty(c, "no mail");
            List<MailMsg> list = mails.Select(m => new MailMsg
            {
                id = m.Id, mailHead = m.Head, mailText = m.Text, isIncludeGlod = m.Received ? 0 : m.Gold,
                exisTime = Math.Max(1, ServerState.MailDays - (DateTime.Now - m.Sent).Days),
            }).ToList();
            return Obj(c, list, list.Count + " mails");
        }

        /// <summary>op 0 open (1), 1 receive (the gold, once; else empty), 2 delete (1).</summary>
        private byte[] ReceiveGold(Call c)
        {
            int id = c.In.GetInt(), op = c.In.GetInt();
            Mail m = State.Mails.Find(x => x.Id == id && !x.Deleted);
            c.Who = "mail " + id + (m == null ? "" : " of uid " + m.Uid);
            if (m == null) return Empty(c, "no such mail");
            if (op == 0)
            {
                m.Opened = true;
                return Int(c, 1, "opened:");
            }
            if (op == 1)
            {
                if (m.Gold <= 0 || m.Received) return Empty(c, "nothing to receive");
                m.Received = m.Opened = true;
                State.AddGold(m.Uid, m.Gold);
                return Int(c, m.Gold, "received, gold " + State.FindUid(m.Uid).Gold + ", got");
            }
            if (op == 2)
            {
                m.Deleted = true;
                return Int(c, 1, "deleted:");
            }
            return Empty(c, "unknown op " + op);
        }

        // ---- feedback ----

        private byte[] Commenting(Call c)
        {
            User u = Device(c);
            string text = c.In.GetString();
            if (string.IsNullOrWhiteSpace(text)) return Int(c, -1, "empty comment:");
            State.Comments.Add(new Comment { Uid = u.Uid, Name = u.Name, Text = text, At = DateTime.Now });
            return Int(c, 1, "stored comment " + State.Comments.Count + ":");
        }

        private byte[] CommentPage(Call c)
        {
            Device(c);
            List<UserComment2> list = State.Comments.OrderByDescending(x => x.At).Take(50).Select(x => new UserComment2
            {
                name = x.Name, time = x.At.ToString("yyyy-MM-dd HH:mm:ss"), commentext = x.Text,
            }).ToList();
            return Obj(c, list, list.Count + " comments");
        }

        // ---- duel ranking (score, then wins) ----

        private Versus2 DuelRow(User u, int rank)
        {
            return new Versus2 { rankNum = rank, uid = u.Uid, name = u.Name, avatar = u.Avatar, score = u.DuelScore, num = u.DuelWins };
        }

        /// <summary>A page of ten; page is 0 while more rows follow (the client then shows "查看更多"), else this last page's number.</summary>
        private byte[] DuelPage(Call c, int page)
        {
            List<User> ranking = State.DuelRanking();
            page = Math.Max(page, 1);
            Versus3 v = new Versus3 { list = Page(ranking, page, DuelRow) };
            v.page = ranking.Count > page * ServerState.PageSize ? 0 : page;
            return Obj(c, v, "duel page " + page + ": " + v.list.Count + " rows, more " + (v.page == 0));
        }

        private byte[] FixRank(Call c)
        {
            User u = Device(c);
            Versus2 row = DuelRow(u, Rank(State.DuelRanking(), u));
            return Obj(c, row, "duel rank " + row.rankNum + " score " + row.score + " wins " + row.num);
        }

        private byte[] MyDuelRank(Call c)
        {
            User u = Device(c);
            return DuelPage(c, PageOf(Rank(State.DuelRanking(), u)));
        }

        private byte[] VersusRank(Call c)
        {
            Device(c);
            return DuelPage(c, c.In.GetInt());
        }

        /// <summary>The caller's duel rank (0 before any duel) and the gold that rank earns.</summary>
        private byte[] VerRankRows(Call c)
        {
            User u = Device(c);
            int rank = u.DuelGames > 0 ? Rank(State.DuelRanking(), u) : 0;
            int reward = rank == 1 ? 300 : rank == 2 ? 200 : rank == 3 ? 100 : rank >= 4 && rank <= 10 ? 50 : 0;
            List<VerRank> rows = new List<VerRank> { new VerRank { rank = rank, num = reward } };
            return Obj(c, rows, "rank " + rank + " reward " + reward);
        }

        // ---- hourly-time ranking (hourly points) ----

        private Leveltime TimeRow(User u, int rank)
        {
            return new Leveltime { index = rank, uid = u.Uid, name = u.Name, pic = u.Avatar, score = State.HourScore(u) };
        }

        private byte[] MyTimeRow(Call c)
        {
            User u = Device(c);
            Leveltime row = TimeRow(u, Rank(State.HourRanking(), u));
            return Obj(c, row, "hourly rank " + row.index + " score " + row.score);
        }


        // ---- levels-passed ranking ----

        private RankUserLevel PassRow(User u, int rank)
        {
            return new RankUserLevel
            {
                index = rank, uid = u.Uid, nikename = u.Name, avatar = u.Avatar, score = State.PassScore(u),
                sigong = State.PassMax(u, 0), liugong = State.PassMax(u, 1), putong = State.PassMax(u, 2), zhuanjia = State.PassMax(u, 3),
                dashi = State.PassMax(u, 4), daoshi = State.PassMax(u, 5), yinshi = State.PassMax(u, 6), guoshou = State.PassMax(u, 7),
            };
        }

        private byte[] MyPassRow(Call c)
        {
            User u = Device(c);
            RankUserLevel row = PassRow(u, Rank(State.PassRanking(), u));
            return Obj(c, row, "pass rank " + row.index + " score " + row.score);
        }

        // ---- the hourly-time and levels-passed rankings' pages ----

        /// <summary>The page of ten that holds the caller's row.</summary>
        private byte[] MyPage<T>(Call c, Func<List<User>> ranking, Func<User, int, T> row, string what)
        {
            User u = Device(c);
            List<User> users = ranking();
            int page = PageOf(Rank(users, u));
            List<T> rows = Page(users, page, row);
            return Obj(c, rows, what + " page " + page + ": " + rows.Count + " rows");
        }

        /// <summary>The page of ten the request names.</summary>
        private byte[] RankPage<T>(Call c, Func<List<User>> ranking, Func<User, int, T> row)
        {
            int page = c.In.GetInt();
            c.Who = "page " + page;
            List<T> rows = Page(ranking(), page, row);
            return Obj(c, rows, rows.Count + " rows");
        }

        // ---- hourly challenge levels: per type 0..4, nid 1..24, map seed ServerState.LevelCode ----

        /// <summary>Records a finished hourly level (found by its code, else by type and nid); 1 recorded, -1 no such level.</summary>
        private byte[] HourlyFinish(Call c)
        {
            User u = Device(c);
            int time = c.In.GetInt(), code = c.In.GetInt(), type = c.In.GetInt();
            c.In.GetString();
            int nid = c.In.GetInt();
            int byCode = ServerState.NidOfCode(type, code);
            if (byCode != 0) nid = byCode;
            if (!ServerState.IsHourlyLevel(type, nid) || time < 0) return Int(c, -1, "no hourly level " + type + "/" + nid + ":");
            bool first = State.RecordHourly(u.Uid, type, nid, time);
            return Int(c, 1, "hourly " + type + "/" + nid + " in " + ServerState.TimeText(time) + (first ? " (first)" : "") + ", score " + State.HourScore(u) + ":");
        }

        private byte[] SearchHourly(Call c)
        {
            User u = Device(c);
            int type = c.In.GetInt();
            string typed = (c.In.GetString() ?? string.Empty).Trim().TrimStart('#');
            if (!int.TryParse(typed, out int nid) || !ServerState.IsHourlyLevel(type, nid)) return Int(c, -1, "no level " + type + "/" + typed + ":");
            return Int(c, ServerState.LevelCode(type, nid), "level " + type + "/" + nid + " code");
        }

        private static IntlevelRank HourlyRow(HourlyResult r, int index, ServerState s)
        {
            User u = s.FindUid(r.Uid);
            return new IntlevelRank { index = index, uid = r.Uid, nikename = u.Name, avatar = u.Avatar, time = ServerState.TimeText(r.Time) };
        }

        /// <summary>A page of ten levels of a type: each with the caller's state ("0" or time), the best three and the caller's own place after them.</summary>
        private byte[] HourlyLevels(Call c)
        {
            User u = Device(c);
            int type = c.In.GetInt(), page = Math.Max(c.In.GetInt(), 1);
            List<Intlevel2> rows = new List<Intlevel2>();
            int first = (page - 1) * ServerState.PageSize + 1;
            for (int nid = first; nid < first + ServerState.PageSize && ServerState.IsHourlyLevel(type, nid); nid++)
            {
                List<HourlyResult> res = State.Results(type, nid);
                int mine = res.FindIndex(r => r.Uid == u.Uid);
                Intlevel2 row = new Intlevel2 { state = mine < 0 ? "0" : ServerState.TimeText(res[mine].Time) };
                row.intlevel = new Intlevel
                {
                    nid = nid, ttime = (nid - 1).ToString("00") + ":00", usernum = res.Count, levelCode = ServerState.LevelCode(type, nid),
                    ptime = ServerState.TimeText(res.Count == 0 ? 0 : (int)res.Average(r => r.Time)),
                };
                for (int i = 0; i < res.Count && i < 3; i++) row.list.Add(HourlyRow(res[i], i, State));
                if (mine >= 3) row.list.Add(HourlyRow(res[mine], mine, State));
                rows.Add(row);
            }
            return Obj(c, rows, "type " + type + " page " + page + ": " + rows.Count + " levels");
        }
    }
}
