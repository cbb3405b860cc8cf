// Stands in for the game's server: the players' state and the main endpoints (gift box, nickname, time,
// coupons, event coupon, login info, backup, in-app receipt check). Every reply is computed from that state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    public class Gift
    {
        public int SeqNoGiftBox { get; set; }
        public int EventType { get; set; }
        public string BonusType { get; set; }  // "R_<n>" ruby, "G_<n>" gold
        public string TitleCode { get; set; }  // shown by the client as the term EVENT/<TitleCode>
        public int IsGet { get; set; }         // 1 = to claim, 2 = claimed
    }

    public class Player
    {
        public string Aid = "";
        public string Gid = "";
        public string Nickname = "";
        public string Backup = "";
        public List<Gift> GiftBox = new List<Gift>();
        public HashSet<string> UsedCoupons = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> EventCoupons = new Dictionary<string, string>(); // package → coupon no
    }

    public partial class Server
    {
        public const int EVENT_TYPE_COUPON = 1;
        public const string TITLE_CODE_COUPON = "GIFT_COUPON";

        private readonly List<Player> _Players = new List<Player>();
        private readonly Dictionary<string, Player> _ByAid = new Dictionary<string, Player>();
        private readonly Dictionary<string, Player> _ByGid = new Dictionary<string, Player>();
        private Dictionary<string, string> _Coupons;
        private int _GiftSeq;
        private int _EvtCouponSeq;

        private void AddMainRoutes()
        {
            _Coupons = LoadCoupons();

            _Routes["time"] = f => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            _Routes["giftbox/check"] = GiftboxCheck;
            _Routes["giftbox/list"] = GiftboxList;
            _Routes["giftbox/use"] = GiftboxUse;
            _Routes["nickname/change"] = NicknameChange;
            _Routes["coupon/use"] = CouponUse;
            _Routes["event/coupon"] = EventCouponGet;
            _Routes["login/update"] = LoginInfoUpdate;
            _Routes["backup/save"] = BackupSave;
            _Routes["backup/load"] = BackupLoad;
            _Routes["inapp/check"] = f => "FAIL"; // ManagerInApp.InAppCheak: the billing stand-in never pays, so no receipt passes
        }

        private static Dictionary<string, string> LoadCoupons()
        {
            string text;
            using (Stream s = typeof(Server).Assembly.GetManifestResourceStream("coupons.txt"))
            using (StreamReader r = new StreamReader(s)) text = r.ReadToEnd();
            Dictionary<string, string> coupons = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in text.Split('\n'))
            {
                string[] cols = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (cols.Length >= 2 && !cols[0].StartsWith("#")) coupons[cols[0]] = cols[1];
            }
            return coupons;
        }

        private static string Field(Dictionary<string, string> f, string name)
        {
            string v;
            return f.TryGetValue(name, out v) ? v.Trim() : "";
        }

        /// <summary>
        /// The player of a request: by GID (signed-in player) when sent, else by AID (device).
        /// A device's records join the player's when it first comes signed in.
        /// </summary>
        private Player Find(Dictionary<string, string> f)
        {
            string aid = Field(f, "AID"), gid = Field(f, "GID");
            Player p = null;
            if (gid.Length > 0) _ByGid.TryGetValue(gid, out p);
            Player byAid;
            if (p == null && aid.Length > 0 && _ByAid.TryGetValue(aid, out byAid) && (gid.Length == 0 || byAid.Gid.Length == 0)) p = byAid;
            if (p == null)
            {
                if (aid.Length == 0 && gid.Length == 0) return null;
                p = new Player();
                _Players.Add(p);
            }
            if (gid.Length > 0 && p.Gid.Length == 0) { p.Gid = gid; _ByGid[gid] = p; }
            if (aid.Length > 0) { p.Aid = aid; _ByAid[aid] = p; }
            return p;
        }

        private static string Json(object o) { return JsonSerializer.Serialize(o); }

        private static string ResultInfo(string result, string message)
        {
            return Json(new { ResultInfo = new[] { new { Result = result, Message = message } } });
        }

        private static string Md5(string value)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(value))).ToLowerInvariant();
        }

        // ---------------- GIFT BOX ----------------
        private string GiftboxCheck(Dictionary<string, string> f)
        {
            Player p = Find(f);
            return Json(new { GiftCnt = p == null ? 0 : p.GiftBox.Count(g => g.IsGet == 1) });
        }

        private string GiftboxList(Dictionary<string, string> f)
        {
            Player p = Find(f);
            if (p == null || p.GiftBox.Count == 0) return Json(new { GiftBoxList = "NO_DATA" });
            return Json(new { GiftBoxList = p.GiftBox });
        }

        private string GiftboxUse(Dictionary<string, string> f)
        {
            Player p = Find(f);
            int seqNo;
            int.TryParse(Field(f, "SeqNoGiftBox"), out seqNo);
            Gift gift = p == null ? null : p.GiftBox.FirstOrDefault(g => g.SeqNoGiftBox == seqNo);
            if (gift == null || gift.IsGet != 1) return Json(new { Result = "FAIL", SeqNoGiftBox = seqNo });
            gift.IsGet = 2;
            return Json(new { Result = "OK", SeqNoGiftBox = seqNo, gift.BonusType, gift.IsGet });
        }

        private void AddGift(Player p, int eventType, string bonus, string titleCode)
        {
            p.GiftBox.Add(new Gift { SeqNoGiftBox = ++_GiftSeq, EventType = eventType, BonusType = bonus, TitleCode = titleCode, IsGet = 1 });
        }

        // ---------------- NICKNAME ----------------
        /// <summary>"1" = accepted, "2" = in use by another player, "0" = no player or no name.</summary>
        private string NicknameChange(Dictionary<string, string> f)
        {
            Player p = Find(f);
            string name = Field(f, "Nickname");
            if (p == null || name.Length == 0) return "0";
            if (_Players.Any(o => o != p && string.Equals(o.Nickname, name, StringComparison.OrdinalIgnoreCase))) return "2";
            p.Nickname = name;
            return "1";
        }

        // ---------------- COUPON ----------------
        /// <summary>OK puts the coupon's reward into the gift box; "001" unknown code, "002" already used by this player.</summary>
        private string CouponUse(Dictionary<string, string> f)
        {
            Player p = Find(f);
            string code = Field(f, "CouponNo");
            string reward;
            if (p == null || !_Coupons.TryGetValue(code, out reward)) return ResultInfo("FAIL", "001");
            if (!p.UsedCoupons.Add(code)) return ResultInfo("FAIL", "002");
            AddGift(p, EVENT_TYPE_COUPON, reward, TITLE_CODE_COUPON);
            return ResultInfo("OK", reward);
        }

        // ---------------- EVENT COUPON (TagCouponEvent) ----------------
        /// <summary>
        /// Issues one cross-promotion coupon per player and package. OK + coupon no; "101_<no>" already issued;
        /// "001" missing fields; "002" the Key does not match md5(salt + AID).
        /// </summary>
        private string EventCouponGet(Dictionary<string, string> f)
        {
            string aid = Field(f, "AID"), package = Field(f, "Package");
            if (aid.Length == 0 || Field(f, "GID").Length == 0 || package.Length == 0 || Field(f, "Type") != "coupon_gen")
                return ResultInfo("FAIL", "001");
            if (Field(f, "Key") != Md5("YOUR_COUPON_KEY_SALT_" + aid)) return ResultInfo("FAIL", "002");
            Player p = Find(f);
            string no;
            if (p.EventCoupons.TryGetValue(package, out no)) return ResultInfo("FAIL", "101_" + no);
            no = "EC" + (++_EvtCouponSeq).ToString("D8");
            p.EventCoupons[package] = no;
            return ResultInfo("OK", no);
        }

        // ---------------- LOGIN INFO ----------------
        /// <summary>Links the sending device (AID) to the signed-in player (GID).</summary>
        private string LoginInfoUpdate(Dictionary<string, string> f)
        {
            if (Field(f, "GID").Length == 0) return "0";
            Find(f);
            return "1";
        }

        // ---------------- BACKUP ----------------
        private string BackupSave(Dictionary<string, string> f)
        {
            Player p = Find(f);
            string data = Field(f, "Data");
            if (p == null || !data.StartsWith("{")) return "0";
            p.Backup = data;
            return "1";
        }

        private string BackupLoad(Dictionary<string, string> f)
        {
            Player p = Find(f);
            return p == null || p.Backup.Length == 0 ? "NO_DATA" : p.Backup;
        }
    }
}
