/*
 * The game server's HTTP client. It sits on ManagerGame's kept object. Each call posts a form (AID and GID
 * as md5, plus its own fields) to _ServerApiUrl + path in a coroutine, and hands the raw reply text to its
 * listener's EventManager key. SaveBaseInfo/DataLoad back up the saved game as one JSON and put it back
 * key by key through ManagerGame.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

public class ServerApiMN : MonoBehaviour
{
    public static ServerApiMN instance;

    [Header("- SERVER -")]
    public string _ServerApiUrl = string.Empty; // 호스트가 설정 (base URL)
    public string _ApiInappCheckUrl = "/inapp/check";
    public string _ApiEvtCouponGet = "/event/coupon";

    [HideInInspector]
    public ObscuredString _AID = string.Empty; // 기기 id
    [HideInInspector]
    public ObscuredString _GID = string.Empty; // 로그인한 플레이어 id

    private const int HERO_SLOT_CNT = 6;

    void Awake()
    {
        if (instance != null) {
            Destroy(this.gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    /////////////////////// ID ///////////////////////

    public void GetAndroidID()
    {
        _AID = SystemInfo.deviceUniqueIdentifier;
        _GID = Social.localUser.authenticated ? Social.localUser.id : string.Empty;
    }

    public static string getMD5(string value)
    {
        if (string.IsNullOrEmpty(value))
            return string.Empty;

        byte[] hashBytes;
        using (MD5 md5 = MD5.Create()) {
            hashBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(value));
        }
        StringBuilder hash = new StringBuilder();
        foreach (byte b in hashBytes) {
            hash.Append(b.ToString("x2"));
        }
        return hash.ToString();
    }

    /////////////////////// POST ///////////////////////

    WWWForm NewForm()
    {
        GetAndroidID();
        WWWForm form = new WWWForm();
        form.AddField("AID", getMD5(_AID));
        form.AddField("GID", getMD5(_GID));
        return form;
    }

    void Post(string path, WWWForm form, string eventKey, Action<string> onResult = null)
    {
        StartCoroutine(UploadForm(_ServerApiUrl + path, form, eventKey, onResult));
    }

    IEnumerator UploadForm(string url, WWWForm form, string eventKey, Action<string> onResult)
    {
        UnityWebRequest www = UnityWebRequest.Post(url, form);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError) {
            Debug.Log(url + " : " + www.error);
        }
        else {
            string result = www.downloadHandler.text.Trim();
            if (eventKey != null) {
                EventManager.TriggerEventPm1(eventKey, result);
            }
            if (onResult != null) {
                onResult(result);
            }
        }
        www.Dispose();
    }

    /////////////////////// GIFT BOX ///////////////////////

    public void OnApiGiftboxCheck()
    {
        Post("/giftbox/check", NewForm(), EventManager.KEY_GIFTBOX_CHECK_API_RESULT);
    }

    public void OnApiGiftboxList()
    {
        Post("/giftbox/list", NewForm(), EventManager.KEY_GIFTBOX_LIST_API_RESULT);
    }

    public void OnApiGiftboxUse(int seqNo)
    {
        WWWForm form = NewForm();
        form.AddField("SeqNoGiftBox", seqNo.ToString());
        Post("/giftbox/use", form, EventManager.KEY_GIFTBOX_USE_API_RESULT);
    }

    /////////////////////// ACCOUNT ///////////////////////

    // 성공시 닉네임 저장은 PopupSetting.OnApiNicknameDupleResult 에서 한다.
    public void ReqNicknameChange(string nickname)
    {
        WWWForm form = NewForm();
        form.AddField("Nickname", nickname);
        Post("/nickname/change", form, EventManager.KEY_NICKNAME_DUPLE_API_RESULT);
    }

    public void ReqTimeServer()
    {
        Post("/time", NewForm(), EventManager.KEY_WAREHOUSE_SERVER_CHECK_API_RESULT);
    }

    public void OnApiLoginInfoUpdate()
    {
        Post("/login/update", NewForm(), null, result => Debug.Log("LoginInfoUpdate : " + result));
    }

    // 쿠폰 보상은 선물함으로 들어온다: 성공하면 선물함 알림을 갱신, 실패하면 서버 메시지 표시.
    public void SendCouponAPi(string couponNo)
    {
        WWWForm form = NewForm();
        form.AddField("CouponNo", couponNo);
        Post("/coupon/use", form, null, OnCouponResult);
    }

    void OnCouponResult(string result)
    {
        JsonData jsonResult = JsonMapper.ToObject(result);
        if (jsonResult["ResultInfo"][0]["Result"].ToString().Equals("OK")) {
            OnApiGiftboxCheck();
        }
        else {
            ShowServerMessage(jsonResult["ResultInfo"][0]["Message"].ToString());
        }
    }

    void ShowServerMessage(string message)
    {
        ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_API_SERVER_CHECK_3") + " " + message);
    }

    /////////////////////// PVP / PVE ///////////////////////

    // 라운지와 매칭 요청에 내 영웅 3명을 보낸다: 다른 플레이어의 매칭 상대가 된다.
    WWWForm NewPvpForm()
    {
        WWWForm form = NewForm();
        form.AddField("Hero", MyPvpHeroJson());
        return form;
    }

    // 매칭 결과 TargetHero 의 Hero 와 같은 모양 : {"Hero1":[{"DtoHero":{...}},{"HeroSkill":"1|1|1|1|1|1"}], ...}
    static string MyPvpHeroJson()
    {
        JsonData heroes = new JsonData();
        for (int order = 1; order <= 3; order++) {
            DtoPvpHero hero = ScenePvpBattleMN.MakeMyPvpHero(order);
            JsonData info = new JsonData();
            info["DtoHero"] = JsonMapper.ToObject(JsonMapper.ToJson(hero.HeroInfo));
            JsonData skill = new JsonData();
            skill["HeroSkill"] = string.Join("|", hero.SkillLevel);
            JsonData one = new JsonData();
            one.Add(info);
            one.Add(skill);
            heroes["Hero" + order] = one;
        }
        return heroes.ToJson();
    }

    public void OnApiPvpLounge()
    {
        Post("/pvp/lounge", NewPvpForm(), EventManager.KEY_PVP_LOUNGE_API_RESULT);
    }

    public void OnApiPvpRank()
    {
        Post("/pvp/rank", NewForm(), null, result => {
            if (ScenePvpLoungeMN.instance != null) {
                ScenePvpLoungeMN.instance.OnApiPvpLoungeTopRankResult(result);
            }
        });
    }

    public void OnApiPvpMatching()
    {
        Post("/pvp/matching", NewPvpForm(), EventManager.KEY_PVP_MATCHING_API_RESULT);
    }

    public void OnApiPvpBattleResult(int isVictory, string enemyUserNo)
    {
        WWWForm form = NewForm();
        form.AddField("IsVictory", isVictory.ToString());
        form.AddField("EnemyUserNo", enemyUserNo);
        Post("/pvp/result", form, EventManager.KEY_PVP_BATTLE_API_RESULT);
    }

    public void OnApiPvpBonusGet()
    {
        Post("/pvp/bonus", NewForm(), EventManager.KEY_PVP_BONUS_GET_API_RESULT);
    }

    public void OnApiPveLounge()
    {
        Post("/pve/lounge", NewForm(), EventManager.KEY_PVE_DRAGON_API_RESULT);
    }

    // 이번 레이드 데미지를 보내면 서버가 이번 주 합계를 돌려준다.
    public void OnApiPveBattleResult(long damage)
    {
        WWWForm form = NewForm();
        form.AddField("Damage", damage.ToString());
        Post("/pve/result", form, null, result => {
            if (ScenePveDragonMN.instance != null) {
                ScenePveDragonMN.instance.OnApiPveResult(result);
            }
        });
    }

    public void OnApiPveBonusGet()
    {
        Post("/pve/bonus", NewForm(), EventManager.KEY_PVE_BONUS_GET_API_RESULT);
    }

    /////////////////////// BACKUP ///////////////////////

    public void SaveBaseInfo()
    {
        WWWForm form = NewForm();
        form.AddField("Data", MakeBaseInfo().ToJson());
        Post("/backup/save", form, null, result => {
            Debug.Log("SaveBaseInfo : " + result);
            if (!result.Equals("1")) {
                ShowServerMessage(result);
            }
        });
    }

    public void DataLoad()
    {
        Post("/backup/load", NewForm(), null, result => {
            if (result.StartsWith("{")) {
                RestoreBaseInfo(JsonMapper.ToObject(result));
                Debug.Log("DataLoad : OK");
            }
            else {
                ShowServerMessage(result);
            }
        });
    }

    string[] MissionIds()
    {
        return new string[] {
            ManagerGame.MISSION_KILL_MONSTER_500, ManagerGame.MISSION_KILL_MONSTER_1000, ManagerGame.MISSION_KILL_MONSTER_2000,
            ManagerGame.MISSION_ITEM_100, ManagerGame.MISSION_ITEM_500, ManagerGame.MISSION_ITEM_1000,
            ManagerGame.MISSION_CLEAR_CHAPTER, ManagerGame.MISSION_CLEAR_ACT };
    }

    string[] GpgsIds()
    {
        return new string[] { ManagerGpgsScript.L_GOLD_RANK_1, ManagerGpgsScript.L_MONSTER_HUNT_RANK_1, ManagerGpgsScript.L_ITEM_COUNT_RANK_1 };
    }

    static JsonData Group(JsonData parent, string name)
    {
        JsonData group = new JsonData();
        group.SetJsonType(JsonType.Object);
        parent[name] = group;
        return group;
    }

    static string SlotJson(DtoInvenSlot slot)
    {
        return slot.SlotNo == 0 ? string.Empty : JsonMapper.ToJson(slot);
    }

    // 저장 데이터 : 재화, 영웅(레벨, 경험치, 스킬), 장비/인벤 슬롯, 아티팩트, 도감, 미션, 건물, 스테이지 진행 등
    // (기기 설정, VIP, 인앱 구매 혜택은 제외)
    JsonData MakeBaseInfo()
    {
        ManagerGame mg = ManagerGame.instance;
        JsonData d = new JsonData();

        d["Gold"] = mg.GetGold();
        d["Ruby"] = mg.GetRuby();
        d["Metal"] = mg.GetMetalCnt();
        d["Nickname"] = mg.GetPlayerNickname();
        d["TutorialView"] = mg.GetIsTutorialView();
        d["MaxPlayDiffLevel"] = mg.GetMaxPlayDiffLevel();
        d["NowPlayDiffLevel"] = mg.GetNowPlayDiffLevel();
        d["MaxClearStage"] = mg.GetMaxClearStage();
        d["NowStageLevel"] = mg.GetNowStageLevel();
        d["ClearStageLevel"] = mg.GetClearStageLevel();
        d["MaxInvenCnt"] = mg.GetMaxInvenCnt();
        d["MaxWarInvenCnt"] = mg.GetMaxWarInvenCnt();
        d["RubyItemBonusCnt"] = mg.GetRubyItemBonusCnt();
        d["Wave2xSpeedTime"] = mg.GetWave2xSpeedTime();

        JsonData hero = Group(d, "Hero");
        JsonData skill = Group(d, "SkillLevel");  // key → level
        JsonData slot = Group(d, "Slot");         // key → slot json ("" = empty)
        DtoHeroList[] heroList = LibHero.instance._ArrHeroList;
        for (int h = 1; h <= heroList.Length; h++) {
            JsonData one = Group(hero, h.ToString());
            one["Level"] = mg.GetHeroLevel(h);
            one["Exp"] = mg.GetHeroExp(h).ToString();
            one["SkillPoint"] = mg.GetHeroSkillPoint(h);
            one["AddCheck"] = mg.GetHeroAddCheck(h);
            foreach (string skillId in heroList[h - 1]._ArrSkillId) {
                skill[mg.MakeTagKey("_PLAYER_NO_" + h + "_SKILL_" + skillId, "_LEVEL__")] = mg.GetSkillLevel(h, skillId);
            }
            for (int n = 1; n <= HERO_SLOT_CNT; n++) {
                slot[mg.MakeTagKey("HERO_" + h, "_SLOT_NO_" + n + "__")] = SlotJson(mg.GetHeroItemSlot(h, n));
            }
        }
        for (int n = 1; n <= mg.MAX_INVEN_SLOT; n++) {
            slot[mg.MakeTagKey("INVEN_SLOT_NO_", n.ToString())] = SlotJson(mg.GetInvenItemSlot(n));
        }

        JsonData startWar = Group(d, "StartWar");
        for (int order = 1; order <= 3; order++) {
            startWar[order.ToString()] = mg.GetHeroStartWar(order);
        }

        JsonData artifact = Group(d, "ArtifactLevel");
        foreach (string id in LibArtifact.instance._Data.Keys) {
            artifact["_ARTIFACT_ID_" + id + "_LV_"] = mg.GetArtifactLevel(id);
        }

        JsonData book = Group(d, "ItemBook");
        foreach (string id in SceneMainMN.instance._LibItem._Data.Keys) {
            book[id] = JsonMapper.ToJson(mg.GetItemBook(id));
        }

        JsonData missionLevel = Group(d, "MissionLevel");
        JsonData missionNowCnt = Group(d, "MissionNowCnt");
        JsonData missionBonusCnt = Group(d, "MissionBonusCnt");
        foreach (string id in MissionIds()) {
            missionLevel[mg.MakeTagKey(id, "__LEVEL__")] = mg.GetMissionLevel(id);
            missionNowCnt[mg.MakeTagKey(id, "__NOW_CNT_")] = mg.GetMissionNowCnt(id);
            missionBonusCnt[mg.MakeTagKey(id, "__BONUS_CNT")] = mg.GetMissionBonusCnt(id);
        }

        JsonData build = Group(d, "BuildLevel");
        for (int type = 1; type <= 4; type++) {
            build[type.ToString()] = mg.GetBuildTypeLevel(type);
        }
        JsonData warehouse = Group(d, "WarehouseRes");
        for (int type = 1; type <= 3; type++) {
            warehouse[type.ToString()] = mg.GetWarehouseRes(type);
        }
        JsonData boss = Group(d, "BossLevel");
        for (int no = 1; no <= mg.MAX_BOSS_WAR_COUNT; no++) {
            boss[no.ToString()] = mg.GetBossLevel(no);
        }
        JsonData gpgs = Group(d, "GPGsData");
        foreach (string id in GpgsIds()) {
            gpgs[id] = mg.GetGPGsData(id);
        }
        return d;
    }

    static int I(JsonData v) { return int.Parse(v.ToString()); }
    static long L(JsonData v) { return long.Parse(v.ToString()); }

    void RestoreBaseInfo(JsonData d)
    {
        ManagerGame mg = ManagerGame.instance;

        mg.SetGold(L(d["Gold"]));
        mg.SetRuby(I(d["Ruby"]));
        mg.SetMetalCnt(L(d["Metal"]));
        mg.SetPlayerNickname(d["Nickname"].ToString());
        mg.SetIsTutorialView(bool.Parse(d["TutorialView"].ToString()));
        mg.SetMaxPlayDiffLevel(I(d["MaxPlayDiffLevel"]));
        mg.SetNowPlayDiffLevel(I(d["NowPlayDiffLevel"]));
        mg.SetMaxClearStage(d["MaxClearStage"].ToString());
        mg.SetNowStageLevel(d["NowStageLevel"].ToString());
        mg.SetClearStageLevel(d["ClearStageLevel"].ToString());
        mg.SetMaxInvenCnt(I(d["MaxInvenCnt"]));
        mg.SetMaxWarInvenCnt(I(d["MaxWarInvenCnt"]));
        mg.SetRubyItemBonusCnt(I(d["RubyItemBonusCnt"]));
        mg.SetWave2xSpeedTime(I(d["Wave2xSpeedTime"]));

        foreach (string h in d["Hero"].Keys) {
            int heroType = int.Parse(h);
            JsonData one = d["Hero"][h];
            mg.SetHeroLevel(heroType, I(one["Level"]));
            mg.SetHeroExp(heroType, ulong.Parse(one["Exp"].ToString()));
            mg.SetHeroSkillPoint(heroType, I(one["SkillPoint"]));
            if (heroType > 3) {
                mg.SetHeroAddCheck(heroType, I(one["AddCheck"]));
            }
        }
        foreach (string key in d["SkillLevel"].Keys) {
            mg.SetSkillLevel(key, I(d["SkillLevel"][key]));
        }
        foreach (string key in d["Slot"].Keys) {
            mg.SetInvenItemSlot(key, d["Slot"][key].ToString());
        }
        foreach (string order in d["StartWar"].Keys) {
            mg.SetHeroStartWar(int.Parse(order), I(d["StartWar"][order]));
        }
        foreach (string key in d["ArtifactLevel"].Keys) {
            mg.SetArtifactLevel2(key, I(d["ArtifactLevel"][key]));
        }
        foreach (string id in d["ItemBook"].Keys) {
            mg.SetItemBook(JsonMapper.ToObject<DtoItemBook>(d["ItemBook"][id].ToString()));
        }
        foreach (string key in d["MissionLevel"].Keys) {
            mg.SetMissionLevel2(key, I(d["MissionLevel"][key]));
        }
        foreach (string key in d["MissionNowCnt"].Keys) {
            mg.SetMissionNowCnt2(key, L(d["MissionNowCnt"][key]));
        }
        foreach (string key in d["MissionBonusCnt"].Keys) {
            mg.SetMissionBonusCnt2(key, I(d["MissionBonusCnt"][key]));
        }
        foreach (string type in d["BuildLevel"].Keys) {
            mg.SetBuildTypeLevel(int.Parse(type), I(d["BuildLevel"][type]));
        }
        foreach (string type in d["WarehouseRes"].Keys) {
            mg.SetWarehouseRes(int.Parse(type), L(d["WarehouseRes"][type]));
        }
        foreach (string no in d["BossLevel"].Keys) {
            mg.SetBossLevel(int.Parse(no), I(d["BossLevel"][no]));
        }
        foreach (string id in d["GPGsData"].Keys) {
            mg.SetGPGsData(id, L(d["GPGsData"][id]));
        }
    }
}
