/*
 * Runs one timed PvP round in which two teams of three heroes attack the same boss. Start builds
 * six hero records, the local player's at indexes 0–2 from ManagerGame data and the opponent's at
 * 3–5 from the stored match JSON. BATTLE_INIT then spawns the boss and heroes, starts the
 * countdown and sets PLAY, the status every hero checks in FixedUpdate. When the countdown ends,
 * BATTLE_END compares the two damage totals and reports through ServerApiMN, whose reply arrives
 * as an event that opens the result popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Heroes and the UI reach battle status, time and damage through the static instance set in Awake;
/// if two exist, the later Awake replaces it.
/// </summary>
public class ScenePvpBattleMN : MonoBehaviour 
{
	/// <summary>
	/// The instance.
	/// </summary>
	public static ScenePvpBattleMN instance = null;

    public enum BATTLE_STATUS
    {
        INIT,
        PLAY,
        END
    }

    [HideInInspector]
    public LibSkill _LibSkill = null;        // 스킬정보셋
    [HideInInspector]
    public LibItemDB _LibItem = null;        // 아이템정보셋
    [HideInInspector]
    public LibHero _LibHero = null;         // 히어로정보셋
    [HideInInspector]
    public LibArtifact _LibArtifact = null;  // 유물정보셋
    [HideInInspector]
    public ScenePvpBattleUI _UI = null;          // UI 
    
    /// <summary>
    /// Six entries in order, with local heroes at 0–2 and opponent heroes at 3–5; BATTLE_INIT
    /// indexes it directly and throws with fewer.
    /// </summary>
    [HideInInspector]
    public List<DtoPvpHero> _LstPvpHero;

    public BATTLE_STATUS _BATTLE_STATUS = BATTLE_STATUS.INIT;
    public bool _IsWar = false;

    [Header("- PF HERO -")]
    public GameObject[] _Arr_PF_HERO;
    /// <summary>
    /// Spawn points are matched by list index 0–5, while prefabs are chosen by _PlayerType − 1.
    /// </summary>
    public GameObject[] _Arr_POS_HERO;

    [Header("- PF BOSS -")]
    public GameObject _POS_BOSS;
    public GameObject[] _Arr_PF_BOSS;
    [HideInInspector]
    public PvpBossMN _Boss = null;

    //========================================================================================
    //
    //
    //========================================================================================
    private Coroutine _LoopPvpBattle = null;

    //========================================================================================
    //
    // Config
    //
    //========================================================================================
    [Header("- BGM -")]
    public AudioClip[] _BGMs;

    /// <summary>
    /// _BattlePlaytime counts 0.1 s ticks, not seconds: 300 ticks end the round after about 30 s,
    /// and the UI shows the raw tick count.
    /// </summary>
    [Header("- CONFIG -")]
    public int _BattlePlaytime = 300;
    /// <summary>
    /// Damage totals for side 0 and side 1, zeroed in BATTLE_INIT and compared in BATTLE_END.
    /// </summary>
    public long[] _ArrTotHeroDamage = new long[2];

    public string _EnemyUserNo = string.Empty;
    public string _EnemyNickname = string.Empty;

    /// <summary>
    /// 1 for a win and 3 otherwise, as set in BATTLE_END; it is sent to the server and copied into
    /// the result popup.
    /// </summary>
    public int _IsVictory = 1;

    //========================================================================================
    //
    // 초기화
    //
    //========================================================================================

    void Awake()
    {
        instance = this;

        _UI = this.gameObject.GetComponent<ScenePvpBattleUI>();

        _LibSkill = this.GetComponentInChildren<LibSkill>();
        _LibItem = this.GetComponentInChildren<LibItemDB>();
        _LibHero = this.GetComponentInChildren<LibHero>();
        _LibArtifact = this.GetComponentInChildren<LibArtifact>();

        _LstPvpHero = new List<DtoPvpHero>();

        // Both handlers are removed in OnDestroy, so later results do not call into this destroyed
        // object.
        EventManager.StartListeningPm1(EventManager.KEY_PVP_MATCHING_API_RESULT, OnApiPvpMatchingResult);
        EventManager.StartListeningPm1(EventManager.KEY_PVP_BATTLE_API_RESULT, OnApiPvpResult);
    }

    void OnDestroy()
    {
        // Any exception raised while unsubscribing is ignored so teardown continues.
        try
        {
            EventManager.StopListeningPm1(EventManager.KEY_PVP_MATCHING_API_RESULT, OnApiPvpMatchingResult);
            EventManager.StopListeningPm1(EventManager.KEY_PVP_BATTLE_API_RESULT, OnApiPvpResult);
        }
        catch (System.Exception) { }
    }

    void Start()
    {
        // Resets the time scale because hero coroutines wait in scaled time; the round countdown
        // uses real time either way.
        Time.timeScale = 1f;

        ManagerGame.instance.AudioPlayBGM(_BGMs[0]);

        // Local heroes must be added before the opponent's so that indexes 0–2 and 3–5 line up
        // with spawn positions and UI slots.
        InitMyHeroInfo();

        InitEnemyHero();

        BATTLE_INIT();
    }

    // 난이도 값을 기초로 히어로 세팅한다.
    void InitMyHeroInfo()
    {
        for (int i = 1; i <= 3; i++)
        {
            _LstPvpHero.Add(MakeMyPvpHero(i));
        }
    }

    // 전투 순서 i 의 내 영웅 (ServerApiMN 이 같은 값을 서버에 보낸다)
    public static DtoPvpHero MakeMyPvpHero(int i)
    {
        // Static so it can build hero data without a scene instance; it reads only ManagerGame and
        // the library singletons.
        DtoHero heroInfo = new DtoHero();

        // 전투에 지정된 순서대로 로드함
        int playerNo = ManagerGame.instance.GetHeroStartWar(i);
        // The level is read here only to pass on; GetHeroAttr replaces heroInfo with the record it
        // returns for that level.
        heroInfo._Level = ManagerGame.instance.GetHeroLevel(playerNo);

        #region 히어로 장비 스탯 합산하기
        heroInfo = LibHero.instance.GetHeroAttr(playerNo, heroInfo._Level);
        heroInfo._PlayerType = playerNo;

        // Adds five attribute pairs from each of the six equipment slots onto the base stats.
        for (int i2 = 1; i2 <= 6; i2++)
        {
            DtoInvenSlot invenSlot = ManagerGame.instance.GetHeroItemSlot(heroInfo._PlayerType, i2);

            LibHero.instance.AddHeroAttr(ref heroInfo, invenSlot.ItemInfo.AttrId1, invenSlot.ItemInfo.AttrValue1);
            LibHero.instance.AddHeroAttr(ref heroInfo, invenSlot.ItemInfo.AttrId2, invenSlot.ItemInfo.AttrValue2);
            LibHero.instance.AddHeroAttr(ref heroInfo, invenSlot.ItemInfo.AttrId3, invenSlot.ItemInfo.AttrValue3);
            LibHero.instance.AddHeroAttr(ref heroInfo, invenSlot.ItemInfo.AttrId4, invenSlot.ItemInfo.AttrValue4);
            LibHero.instance.AddHeroAttr(ref heroInfo, invenSlot.ItemInfo.AttrId5, invenSlot.ItemInfo.AttrValue5);
        }
        #endregion

        #region 히어로 스킬 - 스킬별 스탯 합산하여 전체 완력, 민첩 체력 수치 증가한다.

        // 공용 스킬 계산
        // 1. 이스킬을 보유한 영웅에게 해당 스킬 수치만큼 스텟 증가(10/20/30)
        string key = "ID_SKILL_ADD_STR";
        DtoSkill skillInfo = LibSkill.instance.GetSkillInfo(key);
        int skillLevel = ManagerGame.instance.GetSkillLevel(heroInfo._PlayerType, key);
        skillInfo.Level = skillLevel;
        long value = skillInfo.GetSkillBuff(heroInfo._PlayerType);
        // The long buff is cast to int before it is added.
        heroInfo._STR += (int)value;

        key = "ID_SKILL_ADD_INT";
        skillInfo = LibSkill.instance.GetSkillInfo(key);
        skillLevel = ManagerGame.instance.GetSkillLevel(heroInfo._PlayerType, key);
        skillInfo.Level = skillLevel;
        value = skillInfo.GetSkillBuff(heroInfo._PlayerType);
        heroInfo._INT += (int)value;

        key = "ID_SKILL_ADD_AGT";
        skillInfo = LibSkill.instance.GetSkillInfo(key);
        skillLevel = ManagerGame.instance.GetSkillLevel(heroInfo._PlayerType, key);
        skillInfo.Level = skillLevel;
        value = skillInfo.GetSkillBuff(heroInfo._PlayerType);
        heroInfo._AGT += (int)value;
        #endregion

        #region 유물(Artifact)별 버프 연산 50%(힘,민첩,지능,체력), 힘&민첩&지능&체력 추가 증가
        // Keep the artifact passes in this order: stage 1 works on the raised stats,
        // GetHeroAttrReSum runs on the result, and stage 2 is applied after it.
        LibArtifact.instance.GetHeroBuff(1, ref heroInfo);

        // 증가된 스탯 값
        LibHero.instance.GetHeroAttrReSum(ref heroInfo);
        LibArtifact.instance.GetHeroBuff(2, ref heroInfo);
        #endregion

        #region 보유한 스킬 보너스 스탯 계산(고유값 기반)
        System.Text.StringBuilder sbSkillOption = new System.Text.StringBuilder();
        // Joins six skill levels in the hero's skill-slot order with '|', for example 3|0|1|0|0|2;
        // the opponent's HeroSkill string goes through the same Utils.GetStringSplit and
        // SetSkillLevel.
        for (int ii = 0; ii < 6; ii++)
        {
            // _ArrHeroList is indexed by playerNo − 1, so playerNo is 1-based.
            string skillKeyValue = LibHero.instance._ArrHeroList[playerNo - 1]._ArrSkillId[ii];

            string skillLevelKey = ManagerGame.instance.MakeTagKey("_PLAYER_NO_" + playerNo + "_SKILL_" + skillKeyValue, "_LEVEL__");
            int skillLv = ManagerGame.instance.GetSkillLevel(playerNo, skillKeyValue);
            sbSkillOption.Append(skillLv.ToString());
            if (ii < 5)
            {
                sbSkillOption.Append("|");
            }
        }
        #endregion
        string[] skillOption = Utils.GetStringSplit(sbSkillOption.ToString());

        var pvpHero = new DtoPvpHero();
        pvpHero.HeroInfo.SetDtoHero(heroInfo);
        pvpHero.SetSkillLevel(skillOption);

        return pvpHero;
    }
    
    void InitEnemyHero()
    {
        // Expected layout: TargetHero[0] holds EnemyUserNo, Nickname and Hero, where Hero is a
        // JSON string parsed a second time to reach Hero1 to Hero3.
        string apiResult = ManagerGame.instance.GetPvpMatchInfo();

        JsonData jsnResult = JsonMapper.ToObject(apiResult);

        _EnemyUserNo = jsnResult["TargetHero"][0]["EnemyUserNo"].ToString();
        _EnemyNickname = jsnResult["TargetHero"][0]["Nickname"].ToString();

        JsonData jsnHero = JsonMapper.ToObject(jsnResult["TargetHero"][0]["Hero"].ToString());

        for(int i=1; i<=3; i++)
        {
            #region 20170509
            // Each HeroN array holds the DtoHero object at [0] and the HeroSkill level string at
            // [1]; the opponent's stats are taken as sent and are not rebuilt locally.
            DtoHero heroInfo = JsonMapper.ToObject<DtoHero>(jsnHero["Hero" + i][0]["DtoHero"].ToJson());

            // 추가정보 : Server에서 자신이 가지고 있는 스킬 옵션 정보를 넘겨준다.
            string heroOptionInfo = jsnHero["Hero" + i][1]["HeroSkill"].ToString();
            string[] skillOption = Utils.GetStringSplit(heroOptionInfo);
            #endregion

            var pvpHero = new DtoPvpHero();

            pvpHero.HeroInfo.SetDtoHero(heroInfo);
            pvpHero.SetSkillLevel(skillOption);

            // Appended after the local heroes, giving indexes 3, 4 and 5.
            _LstPvpHero.Add(pvpHero);
        }
    }

    //========================================================================================
    //
    // 배틀 초기화
    //
    //========================================================================================
    void BATTLE_INIT()
    {
        // INIT keeps every hero idle until BATTLE_PLAY at the end of this method.
        _BATTLE_STATUS = BATTLE_STATUS.INIT;

        _ArrTotHeroDamage[0] = 0;
        _ArrTotHeroDamage[1] = 0;

        // 보스 로드
        GameObject objBoss = Object.Instantiate(_Arr_PF_BOSS[0], _POS_BOSS.transform.position, Quaternion.identity);
        // Turned 180° around Y.
        objBoss.transform.localRotation = Quaternion.Euler(0, 180, 0);
        _Boss = objBoss.GetComponent<PvpBossMN>();

        // PVP 유저(Left) 영웅 로드
        for (int ii = 0; ii < 3; ii++)
        {
            DtoPvpHero dtoPvpHero = _LstPvpHero[ii];
            // _PlayerType is 1-based, so type 1 uses icon and prefab index 0.
            Sprite spIcon = LibHero.instance._ArrHeroList[dtoPvpHero.HeroInfo._PlayerType - 1]._IconHero;
            _UI.UiUpdateHeroProfile(ii, spIcon, dtoPvpHero.HeroInfo._Level, dtoPvpHero.HeroInfo._ATK);

            GameObject hero = Object.Instantiate(_Arr_PF_HERO[dtoPvpHero.HeroInfo._PlayerType - 1], Vector3.zero, Quaternion.identity);
            hero.transform.position = _Arr_POS_HERO[ii].transform.position;
            hero.transform.localRotation = Quaternion.Euler(0, 90, 0);
            // SetTarget and SetHeroInfo are delivered synchronously right after Instantiate,
            // before the hero's Start runs.
            hero.SendMessage("SetTarget", _Boss);
            hero.SendMessage("SetHeroInfo", dtoPvpHero);
        }

        // PVP 유저(Right) 영웅 로드
        for (int i = 3; i < 6; i++)
        {
            DtoPvpHero dtoPvpHero = _LstPvpHero[i];
            Sprite spIcon = LibHero.instance._ArrHeroList[dtoPvpHero.HeroInfo._PlayerType - 1]._IconHero;
            _UI.UiUpdateHeroProfile((i), spIcon, dtoPvpHero.HeroInfo._Level, dtoPvpHero.HeroInfo._ATK);

            GameObject hero = Object.Instantiate(_Arr_PF_HERO[dtoPvpHero.HeroInfo._PlayerType - 1], Vector3.zero, Quaternion.identity);
            hero.transform.position = _Arr_POS_HERO[i].transform.position;
            hero.transform.localRotation = Quaternion.Euler(0, -90, 0);
            hero.SendMessage("SetTarget", _Boss);
            hero.SendMessage("SetHeroInfo", dtoPvpHero);

            // Only right-side heroes are retagged; PvpHeroMN reads gameObject.tag when it attacks,
            // which is after this line has run.
            hero.tag = "T_PVP_YOU";
        }

        // Update nickname
        string nickname = ManagerGame.instance.GetPlayerNickname();
        _UI.UiUpdateNickname(1, nickname);
        _UI.UiUpdateNickname(2, _EnemyNickname);

        // The countdown starts before PLAY is set, but both happen in this same call, so the first
        // tick already sees PLAY.
        StartLoopPvpBattle();

        BATTLE_PLAY();
    }

    void BATTLE_PLAY()
    {
        _BATTLE_STATUS = BATTLE_STATUS.PLAY;
    }

    void BATTLE_END()
    {
        _BATTLE_STATUS = BATTLE_STATUS.END;

        // A tie, including 0 against 0, counts as result 1.
        if (_ArrTotHeroDamage[0] >= _ArrTotHeroDamage[1])
            _IsVictory = 1;
        else
            _IsVictory = 3;

        OnApiPvpResultCall();
    }

    void StartLoopPvpBattle()
    {
        StopLoopPvpBattle();

        _LoopPvpBattle = StartCoroutine(LoopPvpBattle());
    }

    void StopLoopPvpBattle()
    {
        if (_LoopPvpBattle != null)
        {
            StopCoroutine(_LoopPvpBattle);
        }

        _LoopPvpBattle = null;
    }

    IEnumerator LoopPvpBattle()
    {
        // Waits in real time, so changing timeScale neither slows nor stops the clock.
        while (_BattlePlaytime > 0)
        {
            _BattlePlaytime--;
            
            yield return new WaitForSecondsRealtime(0.1f);
        }

        BATTLE_END();
    }

    #region API Pvp 전투 종료 처리
    public void OnApiPvpResultCall()
    {
        // Sends the locally decided outcome and the opponent's user number; the reply returns
        // through OnApiPvpResult.
        ServerApiMN.instance.OnApiPvpBattleResult(_IsVictory, _EnemyUserNo);
    }

    public void OnApiPvpResult(object param)
    {
		// The payload must be the JSON string; MyHero[0] supplies ticket count, rank and battle
		// points, while IsVictory keeps the local value.
		string apiResult = (string)param;
        JsonData jsnResult = JsonMapper.ToObject(apiResult);
        DtoPvpResult dto = new DtoPvpResult();
        dto.IsVictory = _IsVictory;
        dto.TicketCnt = int.Parse(jsnResult["MyHero"][0]["TicketCnt"].ToString());
        dto.MyRank = int.Parse(jsnResult["MyHero"][0]["MyRank"].ToString());
        dto.BattlePoint = int.Parse(jsnResult["MyHero"][0]["BattlePoint"].ToString());
        _UI.OnOpenPopupPvpResult(dto);
    }
    #endregion

    #region API Pvp Matching Call Back
    public void OnBtnApiMatchCall()
    {
        ServerApiMN.instance.OnApiPvpMatching();
    }

    public void OnApiPvpMatchingResult(object param)
    {
        string datavalue = (string)param;
        // Stores the raw match JSON in ManagerGame, where InitEnemyHero reads match info through
        // GetPvpMatchInfo once the battle scene has loaded.
        ManagerGame.instance.SetPvpMatchInfo(datavalue);
        ManagerGame.instance.SceneLoad(ManagerGame.SCENE_PVP_BATTLE);
    }
    #endregion
}
