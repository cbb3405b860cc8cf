/*
 * Keeps one persistent game-wide manager that stores almost all player state in ObscuredPrefs.
 * This covers currencies, hero levels and experience, skills, equipped and inventory item slots as
 * JSON, missions, buildings, bosses, ads, options and stage progress. Awake keeps a single
 * instance across scene loads, seeds currency and a starting hero lineup on first launch, and
 * registers the LitJson converters that the JSON slot and item-book methods rely on. Most setters
 * write one key and save at once, while the Add and Use helpers read a value, change it, check a
 * bound and write it back. Sound goes through the AudioSource components on the same object, index
 * 0 for music and 1 for effects.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Other code reaches this manager through the static instance, so its fields and stored keys act
/// as shared state for every scene.
/// </summary>
public class ManagerGame : MonoBehaviour {

    /// <summary>
    /// Set by the first manager to run Awake; any later copy destroys itself, so this always points
    /// at the surviving object.
    /// </summary>
    public static ManagerGame instance;

    [Header("- Test Config -")]
    public bool _UseTestConfig;

    [HideInInspector]
    public bool _IsGPGsLoginSuccess;

    /// <summary>
    /// These two option keys are stored through plain PlayerPrefs by the config methods, not
    /// through ObscuredPrefs like the rest.
    /// </summary>
    public static string TAG_CONFIG_BGM = "CONFIG_BGM";
    public static string TAG_CONFIG_SOUND = "CONFIG_SOUND";

    /// <summary>
    /// Names handed to SceneLoad and stored by SetNextSceneName or SetBossCallScene; each must
    /// match a scene name that Unity can load by name.
    /// </summary>
    public static string SCENE_INTRO = "SceneIntro";
    public static string SCENE_MAIN = "SceneMain";
    public static string SCENE_BATTLE = "SceneStageBattle";
    public static string SCENE_LOADING = "SceneLoading";
    public static string SCENE_PVP_BATTLE = "ScenePvpBattle";
    public static string SCENE_PVE_DRAGON = "ScenePveDragon";

    public static string SCENE_STAGE_BOSS = "SceneStageBoss";
    public static string SCENE_API = "SceneTestServerApi";

    public static string QA_EMAIL = "support@studio.example";

    public static string AD_ID_UNITY_VIDEO = "AD_UNITY_VIDEO";


    [Header("- SOUND EFFECT -")]
    public AudioClip[] _SoundEffects;

    /// <summary>
    /// Filled in Awake from every AudioSource on this object; music uses element 0 and effects
    /// default to element 1, so the object needs at least two sources for all audio methods to
    /// work.
    /// </summary>
    private AudioSource[] _Audio;

    [Header("- App Config -")]
    public string STORE_RINK = "https://play.google.com/store/apps/details?id=";

    /// <summary>
    /// Mission ids become the prefix of the level, count and bonus keys built with MakeTagKey in
    /// the mission section.
    /// </summary>
    public static string MISSION_KILL_MONSTER_500 = "MS_KILL_MONSTER_500";
    public static string MISSION_KILL_MONSTER_1000 = "MS_KILL_MONSTER_1000";
    public static string MISSION_KILL_MONSTER_2000 = "MS_KILL_MONSTER_2000";

    public static string MISSION_ITEM_100 = "MS_ITEM_100";
    public static string MISSION_ITEM_500 = "MS_ITEM_500";
    public static string MISSION_ITEM_1000 = "MS_ITEM_1000";

    public static string MISSION_CLEAR_CHAPTER = "MS_CLEAR_CHAPTER";
    public static string MISSION_CLEAR_ACT = "MS_CLEAR_ACT";

    public int _TestHeroLevel = 1;
    public int _TestRuby = 10000;
    public long _TestMetal = 100000;
    public long _TestGold = 100000000;

    [Header("- MISSION CONFIG -")]
    public int MAX_MS_KILL_MONSTER_500 = 500;
    public int MAX_MS_KILL_MONSTER_1000 = 1000;
    public int MAX_MS_KILL_MONSTER_2000 = 2000;

    public int MAX_MS_ITEM_100 = 100;
    public int MAX_MS_ITEM_500 = 500;
    public int MAX_MS_ITEM_1000 = 1000;

    public int MAX_MS_CLEAR_CHAPTER = 1;
    public int MAX_MS_CLEAR_ACT = 1;

    [Space(10)]
    [Header("- Init config -")]
    public int MAX_HERO_LEVEL = 60;
    public int MAX_SKILL_LEVEL = 100;
    public int MAX_ARTIFACT_LEVEL = 20;
    public int MAX_DIFF_LV = 5;
    public int MAX_DEFAULT_INVEN_SLOT = 60;
    public int MAX_INVEN_SLOT = 120;

    public int MAX_ATTR_LUCKY = 500;
    public int MAX_ATTR_CRITICAL_RATE = 100;
    public int MAX_ATTR_CRITICAL_DAMAGE = 1000;

    public int ADD_HERO_1_COST = 1000;
    public int ADD_HERO_2_COST = 2000;

    /// <summary>
    /// MAX_VIP_LEVEL is the ceiling checked by AddVipLevel.
    /// </summary>
    public int MAX_BOSS_WAR_COUNT = 3;
    public int MAX_VIP_LEVEL = 10;

    /// <summary>
    /// ObscuredInt keeps the value encrypted in memory and converts implicitly to and from int.
    /// </summary>
    public ObscuredInt MAX_2X_SPEED_TIME = 3600; // 한시간 눌렀으면 시간 한시간 지속
    public int MAX_TIMESCALE_2X_SPEED = 2;

    public int MAX_LV_BUILD_MINE = 50;
    public int MAX_LV_BUILD_FORGE = 50;
    public int MAX_LV_BUILD_ALCHEMY = 40;
    public int MAX_LV_BUILD_WAREHOUSE = 50;

    /// <summary>
    /// AddWarehouseResCooltime compares its tick counter against this, so one reward comes every
    /// 300 calls.
    /// </summary>
    public int MAX_WAREHOUSE_COOLTIME = 300; // 300 초 경과시 보상 획득 가능
    public int MAX_SEC_BOSS_COOLTIME = 900; // 900 초뒤 출현

    /// <summary>
    /// Granted once in Awake on first launch, and only when the stored gold is below _INIT_GOLD.
    /// </summary>
    public long _INIT_GOLD = 100000;
    public int _INIT_RUBY = 10000;
    public long _INIT_METAL = 1000;

    [Header("- Unity Ads Id -")]
    public string _UnityAdsIdAndroid = string.Empty;
    public string _UnityAdsIdIos = string.Empty;

    /// <summary>
    /// Per-ad-type second limits; the stored view time and last play time per type live under the
    /// Unity ad keys further down.
    /// </summary>
    public int _UnityAdRubyMaxSecond = 70; // 70초 
    public int _UnityAdMetalMaxSecond = 80; // 80초

    public int _MIN_AD_RUBY = 10;
    public int _MAX_AD_RUBY = 20;
    public int _MIN_AD_METAL = 100;
    public int _MAX_AD_METAL = 200;

    /// <summary>
    /// Fallback values returned by GetPveDragonTicketCnt and GetPveDragonCooltime before anything
    /// has been stored.
    /// </summary>
    public int _MAX_PVE_DRAGON_TICKET_CNT = 20;
    public int _MAX_PVE_DRAGON_COOLTIME = 300;


    /// <summary>
    /// Awake runs before Start on every scene that contains a manager, so the duplicate check must
    /// come first.
    /// </summary>
    public void Awake() {

        // 다른 매니저 들어왔으면 나는 없앤다.
        if (instance != null) {
            // A manager carried over from an earlier scene already owns instance; returning here
            // stops the copy from rerunning first-launch setup.
            Destroy(this.gameObject);
            return;
        }

        instance = this;
        // Keeps this object, its audio sources and the static reference alive across
        // SceneManager.LoadScene calls.
        DontDestroyOnLoad(this.gameObject);

        _Audio = GetComponents<AudioSource>();

        // Stops the device screen from dimming or sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;


        // TEST 초기화
        if (GetIsFirst()) {

            // First launch only: currency is topped up just when gold is below the starting
            // amount, so gold already saved is not doubled.
            if (GetGold() < _INIT_GOLD) {
                AddGold(_INIT_GOLD);
                AddRuby(_INIT_RUBY);
                AddMetalCnt(_INIT_METAL);

            }


            // Clearing the flag before the lineup is written means the block runs at most once per
            // install.
            SetIsFirst(false);

            // TEST 기본 3명 영웅 장착
            SetHeroStartWar(1, 1);
            SetHeroStartWar(2, 2);
            SetHeroStartWar(3, 3);

            // These calls overwrite the three slots just written, so the stored lineup ends as
            // order 1 hero 2, order 2 hero 1, order 3 hero 3.
            SetHeroStartWar(1, 2);
            SetHeroStartWar(2, 1);
            SetHeroStartWar(3, 3);

        }


        // Litjson에 float export, import 사용하기 위해 초기화
        LitJsonInitial();

    }

    /// <summary>
    /// LitJson has no built-in float handling, so these hooks let DTOs with float or long fields
    /// round-trip through the JSON slot and item-book methods.
    /// </summary>
    void LitJsonInitial() {

        // float 사용시 export 방법 설정
        JsonMapper.RegisterExporter((float obj, JsonWriter writer) => {
            // Floats are written as doubles, so JSON numbers carry double precision text.
            writer.Write(Convert.ToDouble(obj));
        });



        // On reading, JSON doubles convert into float fields and JSON ints into long fields.
        JsonMapper.RegisterImporter<double, float>(Convert.ToSingle);
        JsonMapper.RegisterImporter<int, long>(Convert.ToInt64);
    }

    /// <summary>
    /// Raises currency to the test amounts when gold is below _TestGold, sets heroes 1 to 3 to
    /// _TestHeroLevel and gives each 10 skill points.
    /// </summary>
    void TestInit() {

        if (GetGold() < _TestGold) {
            AddGold(_TestGold);
            AddRuby(_TestRuby);
            AddMetalCnt(_TestMetal);

        }


        SetHeroLevel(1, _TestHeroLevel);
        SetHeroLevel(2, _TestHeroLevel);
        SetHeroLevel(3, _TestHeroLevel);

        // 스킬 포인트
        AddHeroSkillPoint(1, 10);
        AddHeroSkillPoint(2, 10);
        AddHeroSkillPoint(3, 10);
    }

    /// <summary>
    /// A missing key reads as true, which is how a fresh install is recognised.
    /// </summary>
    private bool GetIsFirst() {
        return ObscuredPrefs.GetBool("__IS_FIRST__", true);
    }

    // Is First - No
    public int GetIsFirstNo() {
        // Same check as GetIsFirst, returned as 1 for first launch and 0 otherwise for callers
        // that need a number.
        int result = 0;

        bool isFirst = GetIsFirst();
        if (isFirst) { // 첫 플레이일경우
            result = 1;
        }

        return result;
    }

    /// <summary>
    /// Saving at once keeps the flag from reverting if the app stops before Unity's own save.
    /// </summary>
    public void SetIsFirst(bool isFirst) {
        ObscuredPrefs.SetBool("__IS_FIRST__", isFirst);
        ObscuredPrefs.Save();
    }


    /// <summary>
    /// Gold is 0 until something writes it.
    /// </summary>
    public long GetGold() {
        return ObscuredPrefs.GetLong("__GOLD__", 0);
    }


    /// <summary>
    /// Adds without an upper bound; the sum goes through ObscuredLong before SetGold stores it.
    /// </summary>
    public void AddGold(long gold) {

        ObscuredLong oGold = GetGold();
        oGold += gold;
        SetGold(oGold);
    }

    /// <summary>
    /// Deducts only when the balance covers the cost; with 500 gold, UseGold(600) returns false and
    /// leaves 500, while UseGold(500) leaves 0 and returns true.
    /// </summary>
    public bool UseGold(long gold) {
        bool isGoldPossible = false;

        long playerGold = GetGold();

        if (gold <= playerGold) {
            isGoldPossible = true;
            playerGold -= gold;
            SetGold(playerGold);
        }

        return isGoldPossible;
    }

    public void SetGold(long gold) {

        ObscuredPrefs.SetLong("__GOLD__", gold);
        ObscuredPrefs.Save();
    }


    // 루비
    public int GetRuby() {
        // Ruby defaults to 0 and is stored as int, unlike gold and metal, which are long.
        return ObscuredPrefs.GetInt("__RUBY__", 0);
    }


    /// <summary>
    /// Same read-add-write pattern as AddGold, with no cap.
    /// </summary>
    public void AddRuby(int ruby) {

        ObscuredInt oRuby = GetRuby();
        oRuby += ruby;
        SetRuby(oRuby);
    }

    /// <summary>
    /// Same rule as UseGold: nothing changes and false is returned when the balance is short.
    /// </summary>
    public bool UseRuby(int ruby) {
        bool isRubyPossible = false;

        int playerRuby = GetRuby();

        if (ruby <= playerRuby) {
            isRubyPossible = true;
            playerRuby -= ruby;
            SetRuby(playerRuby);
        }

        return isRubyPossible;
    }

    public void SetRuby(int ruby) {

        ObscuredPrefs.SetInt("__RUBY__", ruby);
        ObscuredPrefs.Save();
    }

    // 메탈
    public long GetMetalCnt() {
        // Metal defaults to 0.
        return ObscuredPrefs.GetLong("__METAL_CNT__", 0);
    }


    public void AddMetalCnt(long metal) {

        ObscuredLong oMetal = GetMetalCnt();
        oMetal += metal;
        SetMetalCnt(oMetal);
    }

    /// <summary>
    /// Deducts metal only when enough is held; the return value tells the caller whether the
    /// purchase went through.
    /// </summary>
    public bool UseMetalCnt(long metal) {
        bool isPossible = false;

        long nowMetal = GetMetalCnt();

        if (metal <= nowMetal) {
            isPossible = true;
            nowMetal -= metal;
            SetMetalCnt(nowMetal);
        }

        return isPossible;
    }

    public void SetMetalCnt(long metal) {

        ObscuredPrefs.SetLong("__METAL_CNT__", metal);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// The tutorial flag reads false until set.
    /// </summary>
    public void SetIsTutorialView(bool value) {
        ObscuredPrefs.SetBool("__IS_TUTORIAL_VIEW__", value);
        ObscuredPrefs.Save();
    }

    public bool GetIsTutorialView() {
        return ObscuredPrefs.GetBool("__IS_TUTORIAL_VIEW__", false);
    }

    // GPGS DATA
    public void SetGPGsData(string id, long value) {
        // MakeTagKey joins with two underscores, so an id X is stored under "__GPGS__CNT___X".
        string tagKey = MakeTagKey("__GPGS__CNT_", id);

        ObscuredPrefs.SetLong(tagKey, value);
        ObscuredPrefs.Save();
    }

    public long GetGPGsData(string id) {
        string tagKey = MakeTagKey("__GPGS__CNT_", id);

        return ObscuredPrefs.GetLong(tagKey, 0);
    }

    /// <summary>
    /// Returns the new running total so the caller can compare it with a goal without a second
    /// read.
    /// </summary>
    public long AddGPGsData(string id, long cnt) {

        long nowCnt = GetGPGsData(id);
        nowCnt += cnt;

        SetGPGsData(id, nowCnt);

        return nowCnt;
    }

    public void SetGPGsAchievement(string id, bool value) {
        string tagKey = MakeTagKey("__ACHIEVEMENT__", id);

        ObscuredPrefs.SetBool(tagKey, value);
        ObscuredPrefs.Save();
    }

    public bool GetGPGsAchievement(string id) {
        string tagKey = MakeTagKey("__ACHIEVEMENT__", id);

        return ObscuredPrefs.GetBool(tagKey, false);
    }

    /// <summary>
    /// Integer form of GetGPGsAchievement: 1 when set, 0 when unset or missing.
    /// </summary>
    public int GetGPGsAchievement2(string id) {
        string tagKey = MakeTagKey("__ACHIEVEMENT__", id);

        bool value = ObscuredPrefs.GetBool(tagKey, false);

        if (value) {
            return 1;
        } else {
            return 0;
        }

        
    }


    /// <summary>
    /// Stores local time as text in yyyy-MM-dd HH:mm:ss form under a key per ad type.
    /// </summary>
    public void SetUnityAdLastPlayTime(int type) {
        ObscuredPrefs.SetString("__UNITY_AD_TYPE_"+type+"_LAST_PLAY_TIME__", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// When nothing was stored, the current time is returned, so elapsed time since the last ad
    /// reads as about zero.
    /// </summary>
    public string GetUnityAdLastPlayTime(int type) {
        return ObscuredPrefs.GetString("__UNITY_AD_TYPE_" + type + "_LAST_PLAY_TIME__", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
    }

    /// <summary>
    /// Per-type integer counter; it reads 0 until written.
    /// </summary>
    public void SetUnityAdViewTime(int type, int value) {

        ObscuredPrefs.SetInt("__UNITY_AD_TIME_TYPE_" + type + "__", value);
        ObscuredPrefs.Save();
    }


    public int GetUnityAdViewTime(int type) {
        
        return ObscuredPrefs.GetInt("__UNITY_AD_TIME_TYPE_" + type + "__", 0);
    }


    // 영웅 레벨 영웅 1 - 검사, 영웅 2 - 법사, 영웅 3, 드루이드
    public void SetHeroLevel(int type, int level) {
        // Level is stored per hero type number.
        ObscuredPrefs.SetInt("__HERO_TYPE_" + type + "_LEVEL__", level);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// A hero with no stored level counts as level 1.
    /// </summary>
    public int GetHeroLevel(int type) {
        return ObscuredPrefs.GetInt("__HERO_TYPE_" + type + "_LEVEL__", 1);
    }

    /// <summary>
    /// A level that would pass the cap is refused, not clamped; at 59 with cap 60, adding 2 gives
    /// 61, stores nothing and returns false.
    /// </summary>
    public bool AddHeroLevel(int type, int level) {
        bool isAdd = false;

        ObscuredInt playerLevel = GetHeroLevel(type);
        playerLevel += level;

        // 최대 레벨보다 낮은 경우에만 레벨 추가한다.
        if (playerLevel <= MAX_HERO_LEVEL) {
            SetHeroLevel(type, playerLevel);
            isAdd = true;
        }

        return isAdd;
    }

    // 영웅 경험치
    public void SetHeroExp(int heroType, ulong exp) {
        // Experience is kept as ulong per hero type, separate from the level key.
        ObscuredPrefs.SetULong("__HERO_TYPE_" + heroType + "_EXP", exp);
        ObscuredPrefs.Save();
    }

    public ulong GetHeroExp(int heroType) {
        return ObscuredPrefs.GetULong("__HERO_TYPE_" + heroType + "_EXP", 0);
    }

    /// <summary>
    /// The caller supplies maxExp for the current level. At most one level is gained per call and
    /// the excess carries over: 80 plus 50 against 100 gives one level and 30 stored. At the cap
    /// the method returns before storing any experience.
    /// </summary>
    public bool AddHeroExp(int heroType, ulong exp, ulong maxExp) {
        bool isUp = false;

        ObscuredInt nowLevel = GetHeroLevel(heroType);
        ObscuredULong nowExp = GetHeroExp(heroType);

        // 레벨 검사 - 최대 레벨보다 낮을경우에만 경험치 취득 가능.
        if (nowLevel >= MAX_HERO_LEVEL) {

            return isUp;
        }

        nowExp += exp;

        // If the gain is larger than twice maxExp, the leftover stored here can still be at or
        // above maxExp until a later call.
        if (nowExp >= maxExp) {
            // 레벨업 진행
            nowLevel++;
            nowExp -= maxExp;

            SetHeroLevel(heroType, nowLevel);
            isUp = true;
        }

        SetHeroExp(heroType, nowExp);

        return isUp;
    }

    // 영웅 스킬 레벨
    public void SetSkillLevel(int playerNo, string skillId, int level) {
        // Key form "_PLAYER_NO_" + playerNo + "_SKILL_" + skillId joined to "_LEVEL__" through
        // MakeTagKey, so it must stay identical in the getter.
        string tagKey = MakeTagKey("_PLAYER_NO_" + playerNo + "_SKILL_" + skillId, "_LEVEL__");

        ObscuredPrefs.SetInt(tagKey, level);
        ObscuredPrefs.Save();
    }

    /// <param name="key">EX) _PLAYER_NO_1_SKILL_SKILL_ATA_1__LEVEL__</param>
    public void SetSkillLevel(string key, int level) {

        // The key is written exactly as given, so it only lines up with GetSkillLevel when built
        // the same way MakeTagKey builds it above.
        ObscuredPrefs.SetInt(key, level);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Unstored skills read as level 1.
    /// </summary>
    public int GetSkillLevel(int playerNo, string skillId) {
        string tagKey = MakeTagKey("_PLAYER_NO_" + playerNo + "_SKILL_" + skillId, "_LEVEL__");

        return ObscuredPrefs.GetInt(tagKey, 1);
    }

    /// <summary>
    /// Refuses, rather than clamps, a total above MAX_SKILL_LEVEL and returns false in that case.
    /// </summary>
    public bool AddSkillLevel(int playerNo, string skillId, int level) {
        bool isAdd = false;

        int nowLevel = GetSkillLevel(playerNo, skillId);
        nowLevel += level;

        if (nowLevel <= MAX_SKILL_LEVEL) {

            SetSkillLevel(playerNo, skillId, nowLevel);

            isAdd = true;
        }

        return isAdd;
    }

    // 영웅 스킬 포인트
    public void SetHeroSkillPoint(int heroType, int point) {
        // Skill points are stored per hero type and default to 0.
        string tagKey = MakeTagKey("HERO_" + heroType, "_SKILL_POINT__");

        ObscuredPrefs.SetInt(tagKey, point);
        ObscuredPrefs.Save();
    }

    public int GetHeroSkillPoint(int heroType) {
        string tagKey = MakeTagKey("HERO_" + heroType, "_SKILL_POINT__");

        return ObscuredPrefs.GetInt(tagKey, 0);
    }

    public void AddHeroSkillPoint(int heroType, int point) {

        int nowPoint = GetHeroSkillPoint(heroType);
        nowPoint += point;

        SetHeroSkillPoint(heroType, nowPoint);
    }

    /// <summary>
    /// Spends exactly one point; with 0 points the decrement gives -1, nothing is written and false
    /// is returned.
    /// </summary>
    public bool UseHeroSkillPoint(int heroType) {
        bool isUse = false;

        int nowPoint = GetHeroSkillPoint(heroType);

        nowPoint--;

        if (nowPoint >= 0) {
            SetHeroSkillPoint(heroType, nowPoint);

            isUse = true;
        }

        return isUse;
    }

    // 영웅 초기 전투 세팅
    public void SetHeroStartWar(int order, int heroType) {
        // Maps a battle order position to a hero type number.
        ObscuredPrefs.SetInt("__START_WAR_ORDER_" + order + "_HERO_TYPE__", heroType);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// An empty position reads as 0.
    /// </summary>
    public int GetHeroStartWar(int order) {
        return ObscuredPrefs.GetInt("__START_WAR_ORDER_" + order + "_HERO_TYPE__", 0);
    }

    // 영웅 0 : 미보유, 1 : 보유, 2 : 오픈
    public int GetHeroAddCheck(int heroType) {
        // Hero types 3 and below skip storage and always report 1; higher types return their
        // stored state, or 2 if it was never written.
        if (heroType <= 3) {
            return 1;
        }
        
        return ObscuredPrefs.GetInt("__ADD_OPEN_HERO_TYPE_" + heroType, 2);
    }

    public void SetHeroAddCheck(int heroType, int checkValue) {
        ObscuredPrefs.SetInt("__ADD_OPEN_HERO_TYPE_" + heroType, checkValue);
        ObscuredPrefs.Save();
    }

    // 선택한 최대 난이도 레벨
    public void SetMaxPlayDiffLevel(int lv) {
        // Highest difficulty the player may pick; defaults to 1.
        ObscuredPrefs.SetInt("__MAX_PLAY_DIFF_LEVEL__", lv);
        ObscuredPrefs.Save();
    }

    public int GetMaxPlayDiffLevel() {
        return ObscuredPrefs.GetInt("__MAX_PLAY_DIFF_LEVEL__", 1);
    }

    // 선택한 현재 난이도 레벨
    public void SetNowPlayDiffLevel(int lv) {
        ObscuredPrefs.SetInt("__NOW_PLAY_DIFF_LEVEL__", lv);
        ObscuredPrefs.Save();
    }

    public int GetNowPlayDiffLevel() {
        return ObscuredPrefs.GetInt("__NOW_PLAY_DIFF_LEVEL__", 1);
    }

    // 최대 도달 스테이지
    public void SetMaxClearStage(string stage) {

        // The new stage is kept only when it sorts after the stored best. Equal-width zero-padded
        // fields make text order follow stage order, so "01_02_01_00" beats "01_01_05_00".
        if (string.Compare(stage, GetMaxClearStage()) > 0) { // 최대 도달 스테이지 갱신
            ObscuredPrefs.SetString("__MAX_CLEAR_STAGE_LEVEL__", stage);
            ObscuredPrefs.Save();
        }

    }

    public string GetMaxClearStage() {
        string stageLevel = ObscuredPrefs.GetString("__MAX_CLEAR_STAGE_LEVEL__", "01_01_01_00");

        // The default holds four two-digit fields, 11 characters long. A shorter stored value gets
        // "01_" added in front, so "02_03_00" reads back as "01_02_03_00" and compares at the same
        // width.
        if (stageLevel.Length < 11) {
            stageLevel = "01_" + stageLevel;
        }


        return stageLevel;

    }

    // 현재 선택 스테이지
    public void SetNowStageLevel(string stage) {
        // The stage the player has selected to play next.
        ObscuredPrefs.SetString("__NOW_STAGE_LEVEL__", stage);
        ObscuredPrefs.Save();
    } 

    /// <summary>
    /// This default has three fields, not four like the clear-stage defaults.
    /// </summary>
    public string GetNowStageLevel() {
        return ObscuredPrefs.GetString("__NOW_STAGE_LEVEL__", "01_01_01");
    }

    // 클리어 선택 스테이지
    public void SetClearStageLevel(string stage) {
        // Unlike SetMaxClearStage, this overwrites without any comparison.
        ObscuredPrefs.SetString("__CLEAR_STAGE_LEVEL__", stage);
        ObscuredPrefs.Save();
    }

    public string GetClearStageLevel() {
        return ObscuredPrefs.GetString("__CLEAR_STAGE_LEVEL__", "01_01_01_00");
    }

    // 최근 클리어 난이도 레벨 - 결과창 난이도 표시를 위함
    public void SetLastPlayDiffLv(int lv) {
        // Difficulty of the last finished run; reads 0 before any run.
        ObscuredPrefs.SetInt("__LAST_PLAY_CLEAR_DIFF_LV__", lv);
        ObscuredPrefs.Save();
    }

    public int GetLastPlayDiffLv() {
        return ObscuredPrefs.GetInt("__LAST_PLAY_CLEAR_DIFF_LV__", 0);
    }

    // 최근 플레이 결과 확인
    public void SetLastPlayResult(bool isClear) {
        // Result of the last run; false until a run is stored.
        ObscuredPrefs.SetBool("__LAST_PLAY_CLEAR_RESULT__", isClear);
        ObscuredPrefs.Save();
    }

    public bool GetLastPlayResult() {
        return ObscuredPrefs.GetBool("__LAST_PLAY_CLEAR_RESULT__", false);
    }

    // 최근 플레이 경과 시간
    public void SetLastStagePlayTime(int sec) {
        // Seconds taken by the last stage run.
        ObscuredPrefs.SetInt("__LAST_STAGE_PLAY_CLEAR_TIME__", sec);
        ObscuredPrefs.Save();
    }

    public int GetLastStagePlayTime() {
        return ObscuredPrefs.GetInt("__LAST_STAGE_PLAY_CLEAR_TIME__", 0);
    }





    // 영웅 장비 슬롯 - 타입별, 슬롯 번호 별로 데이터 받아옴
    public void SetHeroItemSlot(int heroType, int slotNo, DtoInvenSlot slot) {


        // A null slot is stored as an empty string, which GetHeroItemSlot reads back as an empty
        // slot.
        string convert = string.Empty;

        if (slot != null) {

            // The caller's object is changed so its SlotNo agrees with the key it is saved under.
            slot.SlotNo = slotNo;
            // Serializing, parsing and reserializing yields LitJson's own JSON text, using the
            // float exporter from LitJsonInitial.
            convert = JsonMapper.ToObject(JsonMapper.ToJson(slot)).ToJson();
        }

        // Key is "HERO_<type>" joined to "_SLOT_NO_<slot>__", one entry per hero and slot.
        string tagKey = MakeTagKey("HERO_" + heroType, "_SLOT_NO_" + slotNo + "__");


        ObscuredPrefs.SetString(tagKey, convert);
        ObscuredPrefs.Save();
    }

    public DtoInvenSlot GetHeroItemSlot(int heroType, int slotNo) {

        string tagKey = MakeTagKey("HERO_" + heroType, "_SLOT_NO_" + slotNo + "__");


        string slotData = ObscuredPrefs.GetString(tagKey, string.Empty);

        // A fresh object with SlotNo 0 is returned for an empty or missing slot, so callers test
        // SlotNo rather than null.
        DtoInvenSlot dto = new DtoInvenSlot();

        if (slotData.Length == 0) {
            dto.SlotNo = 0;
        }
        else {

            JsonData jd = JsonMapper.ToObject(slotData);

            dto = JsonMapper.ToObject<DtoInvenSlot>(jd.ToJson());
        }

        return dto;
    }

    // 아이템 인벤토리 - 슬롯 번호 별로 데이터 받아옴
    public void SetInvenItemSlot(int slotNo, DtoInvenSlot slot) {

        // Inventory keys take the form "INVEN_SLOT_NO___<slot>" after MakeTagKey's two-underscore
        // join.
        string tagKey = MakeTagKey("INVEN_SLOT_NO_", slotNo.ToString());

        string convert = string.Empty;

        if (slot != null) {
            // SlotNo and InvenType are forced on the caller's object, so any slot stored here is
            // marked as inventory type 1.
            slot.SlotNo = slotNo;
            slot.InvenType = 1;
            convert = JsonMapper.ToObject(JsonMapper.ToJson(slot)).ToJson();
        }

        ObscuredPrefs.SetString(tagKey, convert);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Writes a raw key and JSON string as given; the pair must match what SetInvenItemSlot would
    /// produce for GetInvenItemSlot to read it.
    /// </summary>
    public void SetInvenItemSlot(string key, string data) {

        ObscuredPrefs.SetString(key, data);
        ObscuredPrefs.Save();

    }

    public DtoInvenSlot GetInvenItemSlot(int slotNo) {

        string tagKey = MakeTagKey("INVEN_SLOT_NO_", slotNo.ToString());


        string slotData = ObscuredPrefs.GetString(tagKey, string.Empty);

        DtoInvenSlot dto = new DtoInvenSlot();

        if (slotData.Length == 0) {
            dto.SlotNo = 0;
        }
        else {

            JsonData jd = JsonMapper.ToObject(slotData);

            // After parsing, the slot's RareLv is copied into ItemInfo, so stored inventory JSON
            // needs ItemInfo to be non-null or this throws.
            dto = JsonMapper.ToObject<DtoInvenSlot>(jd.ToJson());

            // 장비 아이템 전용 등급 설정
            dto.ItemInfo.RareLv = dto.RareLv;
        }

        return dto;
    }

    /// <summary>
    /// Places the item in the first empty slot and returns that slot number, or 0 when the
    /// inventory is full and nothing was stored.
    /// </summary>
    public int AddInvenSlot(DtoInvenSlot dto) {
        int addSlotNo = 0;

        int slotMaxCount = GetMaxInvenCnt();

        int slotNo = 1;

        // Each check parses one stored slot in turn; with slots 1 and 2 filled and 3 empty, the
        // item lands in slot 3.
        while(slotNo <= slotMaxCount) {
            DtoInvenSlot dtoInven = GetInvenItemSlot(slotNo);

            if (dtoInven.SlotNo == 0) {
                addSlotNo = slotNo;
                dto.SlotNo = addSlotNo;
                SetInvenItemSlot(addSlotNo, dto);
                break;
            }

            slotNo++;
        }

        


        // 0 is never a valid slot number here, so it signals a full inventory.
        return addSlotNo;
    }

    public void RemoveInvenSlot(DtoInvenSlot dto) {
        string tagKey = MakeTagKey("INVEN_SLOT_NO_", dto.SlotNo.ToString());

        // The slot is blanked, not deleted; the empty string reads back as SlotNo 0, so
        // AddInvenSlot can reuse it.
        ObscuredPrefs.SetString(tagKey, string.Empty);
        ObscuredPrefs.Save();
    }

    // 인벤토리의 최대 갯수
    public void SetMaxInvenCnt(int cnt) {

        ObscuredPrefs.SetInt("_MAX_INVENTORY_COUNT_", cnt);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Until a size is stored, the inventory has MAX_DEFAULT_INVEN_SLOT slots, which is how far
    /// AddInvenSlot searches.
    /// </summary>
    public int GetMaxInvenCnt() {
        return ObscuredPrefs.GetInt("_MAX_INVENTORY_COUNT_", MAX_DEFAULT_INVEN_SLOT);
    }

    // 전투 인벤토리의 최대 갯수 (인벤 테이블에서 몬스터 데스 옵션을 가진 아이템과 동일 값)
    public void SetMaxWarInvenCnt(int cnt) {

        ObscuredPrefs.SetInt("_MAX_WAR_INVENTORY_COUNT_", cnt);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Uses the same fallback size as the main inventory.
    /// </summary>
    public int GetMaxWarInvenCnt() {
        return ObscuredPrefs.GetInt("_MAX_WAR_INVENTORY_COUNT_", MAX_DEFAULT_INVEN_SLOT);
    }

    // 아티펙트 레벨
    public void SetArtifactLevel(string artifactId, int lv) {

        // Artifact levels are keyed directly by artifact id.
        ObscuredPrefs.SetInt("_ARTIFACT_ID_" + artifactId + "_LV_", lv);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Raw-key variant; the key must follow the "_ARTIFACT_ID_&lt;id&gt;_LV_" form to be read by
    /// GetArtifactLevel.
    /// </summary>
    public void SetArtifactLevel2(string key, int lv) {

        ObscuredPrefs.SetInt(key, lv);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Artifacts start at level 0, unlike heroes and skills, which start at 1.
    /// </summary>
    public int GetArtifactLevel(string artifactId) {
        return ObscuredPrefs.GetInt("_ARTIFACT_ID_" + artifactId + "_LV_", 0);
    }

    /// <summary>
    /// A total above MAX_ARTIFACT_LEVEL is refused, not clamped, and false is returned.
    /// </summary>
    public bool AddArtifactLevel(string artifactId, int lv) {
        bool isAdd = false;

        int nowLevel = GetArtifactLevel(artifactId);
        nowLevel += lv;

        if (nowLevel <= MAX_ARTIFACT_LEVEL) {

            SetArtifactLevel(artifactId, nowLevel);

            isAdd = true;
        }

        return isAdd;
    }



    // CONFIG
    public void SetConfigBGM(int value) { // 0 off, 1 on
        // Plain PlayerPrefs with no explicit Save, so the setting is written whenever Unity next
        // saves prefs.
        PlayerPrefs.SetInt(TAG_CONFIG_BGM, value);
        // Music starts only if not already playing, so turning it on again does not restart the
        // track.
        if (value == 1 && _Audio[0].isPlaying == false) {
            _Audio[0].Play();
        }
        else if (value == 0) {
            // Pause keeps the clip assigned; any value other than 0 or 1 only changes the stored
            // setting.
            _Audio[0].Pause();
        }
    }

    /// <summary>
    /// Music and effects default to on (1).
    /// </summary>
    public int GetConfigBGM() {
        return PlayerPrefs.GetInt(TAG_CONFIG_BGM, 1);
    }

    public void SetConfigSound(int value) { // 0 : off, 1 : on
        PlayerPrefs.SetInt(TAG_CONFIG_SOUND, value);
    }

    public int GetConfigSound() {
        return PlayerPrefs.GetInt(TAG_CONFIG_SOUND, 1);
    }



    // AUDIO
    // 경우에 따라 배경 음악을 들었다, 효과음만 들었다 하는것이 가능하도록 아예 구분
    public void AudioPlayBGM(AudioClip clip) {

        // The clip is assigned even when music is off, so turning music on later plays this track.
        _Audio[0].clip = clip;

        if (GetConfigBGM() == 1) {
            _Audio[0].Play();
        }

    }

    /// <summary>
    /// Stops only a source that is playing.
    /// </summary>
    public void AudioStopBGM() {
        if (_Audio[0].isPlaying) {
            _Audio[0].Stop();
        }
    }

    /// <summary>
    /// Effects overlap on channel 1 through PlayOneShot and are skipped entirely while sound is
    /// off.
    /// </summary>
    public void AudioPlayOneShot(AudioClip clip) {
        if (GetConfigSound() == 1) {
            _Audio[1].PlayOneShot(clip);
        }
    }

    /// <summary>
    /// channel indexes _Audio, so it must be less than the number of AudioSource components on this
    /// object.
    /// </summary>
    public void AudioPlayOneShot(AudioClip clip, int channel = 1) {
        if (GetConfigSound() == 1) {
            _Audio[channel].PlayOneShot(clip);
        }
    }

    /// <summary>
    /// Builds most composite keys, for example ("HERO_2", "_SKILL_POINT__") gives
    /// "HERO_2___SKILL_POINT__"; changing the format would leave all earlier saved data under keys
    /// no longer read.
    /// </summary>
    public string MakeTagKey(string key1, string key2) {
        return string.Format("{0}__{1}", key1, key2);
    }

    // SCENE MANAGER
    public void SceneLoad(string sceneName) {

        // Single-mode load unloads the current scenes, while this manager survives through
        // DontDestroyOnLoad.
        SceneManager.LoadScene(sceneName);

    }

    // NEXT SCENE EXTRA DATA
    // 다음 씬에서 확인할 추가 데이터 상태값 
    public void SetNextSceneName(string sceneName) {
        // Persisted rather than kept in a field, so the value survives the scene change and an app
        // restart.
        ObscuredPrefs.SetString("__NEXT_SCENE_NAME__", sceneName);
        ObscuredPrefs.Save();
    }

    public string GetNextSceneName() {
        return ObscuredPrefs.GetString("__NEXT_SCENE_NAME__", string.Empty);
    }

    // 마지막 플레이 시간
    public void SetLastPlayTime() {
        // Both times go through the same text format so they are compared at one-second
        // resolution.
        string nowTimeStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        // Reads through the static instance, which is this object once Awake has run.
        string tempLastPlayTime = instance.GetLastPlayTime();

        DateTime lastPlayTime;
        DateTime nowTime;


        // If parsing fails, lastPlayTime stays DateTime.MinValue and the new time is always saved.
        DateTime.TryParse(tempLastPlayTime, out lastPlayTime);
        DateTime.TryParse(nowTimeStr, out nowTime);

        // 비교하여 마지막 플레이 시간이 최신인 경우에만 저장
        if (DateTime.Compare(nowTime, lastPlayTime) >= 0) {
            // Writing only when now is not earlier than the stored time means a clock moved
            // backwards does not replace a later timestamp.
            ObscuredPrefs.SetString("__GAME_LAST_PLAY_TIME__", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ObscuredPrefs.Save();
        }
    }

    /// <summary>
    /// Defaults to now, so a first check sees no elapsed time.
    /// </summary>
    public string GetLastPlayTime() {
        return ObscuredPrefs.GetString("__GAME_LAST_PLAY_TIME__", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
    }

    // UUID for AID
    // 광고 ID 설정 
    // 유니티 광고등에서는 광고재지급에 대한 정보만 가지고 있다.
    // 실제 확인버튼이 노출될 때 아이템 획득 처리를 하는데
    // 재 접속시 해당 정보를 전달이 되지 않아 문제가 됨.
    // 그래서 swrve 광고 진입의 데이터를 이 게임으로 가지고 온다.
    // 게임 재 진입시 해당 정보를 가지고 아이템 획득 처리를 한다.
    public void SetUuidForAID(ObscuredString uuid) {
        // The ObscuredString is converted to a plain string for storage; the getter reads back an
        // empty string when unset.
        ObscuredPrefs.SetString("__UUID_FOR_AID__", uuid);
        ObscuredPrefs.Save();
    }

    public ObscuredString GetUuidForAID() {
        return ObscuredPrefs.GetString("__UUID_FOR_AID__", string.Empty);
    }

    // UUID
    // 중복확인 차단을 위한 체크 uuid 저장
    public void SetUUID(int type, string value) {
        // One stored id per type number, empty until set.
        ObscuredPrefs.SetString("__UUID_TYPE_" + type + "__", value);
        ObscuredPrefs.Save();
    }

    public string GetUUID(int type) {
        return ObscuredPrefs.GetString("__UUID_TYPE_" + type + "__", string.Empty);
    }

    // 무료 제공된 아이템
    public void SetTodayFreeItem(int type, string today) {
        // Stores whatever day text the caller passes; the getter returns an empty string when
        // nothing was stored for that type.
        ObscuredPrefs.SetString("__TODAY_FREE_TTEM_TYPE_" + type + "__", today);
        ObscuredPrefs.Save();
    }

    public string GetTodayFreeItem(int type) {
        return ObscuredPrefs.GetString("__TODAY_FREE_TTEM_TYPE_" + type + "__", string.Empty);
    }




    // ======================================================================================================
    // 미션 레벨 관련 획득 처리
    // ======================================================================================================
    public int GetMissionLevel(string missionNo) {
        // Each mission's level starts at 0 and is keyed as missionNo joined to "__LEVEL__".
        return ObscuredPrefs.GetInt(MakeTagKey(missionNo, "__LEVEL__"), 0);
        
    }

    public void SetMissionLevel(string missionNo, int level) {
        ObscuredPrefs.SetInt(MakeTagKey(missionNo, "__LEVEL__"), level);
        ObscuredPrefs.Save();

    }

    /// <summary>
    /// Raw-key variant for restoring a level under an already built key.
    /// </summary>
    public void SetMissionLevel2(string key, int level) {
        ObscuredPrefs.SetInt(key, level);
        ObscuredPrefs.Save();

    }

    public void AddMissionLevel(string missionNo, int level) {

        // Adds with no cap; the increase is usually 1, from UseMissionBonusCnt.
        int nowLevel = GetMissionLevel(missionNo);
        nowLevel += level;

        SetMissionLevel(missionNo, nowLevel);
    }

    // 미션 획득시마다 카운트 이벤트 구분
    public long GetMissionNowCnt(string missionNo) {
        // Cumulative progress count for a mission, reduced when a bonus is spent.
        return ObscuredPrefs.GetLong(MakeTagKey(missionNo, "__NOW_CNT_"), 0);
    }

    public void SetMissionNowCnt(string missionNo, long value) {
        ObscuredPrefs.SetLong(MakeTagKey(missionNo, "__NOW_CNT_"), value);
        ObscuredPrefs.Save();
    }

    public void SetMissionNowCnt2(string key, long value) {
        ObscuredPrefs.SetLong(key, value);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Counts progress and banks one bonus when the count, less max for each bonus already banked,
    /// reaches max. With max 500, count 480 and no bonus, adding 30 gives 510 and banks one bonus.
    /// A single call banks at most one, even for a large jump.
    /// </summary>
    public void AddMissionNowCnt(string missionNo, long cnt, long max) {

        long nowCnt = GetMissionNowCnt(missionNo);
        int bonusCnt = GetMissionBonusCnt(missionNo);

        nowCnt += cnt;

        // The bonusCnt multiple keeps a bonus from being banked twice for the same stretch of
        // progress.
        if (nowCnt - (bonusCnt * max) >= max) {
            AddMissionBonusCnt(missionNo, 1);
        }

        SetMissionNowCnt(missionNo, nowCnt);
    }

    // 미션 보너스 사용 카운트
    public int GetMissionBonusCnt(string missionNo) {
        // Bonuses waiting to be claimed, 0 by default.
        return ObscuredPrefs.GetInt(MakeTagKey(missionNo, "__BONUS_CNT"), 0);
    }

    public void SetMissionBonusCnt(string missionNo, int value) {
        ObscuredPrefs.SetInt(MakeTagKey(missionNo, "__BONUS_CNT"), value);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Raw-key variant matching the missionNo + "__BONUS_CNT" form.
    /// </summary>
    public void SetMissionBonusCnt2(string key, int value) {
        ObscuredPrefs.SetInt(key, value);
        ObscuredPrefs.Save();
    }

    public void AddMissionBonusCnt(string missionNo, int cnt) {
        int nowBonusCnt = GetMissionBonusCnt(missionNo);
        SetMissionBonusCnt(missionNo, nowBonusCnt + cnt);
    }

    /// <summary>
    /// Claims one banked bonus: the bonus count drops, the mission level rises by one and
    /// maxMissionCnt comes off the progress count. With count 510, one bonus and max 500, it leaves
    /// count 10, no bonus and the level raised.
    /// </summary>
    public bool UseMissionBonusCnt(string missionNo, long maxMissionCnt) {
        bool isUse = false;

        int nowBonusCnt = GetMissionBonusCnt(missionNo);

        if (nowBonusCnt > 0) {
            nowBonusCnt--;
            SetMissionBonusCnt(missionNo, nowBonusCnt);

            // 미션 레벨 1 증가
            AddMissionLevel(missionNo, 1);

            // 미션 완료 건수는 차감된 카운트 후 ↑ max 미션 건수값 이상값을 넣어준다.
            long nowCnt = GetMissionNowCnt(missionNo);
            nowCnt -= maxMissionCnt;

            // The count is floored at 0 so it never goes negative after a claim.
            if (nowCnt < 0) {
                nowCnt = 0;
            }
            SetMissionNowCnt(missionNo, nowCnt);

            isUse = true;
        }

        return isUse;
    }

    // 미션에 보너스 횟수 있는지 체크
    public bool IsMissionBonus(string missionNo) {
        // True only when at least one banked bonus is waiting.
        bool result = false;

        int bonusCnt = GetMissionBonusCnt(missionNo);

        if (bonusCnt > 0) { // 미션에 보너스 횟수가 존재함.
            return true;
        }
        


        return result;
    }

    // ITEM BOOK
    // 아이템 도감 처리 - 아이템 ID 만으로 받아온다. 도감 자체에서 해당 아이템의 모든 종류의 도감을 확인하는 방식.
    public void SetItemBook(DtoItemBook dto) {

        // With a null dto, ItemId is null, which string.Format treats as empty, so an empty entry
        // is written under the bare prefix key.
        string tagKey = MakeTagKey("_ITEM_BOOK_DATA_ID_", dto?.ItemId);

        string convert = string.Empty;

        if (dto != null) {
            convert = JsonMapper.ToObject(JsonMapper.ToJson(dto)).ToJson();
        }

        ObscuredPrefs.SetString(tagKey, convert);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// With nothing stored, returns a new entry carrying only the requested ItemId; with data, the
    /// parsed object replaces it, ItemId included.
    /// </summary>
    public DtoItemBook GetItemBook(string itemId) {

        string tagKey = MakeTagKey("_ITEM_BOOK_DATA_ID_", itemId);

        string itemBookStr = ObscuredPrefs.GetString(tagKey, string.Empty);

        DtoItemBook dto = new DtoItemBook();
        dto.ItemId = itemId;

        if (itemBookStr.Length > 0) {
            JsonData jd = JsonMapper.ToObject(itemBookStr);

            dto = JsonMapper.ToObject<DtoItemBook>(jd.ToJson());
        }

        return dto;
    }

    // ITEM DESTROY OPTION
    public int GetItemDestroyOption() {
        // Auto-destroy option defaults to 0.
        return ObscuredPrefs.GetInt("_ITEM_AUTO_DESTROY_OPTION_", 0);
    }

    public void SetItemAutoDestroyOption(int value) {
        ObscuredPrefs.SetInt("_ITEM_AUTO_DESTROY_OPTION_", value);
        ObscuredPrefs.Save();
    }


    // VIP LEVEL
    public void SetVipLevel(ObscuredInt level) {
        ObscuredPrefs.SetInt("VIP_LEVEL", level);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// VIP level starts at 0.
    /// </summary>
    public ObscuredInt GetVipLevel() {
        return ObscuredPrefs.GetInt("VIP_LEVEL", 0);
    }

    /// <summary>
    /// Raises VIP by exactly one; at the MAX_VIP_LEVEL cap nothing is written and false is
    /// returned.
    /// </summary>
    public bool AddVipLevel() {
        bool isAdd = false;

        ObscuredInt nowVipLevel = GetVipLevel();
        nowVipLevel++;

        if (nowVipLevel <= MAX_VIP_LEVEL) {
            SetVipLevel(nowVipLevel);
            isAdd = true;
        }

        return isAdd;
    }


    // WAVE 2X SPEED
    public void SetWave2xSpeedOption(int value) {
        // Stored 2x-speed setting; defaults to 0.
        ObscuredPrefs.SetInt("__WAVE_2X_SPEED_OPTION_", value);
        ObscuredPrefs.Save();
    }

    public int GetWave2xSpeedOption() {
        return ObscuredPrefs.GetInt("__WAVE_2X_SPEED_OPTION_", 0);
    }


    public void SetWaveSpeed(int value) { // 1 : 1배속, 2 : 2배속
        ObscuredPrefs.SetInt("__WAVE_SPEED_", value);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Playback speed defaults to 1.
    /// </summary>
    public int GetWaveSpeed() {
        return ObscuredPrefs.GetInt("__WAVE_SPEED_", 1);
    }

    // 2배속 사용 가능한 시간
    public void SetWave2xSpeedTime(int sec) {
        // Remaining 2x-speed seconds; MAX_2X_SPEED_TIME is the amount for one hour.
        ObscuredPrefs.SetInt("__WAVE_2X_SPEED_TIME__", sec);
        ObscuredPrefs.Save();
    }

    public int GetWave2xSpeedTime() {
        return ObscuredPrefs.GetInt("__WAVE_2X_SPEED_TIME__", 0);
    }

    /// <summary>
    /// Spends one second per call; at 0 nothing is written and false is returned, so the caller can
    /// drop back to normal speed.
    /// </summary>
    public bool UseWave2xSpeedTime() {
        bool isUse = false;

        int nowSec = GetWave2xSpeedTime();

        nowSec--;

        if (nowSec >= 0) {
            SetWave2xSpeedTime(nowSec);

            isUse = true;
        }

        return isUse;
    }

    // 자동 스킬 사용 옵션
    public void SetBattleAutoSkill(bool value) {
        // Auto skill is off by default.
        ObscuredPrefs.SetBool("__BATTLE_AUTO_SKILL_", value);
        ObscuredPrefs.Save();
    }

    public bool GetBattleAutoSkill() {
        return ObscuredPrefs.GetBool("__BATTLE_AUTO_SKILL_", false);
    }

    // 장착 아이템 강화 애니메이션  스킵
    public void SetIsEnchantAnimSkip(bool value) {
        // Enchant animation skipping is off by default.
        ObscuredPrefs.SetBool("__IS_ENCHANT_ANIM_SKIP_", value);
        ObscuredPrefs.Save();
    }

    public bool GetIsEnchantAnimSkip() {
        return ObscuredPrefs.GetBool("__IS_ENCHANT_ANIM_SKIP_", false);

    }

    // PLAYER NICKNAME
    public void SetPlayerNickname(string value) {

        // Nickname is stored as given, with an empty string when unset.
        ObscuredPrefs.SetString("__PLAYER_NICKNAME__", value);
        ObscuredPrefs.Save();
    }

    public string GetPlayerNickname() {
        return ObscuredPrefs.GetString("__PLAYER_NICKNAME__", string.Empty);
    }

    // 게임 내 이벤트를 위한 path 정보. 각 패키지별 번호 설정됨.
    public void SetGameExchangeCoupon(string package, string couponNo) {

        // One coupon number per package name, empty when none was stored.
        ObscuredPrefs.SetString("__EVT_GAME_COUPON_" + package + "__", couponNo);
        ObscuredPrefs.Save();
    }

    public string GetGameExchangeCoupon(string package) {
        return ObscuredPrefs.GetString("__EVT_GAME_COUPON_" + package + "__", string.Empty);
    }

    // BUILD LEVEL

    public void SetBuildTypeLevel(int type, int value) {
        // Building level per type number.
        ObscuredPrefs.SetInt("__BUILD_TYPE_" + type + "_LV__",  value);

        ObscuredPrefs.Save();

    }

    /// <summary>
    /// Every building type, type 4 included, defaults to level 1.
    /// </summary>
    public int GetBuildTypeLevel(int type) {
        int lv = 1;

        if (type == 4) {
            lv = 1;
        }

        return ObscuredPrefs.GetInt("__BUILD_TYPE_" + type + "_LV__", lv);

    }

    /// <summary>
    /// The cap is passed in, so callers choose among the MAX_LV_BUILD fields; a level past it is
    /// silently ignored.
    /// </summary>
    public void AddBuildTypeLevel(int type, int maxLv, int lv) {

        ObscuredInt nowLv = GetBuildTypeLevel(type);
        nowLv += lv;

        if (nowLv <= maxLv) {
            SetBuildTypeLevel(type, nowLv);
        }

    }

    // 창고에서 채굴한 재화들 설정
    public void SetWarehouseResCooltime(int value) {
        // Tick counter used by AddWarehouseResCooltime.
        ObscuredPrefs.SetInt("_WAREHOUSE_RES_COOLTIME_", value);
        ObscuredPrefs.Save();
    }

    public int GetWarehouseResCooltime() {
        return ObscuredPrefs.GetInt("_WAREHOUSE_RES_COOLTIME_", 0);
    }

    // 광산 쿨타임 처리 하고 남은 횟수를 반환한다.
    public bool AddWarehouseResCooltime() {
        // Each call adds one tick and returns true once per MAX_WAREHOUSE_COOLTIME calls: at 298
        // it stores 299 and returns false, at 299 it reaches 300, resets to 0 and returns true.
        bool isPossible = false;

        ObscuredInt resCooltime = GetWarehouseResCooltime();

        resCooltime++;

        if (resCooltime < MAX_WAREHOUSE_COOLTIME) { // 5분 미만일때
            SetWarehouseResCooltime(resCooltime);
        }
        else {
            SetWarehouseResCooltime(0);
            isPossible = true; // 기준시간 경과됨
        }

        return isPossible;
    }

    /// <summary>
    /// Stored amount per resource type in the warehouse, defaulting to 0.
    /// </summary>
    public void SetWarehouseRes(int type, long res) {

        string tagKey = MakeTagKey("__WAREHOUSE_RES_", type.ToString());

        ObscuredPrefs.SetLong(tagKey, res);

        ObscuredPrefs.Save();

    }

    public long GetWarehouseRes(int type) {

        string tagKey = MakeTagKey("__WAREHOUSE_RES_", type.ToString());

        return ObscuredPrefs.GetLong(tagKey, 0);

    }

    /// <summary>
    /// Adds to the stored amount but clamps at max. With max 1000 and 950 stored, adding 100 stores
    /// 1000 and returns false; landing exactly on max still returns true.
    /// </summary>
    public bool AddWarehouseRes(int type, long max, long res) {
        // isFull == false 가 반환되면 동광석 채굴 중지한다.
        bool isPossible = true;

        long nowRes = GetWarehouseRes(type);
        nowRes += res;

        if (nowRes > max) { // 임시 저장소 최대 수치만 남긴다.
            nowRes = max;
            isPossible = false;
        }

        SetWarehouseRes(type, nowRes);

        return isPossible;

    }



    // ITEM BONUS CNT
    // 미션 보상품을 루비골드메탈 로 받을 때 지역 하나당 5개가 제공되면 받을 때마다 획득 처리를 한다.
    public void SetRubyItemBonusCnt(int value) {
        // Counter for ruby bonus rewards, 0 by default.
        ObscuredPrefs.SetInt("_RUBY_ITEM_BONUS_CNT_", value);
        ObscuredPrefs.Save();
    }

    public int GetRubyItemBonusCnt() {
        return ObscuredPrefs.GetInt("_RUBY_ITEM_BONUS_CNT_", 0);
    }


    // PVP MATCH INFO
    // pvp 매칭시 필요한 데이터 json 으로 전달 팀전, 개인전, 경쟁, 공략 정보를
    public void SetPvpMatchInfo(string value) {
        // The match info JSON is stored as text without parsing or checks.
        ObscuredPrefs.SetString("__PVP_MATCH_INFO__", value);
        ObscuredPrefs.Save();
    }

    public string GetPvpMatchInfo() {
        return ObscuredPrefs.GetString("__PVP_MATCH_INFO__", string.Empty);
    }

    // IAP ACTIVE SKILL
    public void SetInappActiveSkill(string inappId, int value) {
        // The in-app id itself is the key, so it must not collide with any other key in this
        // class.
        ObscuredPrefs.SetInt(inappId, value);
        ObscuredPrefs.Save();
    }

    public int GetInappActiveSkill(string inappId) {
        return ObscuredPrefs.GetInt(inappId, 0);
    }

    // ALARM CONFIG
    public void SetAlarmConfig(int type, bool value) {
        // Alarm options are off by default per type.
        ObscuredPrefs.SetBool("ALARM_CONFIG_TYPE_" + type, value);
        ObscuredPrefs.Save();
    }

    public bool GetAlarmConfig(int type) {
        return ObscuredPrefs.GetBool("ALARM_CONFIG_TYPE_" + type, false);
    }


    // 최고난이도 클리어 여부 체크를 위한 컨펌창 표시
    public void SetIsMaxDiffClear(bool value) {

        // Flag for the top-difficulty clear prompt; false by default.
        ObscuredPrefs.SetBool("IS_MAX_DIFF_LV_CLEAR_CHECK", value);
        ObscuredPrefs.Save();
    }

    public bool GetIsMaxDiffClear() {
        return ObscuredPrefs.GetBool("IS_MAX_DIFF_LV_CLEAR_CHECK", false);
    }

    // 소환의 구슬 자동 파괴 옵션
    public void SetItemCallAutoDestroyOption(bool value) {

        // Auto-destroy for summoned items is off by default.
        ObscuredPrefs.SetBool("IS_ITEM_CALL_AUTO_DESTORY", value);
        ObscuredPrefs.Save();
    }

    public bool GetItemCallAutoDestroyOption() {
        return ObscuredPrefs.GetBool("IS_ITEM_CALL_AUTO_DESTORY", false);
    }


    // BOSS
    // BOSS LEVEL
    public void SetBossLevel(int no, int lv) {

        // Boss level per boss number.
        ObscuredPrefs.SetInt("BOSS_NO_" + no +"_LV", lv);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Boss 1 starts at level 1; every other boss starts at 0.
    /// </summary>
    public int GetBossLevel(int no) {
        int defaultV = 0;

        if (no == 1) {
            defaultV = 1;
        }

        return ObscuredPrefs.GetInt("BOSS_NO_" + no + "_LV", defaultV);
    }

    // BOSS COOLTIME
    public void SetSecBossCooltime(int no, int sec) {

        // Remaining seconds before a boss appears; 0 by default.
        ObscuredPrefs.SetInt("BOSS_NO_" + no + "_COOLTIME", sec);
        ObscuredPrefs.Save();
    }

    public int GetSecBossCooltime(int no) {

        return ObscuredPrefs.GetInt("BOSS_NO_" + no + "_COOLTIME", 0);
    }

    /// <summary>
    /// Counts down one second per call and clamps at 0. From 2 the first call stores 1 and returns
    /// false, the next stores 0 and returns true, and every later call keeps returning true until
    /// the cooldown is reset.
    /// </summary>
    public bool UseSecBossCooltime(int no) {
        bool isCall = false;

        int nowTime = GetSecBossCooltime(no);

        nowTime--;

        if (nowTime <= 0) {
            isCall = true;
            nowTime = 0;
        }

        SetSecBossCooltime(no, nowTime);

        return isCall;
    }

    // BOSS_WAR_BOSS_NO
    public void SetBossWarBossNo(int no) {

        // Boss chosen for the boss war; defaults to boss 1.
        ObscuredPrefs.SetInt("BOSS_WAR_BOSS_NO", no);
        ObscuredPrefs.Save();
    }

    public int GetBossWarBossNo() {
        return ObscuredPrefs.GetInt("BOSS_WAR_BOSS_NO", 1);
    }


    // BOSS CALL SCENE
    public void SetBossCallScene(string value) {
        // Scene to return to after a boss fight; defaults to the main scene.
        ObscuredPrefs.SetString("BOSS_CALL_SCENE", value);
        ObscuredPrefs.Save();
    }

    public string GetBossCallScene() {
        return ObscuredPrefs.GetString("BOSS_CALL_SCENE", SCENE_MAIN);
    }

    // pve 드래곤 정보
    // 드래건 입장 티켓 20회로 고정
    public void SetPveDragonToday(string value) {

        // The day text is kept as given, empty until set.
        ObscuredPrefs.SetString("PVE_DRAGON_TODAY", value);
        ObscuredPrefs.Save();
    }

    public string GetPveDragonToday() {

        return ObscuredPrefs.GetString("PVE_DRAGON_TODAY", string.Empty);
    }

    public void SetPveDragonTicketCnt(int value) {

        // Remaining dragon tickets; unset means the full _MAX_PVE_DRAGON_TICKET_CNT.
        ObscuredPrefs.SetInt("PVE_DRAGON_TICKET_CNT", value);
        ObscuredPrefs.Save();
    }

    public int GetPveDragonTicketCnt() {

        return ObscuredPrefs.GetInt("PVE_DRAGON_TICKET_CNT", _MAX_PVE_DRAGON_TICKET_CNT);
    }

    public void SetPveDragonCooltime(int value) {

        // Dragon cooldown seconds; unset means the full _MAX_PVE_DRAGON_COOLTIME.
        ObscuredPrefs.SetInt("PVE_DRAGON_COOLTIME", value);
        ObscuredPrefs.Save();
    }

    public int GetPveDragonCooltime() {

        return ObscuredPrefs.GetInt("PVE_DRAGON_COOLTIME", _MAX_PVE_DRAGON_COOLTIME);
    }

}

/////////////////////////////////////////////////////////////////////////////////////////////
/// EOF
/////////////////////////////////////////////////////////////////////////////////////////////
