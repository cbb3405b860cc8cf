// Stands in for the game's server: the PvP part (lounge, top 50, matching, battle result, season bonus).
// Each player's PvP standing is kept here: battle points, win/loss counts, tickets a day, the lineup the
// client sends with its lounge and matching requests, and the last closed season's standing and bonus.
// Setting: GAME_SERVER_PVP_SEASON_SECONDS, the season's length (default 7 days).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
    public class PvpRecord
    {
        public Player Player;
        public int UserNo;
        public string Hero = "";   // {"Hero1":[{"DtoHero":{…}},{"HeroSkill":"1|1|1|1|1|1"}],"Hero2":…,"Hero3":…}
        public int NowBP, NowTotWinCnt, NowWinningCnt, NowTotDefeatCnt;
        public int TicketCnt;
        public DateTime TicketDay;
        public int PrevBP, PrevRank, PrevTotWinCnt, PrevWinningCnt, PrevTotDefeatCnt;
        public string PrevDT = "", PrevBonusType = "", PrevBonusDT = "";
    }

    public partial class Server
    {
        public const int PVP_TICKETS_A_DAY = 20;
        public const int PVP_WIN_BP = 10, PVP_LOSS_BP = 5;
        public const int PVP_VICTORY = 1;

        /// <summary>The season's length; the first season starts with the server.</summary>
        public TimeSpan PvpSeason = TimeSpan.FromSeconds(double.Parse(
            Environment.GetEnvironmentVariable("GAME_SERVER_PVP_SEASON_SECONDS") ?? "604800", CultureInfo.InvariantCulture));
        /// <summary>The PvP part's clock (ticket days, seasons).</summary>
        public Func<DateTime> PvpClock = () => DateTime.Now;

        private readonly Dictionary<Player, PvpRecord> _Pvp = new Dictionary<Player, PvpRecord>();
        private DateTime _SeasonStart = DateTime.Now;

        private void AddPvpRoutes()
        {
            _Routes["pvp/lounge"] = f => Json(new { PvPUserInfo = new[] { UserInfo(Pvp(f)) }, PvpRank50 = Top50() });
            _Routes["pvp/rank"] = f => { CloseSeasonIfDue(); return Json(new { PvpRank50 = Top50() }); };
            _Routes["pvp/matching"] = PvpMatching;
            _Routes["pvp/result"] = PvpResult;
            _Routes["pvp/bonus"] = PvpBonus;
        }

        /// <summary>The sender's record, made on its first PvP request; keeps the lineup it sends, refills the day's tickets.</summary>
        private PvpRecord Pvp(Dictionary<string, string> f)
        {
            Player p = Find(f);
            CloseSeasonIfDue();
            PvpRecord r;
            if (!_Pvp.TryGetValue(p, out r)) _Pvp[p] = r = new PvpRecord { Player = p, UserNo = _Pvp.Count + 1 };
            string hero = Field(f, "Hero");
            if (hero.StartsWith("{")) r.Hero = hero;
            if (r.TicketDay != PvpClock().Date) { r.TicketDay = PvpClock().Date; r.TicketCnt = PVP_TICKETS_A_DAY; }
            return r;
        }

        /// <summary>1 + the players with more points: equal points share a rank.</summary>
        private int Rank(PvpRecord r) { return 1 + _Pvp.Values.Count(o => o.NowBP > r.NowBP); }

        private object[] Top50()
        {
            return _Pvp.Values.OrderByDescending(r => r.NowBP).ThenBy(r => r.UserNo).Take(50)
                .Select(r => (object)new { r.NowBP, Nickname = r.Player.Nickname }).ToArray();
        }

        private object UserInfo(PvpRecord r)
        {
            return new
            {
                Nickname = r.Player.Nickname, r.NowBP, NowRank = Rank(r), r.TicketCnt, r.NowTotWinCnt, r.NowWinningCnt, r.NowTotDefeatCnt,
                r.PrevDT, r.PrevBP, r.PrevRank, r.PrevBonusType, r.PrevBonusDT, r.PrevTotWinCnt, r.PrevWinningCnt, r.PrevTotDefeatCnt,
            };
        }

        /// <summary>The other player with a lineup whose points are nearest, or [null] when there is none.</summary>
        private string PvpMatching(Dictionary<string, string> f)
        {
            PvpRecord me = Pvp(f);
            PvpRecord enemy = _Pvp.Values.Where(o => o != me && o.Hero.Length > 0)
                .OrderBy(o => Math.Abs(o.NowBP - me.NowBP)).ThenBy(o => o.UserNo).FirstOrDefault();
            if (enemy == null) return Json(new { TargetHero = new object[] { null } });
            return Json(new { TargetHero = new[] { new { EnemyUserNo = enemy.UserNo.ToString(), Nickname = enemy.Player.Nickname, enemy.Hero } } });
        }

        /// <summary>A win adds points, a loss takes some (not below 0); each result spends a ticket, and none counts without one.</summary>
        private string PvpResult(Dictionary<string, string> f)
        {
            PvpRecord r = Pvp(f);
            if (r.TicketCnt > 0)
            {
                r.TicketCnt--;
                if (Field(f, "IsVictory") == PVP_VICTORY.ToString())
                {
                    r.NowBP += PVP_WIN_BP;
                    r.NowTotWinCnt++;
                    r.NowWinningCnt++;
                }
                else
                {
                    r.NowBP = Math.Max(0, r.NowBP - PVP_LOSS_BP);
                    r.NowTotDefeatCnt++;
                    r.NowWinningCnt = 0;
                }
            }
            return Json(new { MyHero = new[] { new { r.TicketCnt, MyRank = Rank(r), BattlePoint = r.NowBP } } });
        }

        /// <summary>"1" marks the closed season's bonus taken; "0" when there is none or it was taken.</summary>
        private string PvpBonus(Dictionary<string, string> f)
        {
            PvpRecord r = Pvp(f);
            if (r.PrevBonusType.Length == 0 || r.PrevBonusDT.Length > 0) return "0";
            r.PrevBonusDT = PvpClock().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return "1";
        }

        /// <summary>
        /// Ends the season when its time is up: the players who fought in it get their rank, points, counts and
        /// bonus (ruby_n_gold_m, gold in 100000s; the top 50 only) as the previous season's, unless a bonus of an
        /// earlier season is still unclaimed; then everyone starts the new season from 0.
        /// </summary>
        private void CloseSeasonIfDue()
        {
            DateTime now = PvpClock();
            if (now - _SeasonStart < PvpSeason) return;
            foreach (PvpRecord r in _Pvp.Values.Where(o => o.NowTotWinCnt + o.NowTotDefeatCnt > 0).ToList())
            {
                if (r.PrevBonusType.Length > 0 && r.PrevBonusDT.Length == 0) continue;
                int rank = 1 + _Pvp.Values.Count(o => o.NowBP > r.NowBP && o.NowTotWinCnt + o.NowTotDefeatCnt > 0);
                r.PrevDT = now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                r.PrevBP = r.NowBP;
                r.PrevRank = rank;
                r.PrevTotWinCnt = r.NowTotWinCnt;
                r.PrevWinningCnt = r.NowWinningCnt;
                r.PrevTotDefeatCnt = r.NowTotDefeatCnt;
                r.PrevBonusType = rank == 1 ? "R_300_G_10" : rank <= 3 ? "R_200_G_5" : rank <= 10 ? "R_100_G_3" : rank <= 50 ? "R_50_G_1" : "";
                r.PrevBonusDT = "";
            }
            foreach (PvpRecord r in _Pvp.Values) r.NowBP = r.NowTotWinCnt = r.NowWinningCnt = r.NowTotDefeatCnt = 0;
            _SeasonStart = now;
        }
    }
}
