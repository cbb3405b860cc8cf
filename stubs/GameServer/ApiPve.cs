// Stands in for the game's server: the PvE part (dragon-raid lounge and weekly bonus).
// Each player's raid week is kept here: whether they came to the lounge or raided this week, the week's
// damage (each raid's result adds to it), and the last closed week's rank and bonus, kept until claimed.
// Setting: GAME_SERVER_PVE_WEEK_SECONDS, the week's length (default 7 days).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
    public class PveRecord
    {
        public Player Player;
        public int UserNo;
        public bool InWeek;
        public long TotDamage;
        public int PrevRank;
        public string PrevDT = "", PrevBonusType = "", PrevBonusDT = "";
    }

    public partial class Server
    {
        /// <summary>The week's length; the first week starts with the server.</summary>
        public TimeSpan PveWeek = TimeSpan.FromSeconds(double.Parse(
            Environment.GetEnvironmentVariable("GAME_SERVER_PVE_WEEK_SECONDS") ?? "604800", CultureInfo.InvariantCulture));

        private readonly Dictionary<Player, PveRecord> _Pve = new Dictionary<Player, PveRecord>();
        private DateTime _PveWeekStart = DateTime.Now;

        private void AddPveRoutes()
        {
            _Routes["pve/lounge"] = PveLounge;
            _Routes["pve/bonus"] = PveBonus;
            _Routes["pve/result"] = PveResult;
        }

        /// <summary>The sender's record, made on its first PvE request, after closing the week if its time is up.</summary>
        private PveRecord Pve(Dictionary<string, string> f)
        {
            Player p = Find(f);
            CloseWeekIfDue();
            PveRecord r;
            if (!_Pve.TryGetValue(p, out r)) _Pve[p] = r = new PveRecord { Player = p, UserNo = _Pve.Count + 1 };
            return r;
        }

        /// <summary>1 + this week's players with more damage: equal damage shares a rank.</summary>
        private int PveRank(PveRecord r) { return 1 + _Pve.Values.Count(o => o.InWeek && o.TotDamage > r.TotDamage); }

        /// <summary>Coming to the lounge enters the week; the reply is the week's top 50, the sender's standing and PvP tickets.</summary>
        private string PveLounge(Dictionary<string, string> f)
        {
            PveRecord r = Pve(f);
            r.InWeek = true;
            return Json(new
            {
                PveRank50 = _Pve.Values.Where(o => o.InWeek).OrderByDescending(o => o.TotDamage).ThenBy(o => o.UserNo).Take(50)
                    .Select(o => new { o.TotDamage, o.Player.Nickname }),
                PveUserInfo = new[] { new { r.Player.Nickname, r.TotDamage, NowRank = PveRank(r), r.PrevDT, r.PrevRank, r.PrevBonusType, r.PrevBonusDT } },
                PvPUserInfo = new[] { new { Pvp(f).TicketCnt } },
            });
        }

        /// <summary>A raid's damage adds to the sender's week, which counts them in it; the reply is the week's total.</summary>
        private string PveResult(Dictionary<string, string> f)
        {
            PveRecord r = Pve(f);
            r.InWeek = true;
            r.TotDamage += long.Parse(Field(f, "Damage"));
            return r.TotDamage.ToString();
        }

        /// <summary>"1" marks the closed week's bonus taken; "0" when there is none or it was taken.</summary>
        private string PveBonus(Dictionary<string, string> f)
        {
            PveRecord r = Pve(f);
            if (r.PrevBonusType.Length == 0 || r.PrevBonusDT.Length > 0) return "0";
            r.PrevBonusDT = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return "1";
        }

        /// <summary>
        /// Ends the week when its time is up: its players get their rank and bonus (R_ruby_G_gold, gold in 100000s;
        /// the top 50 only) as the previous week's, unless an earlier bonus is still unclaimed; then a new week starts.
        /// </summary>
        private void CloseWeekIfDue()
        {
            DateTime now = DateTime.Now;
            if (now - _PveWeekStart < PveWeek) return;
            foreach (PveRecord r in _Pve.Values.Where(o => o.InWeek && (o.PrevBonusType.Length == 0 || o.PrevBonusDT.Length > 0)).ToList())
            {
                r.PrevRank = PveRank(r);
                r.PrevDT = now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                r.PrevBonusType = r.PrevRank == 1 ? "R_100_G_5" : r.PrevRank <= 3 ? "R_50_G_3" : r.PrevRank <= 10 ? "R_30_G_2" : r.PrevRank <= 50 ? "R_10_G_1" : "";
                r.PrevBonusDT = "";
            }
            foreach (PveRecord r in _Pve.Values) { r.InWeek = false; r.TotDamage = 0; }
            _PveWeekStart = now;
        }
    }
}
