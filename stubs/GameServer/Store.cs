// Stand-in for the game's server: the in-memory state and the logic of each script/mode (see Program.cs).
// Rules chosen here (the real server's rules are not known):
// - netbattle match: the opponent's stored power over yours, r = theirs / yours, falls in bucket
//   -2: r<0.5, -1: <0.85, 0: <1.15, 1: <1.5, 2: <2, 3: <3, 4: r>=3 (weak .. ultra strong); type 999 = any deck.
//   No deck in the bucket: any other user's deck, searchok=1 (the client then counts it as "random").
//   20 matches a server day per user; none left -> {"id":3}.
// - netbattle end, from the waiting deck's side: challenger WIN(0) -> netbw_lose, LOSE(1) -> netbw_win,
//   ESCAPE(3) or a new match without an end for the previous one -> netbw_nobattlewin (a bye).
//   rp (0..4000) is added to the challenger's ranking points on a win only.
// - ranking: result=0 (pay the reward) on the first fetch of a server day by a ranked user; that fetch also
//   resets the "since last time" counters (netbw_*2), which the client shows only in the reward popup.
// - bugreport report: at most 5 posts per user per hour, else {"id":3}; a locked thread also gives {"id":3}.
using System.Security.Cryptography;

namespace GameServer
{
    public sealed class User
    {
        public string Id, Pass, Name = "", Code, Deck, BattleDay = "", RewardDay = "", PendingOpp;
        public int DeckP, Score, BattlesLeft, Win, Lose, Bye, Win2, Lose2, Bye2;
        public bool Bot, Banned, Ranked, ReportBan;
        public long RankedSeq;
        public List<DateTime> Posts = new();
        public HashSet<int> Voted = new();
        public string Shown => Name.Length > 0 ? Name : "NoName";
    }

    public sealed class Bug
    {
        public int Id, State, Count;   // State: START..FIX = 0..4; the client sorts by Count
        public string Title, Text, Comment, TitleEn, TextEn, CommentEn;
        public string Row => string.Join('\t', Id, Title, Text, Comment, TitleEn, TextEn, CommentEn, State, Count);
    }

    public sealed class Report
    {
        public int Id, URepoId, BugId, SendSaveOn, LockOn, SaveDataLength;
        public string UserId, Title;
        public List<string> Log = new();        // "user: ..." / "dev: ..."
        public List<string> Pending = new();    // developer replies not yet fetched by the user
        public bool Dirty;                      // something to deliver in the next bugreport get
    }

    public sealed class Store
    {
        const int BattlesPerDay = 20, PostsPerHour = 5, MaxRp = 4000;
        readonly object gate = new();
        readonly string baseId, basePass;
        readonly Dictionary<string, User> users = new();
        readonly List<Bug> bugs = new();
        readonly List<Report> reports = new();
        int nextUser = 100001, nextReport = 1, bugVer = 1;
        long rankSeq;
        const int InfoId = 1;
        const string Download = "<download>新作ゲーム(iOS),新作ゲーム(Android),https://apps.example/ios,https://play.example/android";
        const string InfoData =
            "【お知らせ】ネット対戦サーバーを更新しました。新しいカードも準備中です！" + Download +
            "\r\n\r\n\r\n" +
            "[News] The net battle server was updated. New cards are coming soon!" +
            "<download>New game(iOS),New game(Android),https://apps.example/ios,https://play.example/android";

        static readonly string[] Scripts = { "login.php", "name.php", "netbattle.php", "ranking.php", "bugreport.php", "info.php" };
        static string Today => DateTime.Now.ToString("yyyy-MM-dd");

        public Store(string baseId, string basePass)
        {
            this.baseId = baseId; this.basePass = basePass;
            // Bots: name, levels of cards 122/121/120, skill level, deck power, ranking points.
            var bots = new (string, int, int, int, int, int, int)[] {
                ("Taro", 3, 2, 2, 1, 600, 120), ("Hanako", 8, 7, 6, 1, 1500, 860), ("Alice", 15, 14, 12, 2, 3200, 2400),
                ("Bob", 25, 22, 20, 2, 6000, 5120), ("Kenji", 40, 38, 35, 3, 12000, 9800) };
            int n = 900001;
            foreach (var (name, l1, l2, l3, sl, p, sc) in bots)
            {
                var u = new User { Id = (n++).ToString(), Pass = Token(8), Name = name, Bot = true, DeckP = p, Score = sc,
                                   Ranked = true, RankedSeq = rankSeq++, Deck = BotDeck((122, l1), (121, l2), (120, l3), sl) };
                users[u.Id] = u;
            }
            bugs.Add(new Bug { Id = 1, State = 0, Count = 12, Title = "ガチャの演出が止まることがある", Text = "カードが出る前に画面が止まる。",
                Comment = "調査中です。", TitleEn = "Gacha effect sometimes freezes", TextEn = "The screen stops before the card appears.",
                CommentEn = "Investigating." });
            bugs.Add(new Bug { Id = 2, State = 2, Count = 5, Title = "ランキングの表示がずれる", Text = "自分の行が一つずれて表示される。",
                Comment = "次回の更新で直ります。", TitleEn = "Ranking rows are shifted", TextEn = "My row is shown one line off.",
                CommentEn = "Will be fixed in the next update." });
            bugs.Add(new Bug { Id = 3, State = 4, Count = 3, Title = "英語表示で一部が日本語のまま", Text = "設定の一部が日本語。",
                Comment = "修正しました。", TitleEn = "Some texts stay Japanese in English mode", TextEn = "Part of Config is Japanese.",
                CommentEn = "Fixed." });
        }

        // CardBox.makeNetDeckStr format: per card "id,lv" + 20 pairs skillId,skillLv + 10 pairs specialId,specialLv + ";".
        // The receiver re-learns skill/special ids from the level and reads only the levels, so ids are 0 here.
        static string BotDeck((int id, int lv) a, (int id, int lv) b, (int id, int lv) c, int skillLv) =>
            string.Concat(new[] { a, b, c }.Select(x =>
                $"{x.id},{x.lv}" + string.Concat(Enumerable.Repeat($",0,{skillLv}", 30)) + ";"));

        static bool ValidDeck(string deck)
        {
            var parts = deck.Split(';');
            if (parts.Length < 3 || parts.Skip(3).Any(p => p.Length > 0)) return false;
            return parts.Take(3).All(p =>
            {
                var f = p.Split(',');
                return f.Length == 62 && f.All(x => int.TryParse(x, out _)) && int.Parse(f[0]) > 0 && int.Parse(f[1]) >= 1;
            });
        }

        static string Token(int len)
        {
            const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            return string.Concat(Enumerable.Range(0, len).Select(_ => chars[RandomNumberGenerator.GetInt32(chars.Length)]));
        }

        static int Bucket(int theirs, int mine)
        {
            double r = theirs / (double)Math.Max(1, mine);
            return r < 0.5 ? -2 : r < 0.85 ? -1 : r < 1.15 ? 0 : r < 1.5 ? 1 : r < 2 ? 2 : r < 3 ? 3 : 4;
        }

        public Reply Handle(string script, Form f)
        {
            lock (gate)
            {
                if (f["baseid"].Length == 0 || f["baseid"] != baseId || f["basep"] != basePass) return Reply.Error(403);
                string mode = f["mode"];
                if (script == "login.php")
                    return mode == "new" ? LoginNew() : mode == "login" ? Login(f) : Reply.Error(400);
                if (!users.TryGetValue(f["userid"], out var u) || u.Bot) return Reply.Error(403);
                if (u.Banned) return Reply.Ok(2);
                if (u.Code == null || f["code"] != u.Code) return Reply.Error(403);
                return (script, mode) switch
                {
                    ("name.php", "new") => Name(u, f),
                    ("netbattle.php", "add") => DeckAdd(u, f),
                    ("netbattle.php", "match") => Match(u, f),
                    ("netbattle.php", "end") => End(u, f),
                    ("ranking.php", "add") => RankingAdd(u),
                    ("ranking.php", "ranking") => Ranking(u, f),
                    ("bugreport.php", "get") => BugGet(u),
                    ("bugreport.php", "report") => BugReport(u, f),
                    ("bugreport.php", "button") => BugButton(u, f),
                    ("info.php", "check") => Reply.Ok(0, ("infoid", InfoId), ("data", InfoData)),
                    _ => Reply.Error(Scripts.Contains(script) ? 400 : 404),
                };
            }
        }

        Reply LoginNew()
        {
            while (users.ContainsKey(nextUser.ToString())) nextUser++;
            var u = new User { Id = (nextUser++).ToString(), Pass = Token(8) };
            users[u.Id] = u;
            return Reply.Ok(0, ("userid", u.Id), ("userp", u.Pass));
        }

        Reply Login(Form f)
        {
            string id = f["userid"], pass = f["userp"];
            if (id.Length == 0 || pass.Length == 0) return Reply.Error(400);
            // State is in memory: an id this server has never seen (e.g. after a restart) is adopted with its password.
            if (!users.TryGetValue(id, out var u)) users[id] = u = new User { Id = id, Pass = pass };
            if (u.Bot || u.Pass != pass) return Reply.Error(403);
            if (u.Banned) return Reply.Ok(2);
            u.Code = Token(16);
            return Reply.Ok(0, ("code", u.Code));
        }

        Reply Name(User u, Form f)
        {
            string name = f["name"];
            if (name.Trim().Length == 0 || name.Length > 20 || name.Any(char.IsControl)) return Reply.Error(400);
            if (users.Values.Any(o => o != u && o.Name == name)) return Reply.Ok(0, ("same", 1));
            u.Name = name;
            return Reply.Ok(0, ("same", 0));
        }

        Reply DeckAdd(User u, Form f)
        {
            if (!ValidDeck(f["deck"]) || !f.Int("deckp", out int p) || p < 0) return Reply.Error(400);
            u.Deck = f["deck"]; u.DeckP = p;
            return Reply.Ok();
        }

        Reply Match(User u, Form f)
        {
            if (!f.Int("type", out int type) || !(type is >= -2 and <= 4 or 999) || !f.Int("deckp", out int mine) || mine < 0)
                return Reply.Error(400);
            if (u.BattleDay != Today) { u.BattleDay = Today; u.BattlesLeft = BattlesPerDay; }
            if (u.BattlesLeft <= 0) return Reply.Ok(3);
            var all = users.Values.Where(o => o != u && o.Deck != null && !o.Banned).ToList();
            if (all.Count == 0) return Reply.Error(404);
            var pool = type == 999 ? all : all.Where(o => Bucket(o.DeckP, mine) == type).ToList();
            int searchok = 0;
            if (pool.Count == 0) { pool = all; searchok = 1; }
            var opp = pool[Random.Shared.Next(pool.Count)];
            if (u.PendingOpp != null && users.TryGetValue(u.PendingOpp, out var left)) { left.Bye++; left.Bye2++; }
            u.PendingOpp = opp.Id;
            u.BattlesLeft--;
            return Reply.Ok(0, ("nokori", u.BattlesLeft), ("name", opp.Shown), ("deck", opp.Deck), ("searchok", searchok));
        }

        Reply End(User u, Form f)
        {
            if (!f.Int("win", out int win) || win is < 0 or > 3 || !f.Int("rp", out int rp)) return Reply.Error(400);
            if (u.PendingOpp == null || !users.TryGetValue(u.PendingOpp, out var opp)) return Reply.Error(400);
            u.PendingOpp = null;
            switch (win)
            {
                case 0: opp.Lose++; opp.Lose2++; u.Score += Math.Clamp(rp, 0, MaxRp); break;
                case 1: opp.Win++; opp.Win2++; break;
                case 3: opp.Bye++; opp.Bye2++; break;   // DRAW (2) changes nothing
            }
            return Reply.Ok();
        }

        Reply RankingAdd(User u)
        {
            if (!u.Ranked) { u.Ranked = true; u.RankedSeq = rankSeq++; }
            return Reply.Ok();
        }

        Reply Ranking(User u, Form f)
        {
            int topx = f.Int("topx", out int t) ? Math.Clamp(t, 1, 100) : 50;
            var list = users.Values.Where(o => o.Ranked && !o.Banned).OrderByDescending(o => o.Score).ThenBy(o => o.RankedSeq).ToList();
            int rank = u.Ranked ? list.IndexOf(u) + 1 : -1;
            int result = 1;
            var wait = new Dictionary<string, object> {
                ["netbw_win"] = u.Win, ["netbw_lose"] = u.Lose, ["netbw_nobattlewin"] = u.Bye,
                ["netbw_win2"] = u.Win2, ["netbw_lose2"] = u.Lose2, ["netbw_nobattlewin2"] = u.Bye2 };
            if (rank >= 1 && u.RewardDay != Today)
            {
                result = 0; u.RewardDay = Today;
                u.Win2 = u.Lose2 = u.Bye2 = 0;
            }
            string top = string.Concat(list.Take(topx).Select(o => $"{o.Shown}\t{o.Score}\n"));
            return Reply.Ok(0, ("result", result), ("rank", rank), ("score", u.Score), ("num", list.Count),
                            ("top", top), ("waitdeckwin", wait));
        }

        Reply BugGet(User u)
        {
            Dictionary<string, object> re = null;
            foreach (var r in reports.Where(r => r.UserId == u.Id && r.Dirty))
            {
                re ??= new();
                // The client reads only the part after '_' (its own report id); the part before is the server id.
                re[$"{r.Id}_{r.URepoId}"] = new Dictionary<string, object> {
                    ["report"] = r.Pending.ToArray(), ["sendsaveon"] = r.SendSaveOn, ["lockon"] = r.LockOn,
                    ["reportid"] = r.Id.ToString() };
                r.Pending.Clear(); r.Dirty = false;
            }
            return Reply.Ok(0, ("ver", bugVer), ("ron", u.ReportBan ? 1 : 0),
                            ("list", string.Join("\r\n", bugs.Select(b => b.Row))), ("re", re));
        }

        Reply BugReport(User u, Form f)
        {
            if (!f.Int("repoida", out int ua) || !f.Int("bugid", out int bugid) || !f.Int("repoid", out int rid)
                || f["title"].Trim().Length == 0 || f["text"].Trim().Length == 0) return Reply.Error(400);
            if (u.ReportBan) return Reply.Ok(3);
            u.Posts.RemoveAll(t => t < DateTime.UtcNow.AddHours(-1));
            if (u.Posts.Count >= PostsPerHour) return Reply.Ok(3);
            var r = reports.FirstOrDefault(x => x.UserId == u.Id && x.Id == rid && rid > 0)
                 ?? reports.FirstOrDefault(x => x.UserId == u.Id && x.URepoId == ua);
            if (r != null && r.LockOn == 1) return Reply.Ok(3);
            if (r == null)
                reports.Add(r = new Report { Id = nextReport++, UserId = u.Id, URepoId = ua, BugId = bugid, Title = f["title"] });
            r.Log.Add("user: " + f["text"]);
            if (f["data"].Length > 0) { r.SaveDataLength = f["data"].Length; r.SendSaveOn = 0; }
            u.Posts.Add(DateTime.UtcNow);
            return Reply.Ok(0, ("reportid", r.Id));
        }

        Reply BugButton(User u, Form f)
        {
            var b = f.Int("bugid", out int id) ? bugs.FirstOrDefault(x => x.Id == id) : null;
            if (b == null) return Reply.Error(400);
            if (u.Voted.Add(id)) { b.Count++; bugVer++; }   // one "me too" per user and bug
            return Reply.Ok();
        }

        // ---- admin ----

        /// <summary>POST /admin/reply: reportid (server id) or userid+repoida, text, sendsaveon (0/1), lockon (0/1, optional).</summary>
        public Reply AdminReply(Form f)
        {
            lock (gate)
            {
                Report r = f.Int("reportid", out int rid) ? reports.FirstOrDefault(x => x.Id == rid)
                         : f.Int("repoida", out int ua) ? reports.FirstOrDefault(x => x.UserId == f["userid"] && x.URepoId == ua) : null;
                if (r == null || (f["userid"].Length > 0 && f["userid"] != r.UserId) || f["text"].Length == 0) return Reply.Error(404);
                r.Pending.Add(f["text"]);
                r.Log.Add("dev: " + f["text"]);
                r.SendSaveOn = f.Int("sendsaveon", out int s) && s != 0 ? 1 : 0;
                if (f.Int("lockon", out int l)) r.LockOn = l != 0 ? 1 : 0;
                r.Dirty = true;
                return Reply.Ok(0, ("reportid", r.Id));
            }
        }

        /// <summary>POST /admin/ban: userid, on (1 = ban, 0 = lift). A banned user gets {"id":2} to every request.
        /// With report (1/0) it sets or lifts the report ban alone (ron=1; reports get {"id":3}).</summary>
        public Reply AdminBan(Form f)
        {
            lock (gate)
            {
                if (!users.TryGetValue(f["userid"], out var u)) return Reply.Error(404);
                if (f.Int("report", out int rb)) u.ReportBan = rb != 0;
                else u.Banned = !f.Int("on", out int on) || on != 0;
                return Reply.Ok();
            }
        }

        /// <summary>GET /admin/state: users (names, net decks, points, waiting-deck results) and report threads.</summary>
        public Reply AdminState()
        {
            lock (gate)
            {
                return new Reply(200, new
                {
                    users = users.Values.Select(u => new
                    {
                        userid = u.Id, name = u.Name, bot = u.Bot, banned = u.Banned, loggedIn = u.Code != null,
                        deck = u.Deck, deckp = u.DeckP, score = u.Score, ranked = u.Ranked, battlesLeftToday = u.BattleDay == Today ? u.BattlesLeft : BattlesPerDay,
                        waitdeck = new { win = u.Win, lose = u.Lose, bye = u.Bye },
                    }),
                    reports = reports.Select(r => new
                    {
                        reportid = r.Id, userid = r.UserId, repoida = r.URepoId, bugid = r.BugId, title = r.Title, log = r.Log,
                        undelivered = r.Pending, sendsaveon = r.SendSaveOn, lockon = r.LockOn, saveDataLength = r.SaveDataLength,
                    }),
                    bugs = bugs.Select(b => new { b.Id, b.Title, b.TitleEn, b.State, b.Count }),
                });
            }
        }
    }
}
