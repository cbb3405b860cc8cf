using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScenePveDragonMN : MonoBehaviour
{
    public static ScenePveDragonMN instance = null;
    public enum GAME_STATUS { INIT, START, PLAY, PAUSE, RESUME, END };

    #region 게임 기본변수
    [Header("- CONFIG -")]
    public int _MAX_BATTLE_TIME_SEC = 60;
    public int _NOW_BATTLE_TIME_SEC;
    public long _TotDamage;
    public long _NowDamage;
    //PVE 플레이어 시작 위치, 고정값임
    public Vector3[] _ArrPosPlayer = new Vector3[] { new Vector3(-16.9f, 0f, 3f), new Vector3(-18.5f, 0f, 1.3f), new Vector3(-20f, 0f, 2f) };
    //자동 스킬 사용이 시작될 맴버 NO
    private int _HeroType1StartMemberNo = -1;
    //스킬전투 작동중
    public bool _IsWar;
    // 전체 데미지
    public ulong _AllTotalDamage;


    // 게임 상태
    public GAME_STATUS _GAME_STATUS;

    [Header("- BGM -")]
    public AudioClip[] _BGMs;

    [HideInInspector]
    public ScenePveDragonUI _UI;
    [HideInInspector]
    public LibEnemy _LibEnemy;
    [HideInInspector]
    public LibSkill _LibSkill;
    [HideInInspector]
    public LibItemDB _LibItemDB;
    [HideInInspector]
    public LibHero _LibHero;
    [HideInInspector]
    public ManagerGpgsScript _LibGpgs;
    [HideInInspector]
    public LibArtifact _LibArtifact;
    #endregion


    #region 게임 카메라 세팅
    [Header("- Cameara Follow Player -")]
    public Camera[] _ArrFollowCamera;
    #endregion


    #region Hero MN
    [Header("- HERO PREFAB -")]
    public GameObject[] _ArrHero;
    //주인공격 - 플레이어&스킬 쿨타임 체크
    public PveHeroMN _HeroLeader;
    //플레이어
    public GameObject[] _Player;
    public PvePlayerSkillGroup[] _ArrPlayerSkillGroup;
    #endregion


    Coroutine _LoopBattleTime;
    Coroutine _LoopWarCheck;

    private float _MaxDelayTimeDamageEff = 1.0f;
    private float _NowDelayTimeDamageEff;
    private bool _IsDamageEffect = true;
    Coroutine _LoopDamageEffTimeCheck;



    void Awake()
    {
        instance = this;
        _UI = GetComponent<ScenePveDragonUI>();
        _LibEnemy = GetComponentInChildren<LibEnemy>();
        _LibSkill = GetComponentInChildren<LibSkill>();
        _LibItemDB = GetComponentInChildren<LibItemDB>();
        _LibHero = GetComponentInChildren<LibHero>();
        _LibGpgs = GetComponentInChildren<ManagerGpgsScript>();
        _LibArtifact = GetComponentInChildren<LibArtifact>();
    }

	void Start()
    {
        //시스템 언어로 변경
        I2.Loc.LocalizationManager.CurrentLanguageCode = Utils.ToCountryCode(Application.systemLanguage);

        ManagerGame.instance.AudioPlayBGM(_BGMs[0]);
        Game_Init();
	}




    #region 게임 관련 기본 Function (시작, 진행, 정지, 재개, 종료)

    /// <summary>
    /// 게임 초기화
    /// </summary>
    void Game_Init()
    {
        //초기화
        _GAME_STATUS = GAME_STATUS.INIT;

        //게임 내 시스템 관련 초기화
        _NOW_BATTLE_TIME_SEC = _MAX_BATTLE_TIME_SEC;

        //게임 시작
        Game_Start();
    }


    /// <summary>
    /// 게임 시작
    /// </summary>
    void Game_Start()
    {
        _GAME_STATUS = GAME_STATUS.START;

        //게임 플레이
        Game_Play();

        //대전 시간 계산
        StartLoopBattleTime();

        //스킬 CHECK 체크
        StartLoopWarCheck();
    }


    /// <summary>
    /// 게임 플레이
    /// </summary>
    void Game_Play()
    {
        _GAME_STATUS = GAME_STATUS.PLAY;

        for (int i = 0; i < 3; i++)
        {
            int useHeroNo = ManagerGame.instance.GetHeroStartWar(i + 1);
            _Player[i] = Instantiate(_ArrHero[useHeroNo - 1]);
            _Player[i].transform.position = _ArrPosPlayer[i];

            PveHeroMN playerTmp = _Player[i].GetComponent<PveHeroMN>();
            playerTmp._HeroInfo._WarOrderNo = i + 1;
            _ArrPlayerSkillGroup[i]._Player = playerTmp;
            _ArrPlayerSkillGroup[i].Init();
            Sprite heroPic = _LibHero._ArrHeroList[useHeroNo - 1]._IconHero;

            //주인공 캐릭터는 주인공 전용 스킬처리
            if (i == 0)
            {
                _HeroLeader = playerTmp;
            }

            //타입 1인 첫 맴버를 버프 스킬 사용 맴버로 지정
            if (_HeroType1StartMemberNo == -1)
            {
                if (_Player[i].GetComponent<PveHeroMN>()._PlayerType == 1)
                {
                    _HeroType1StartMemberNo = i;
                }
            }
        }
    }

    /// <summary>
    /// 게임 일시정지
    /// </summary>
    public void Game_Pause()
    {
        _GAME_STATUS = GAME_STATUS.PAUSE;

        Time.timeScale = 0;
    }


    /// <summary>
    /// 게임 재 시작
    /// </summary>
    public void Game_Resume()
    {
        _GAME_STATUS = GAME_STATUS.RESUME;

        //게임 플레이
        Game_Play();
    }


    /// <summary>
    /// 게임 종료
    /// </summary>
    void Game_End(bool isSuccess = true)
    {
        _GAME_STATUS = GAME_STATUS.END;

        ServerApiMN.instance.OnApiPveBattleResult(_NowDamage);
    }

    // 이번 주 전체 데미지를 받아서 결과 팝업을 연다.
    public void OnApiPveResult(string result)
    {
        _AllTotalDamage = ulong.Parse(result);
        _UI.OnOpenPopupPveResult();
    }
    #endregion

    #region 카메라 잠궈 놓기
    /// <summary>
    /// Player Action, FETCH CAMERA
    /// </summary>
    private void SetCameraFollow()
    {
        _ArrFollowCamera[0].transform.gameObject.GetComponent<CameraFollow>().SetTarget(_Player[0].transform);
        _ArrFollowCamera[1].transform.gameObject.GetComponent<CameraFollow>().SetTarget(_Player[0].transform);
    }
    #endregion

    #region 대전 종료 시간 체크
    /// <summary>
    /// 대전 시간 계산
    /// </summary>
    void StartLoopBattleTime()
    {
        //기존 코루틴 종료
        StopLoopBattleTime();

        //코루틴 다시 시작
        _LoopBattleTime = StartCoroutine(LoopBattleTime());
    }

    /// <summary>
    /// 대전 시간 종료
    /// </summary>
    void StopLoopBattleTime()
    {
        //코루틴 종료
        if (_LoopBattleTime != null) StopCoroutine(_LoopBattleTime);
        _LoopBattleTime = null;
    }

    IEnumerator LoopBattleTime()
    {
        while(_GAME_STATUS == GAME_STATUS.PLAY && _NOW_BATTLE_TIME_SEC > 0)
        {
            //0.1초 대기
            yield return new WaitForSecondsRealtime(0.1f);

            //대전 시간 --
            _NOW_BATTLE_TIME_SEC--;
        }

        Game_End(true);
    }

    /// <summary>
    /// 자동 스킬 체크 시작
    /// </summary>
    void StartLoopWarCheck()
    {
        //기존 코루틴 종료
        StopLoopWarCheck();

        //코루틴 다시 시작
        _LoopWarCheck = StartCoroutine(LoopWarCheck());
    }

    /// <summary>
    /// 자동 스킬 체크 종료
    /// </summary>
    void StopLoopWarCheck()
    {
        //코루틴 종료
        if (_LoopWarCheck != null) StopCoroutine(_LoopWarCheck);
        _LoopWarCheck = null;
    }

    IEnumerator LoopWarCheck()
    {
        float maxAutoSkillCool = 5;
        float nowAutoSkillCool = maxAutoSkillCool - 0.5f;
        int useSkillHeroNo = -1;

        while(_GAME_STATUS != GAME_STATUS.END)
        {
            //전투가 일어나는 순간
            if (_IsWar == true)
            {
                //스킬 쿨타임 계산 - 0.1초씩 증가시키다가 max값이 되면 시전
                //스킬 쿨타임 체크
                nowAutoSkillCool += 0.1f;

                if(nowAutoSkillCool >= maxAutoSkillCool)
                {
                    bool canUseSkill = true;
                    if (canUseSkill && _IsWar == true)
                    {
                        //사용하지 않은 스킬 해당 캐릭터 찾기 & 체력이 반 이상이 되었는지 판단
                        List<int> playerWarIdxTmp = new List<int>();
                        bool isBattleTmp = false;
                        bool isCheckHp = false;
                        for (int i = 0; i < 3; i++)
                        {
                            PveHeroMN playerMn = _Player[i].GetComponent<PveHeroMN>();
                            //공격가능상태, 체력 0이상 + 자동 체크시 캐릭터가 보스에 근접해야함 (_IsBattle)
                            if (playerMn._PS != PveHeroMN.STATUS.DIE && playerMn._HeroInfo._HP > 0)
                            {
                                playerWarIdxTmp.Add(i);

                                if (playerMn._HeroInfo._HP <= (playerMn._HeroInfo._MaxHP / 2))
                                {
                                    isCheckHp = true;
                                }
                            }

                            if (playerMn._IsBattle)
                            {
                                isBattleTmp = true;
                            }
                        }

                        //현재 사용가능한 캐릭터가 없으면 스킬 사용 하지 않음, 캐릭터가 타겟몹에 근접해있어야 함, 체력이 50% 미만일 경우 스킬사용
                        if (playerWarIdxTmp.Count > 0 && isBattleTmp)
                        {
                            //사용자 사냥스킬은 지정되어 있지 않은 경우에만 랜덤으로 지정
                            if (useSkillHeroNo == -1)
                            {
                                useSkillHeroNo = playerWarIdxTmp[Random.Range(0, playerWarIdxTmp.Count)];
                            }
                            //사용할 스킬 기준으로 우선순위 체크
                            int useBattleSkillIdx = Random.Range(0, 3);

                            //버프스킬이 우선순위로 발동됨, 버프 캐릭터가 살아있고 체력이 절반이하인 캐릭터가 있을 경우
                            if (_HeroType1StartMemberNo > -1 && _Player[_HeroType1StartMemberNo].GetComponent<PveHeroMN>()._HeroInfo._HP > 0 && isCheckHp)
                            {
                                _ArrPlayerSkillGroup[_HeroType1StartMemberNo]._TagSkills[0].OnBtnAction();
                                nowAutoSkillCool = 0;

                                //선택되어진 캐릭터가 버프캐릭터와 같으면 선택된 캐릭터 변경
                                if (_HeroType1StartMemberNo == useSkillHeroNo)
                                {
                                    useSkillHeroNo = -1;
                                }
                            }

                            //사냥캐릭터가 사용하지 않은 스킬 사용 체크
                            if (useSkillHeroNo > -1)
                            {
                                PveHeroMN playerMn = _Player[useSkillHeroNo].GetComponent<PveHeroMN>();
                                //공격하지 못하는 상황이거나 마나가 부족한 캐릭터는 넘어감
                                if (playerMn._PS == PveHeroMN.STATUS.DIE || playerMn._HeroInfo._HP <= 0 || playerMn._HeroInfo._MP < _ArrPlayerSkillGroup[useSkillHeroNo]._TagSkills[useBattleSkillIdx]._SkillInfo.Mana)
                                {
                                    useSkillHeroNo = -1;
                                }
                                else if (playerMn._PS == PveHeroMN.STATUS.IDLE || playerMn._PS == PveHeroMN.STATUS.ATTACK)
                                {
                                    //버프 캐릭터는 버프스킬 마나를 남기지 못하면 사용 x
                                    if (useSkillHeroNo == _HeroType1StartMemberNo && playerMn._HeroInfo._MP - _ArrPlayerSkillGroup[useSkillHeroNo]._TagSkills[0]._SkillInfo.Mana < _ArrPlayerSkillGroup[useSkillHeroNo]._TagSkills[useBattleSkillIdx]._SkillInfo.Mana)
                                    {
                                        useSkillHeroNo = -1;
                                    }
                                    else
                                    {
                                        _ArrPlayerSkillGroup[useSkillHeroNo]._TagSkills[useBattleSkillIdx].OnBtnAction();
                                        nowAutoSkillCool = 0;
                                        useSkillHeroNo = -1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            //0.1초 대기
            yield return new WaitForSeconds(0.1f);
        }
    }
    #endregion

}
