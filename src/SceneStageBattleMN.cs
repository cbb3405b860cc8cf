/*
 * Runs one battle scene for a three-hero party, from party setup through waves to stage advance or
 * game over. Start calls Game_Init, which spawns the heroes, totals their equipment bonuses, loads
 * the stage and schedules WAVE_START. WAVE_START spawns enemies and starts the LoopWarCheck
 * coroutine. That coroutine and FixedUpdate watch for an empty enemy group, which leads to
 * WAVE_RESULT, and for a wiped party, which leads to Game_End. Enemy deaths arrive as events in
 * OnEventCheckEnemyKill, which pays gold and experience and rolls drops through CheckItemGet.
 * Stage progress is written back to ManagerGame, and the scene is then reloaded so the next stage
 * starts from a fresh Start.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

// Scene: 챕터 스테이지
public class SceneStageBattleMN : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one other objects reach.
    /// </summary>
    public static SceneStageBattleMN instance = null;

    public enum GAME_STATUS {
        INIT,
        START,
        PLAY,
        PAUSE,
        RESUME,
        END
    }

    [Header("- Common -")]
    public long _Gold;
    public int _ChestCnt;
    /// <summary>
    /// Cap for _NowWarGagePoint, which grows by one per kill. Game_Init resets it to 50.
    /// </summary>
    public long _MaxWarGagePoint;
    public long _NowWarGagePoint;
    public DtoStage _Stage;
    public int _TotalPlayTime;
    public bool _IsBossCall;      // 보스 등장             
    public int _HeroTopLevel;     // 거주민 최고 레벨
    public  int _HeroTotLuckey;    // 거주민 3명 합 - 럭 
    public  int _HeroTotAddGold;   // 거주민 3명 합 - 골드 추가  
    public  long  _HeroTotAddExp;    // 거주민 3명 합 - 경험치 추가  

    [Header("- TEST CONFIG -")]
    public  bool _IsTestMode;
    public int _TestDiffLv = 1;
    public string _TestStage = "01_01_01";
    public int _TestHeroLevel = 20;
    public long _TestHeroDamage = 500;
    public bool _TestIsGod;
    public ulong _TestHeroTotExp;

    [Header("- Cameara Follow Player -")]
    public Camera[] _ArrFollowCamera;     // 카메라 
    public HeroBattleMN _HeroLeader;   // 인원 1 
    public GameObject[] _Player;       // 인원 3
    /// <summary>
    /// Spawn positions indexed by war order, so element 0 belongs to the leader created first in
    /// Game_Init.
    /// </summary>
    public Vector3[] _ArrPosPlayer = new Vector3[3] { new Vector3(-16.9f, 0, 3f), new Vector3(-18.5f, 0, 1.3f), new Vector3(-20f, 0, 2f) };   // 3명의 유저 배치 위치 값  
    public PlayerSkillGroup[] _ArrPlayerSkillGroup;

    [Header("- Prefab -")]
    public GameObject _FP_HUD;
    public GameObject _GROUP_ENV;

    public GAME_STATUS _GAME_STATUS;

    public bool _IsWar;             // 전투 체크 
    [HideInInspector] public SceneStageBattleUI _UI;

    private Coroutine _LoopWarCheck;
    private GameObject _GroupEnemy;
    [HideInInspector] public LibEnemy _LibEnemy;
    [HideInInspector] public LibSkill _LibSkill;
    [HideInInspector] public LibItemDB _LibItemDB;
    [HideInInspector] public LibHero _LibHero;
    [HideInInspector] public ManagerGpgsScript _LibGpgs;
    [HideInInspector] public LibArtifact _LibArtifact;

    [Header("- Get Item List -")]
    public int _CntInvenItem;
    public List<DtoItem> _LstGetItemLst;
    public List<int> _LstInvenSlotNo;
    public int _WarMaxInvenSlot;

    [Header("- Test Report -")]
    public long _TotGold;
    public ulong _TotExp;
    public int _PlayTime;
    private Coroutine _LoopPlayTime;

    [Header("- BGM -")]
    public AudioClip[] _BGMs;

    /// <summary>
    /// Caches the enemy container and the sibling and child library components before any Start
    /// runs. It also subscribes the kill and hero-death handlers, and OnDestroy removes them again.
    /// </summary>
    private void Awake() {
        instance = this;

        _GroupEnemy = GameObject.Find("GROUP_ENEMY");
        _UI = this.GetComponent<SceneStageBattleUI>();
        _LibEnemy = GetComponentInChildren<LibEnemy>();
        _LibSkill = GetComponentInChildren<LibSkill>();
        _LibItemDB = GetComponentInChildren<LibItemDB>();
        _LibHero = GetComponentInChildren<LibHero>();
        _LibGpgs = GetComponentInChildren<ManagerGpgsScript>();
        _LibArtifact = GetComponentInChildren<LibArtifact>();

        // Every enemy death event goes to OnEventCheckEnemyKill, which expects a DtoEnemy payload.
        EventManager.StartListeningPm1(EventManager.KEY_ENEMY_DIE_CHECK, OnEventCheckEnemyKill);
        EventManager.StartListeningPm1(EventManager.KEY_HERO_DIE, CheckGameOver);

        _LstGetItemLst = new List<DtoItem>();
        _LstInvenSlotNo = new List<int>();
    }

    /// <summary>
    /// Any exception while unsubscribing is swallowed, so teardown order cannot break scene
    /// unloading.
    /// </summary>
    private void OnDestroy() {
        try {
            EventManager.StopListeningPm1(EventManager.KEY_ENEMY_DIE_CHECK, OnEventCheckEnemyKill);
            EventManager.StopListeningPm1(EventManager.KEY_HERO_DIE, CheckGameOver);
        }
        catch (System.Exception) {
        }
    }

    /// <summary>
    /// Order matters here: Game_Init must run before the camera targets are set, because it is what
    /// fills _Player.
    /// </summary>
    void Start() {
        // 초기 시스템 언어 설정하기 
        I2.Loc.LocalizationManager.CurrentLanguageCode = Utils.ToCountryCode(Application.systemLanguage);

        ManagerGame.instance.AudioPlayBGM(_BGMs[0]);

        // God mode is forced off on every scene start, whatever the inspector value is.
        _TestIsGod = false;
        ManagerGame.instance.SetIsMaxDiffClear(false);
        Game_Init();
        
        // Invoke runs on scaled time, so a speed option in force delays or advances this call
        // accordingly.
        Invoke("SetCameraFollow", 1);
    }

    /// <summary>
    /// The Android back key opens the pause UI, but only while the battle is in PLAY. In other
    /// states the key is ignored.
    /// </summary>
    void Update() {
        if (Application.platform == RuntimePlatform.Android) {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                if (_GAME_STATUS == GAME_STATUS.PLAY) {
                    if (_UI != null) {
                        _UI.OnBtnPause();
                    }
                } 
            }
        }
    }

    /// <summary>
    /// Runs the wave-clear check every physics step in addition to LoopWarCheck. Both paths funnel
    /// into StartLoopWaveResult, which cancels any pending call first, so a double detection only
    /// restarts the 0.3 s delay.
    /// </summary>
    private void FixedUpdate() {
        // 몬스터 전멸시키면 
        if (_GAME_STATUS == GAME_STATUS.PLAY) {
            if (_IsWar) {
                if (_GroupEnemy.transform.childCount == 0) {
                    _IsWar = false;
                    StopLoopWarCheck();
                    StartLoopWaveResult();
                }
            }
        }
    }

    void _func1() {
        Debug.Log("Test1");
    }

    /// <summary>
    /// Both cameras follow hero 0. CheckGameOver retargets them when that hero dies.
    /// </summary>
    private void SetCameraFollow() {
        _ArrFollowCamera[0].transform.gameObject.GetComponent<CameraFollow>().SetTarget(_Player[0].transform);
        _ArrFollowCamera[1].transform.gameObject.GetComponent<CameraFollow>().SetTarget(_Player[0].transform);
    }

    // 전투 초기 설정 
    private void Game_Init() {
        // Walks INIT, START and PLAY in one frame. The first wave does not begin until WAVE_START
        // is invoked five scaled seconds later.
        _GAME_STATUS = GAME_STATUS.INIT;

        _MaxWarGagePoint = 50;

        _CntInvenItem = 0;
        _WarMaxInvenSlot = ManagerGame.instance.GetMaxInvenCnt();
        // Inventory slots are numbered from 1. Empty slots (SlotNo 0) are queued in ascending
        // order for drops, and occupied ones are counted. Example: with 5 slots where 2 and 4 are
        // filled, the queue becomes [1,3,5] and _CntInvenItem becomes 2.
        for (int i = 1; i <= _WarMaxInvenSlot; i++) {
            if (ManagerGame.instance.GetInvenItemSlot(i).SlotNo == 0) {
                _LstInvenSlotNo.Add(i);
                continue;
            }
            _CntInvenItem++;
        }

        // 인원 럭 Check 
        _HeroTotLuckey = 0;
        // The loop assumes exactly three party members and matching lengths for _Player,
        // _ArrPosPlayer and _ArrPlayerSkillGroup.
        for (int i = 0; i < 3; i++) {
            int heroNo = ManagerGame.instance.GetHeroStartWar(i + 1);
            // Hero numbers from ManagerGame are 1-based, while _ArrHeroList is 0-based.
            _Player[i] = Instantiate(_LibHero._ArrHeroList[heroNo - 1]._HeroWar);     // 전투 영웅 생성 
            _Player[i].transform.position = _ArrPosPlayer[i];
            HeroBattleMN unit = _Player[i].GetComponent<HeroBattleMN>();
            unit._HeroInfo._WarOrderNo = i + 1;
            _HeroTotLuckey += (int)unit._HeroInfo._LUK;
            _ArrPlayerSkillGroup[i]._Player = unit;
            _ArrPlayerSkillGroup[i].Init();
            Sprite iconHero = _LibHero._ArrHeroList[heroNo - 1]._IconHero;
            _UI.UiUpdateHeroPic(i + 1, iconHero);

            if ( i == 0) {
                _HeroLeader = unit;
            }
            // Compares against the existing field value, so the result is the highest level among
            // the three heroes only when the field starts at or below them.
            if (unit._HeroInfo._Level > _HeroTopLevel) {
                _HeroTopLevel = unit._HeroInfo._Level;
            }
            // Records the lowest party index whose _PlayerType is 1. LoopWarCheck uses that hero
            // for automatic healing, and -1 means none was found.
            if (_HeroType1StartMemberNo == -1 && unit._PlayerType == 1) {
                _HeroType1StartMemberNo = i;
            }

            // 영웅 슬롯 아이템 Check 
            for ( int slotNo = 1; slotNo <= 6; slotNo++) {
                // Each hero has six equipment slots, and a slot with SlotNo 0 is empty and
                // skipped.
                DtoInvenSlot slot =  ManagerGame.instance.GetHeroItemSlot(heroNo, slotNo);
                if (slot.SlotNo == 0) continue;
                // Only the first of the five attribute slots matching the id counts per item, so
                // an item carrying the same id twice adds it once.
                if ( slot.ItemInfo.AttrId1.Equals("ATTR_009")) {
                    _HeroTotAddGold += (int) slot.ItemInfo.AttrValue1;
                } else  if (slot.ItemInfo.AttrId2.Equals("ATTR_009")) {
                    _HeroTotAddGold += (int)slot.ItemInfo.AttrValue2;
                }
                else if (slot.ItemInfo.AttrId3.Equals("ATTR_009")) {
                    _HeroTotAddGold += (int)slot.ItemInfo.AttrValue3;
                }
                else if (slot.ItemInfo.AttrId4.Equals("ATTR_009")) {
                    _HeroTotAddGold += (int)slot.ItemInfo.AttrValue4;
                }
                else if (slot.ItemInfo.AttrId5.Equals("ATTR_009")) {
                    _HeroTotAddGold += (int)slot.ItemInfo.AttrValue5;
                }

                // Same first-match scan as the gold bonus, for the second attribute id. The two
                // bonuses are checked independently on each item.
                if (slot.ItemInfo.AttrId1.Equals("ATTR_010")) {
                    _HeroTotAddExp += (int)slot.ItemInfo.AttrValue1;
                }
                else if (slot.ItemInfo.AttrId2.Equals("ATTR_010")) {
                    _HeroTotAddExp += (int)slot.ItemInfo.AttrValue2;
                }
                else if (slot.ItemInfo.AttrId3.Equals("ATTR_010")) {
                    _HeroTotAddExp += (int)slot.ItemInfo.AttrValue3;
                }
                else if (slot.ItemInfo.AttrId4.Equals("ATTR_010")) {
                    _HeroTotAddExp += (int)slot.ItemInfo.AttrValue4;
                }
                else if (slot.ItemInfo.AttrId5.Equals("ATTR_010")) {
                    _HeroTotAddExp += (int)slot.ItemInfo.AttrValue5;
                }
            }
        }

        // Turns the party totals into per-hero averages with integer division. Example: gold
        // bonuses of 10, 0 and 8 sum to 18 and become 6, and a total of 2 becomes 0.
        if ( _HeroTotAddGold > 0) _HeroTotAddGold /= 3;
        if ( _HeroTotAddExp > 0) _HeroTotAddExp /= 3;
        if (_HeroTotLuckey > 0) _HeroTotLuckey /= 3;

        // 챕터 스테이지 정보 설정하기 
        string stageStr = ManagerGame.instance.GetNowStageLevel();
        // The stage string comes from ManagerGame's saved current stage, and the wave always
        // restarts at 1 when the scene loads.
        _Stage = new DtoStage(stageStr);
        _Stage.Difficult = ManagerGame.instance.GetNowPlayDiffLevel();
        _Stage.NowWave = 1;
        _UI.UiUpdateStageNo();

        // 배경 그래픽 변경하기 
        int nowAct = _Stage.NowAct;
        nowAct = Random.Range(1, 4);
        nowAct = 0;
        string stageStr2 = string.Format("RES_STAGE_{0:00}_{1:00}_{2:00}", nowAct, 1, 1);
        GameObject child = Instantiate(Resources.Load("Stage/" + stageStr2, typeof(GameObject))) as GameObject;
        child.transform.SetParent(_GROUP_ENV.transform);
        child.transform.localPosition = new Vector3(0f, 0f, 0f);

        // Resets any time scale left from a previous pause before the optional speed-up is
        // applied. Game_Resume repeats the same rule.
        Time.timeScale = 1f;
        _UI.UiUpdateWave2xSpeedTime();
        if (ManagerGame.instance.GetWave2xSpeedOption() == 1) {
            Time.timeScale = (float)ManagerGame.instance.GetWaveSpeed();
        }
        _UI.UiUpdateAutoSkill();
        Game_Start();
    }

    // 전투 시작 
    private void Game_Start() {
        // START is only momentary, because Game_Play immediately moves the state to PLAY.
        _GAME_STATUS = GAME_STATUS.START;
        Game_Play();

        Invoke("WAVE_START", 5);
    }

    // 전투 진행 
    private void Game_Play() {
        _GAME_STATUS = GAME_STATUS.PLAY;
    }

    /// <summary>
    /// A time scale of 0 freezes WaitForSeconds coroutines and Invoke calls. The realtime play-time
    /// counters keep running.
    /// </summary>
    public void Game_Pause() {
        _GAME_STATUS = GAME_STATUS.PAUSE;
        Time.timeScale = 0f;
    }

    public void Game_Resume() {
        // RESUME is transient: the time scale is restored from the speed option and the state
        // returns to PLAY within this call.
        _GAME_STATUS = GAME_STATUS.RESUME;
        if (ManagerGame.instance.GetWave2xSpeedOption() == 1) {
            Time.timeScale = (float)ManagerGame.instance.GetWaveSpeed();
        }
        else {
            Time.timeScale = 1f;
        }

        Game_Play();
    }

    /// <summary>
    /// Stops play-time counting. When the battle inventory count has reached the stored limit, the
    /// game returns to the main scene after 3 scaled seconds. Otherwise the hero-dead popup is
    /// shown.
    /// </summary>
    private void Game_End(bool isSuccess) {
        _GAME_STATUS = GAME_STATUS.END;

        StopLoopPlayTime();

        int maxCnt = ManagerGame.instance.GetMaxInvenCnt();
        if (_CntInvenItem >= maxCnt) {
            Invoke("SceneMain", 3f);
        }
        else {
            _UI.OnOpenPopupHeroDead();
        }
    }

    /// <summary>
    /// Called on each hero death. It hands the cameras and the leader role to the first living hero
    /// in party order, and ends the game only if none is left.
    /// </summary>
    public void CheckGameOver(object param) {
        DtoHero temp = (DtoHero) param;
        bool isGameOver = true;
        for ( int i = 0; i < _Player.Length; i++) {
            // 다음 타겟을 잡기 
            HeroBattleMN hero = _Player[i].GetComponent<HeroBattleMN>();
            // A hero counts as alive only when it is not in the DIE state and still has HP above
            // zero.
            if (hero._PS != HeroBattleMN.STATUS.DIE && hero._HeroInfo._HP > 0) {
                _ArrFollowCamera[0].transform.gameObject.GetComponent<CameraFollow>().SetTarget(_Player[i].transform);
                _ArrFollowCamera[1].transform.gameObject.GetComponent<CameraFollow>().SetTarget(_Player[i].transform);

                isGameOver = false;
                _HeroLeader = hero;
                break;
            }
        }

        if (isGameOver) {
            Game_End(false);
        }
    }

    // 웨이브 시작 
    public void WAVE_START() {
        
        // The boss appears on the last wave of the last level. On the last chapter it is the act
        // boss, and otherwise the chapter boss. Every other wave raises the generic
        // enemy-generation event.
        if (_Stage.NowLevel == _Stage.MaxLevel && _Stage.NowWave == _Stage.MaxWave) {
            if (_Stage.NowChapter == _Stage.MaxChapter) {
                EnemyGenMN.instance.OnBossCallByAct(_Stage.NowAct);
            }
            else {
                EnemyGenMN.instance.OnBossCallByChapter(_Stage);
            }
        }
        else {
            EventManager.TriggerEvent(EventManager.KEY_ENEMY_GENERATE);
        }
        
        _IsWar = true;
        _UI.UiUpdateStageNo();
        StartLoopWarCheck();
    }

    private Coroutine _LoopWaveResult;

    /// <summary>
    /// Stopping first keeps at most one pending wave result.
    /// </summary>
    private void StartLoopWaveResult() {
        StopLoopWaveResult();
        _LoopWaveResult = StartCoroutine(CallWaveResult());
    }

    private void StopLoopWaveResult() {
        if (_LoopWaveResult != null) {
            StopCoroutine(_LoopWaveResult);
        }
        _LoopWaveResult = null;
    }

    /// <summary>
    /// Waits 0.3 scaled seconds after the field empties before resolving the wave.
    /// </summary>
    private IEnumerator CallWaveResult() {
        yield return new WaitForSeconds(0.3f);
        WAVE_RESULT();
    }

    // 웨이브 결과 보여주기 
    private void WAVE_RESULT() {
        // Either starts the next wave directly or, after the final wave, advances level, chapter,
        // act and difficulty like an odometer. It then saves progress and reloads or leaves the
        // scene.
        StopLoopWarCheck();
        _IsWar = false;
        // Example: with MaxWave 3, finishing wave 3 makes NowWave 4, which falls through to the
        // stage-clear branch.
        _Stage.NowWave += 1;   // 다음 웨이브 번호 

        // The captured maxStage string in the branch below still names the stage just cleared,
        // because it is read before any counter changes.
        if (_Stage.NowWave <= _Stage.MaxWave) {
            WAVE_START();
        }
        // 보스몹 처치
        else {
            // 챕터 스테이지 정보 저장하기 
            string maxStage = _Stage.GetStageFull();

            // Stops a per-wave timer if one is running. When nothing is running the call does
            // nothing.
            StopLoopTestWavePlaytime();

            // 다음 웨이브 처리 
            _Stage.NowWave = 1;

            // 다음 스테이지 번호 설정 
            _Stage.NowLevel = _Stage.NowLevel + 1;
            // Level rolls over to 1 and carries into the chapter. Example: with MaxLevel 5,
            // clearing level 5 gives level 1 of the next chapter.
            if (_Stage.NowLevel > _Stage.MaxLevel) { // 새로운 챕터 
                _Stage.NowLevel = 1;
                _Stage.NowChapter = _Stage.NowChapter + 1;

                // 신규일 경우만 처리 
                if (maxStage.CompareTo(ManagerGame.instance.GetMaxClearStage()) > 0) {
                    // The chapter mission counts only when the cleared stage string ranks above
                    // the stored best, so replaying old stages adds nothing.
                    ManagerGame.instance.AddMissionNowCnt(ManagerGame.MISSION_CLEAR_CHAPTER, 1, ManagerGame.instance.MAX_MS_CLEAR_CHAPTER);
                }

                // 클리어  
                if (_Stage.NowChapter > _Stage.MaxChapter) {
                    // 새로운 챕터  
                    if (maxStage.CompareTo(ManagerGame.instance.GetMaxClearStage()) > 0) {
                        // The act mission follows the same first-clear rule as the chapter
                        // mission.
                        ManagerGame.instance.AddMissionNowCnt(ManagerGame.MISSION_CLEAR_ACT, 1, ManagerGame.instance.MAX_MS_CLEAR_ACT);
                    }

                    // Chapter overflow wraps to 1 and carries into the act.
                    _Stage.NowChapter = 1;                  // 다음 챕터로 설정하기 
                    _Stage.NowAct = _Stage.NowAct + 1;

                    // 현제 막 클리어 한 경우 
                    if (_Stage.NowAct > _Stage.MaxAct) {
                        // 현재 스테이지 완료하기 
                        _Stage.Difficult = _Stage.Difficult + 1;
                        // Act overflow means the whole difficulty is cleared. Play restarts at act
                        // 1 one difficulty higher.
                        _Stage.NowAct = 1;

                        // 게임 오픈 체크 
                        if (_Stage.Difficult > ManagerGame.instance.GetMaxPlayDiffLevel()) {
                            // Raises the unlocked difficulty and never lowers it.
                            ManagerGame.instance.SetMaxPlayDiffLevel( _Stage.Difficult);
                        }

                        // 클리어 스테이지 설정하기 
                        ManagerGame.instance.SetClearStageLevel(maxStage);

                        // Beyond MAX_DIFF_LV the current difficulty is not advanced. A max-clear
                        // flag is set instead, and the branch further down uses it to go to the
                        // main scene.
                        if (_Stage.Difficult <= ManagerGame.instance.MAX_DIFF_LV) {
                            ManagerGame.instance.SetNowPlayDiffLevel(_Stage.Difficult);
                        }
                        else {
                            ManagerGame.instance.SetIsMaxDiffClear(true);
                        }

                        // Resets the stage position before it is compared and saved as the new
                        // best.
                        _Stage.SetStage(1, 1, 0);

                        // isUp is true only when the reset stage string ranks above the stored
                        // best. In that case a bonus popup is shown instead of an automatic scene
                        // change.
                        bool isUp = false;
                        if (_Stage.GetStageFull().CompareTo(ManagerGame.instance.GetMaxClearStage()) > 0) {
                            isUp = true;
                        }
                        // Written unconditionally, even when isUp is false.
                        ManagerGame.instance.SetMaxClearStage(_Stage.GetStageFull());

                        // Clears the camera targets before the scene change so they stop tracking
                        // heroes that will be destroyed.
                        _ArrFollowCamera[0].transform.gameObject.GetComponent<CameraFollow>().target = null;
                        _ArrFollowCamera[1].transform.gameObject.GetComponent<CameraFollow>().target = null;

                        // The bonus popup receives the difficulty that was just completed, which
                        // is one less than the new value.
                        if ( isUp ) {
                            OpenPopupBonus(_Stage.Difficult-1);
                        }
                        else if (!ManagerGame.instance.GetIsMaxDiffClear()) {
                            // Not a first clear and not past the cap, so play restarts from the
                            // first stage after 4 scaled seconds.
                            ManagerGame.instance.SetNowStageLevel(string.Format("{0:00}_{1:00}_{2:00}", 1, 1, 1));
                            Invoke("SceneLoad", 4f);
                        }
                        else {
                            Invoke("SceneMain", 4f);
                        }
                        // Skips the normal save-and-reload path below, because the difficulty
                        // branch has already saved and scheduled everything.
                        return;
                    }
                }
            }

            // 클리어 스테이지 설정하기 
            ManagerGame.instance.SetMaxClearStage(maxStage);
            // For an ordinary stage clear, both the best stage and the cleared stage record the
            // stage just finished. The current stage then moves to the advanced position.
            ManagerGame.instance.SetClearStageLevel(maxStage);
            _Stage.SetStage(_Stage.NowAct, _Stage.NowChapter, _Stage.NowLevel);
            // SceneLoad reloads this scene, and Game_Init reads this value back as the next stage
            // to play.
            ManagerGame.instance.SetNowStageLevel(_Stage.Stage);

            _ArrFollowCamera[0].transform.gameObject.GetComponent<CameraFollow>().target = null;
            _ArrFollowCamera[1].transform.gameObject.GetComponent<CameraFollow>().target = null;
            // _WarMaxInvenSlot grows past the stored limit only when CheckItemGet had to create
            // overflow slots. In that case the inventory-full popup replaces the automatic reload.
            if (_WarMaxInvenSlot > ManagerGame.instance.GetMaxInvenCnt()) {
                NoticeItemFull();
            }
            else {
                Invoke("SceneLoad", 4f);
            }
        }
    }

    private void NoticeItemFull() {
        _UI.OnOpenPopupInvenFull();
    }

    ////////////////////////////
    // 플레이 Time //
    private void StartLoopTestWavePlaytime() {
        // Stopping first keeps a single counting coroutine alive.
        StopLoopTestWavePlaytime();
        _LoopTestWavePlaytime = StartCoroutine(LoopTestWavePlaytime());
    }

    private void StopLoopTestWavePlaytime() {
        if (_LoopTestWavePlaytime != null) {
            StopCoroutine(_LoopTestWavePlaytime);
        }

        _LoopTestWavePlaytime = null;
    }

    private Coroutine _LoopTestWavePlaytime;

    /// <summary>
    /// Counts one per real second while it runs, so pausing does not stop it.
    /// </summary>
    private IEnumerator LoopTestWavePlaytime() {
        while (true) {
            _PlayTime += 1;
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    ////////////////////////////
    // 전투 체크 //
    private void StartLoopWarCheck() {
        // Restarted for each wave so that only one checker runs.
        StopLoopWarCheck();
        _LoopWarCheck = StartCoroutine(LoopWarCheck());
    }

    private void StopLoopWarCheck() {
        if (_LoopWarCheck != null) {
            StopCoroutine(_LoopWarCheck);
        }

        _LoopWarCheck = null;
    }

    /// <summary>
    /// Checks the battle every 0.1 scaled seconds until the game state becomes END. Each tick
    /// detects a wave clear or a party wipe and may fire an automatic skill.
    /// </summary>
    private IEnumerator LoopWarCheck() {
        // The cooldown starts at 4.5, so the first automatic skill can be tried after about five
        // ticks. Each skill that fires resets it to 0, which means about 5 scaled seconds until
        // the next try.
        float maxAutoSkillCool = 5.0f;
        float nowAutoSkillCool = 4.5f;
        // Party index of the hero chosen for the next automatic skill, or -1. The choice survives
        // across ticks until the skill fires or is dropped.
        int useSkillHeroNo = -1;

        while (_GAME_STATUS != GAME_STATUS.END) {

            if (_IsWar) {
                // Mirrors the FixedUpdate check. It only schedules the result, and WAVE_RESULT
                // later stops this coroutine.
                if (_GroupEnemy.transform.childCount == 0) {
                    _IsWar = false;
                    StartLoopWaveResult();
                }

                // 전멸 체크 
                bool isDie = true;
                // Game_End sets END, and the while condition then ends this loop at its next
                // check.
                for (int i = 0; i < _Player.Length; i++) {
                    HeroBattleMN hero = _Player[i].GetComponent<HeroBattleMN>();
                    if (hero._PS != HeroBattleMN.STATUS.DIE && hero._HeroInfo._HP > 0) {
                        isDie = false;
                        break;
                    }
                }
                if (isDie) {
                    Game_End(false);
                }

                // Adds 0.1 per tick whether or not the automatic skill option is on.
                nowAutoSkillCool += 0.1f;
                if (nowAutoSkillCool >= maxAutoSkillCool) { 
                    bool isAutoSkill = ManagerGame.instance.GetBattleAutoSkill();
                    if (isAutoSkill && !isDie && _IsWar) {
                        // Collects the indices of living heroes. isLowHp becomes true if any of
                        // them is at or below half of its max HP.
                        List<int> lstAliveHeroCnt = new List<int>();
                        bool isSkillWork = false;

                        bool isLowHp = false; // 거주민 적은 피 체크 
                        for (int i = 0; i < 3; i++) {
                            HeroBattleMN hero = _Player[i].GetComponent<HeroBattleMN>();
                            if (hero._PS != HeroBattleMN.STATUS.DIE && hero._HeroInfo._HP > 0) {
                                lstAliveHeroCnt.Add(i);

                                if (hero._HeroInfo._HP <= hero._HeroInfo._MaxHP / 2) {
                                    isLowHp = true;
                                }
                            }

                            // isSkillWork is set when any hero reports _IsBattle, whether that
                            // hero is alive or not.
                            if (hero._IsBattle) {
                                isSkillWork = true;
                            }
                        }

                        if (lstAliveHeroCnt.Count > 0 && isSkillWork) {
                            // Picks a random living hero only when none is pending. Random.Range
                            // with an int upper bound excludes that bound, so the index stays
                            // inside the list.
                            if (useSkillHeroNo == -1) {
                                int nowHeroCnt = Random.Range(0, lstAliveHeroCnt.Count); // 리스트에 살아 있는 거주민만 추출되어 있으니 인덱스 에라 안남 
                                useSkillHeroNo = lstAliveHeroCnt[nowHeroCnt];
                            }
                            // Chooses one of the first three skill slots, 0 to 2, again on every
                            // tick.
                            int skillNo = Random.Range(0, 3);

                            // Healing takes priority: when the type-1 hero is alive and someone is
                            // at low HP, its skill 0 fires. If that hero was also the pending
                            // choice, the pending choice is cleared so it does not cast twice.
                            if (_HeroType1StartMemberNo > -1 && _Player[_HeroType1StartMemberNo].GetComponent<HeroBattleMN>()._HeroInfo._HP  > 0 && isLowHp) {
                                // 힐 주문으로  
                                _ArrPlayerSkillGroup[_HeroType1StartMemberNo]._TagSkills[0].OnBtnAction();
                                nowAutoSkillCool = 0f;

                                if ( _HeroType1StartMemberNo == useSkillHeroNo) {
                                    useSkillHeroNo = -1;
                                }
                            }
                            
                            if (useSkillHeroNo > -1) { 
                                HeroBattleMN hero = _Player[useSkillHeroNo].GetComponent<HeroBattleMN>();
                                // 죽었는지 체크
                                if (hero._PS == HeroBattleMN.STATUS.DIE || hero._HeroInfo._HP <= 0 || hero._HeroInfo._MP < _ArrPlayerSkillGroup[useSkillHeroNo]._TagSkills[skillNo]._SkillInfo.Mana) {
                                    useSkillHeroNo = -1;
                                } else if (hero._PS == HeroBattleMN.STATUS.MOVE || hero._PS == HeroBattleMN.STATUS.ATTACK) {
                                    // A type-1 hero casts only if its mana minus the heal cost
                                    // still covers the rolled skill. Example: MP 50, heal 20,
                                    // skill 40 gives 30, which is less than 40, so the choice is
                                    // dropped.
                                    if ( useSkillHeroNo == _HeroType1StartMemberNo && (hero._HeroInfo._MP - _ArrPlayerSkillGroup[useSkillHeroNo]._TagSkills[0]._SkillInfo.Mana) < _ArrPlayerSkillGroup[useSkillHeroNo]._TagSkills[skillNo]._SkillInfo.Mana) {
                                        useSkillHeroNo = -1;
                                    } else {
                                        _ArrPlayerSkillGroup[useSkillHeroNo]._TagSkills[skillNo].OnBtnAction();
                                        nowAutoSkillCool = 0f;
                                        useSkillHeroNo = -1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Scaled wait, so this loop stops while paused and speeds up with the time scale.
            yield return new WaitForSeconds(0.10f);
        }
    }

    ////////////////////////////
    // 플레이 타임 체크    
    public void StartLoopPlayTime() {
        StopLoopPlayTime();
        _LoopPlayTime = StartCoroutine(LoopPlayTime());
    }

    public void StopLoopPlayTime() {
        if (_LoopPlayTime != null) {
            StopCoroutine(_LoopPlayTime);
        }
        _LoopPlayTime = null;
    }

    /// <summary>
    /// Counts real seconds only while the state is PLAY. Leaving PLAY, for example through
    /// Game_Pause, ends the coroutine, and it does not restart by itself.
    /// </summary>
    private IEnumerator LoopPlayTime() {
        _TotalPlayTime = 0;
        while (_GAME_STATUS == GAME_STATUS.PLAY) {
            _TotalPlayTime += 1;
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    // Get Prefab 
    public GameObject Get_PF_HUD() {
        // Each call creates a new HUD instance, and the caller owns it.
        return Instantiate(_FP_HUD);
    }

    // 신 갱신
    public void SceneLoad() {
        // Reloading the active scene runs Awake and Start again, which is how the next stage
        // begins.
        string sceneName = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(sceneName);
    }

    public void OpenPopupBonus( int bonusDiffLv) {
        _UI.OnOpenPopupGameResult(bonusDiffLv);
    }

    // 메인 씬으로 
    public void SceneMain() {
        // Clears the current stage and routes through the loading scene to the main scene.
        ManagerGame.instance.SetNowStageLevel(string.Empty);
        ManagerGame.instance.SetNextSceneName(ManagerGame.SCENE_MAIN);
        ManagerGame.instance.SceneLoad(ManagerGame.SCENE_LOADING);
    }

    ////////////////////////////////////////
    // 이벤트 리스너
    public void OnEventCheckEnemyKill(object param) {
        // Changes the enemy's gold and experience in place before using them. Gold gets a
        // percentage bonus, and experience gets the same bonus value added as a flat amount.
        DtoEnemy tempDto = (DtoEnemy)param;
        int addGoldPer = (int) _LibArtifact.GetEtcBuff(0);
        addGoldPer += _HeroTotAddGold;
        if (addGoldPer > 0) {
            // Example: an artifact buff of 10 plus a party bonus of 5 gives 15 percent, so 200
            // gold becomes 200 + 30 = 230. A fractional bonus is truncated by the long cast.
            float bonusGold = tempDto._EnemyGold * ((float)addGoldPer / 100f);
            tempDto._EnemyGold += (long)bonusGold;
        }
        int addExpPer = (int)_LibArtifact.GetEtcBuff(1);
        addExpPer += (int) _HeroTotAddExp;
        if (addExpPer > 0) {
            // Example: 100 experience with a bonus of 15 becomes 115 and is not multiplied.
            tempDto._EnemyExp = tempDto._EnemyExp + (ulong)addExpPer;
        }

        // The same gold amount is added to the battle counters, the saved wallet and the
        // leaderboard data.
        _Gold += tempDto._EnemyGold;
        _TotGold += tempDto._EnemyGold;
        _TotExp += tempDto._EnemyExp;

        GameObject child = Instantiate(ObjectPoolMN.instance._PF_EFF_GOLD, Vector3.zero, Quaternion.identity);
        float offsetY = 0f;
        // Raises the coin effect above taller enemies: +2.5 for type 2 and +5 for type 3, on top
        // of the base +1.
        if (tempDto._EnemyType == 2) offsetY = 2.5f;
        else if (tempDto._EnemyType == 3) offsetY = 5.0f;
        child.GetComponent<EffGold>().Init(new Vector3(tempDto.gameObject.transform.position.x, tempDto.gameObject.transform.position.y + 1f + offsetY, tempDto.gameObject.transform.position.z), tempDto._EnemyGold);
        ManagerGame.instance.AddGold(tempDto._EnemyGold);

        ManagerGame.instance.AddGPGsData(ManagerGpgsScript.L_GOLD_RANK_1, tempDto._EnemyGold);

        // Experience is split evenly among the three heroes with integer division. Example: 115
        // gives each hero 38, and the remainder is dropped.
        _TestHeroTotExp += tempDto._EnemyExp / 3;
        EventManager.TriggerEventPm1(EventManager.KEY_HERO_ADD_EXP, tempDto._EnemyExp / 3);

        // Type 5 counts as a boss and gets several staggered drop rolls. Every other enemy gets
        // one roll.
        bool isBoss = false;
        if (tempDto._EnemyType == 5) isBoss = true;
        if ( isBoss ) {
            StartCoroutine(LoopBossItemGet(isBoss, tempDto.transform.position));
        } else {
            CheckItemGet(isBoss, tempDto.transform.position);
        }

        // 몬스터 처치
        ManagerGame.instance.AddMissionNowCnt(ManagerGame.MISSION_KILL_MONSTER_500, 1, ManagerGame.instance.MAX_MS_KILL_MONSTER_500);
        // Every kill advances all three kill missions and the hunt leaderboard.
        ManagerGame.instance.AddMissionNowCnt(ManagerGame.MISSION_KILL_MONSTER_1000, 1, ManagerGame.instance.MAX_MS_KILL_MONSTER_1000);
        ManagerGame.instance.AddMissionNowCnt(ManagerGame.MISSION_KILL_MONSTER_2000, 1, ManagerGame.instance.MAX_MS_KILL_MONSTER_2000);
        ManagerGame.instance.AddGPGsData(ManagerGpgsScript.L_MONSTER_HUNT_RANK_1, 1);

        // Increments the war gauge and clamps it at _MaxWarGagePoint.
        long gagePoint = _NowWarGagePoint + 1;
        if (gagePoint > _MaxWarGagePoint) gagePoint = _MaxWarGagePoint;
        _NowWarGagePoint = gagePoint;
    }

    public void OnPlaySoundItemGet() {
        ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[3]);
    }

    /// <summary>
    /// Rolls 2 to 4 drops, because the int upper bound of Random.Range is exclusive. The rolls are
    /// 0.2 scaled seconds apart and all spawn at the boss's death position.
    /// </summary>
    private IEnumerator LoopBossItemGet(bool isBoss, Vector3 pos) {
        int maxCnt = Random.Range(2, 5); // 2~4개 주게 
        int nowCnt = 0;
        while (nowCnt < maxCnt) {
            CheckItemGet(isBoss, pos);
            nowCnt += 1;
            yield return new WaitForSeconds(0.2f);
        }
    }

    // 아이템을 터지는 체크하기  (거주민들 행운에 따라 적용 하게)
    private void CheckItemGet(bool isBoss, Vector3 enemyPos) {
        // The rarity roll uses the party's average luck, and 0 means no drop.
        int nowItemRare = _LibItemDB.GetItemRareRate(_HeroTotLuckey); 

        // 보스인데 레어 등급에 아이템이 없으면 무조건 1단계라도 주게 
        if (isBoss && nowItemRare == 0) {
            // A boss always drops at least one item.
            nowItemRare = 1;
        }

        if (nowItemRare > 0) {       // 레어 등급 안에 들어왔음, 아이템을 만든다
            // The item id is drawn separately from the roll. Its own rare level then replaces the
            // rolled value for everything that follows.
            string itemId = _LibItemDB.GetItemRandom(false, _HeroTotLuckey, _Stage.Difficult);
            nowItemRare = _LibItemDB.GetItemIdRareLevel(itemId);
            DtoItem itemInfo = _LibItemDB.GetItemAttrInfo2(nowItemRare, itemId);
            itemInfo.ItemId = itemId;
            itemInfo.RareLv = nowItemRare;
            _LibItemDB.ResumeItemAttr(ref itemInfo);
            // Every drop is recorded for this battle, whether it is kept or turned into metal.
            _LstGetItemLst.Add(itemInfo);

            // 아이템을 파괴할지 설정 했는지 (파괴는 획득 메탈로 바꿔 준다)
            // 아이템 획득
            int itemDestroyOption = ManagerGame.instance.GetItemDestroyOption();
            // Items at or below the player's destroy threshold turn into metal instead of taking a
            // slot.
            if (nowItemRare <= itemDestroyOption) {
                // 자동 메탈 변환 해주기 
                int metalCnt = _LibItemDB.GetDismantleMetalCnt(nowItemRare, itemInfo.RareLv);

                // 난이도 5 초과 시 보상 늘어나게 
                int addPer = 0;
                // Metal grows by 50% per difficulty step above 5 below difficulty 8, then by 40%
                // per step. Example: 10 metal at difficulty 7 gives 10 + 10 = 20, and at
                // difficulty 9 gives 10 + 16 = 26.
                if ( _Stage.Difficult > 5) {
                    addPer = _Stage.Difficult - 5;
                    if (_Stage.Difficult < 8) {
                        metalCnt += (int)(metalCnt* (0.5f * addPer));
                    } else {
                        metalCnt += (int)(metalCnt * (0.4f * addPer));
                    }
                }

                // 메탈 적립하기 
                ManagerGame.instance.AddMetalCnt(metalCnt);
                _UI.UiUpdateLog(metalCnt);
            } else {
                // 아이템 Get!!! 
                int nowSlot = 0;
                // Uses the lowest free slot queued in Game_Init first.
                if (_LstInvenSlotNo.Count > 0) {
                    nowSlot = _LstInvenSlotNo[0];
                    _LstInvenSlotNo.RemoveAt(0);
                } else {
                    // With no free slot left, a new slot number past the limit is created and
                    // saved. WAVE_RESULT then shows the inventory-full popup.
                    _WarMaxInvenSlot += 1;
                    nowSlot = _WarMaxInvenSlot;

                    ManagerGame.instance.SetMaxWarInvenCnt(_WarMaxInvenSlot);
                }
                _LibItemDB.AddInvenItem(nowSlot, itemInfo);
                _CntInvenItem += 1;
            }

            // The pickup visual spawns for every drop, including items that were turned into
            // metal.
            GameObject child = ObjectPoolMN.instance.GET_PF_ITEM();
            child.transform.position = enemyPos;
            child.SendMessage("Init", itemId);

            // 아이템 도감 갯수 누적 적립 
            DtoItemBook itemBook = ManagerGame.instance.GetItemBook(itemId);
            // Adds each newly reached rare level to the collection bonus. Example: a book at level
            // 1 and an item at level 3 adds 2 + 3 = 5.
            if ( itemInfo.RareLv > itemBook.RareLv) {
                for (int i = itemBook.RareLv+1; i <= itemInfo.RareLv; i++) {
                    itemBook.BonusCnt += i;
                }

                itemBook.RareLv = itemInfo.RareLv;
                ManagerGame.instance.SetItemBook(itemBook);
            }

            ManagerGame.instance.AddMissionNowCnt(ManagerGame.MISSION_ITEM_100, 1, ManagerGame.instance.MAX_MS_ITEM_100);
            ManagerGame.instance.AddMissionNowCnt(ManagerGame.MISSION_ITEM_500, 1, ManagerGame.instance.MAX_MS_ITEM_500);
            ManagerGame.instance.AddMissionNowCnt(ManagerGame.MISSION_ITEM_1000, 1, ManagerGame.instance.MAX_MS_ITEM_1000);
            ManagerGame.instance.AddGPGsData(ManagerGpgsScript.L_ITEM_COUNT_RANK_1, 1);
            // The pickup sound plays one scaled second later, once per drop.
            Invoke("OnPlaySoundItemGet", 1f);
        }
    }

    /// <summary>
    /// Set in Game_Init to the first party index with _PlayerType 1, and it stays -1 if there is
    /// none.
    /// </summary>
    private int _HeroType1StartMemberNo = -1;

    // 앱 일시정지 시에 LastPlayTime 설정 
    void OnApplicationPause(bool pauseStatus) {
        // Records the last play time on both pause and resume, since pauseStatus is not checked.
        ManagerGame.instance.SetLastPlayTime();
    }
}
