/*
 * Drives one auto-battling PvE hero: it finds a target, walks forward until an enemy is within
 * reach, keeps formation behind the scene's leader hero, and then attacks on a timer. Awake caches
 * components and subscribes to the experience and heal events. Start begins the animator watch
 * loop, idles, and calls Init_Player, which builds stats and sets the hero running. FixedUpdate
 * chooses between moving and attacking from distance and the Animator's current state, and
 * LoopAutoAttack fires base-attack triggers. Animation events then call AnimEventAttack, which
 * rolls a critical, builds a DtoBullet and spawns projectiles or deals area damage by _PlayerType.
 * The shared _PS field is written both by ChangePlayerStatus and by the Anim_* helpers, so the
 * last writer wins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PveHeroMN : MonoBehaviour
{
    /// <summary>
    /// ChangePlayerStatus takes plain ints 1 to 4 for IDLE, MOVE, ATTACK and DIE, which do not
    /// match these enum values (IDLE is 0). SKILL is set only by Anim_SkillAttack.
    /// </summary>
    public enum STATUS { IDLE = 0, MOVE, ATTACK, SKILL, DIE };
    /// <summary>
    /// Many paths overwrite this: Anim_Idle forces IDLE, and LoopCheckAnimStatus calls Anim_Idle
    /// every 0.1 s while the Animator is in the IDLE state.
    /// </summary>
    public STATUS _PS = STATUS.IDLE;
    /// <summary>
    /// Set to true only in the DIE case of ChangePlayerStatus. This class never resets it.
    /// </summary>
    public bool _IsDie = false;
    /// <summary>
    /// While true, FixedUpdate returns before starting an attack on an in-range target. Within this
    /// class it is only ever cleared, in the RUN branch of FixedUpdate.
    /// </summary>
    public bool _IsAttack = false;
    /// <summary>
    /// Layer mask for the forward raycast in Update that picks a target when none is set.
    /// </summary>
    public LayerMask _TargetLayer;
    /// <summary>
    /// Set true on entering ATTACK (code 3) and false on entering MOVE (code 2).
    /// </summary>
    public bool _IsBattle = false;

    //----------------------------------------------------------------
    [Header("- PREFAB -")]
    public GameObject _PF_SKILL_01;
    /// <summary>
    /// Prefab slots do not map one-to-one to skills: SKILL_03 spawns _PF_SKILL_01 for types 1, 4
    /// and 5 but _PF_SKILL_03 for types 2 and 3, while SKILL_02 always uses _PF_SKILL_02.
    /// </summary>
    public GameObject _PF_SKILL_02;
    public GameObject _PF_SKILL_03;
    //----------------------------------------------------------------
    [Header("- ETC-")]
    public Transform _POS_SKILL_FRONT;      // 스킬 발사 위치
    /// <summary>
    /// When no enemy exists, the fallback skill projectiles are aimed at this point, passed either
    /// as the Transform or as its position.
    /// </summary>
    public Transform _POS_SKILL_BOTTOM;      // 스킬 발사 위치
    //----------------------------------------------------------------
    [Header("- HERO SKILL ID -")]
    public string[] _ArrSkillId;
    //----------------------------------------------------------------
    [Header("- Hero Info -")]
    public DtoHero _HeroInfo;       // 영웅 저장
    /// <summary>
    /// Filled from the HUDInfo component on the same GameObject in Awake.
    /// </summary>
    [HideInInspector]
    public HUDInfo _HUD;        // HUD
    //----------------------------------------------------------------
    [Header("- TARGET -")]
    public PveDragonMN _Target; // 공격 대상
    //----------------------------------------------------------------

    [Header("- Config -")]
    public bool _IsAutoAttack = true;        // 자동 공격 여부
    /// <summary>
    /// Copied into _HeroInfo in Awake and again in UpdateHeroInfo. It picks the attack branch: 1
    /// and 3 fire a projectile for the base attack, while every other value does area damage.
    /// </summary>
    public int _PlayerType = 1;     // 1:전사, 2:마법사, 3:궁수, 4:승려, 5:도적 
    /// <summary>
    /// Units per second: FixedUpdate scales it by Time.fixedDeltaTime, so at the default 0.02 s
    /// step, 3 moves 0.06 units per step.
    /// </summary>
    public float _MoveSpeed = 3f;       // 스피드 이동 값
    /// <summary>
    /// Serves as both the radius for scanning GROUP_ENEMY and the distance at which the hero stops
    /// and starts attacking.
    /// </summary>
    public float _StopDistance = 1.5f;      // 몬스터 찾는 거리값 설정

    /// <summary>
    /// Holds the name of the last trigger fired, so FixedUpdate can clear a pending tBaseAttack
    /// trigger once the hero goes back to moving.
    /// </summary>
    [HideInInspector]
    public string _LastAnimName = string.Empty;
    /// <summary>
    /// Found by name in Awake. FixedUpdate and AnimEventAttack dereference it, so the scene needs
    /// an object named GROUP_ENEMY.
    /// </summary>
    private GameObject _GroupEnemy;
    /// <summary>
    /// Origin of the target ray. Update rebuilds it each frame at 1 unit above the pivot, which
    /// replaces the 0.5 offset set in Awake.
    /// </summary>
    private Vector3 _RaycastPos;
    private Animator _Anim;     // 애니메이터
    /// <summary>
    /// Coroutine handles are kept so that the Start/Stop helpers can stop the running instance
    /// before launching another, which keeps at most one of each loop alive.
    /// </summary>
    private Coroutine _LoopAutoAttack;
    private Coroutine _LoopAutoRecoverHpMp;
    //----------------------------------------------------------------
    // Anim State 해시
    private static int ANIM_STATE_INFO_IDLE = Animator.StringToHash("Base Layer.IDLE");
    /// <summary>
    /// Full-path hashes are compared with GetCurrentAnimatorStateInfo(0).fullPathHash, so layer 0
    /// of the controller must use these exact "Base Layer." state names or the state checks never
    /// match.
    /// </summary>
    private static int ANIM_STATE_INFO_RUN = Animator.StringToHash("Base Layer.RUN");
    private static int ANIM_STATE_INFO_BASE_ATTACK_01 = Animator.StringToHash("Base Layer.BASE_ATTACK");
    private static int ANIM_STATE_INFO_SKILL_ATTACK_01 = Animator.StringToHash("Base Layer.SKILL_01");
    private static int ANIM_STATE_INFO_SKILL_ATTACK_02 = Animator.StringToHash("Base Layer.SKILL_02");
    private static int ANIM_STATE_INFO_SKILL_ATTACK_03 = Animator.StringToHash("Base Layer.SKILL_03");

    //----------------------------------------------------------------
    void Awake()
    {
        // The Animator and HUDInfo are expected on the same GameObject. _HeroInfo starts as a bare
        // DtoHero carrying only the player type, and UpdateHeroInfo later replaces it.
        _Anim = GetComponent<Animator>();
        _HUD = GetComponent<HUDInfo>();
        _HeroInfo = new DtoHero();
        _HeroInfo._PlayerType = _PlayerType;
        _GroupEnemy = GameObject.Find("GROUP_ENEMY");
        //----------------------------------------------------------------
        _RaycastPos = this.transform.position;
        _RaycastPos.y += 0.5f;
        //----------------------------------------------------------------
        EventManager.StartListeningPm1(EventManager.KEY_HERO_ADD_EXP, AddHeroExp);
        EventManager.StartListeningPm1(EventManager.KEY_BATTLE_HERO_SKILL_HEAL, BuffSkillHeal);
    }
    //----------------------------------------------------------------
    void OnDestroy()
    {
        // Any exception thrown while unsubscribing during teardown is discarded, so destruction
        // continues.
        try
        {
            EventManager.StopListeningPm1(EventManager.KEY_HERO_ADD_EXP, AddHeroExp);
            EventManager.StopListeningPm1(EventManager.KEY_BATTLE_HERO_SKILL_HEAL, BuffSkillHeal);
        }
        catch (System.Exception e)
        {
        }
    }
    //----------------------------------------------------------------
    void Start()
    {
        // Order: the animator watch loop starts first, then the hero idles, and Init_Player
        // finally switches it to MOVE, so the hero begins running once its stats are loaded.
        StartCoroutine(LoopCheckAnimStatus());
        ChangePlayerStatus(1);
        Init_Player();
    }
    //----------------------------------------------------------------
    // Update is called once per frame
    void Update()
    {
        // Death handling runs once: the first frame with HP at or below 0 switches to DIE, and
        // from then on the first check returns at once.
        if (this._PS == STATUS.DIE) { return; }
        if (this._PS != STATUS.DIE && this._HeroInfo._HP <= 0) { ChangePlayerStatus(4); return; }

        // Casts up to 100 units forward from 1 unit above the pivot, and only while no target is
        // held. If the hit object has no PveDragonMN, GetComponent returns null and the search
        // repeats next frame.
        this._RaycastPos = this.transform.position;
        this._RaycastPos.y += 1;
        RaycastHit hit;
        if (this._Target == null && Physics.Raycast(this._RaycastPos, (transform.forward), out hit, 100f, this._TargetLayer))
        {
            this._Target = hit.transform.gameObject.GetComponent<PveDragonMN>();
        }
    }
    //----------------------------------------------------------------
    void FixedUpdate()
    {
        // Outside PLAY, each fixed step stops the attack loop and returns a living hero to IDLE.
        if (ScenePveDragonMN.instance._GAME_STATUS != ScenePveDragonMN.GAME_STATUS.PLAY)
        {
            if (_LoopAutoAttack != null) { StopLoopAutoAttack(); }
            if (this._PS != STATUS.DIE) { ChangePlayerStatus(1); }
            return;
        }

        if (this._PS == STATUS.DIE) { return; }

        Vector3 pos = this.transform.position;

        //-----------------------------------------------
        // 전열에 따른 위치 이동
        if (ScenePveDragonMN.instance._HeroLeader != null && ScenePveDragonMN.instance._HeroLeader._HeroInfo._PlayerType != this._PlayerType
            && ScenePveDragonMN.instance._HeroLeader._PS == PveHeroMN.STATUS.MOVE)
        {
            // Formation hold: when a leader of a different type is moving, both tests reduce to x
            // > leaderX - (WarOrderNo - 1), and the hero idles while that is true. Example:
            // WarOrderNo 3 and leader at x 10 means a hero at 8.5 idles and one at 7.5 keeps
            // moving.
            if ((this.transform.position.x + (this._HeroInfo._WarOrderNo - 1) > ScenePveDragonMN.instance._HeroLeader.transform.position.x))
            {
                if (ScenePveDragonMN.instance._HeroLeader.transform.position.x - (this._HeroInfo._WarOrderNo - 1) < this.transform.position.x)
                {
                    ChangePlayerStatus(1);
                    return;
                }
            }
        }
        //-----------------------------------------------

        if (_Target != null && Vector3.Distance(transform.position, _Target.transform.position) <= _StopDistance)
        {
            if (_IsAttack) { return; }

            if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE || _Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_RUN)
            {
                // Code 3 ends in Anim_Idle, which leaves _PS as IDLE. On a later step in the IDLE
                // state this test passes again and StartLoopAutoAttack restarts the attack loop.
                if (this._PS != STATUS.ATTACK)
                {
                    _PS = STATUS.ATTACK;
                    if (ScenePveDragonMN.instance._GAME_STATUS != ScenePveDragonMN.GAME_STATUS.PLAY)
                    {
                        ChangePlayerStatus(1);
                    }
                    else
                    {
                        // Raises the scene's war flag the first time any hero engages.
                        ScenePveDragonMN.instance._IsWar = true;
                        ChangePlayerStatus(3);
                    }
                }
            }
        }
        else
        {
            // Out-of-range branch: drops the target and takes the first living enemy, in child
            // order rather than nearest, within _StopDistance. If one is found, the next step
            // takes the attack branch.
            _Target = null;
            if (_GroupEnemy.transform.childCount > 0)
            {
                for (int i = 0; i < _GroupEnemy.transform.childCount; i++)
                {
                    EnemyBase e = _GroupEnemy.transform.GetChild(i).transform.gameObject.GetComponent<EnemyBase>();
                    if (Vector3.Distance(transform.position, _GroupEnemy.transform.GetChild(i).transform.position) <= _StopDistance
                        && e._ES != EnemyBase.EnemyState.DIE)
                    {
                        _Target = _GroupEnemy.transform.GetChild(i).transform.gameObject.GetComponent<PveDragonMN>();
                        break;
                    }
                }

                if (_Target != null) { return; }
            }

            // With no enemy in reach, attacking stops and any queued base-attack trigger is
            // cleared, so it cannot fire once the hero is moving.
            StopLoopAutoAttack();
            if (_LastAnimName.Length > 0 && _LastAnimName.Equals("BaseAttack")) { _Anim.ResetTrigger("tBaseAttack"); _LastAnimName = string.Empty; }

            // The switch to MOVE sets fRun to 1, but the state read here is from the same step.
            // Forward translation therefore starts only on a later step, once the Animator has
            // reached RUN.
            if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE) { ChangePlayerStatus(2); }

            // While another animation such as an attack or death plays, the hero stays in place.
            if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash != ANIM_STATE_INFO_IDLE
                && _Anim.GetCurrentAnimatorStateInfo(0).fullPathHash != ANIM_STATE_INFO_RUN)
            {
                return;
            }

            if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_RUN)
            {
                _IsAttack = false;
                if (_LastAnimName.Equals("BaseAttack")) { _Anim.ResetTrigger("tBaseAttack"); _LastAnimName = string.Empty; }
                // Moves along the hero's own forward axis, in local space.
                transform.Translate(Vector3.forward * _MoveSpeed * Time.fixedDeltaTime);
            }
        }
    }
    //----------------------------------------------------------------
    public void Init_Player()
    {
        // The level is read here and read again inside UpdateHeroInfo. The profile event is raised
        // both inside UpdateHeroInfo and after it.
        _HeroInfo._Level = ManagerGame.instance.GetHeroLevel(_HeroInfo._PlayerType);
        UpdateHeroInfo();
        EventManager.TriggerEventPm1(EventManager.KEY_HERO_PROFILE_UPDATE, _HeroInfo);
        //----------------------------------------------------------------
        StartLoopAutoRecoverHpMp();
        ChangePlayerStatus(2);
    }
    //----------------------------------------------------------------
    public void UpdateHeroInfo()
    {
        // GetHeroAttr returns a new DtoHero that replaces _HeroInfo, so the war order is saved
        // first and restored afterward. Every other field comes from what GetHeroAttr returns.
        int warOrder = _HeroInfo._WarOrderNo;
        _HeroInfo._Level = ManagerGame.instance.GetHeroLevel(_HeroInfo._PlayerType);
        _HeroInfo = LibHero.instance.GetHeroAttr(_PlayerType, _HeroInfo._Level);
        _HeroInfo._PlayerType = this._PlayerType;
        _HeroInfo._WarOrderNo = warOrder;

        // 장비 장착
        for (int i = 1; i <= 6; i++)
        {
            // Equipment slots 1 to 6. A SlotNo of 0 means an empty slot, and each equipped item
            // adds its five attribute id/value pairs.
            DtoInvenSlot slot = ManagerGame.instance.GetHeroItemSlot(_HeroInfo._PlayerType, i);
            if (slot.SlotNo == 0) { continue; }

            LibHero.instance.AddHeroAttr(ref _HeroInfo, slot.ItemInfo.AttrId1, slot.ItemInfo.AttrValue1);
            LibHero.instance.AddHeroAttr(ref _HeroInfo, slot.ItemInfo.AttrId2, slot.ItemInfo.AttrValue2);
            LibHero.instance.AddHeroAttr(ref _HeroInfo, slot.ItemInfo.AttrId3, slot.ItemInfo.AttrValue3);
            LibHero.instance.AddHeroAttr(ref _HeroInfo, slot.ItemInfo.AttrId4, slot.ItemInfo.AttrValue4);
            LibHero.instance.AddHeroAttr(ref _HeroInfo, slot.ItemInfo.AttrId5, slot.ItemInfo.AttrValue5);
        }

        // 스킬 장착 - 힘 추가
        string skillId = "ID_SKILL_ADD_STR";
        // Each stat skill looks up its level for this hero type and adds its Int64 buff to a stat.
        // In the default unchecked context, the Int32 cast keeps only the low 32 bits of a larger
        // value.
        DtoSkill sInfo = LibSkill.instance.GetSkillInfo(skillId);
        Int32 sLv = ManagerGame.instance.GetSkillLevel(_HeroInfo._PlayerType, skillId);
        sInfo.Level = sLv;
        Int64 sBuff = sInfo.GetSkillBuff(_HeroInfo._PlayerType);
        _HeroInfo._STR += (Int32)sBuff;

        // 스킬 장착 - 마력 추가
        skillId = "ID_SKILL_ADD_INT";
        sInfo = LibSkill.instance.GetSkillInfo(skillId);
        sLv = ManagerGame.instance.GetSkillLevel(_HeroInfo._PlayerType, skillId);
        sInfo.Level = sLv;
        sBuff = sInfo.GetSkillBuff(_HeroInfo._PlayerType);
        _HeroInfo._INT += (Int32)sBuff;

        // 스킬 장착 - 민첩 추가
        skillId = "ID_SKILL_ADD_AGT";
        sInfo = LibSkill.instance.GetSkillInfo(skillId);
        sLv = ManagerGame.instance.GetSkillLevel(_HeroInfo._PlayerType, skillId);
        sInfo.Level = sLv;
        sBuff = sInfo.GetSkillBuff(_HeroInfo._PlayerType);
        _HeroInfo._AGT += (Int32)sBuff;

        // Order matters: artifact buff group 1 runs before GetHeroAttrReSum and group 2 after it,
        // so only group 1 changes feed into the re-sum.
        LibArtifact.instance.GetHeroBuff(1, ref _HeroInfo);  // 중독효과  
        LibHero.instance.GetHeroAttrReSum(ref _HeroInfo);    // 영웅 속성에 힘,민첩,마력 연산   
        LibArtifact.instance.GetHeroBuff(2, ref _HeroInfo);  // 이후 버프


        EventManager.TriggerEventPm1(EventManager.KEY_HERO_PROFILE_UPDATE, _HeroInfo);
    }
    //----------------------------------------------------------------
    public void ChangePlayerStatus(int num)
    {
        // Codes outside 1 to 4 do nothing. Code 3 sets ATTACK, but Anim_Idle then sets IDLE, so
        // _PS ends as IDLE while the attack loop runs. Code 4 stops no coroutines, but the HP/MP
        // loop's condition ends it.
        switch (num)
        {
            case 1:
                _PS = STATUS.IDLE;
                Anim_Idle();
                break;
            case 2:
                _PS = STATUS.MOVE;
                this._IsBattle = false;
                Anim_Run();
                break;
            case 3:
                this._IsBattle = true;
                _PS = STATUS.ATTACK;
                Anim_Idle();
                StartLoopAutoAttack();
                break;
            case 4:
                _PS = STATUS.DIE;
                _IsDie = true;
                Anim_Die();
                break;
        }
    }
    //----------------------------------------------------------------
    private void StartLoopAutoAttack()
    {
        // Stopping first prevents two attack loops from firing triggers in parallel.
        StopLoopAutoAttack();
        _LoopAutoAttack = StartCoroutine(LoopAutoAttack());
    }
    //----------------------------------------------------------------
    private void StopLoopAutoAttack()
    {
        if (_LoopAutoAttack != null) { StopCoroutine(_LoopAutoAttack); }
        _LoopAutoAttack = null;
    }
    //----------------------------------------------------------------
    IEnumerator LoopAutoAttack()
    {
        // Every 0.1 s, fires a base attack only while the Animator is in IDLE. The attack rate is
        // therefore bounded by the attack clip's length plus its return to IDLE.
        while (true)
        {
            if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE)
            {
                Anim_BaseAttack();
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
    //----------------------------------------------------------------
    IEnumerator LoopCheckAnimStatus()
    {
        // Runs for the object's lifetime: every 0.1 s while the Animator is in IDLE, it resets
        // fRun to 0 and _PS to IDLE, overriding any status set in between.
        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE)
            {
                Anim_Idle();
            }
        }
    }
    //===============================================================================================
    #region  # ANIM FUNCTION  #
    //===============================================================================================
    private void Anim_Idle()
    {
        // Writes _PS as well, so any caller's earlier status assignment is replaced by IDLE.
        _PS = STATUS.IDLE;
        _Anim.SetInteger("fRun", 0);
    }
    //===============================================================================================
    private void Anim_Run()
    {
        _Anim.SetInteger("fRun", 1);
        _PS = STATUS.MOVE;
    }
    //===============================================================================================
    private void Anim_Die()
    {
        _Anim.SetTrigger("tDie");
        _PS = STATUS.DIE;
        _Anim.SetInteger("fRun", 0);
    }
    //===============================================================================================
    private void Anim_Getup()
    {
        _Anim.SetTrigger("tGetup");
    }
    //===============================================================================================
    private void Anim_BaseAttack()
    {
        // The trigger name is recorded so FixedUpdate can ResetTrigger it if the hero leaves
        // combat before the trigger is used.
        _Anim.SetTrigger("tBaseAttack");
        _PS = STATUS.ATTACK;
        _Anim.SetInteger("fRun", 0);
        this._LastAnimName = "BaseAttack";
    }
    //===============================================================================================
    public void Anim_SkillAttack(int skillNo)
    {
        // Public entry for skill animations. A skillNo outside 1 to 3 fires no trigger, but still
        // sets SKILL and stops running.
        switch (skillNo)
        {
            case 1:
                _Anim.SetTrigger("tSkillAttack01");
                this._LastAnimName = "SkillAttack01";
                break;
            case 2:
                _Anim.SetTrigger("tSkillAttack02");
                this._LastAnimName = "SkillAttack02";
                break;
            case 3:
                _Anim.SetTrigger("tSkillAttack03");
                this._LastAnimName = "SkillAttack03";
                break;
        }
        _PS = STATUS.SKILL;
        _Anim.SetInteger("fRun", 0);
    }
    #endregion
    //===============================================================================================

    //===============================================================================================
    // HUD 붙이기
    private void AttachHud()
    {
        // Takes a pooled HUD object and parks it at y 100 before the follow component moves it. It
        // is then tied to this transform with the HUD's offset and parented under GROUP_HUD_HP,
        // which must exist in the scene.
        GameObject tempObj = ObjectPoolMN.instance.Get_PF_HUD();
        tempObj.transform.position = new Vector3(0f, 100f, 0f);
        tempObj.AddComponent<HUDFollowObject>();
        tempObj.GetComponent<HUDFollowObject>().setOffset(this._HUD._Offset);
        tempObj.GetComponent<HUDFollowObject>().setTarget(this.transform);
        tempObj.transform.parent = GameObject.Find("GROUP_HUD_HP").transform;
        tempObj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

        //----------------------------------------------------------------
        this._HUD.SetColor(Color.green);
        // Hands the object to HUDInfo with a green bar sized to the hero's current HP.
        this._HUD.setHUD(tempObj);
        this._HUD.setHealth(this._HeroInfo._HP);
        this._HUD.ShowHideSprite(true);
    }
    //===============================================================================================
    //===============================================================================================
    // 전사 : 평타 스킬 = 망치 투사체 (1발)
    // 궁수 : 평타 스킬 = 화살 (1발)
    // 그 외 : 평타 스킬 = 주변 범위 공격
    public void AnimEventAttack(string actionName)
    {
        // Called by animation events with the action name. Each branch builds a fresh DtoBullet
        // from current ATK and a new critical roll, so damage reflects stats at the moment of the
        // event.
        if (actionName.Equals("BASE_ATTACK"))
        {
            // Weapon type 1. Example: ATK 200 with _CriticalDamage 50 gives 200 + 200*50/100 = 300
            // on a critical.
            DtoBullet bullet = new DtoBullet(1, this._HeroInfo._ATK, IsAttackCritical());
            if (bullet._IsCritical) { bullet._Damage = GetCriticalDamage(bullet._Damage); }
            if (this._PlayerType == 3) // 궁수
            {
                ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[4]);
                // Spawned at the front point, then parented and zeroed so its pose matches that
                // point exactly. It is unparented after receiving the bullet so it does not follow
                // the hero.
                GameObject objGo = Instantiate(ObjectPoolMN.instance._PF_BULLET_ARROW, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
                objGo.transform.SetParent(_POS_SKILL_FRONT);
                objGo.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                objGo.transform.localPosition = new Vector3(0f, 0f, 0f);
                // SendMessage with the default options needs some component that has a SetBullet
                // method, or Unity logs an error.
                objGo.SendMessage("SetBullet", bullet);
                objGo.transform.SetParent(null);
            }
            else if (this._PlayerType == 1)
            {
                ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[4]);
                GameObject objGo = Instantiate(ObjectPoolMN.instance._PF_BUULET_STORM_HAMMER, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
                objGo.transform.SetParent(_POS_SKILL_FRONT);
                objGo.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                objGo.transform.localPosition = new Vector3(0f, 0f, 0f);
                objGo.SendMessage("SetBullet", bullet);
                objGo.transform.SetParent(null);
            }
            else // 마법사, 승려, 도적
            {
                // Area hit: every active, living EnemyBase under GROUP_ENEMY, including nested
                // children, within a fixed 3 units receives TakeDamageOk with the same bullet
                // instance. This radius does not depend on _StopDistance.
                ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[2]);
                int childCount = _GroupEnemy.transform.childCount;
                if (childCount > 0)
                {
                    EnemyBase[] enemyBases = this._GroupEnemy.transform.GetComponentsInChildren<EnemyBase>();
                    foreach (EnemyBase enemy in enemyBases)
                    {
                        if (enemy._ES != EnemyBase.EnemyState.DIE && Vector3.Distance(enemy.gameObject.transform.position, this.transform.position) < 3f)
                        {
                            enemy.gameObject.SendMessage("TakeDamageOk", bullet);
                        }
                    }
                }
            }
        }
        else if (actionName.Equals("SKILL_03"))
        {
            // Weapon type 3. The damage is scaled by the third skill id, so _ArrSkillId needs at
            // least three entries. The critical multiplier is applied after the skill scaling.
            DtoBullet bullet = new DtoBullet(3, this._HeroInfo._ATK, IsAttackCritical());
            bullet._Damage = LibSkill.instance.GetSkillDamage(this._PlayerType, this._ArrSkillId[2], bullet._Damage);
            if (bullet._IsCritical) { bullet._Damage = GetCriticalDamage(bullet._Damage); }
            if (_PlayerType == 1 || _PlayerType == 4 || _PlayerType == 5)
            {
                // Collects every direct child of GROUP_ENEMY with no state or distance check, so
                // dead enemies still receive a meteor.
                List<Transform> lst = new List<Transform>();
                if (this._GroupEnemy.transform.childCount > 0)
                {
                    for (int i = 0; i < this._GroupEnemy.transform.childCount; i++)
                    {
                        lst.Add(this._GroupEnemy.transform.GetChild(i));
                    }
                }

                if (lst.Count > 0)
                {
                    // The coroutine builds its own non-critical bullet, so the critical roll above
                    // only affects the single-projectile fallback.
                    StartCoroutine(LoopMeteorAttack(lst));
                }
                else
                {
                    // With no enemies, one projectile spawns 5 up and 5 back from the front point
                    // and is aimed at the bottom point.
                    GameObject objGo = Instantiate(this._PF_SKILL_01, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
                    objGo.transform.SetParent(_POS_SKILL_FRONT);
                    objGo.transform.localPosition = new Vector3(0, 5f, -5f);
                    objGo.SendMessage("SetBullet", bullet);
                    objGo.SendMessage("FireProjectile", _POS_SKILL_BOTTOM);
                    objGo.transform.SetParent(null);
                }
            }
            else if (_PlayerType == 2)
            {
                GameObject objGo = Instantiate(this._PF_SKILL_03, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
                objGo.transform.SetParent(_POS_SKILL_FRONT);
                objGo.transform.localPosition = new Vector3(0f, -0.89f, 0.5f);
                objGo.SendMessage("SetBullet", bullet);
                objGo.transform.SetParent(null);
                // Init is sent only after unparenting, and it receives the bottom Transform rather
                // than a position.
                objGo.SendMessage("Init", _POS_SKILL_BOTTOM.transform);
            }
            else if (_PlayerType == 3)
            {
                List<Transform> lst = new List<Transform>();
                if (this._GroupEnemy.transform.childCount > 0)
                {
                    for (int i = 0; i < this._GroupEnemy.transform.childCount; i++)
                    {
                        lst.Add(this._GroupEnemy.transform.GetChild(i));
                    }
                }

                if (lst.Count > 0)
                {
                    // Arrow rain targets every child as well, dead or alive, and it too uses its
                    // own non-critical bullet.
                    StartCoroutine(LoopFireArrowRain(lst));
                }
                else
                {
                    GameObject objGo = Instantiate(this._PF_SKILL_03, this._POS_SKILL_FRONT.position, this._POS_SKILL_FRONT.rotation);
                    objGo.transform.SetParent(this._POS_SKILL_FRONT);
                    objGo.transform.localPosition = new Vector3(0f, 5f, 0f);
                    objGo.SendMessage("SetBullet", bullet);
                    objGo.SendMessage("FireProjectile", _POS_SKILL_BOTTOM);
                    objGo.transform.SetParent(null);
                }
            }
        }
        else if (actionName.Equals("SKILL_02"))
        {
            // Same scheme as SKILL_03, but scaled by the second skill id, _ArrSkillId[1].
            DtoBullet bullet = new DtoBullet(3, this._HeroInfo._ATK, IsAttackCritical());
            bullet._Damage = LibSkill.instance.GetSkillDamage(this._PlayerType, _ArrSkillId[1], bullet._Damage);
            if (bullet._IsCritical) { bullet._Damage = GetCriticalDamage(bullet._Damage); }
            if (_PlayerType == 1 || _PlayerType == 4 || _PlayerType == 5)
            {
                List<Transform> lst = new List<Transform>();
                if (_GroupEnemy.transform.childCount > 0)
                {
                    for (int i = 0; i < _GroupEnemy.transform.childCount; i++)
                    {
                        lst.Add(_GroupEnemy.transform.GetChild(i));
                    }
                }

                if (lst.Count > 0)
                {
                    StartCoroutine(LoopLightningStormAttack(lst));
                }
                else
                {
                    GameObject objGo = Instantiate(_PF_SKILL_02, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
                    objGo.transform.SetParent(_POS_SKILL_FRONT);
                    objGo.transform.localPosition = new Vector3(0f, 0f, 0f);
                    objGo.SendMessage("SetBullet", bullet);
                    // This skill's Init receives a Vector3 position, while SKILL_03's type-2 Init
                    // receives a Transform.
                    objGo.SendMessage("Init", _POS_SKILL_BOTTOM.position);
                    objGo.transform.SetParent(null);
                }
            }
            else if (_PlayerType == 2)
            {
                GameObject objGo = Instantiate(_PF_SKILL_02, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
                objGo.transform.SetParent(_POS_SKILL_FRONT);
                objGo.transform.localPosition = new Vector3(0f, -0.89f, 1.5f);
                objGo.SendMessage("SetBullet", bullet);
                objGo.transform.SetParent(null);
            }
            else if (_PlayerType == 3)
            {
                // Three local offsets, a little above, ahead and below the front point, give a
                // three-shot spread. All three share one bullet object.
                Vector3[] arrPos = new Vector3[3] { new Vector3(0f, 0.1f, 0f), new Vector3(0f, -0.1f, 0.5f), new Vector3(0f, -0.3f, 0f) };
                for (int i = 0; i < 3; i++)
                {
                    GameObject objGo = Instantiate(_PF_SKILL_02, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
                    objGo.transform.SetParent(_POS_SKILL_FRONT);
                    objGo.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                    objGo.transform.localPosition = arrPos[i];
                    objGo.SendMessage("SetBullet", bullet);
                    objGo.transform.SetParent(null);
                }
            }
        }
        else if (actionName.Equals("SKILL_01"))
        {
            // Uses the first skill id, _ArrSkillId[0].
            DtoBullet bullet = new DtoBullet(3, this._HeroInfo._ATK, IsAttackCritical());
            bullet._Damage = LibSkill.instance.GetSkillDamage(this._PlayerType, _ArrSkillId[0], bullet._Damage);
            if (bullet._IsCritical) { bullet._Damage = GetCriticalDamage(bullet._Damage); }
            if (_PlayerType == 1 || _PlayerType == 4 || _PlayerType == 5)
            {
                // For types 1, 4 and 5 nothing is spawned: the GetSkillDamage result for a base of
                // 0 is broadcast, and every listening hero, this one included, heals by that
                // percentage in BuffSkillHeal.
                Int64 heal = LibSkill.instance.GetSkillDamage(this._PlayerType, _ArrSkillId[0], 0);
                EventManager.TriggerEventPm1(EventManager.KEY_BATTLE_HERO_SKILL_HEAL, heal);
            }
            else if (_PlayerType == 2)
            {
                GameObject objGo = Instantiate(_PF_SKILL_01, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
                objGo.transform.SetParent(_POS_SKILL_FRONT);
                objGo.transform.localPosition = new Vector3(0f, 0.5f, 2f);
                // Sets the world rotation to identity, where the other branches reset the local
                // rotation.
                objGo.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                objGo.SendMessage("SetBullet", bullet);
                objGo.transform.SetParent(null);
            }
            else if (_PlayerType == 3)
            {
                GameObject objGo = Instantiate(_PF_SKILL_01, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
                objGo.transform.SetParent(_POS_SKILL_FRONT);
                objGo.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                objGo.transform.localPosition = new Vector3(0f, 0.3f, 0f);
                objGo.SendMessage("SetBullet", bullet);
                objGo.transform.SetParent(null);
            }
        }
    }
    //================================================================================================ 
    IEnumerator LoopLightningStormAttack(List<Transform> lst)
    {
        // Strikes each listed enemy in turn at 0.2 s intervals. Example: 4 enemies are struck at
        // 0, 0.2, 0.4 and 0.6 s.
        DtoBullet bullet = new DtoBullet(3, this._HeroInfo._ATK, false);
        bullet._Damage = LibSkill.instance.GetSkillDamage(this._PlayerType, _ArrSkillId[1], bullet._Damage);

        for (int i = 0; i < lst.Count; i++)
        {
            // A failure in one strike, such as reading the position of an enemy destroyed since
            // the list was built, is discarded, and the loop moves on to the next enemy.
            try
            {
                GameObject objGo = Instantiate(_PF_SKILL_02, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
                objGo.transform.SetParent(_POS_SKILL_FRONT);
                objGo.transform.localPosition = new Vector3(0f, 5f, 0f);
                objGo.SendMessage("SetBullet", bullet);
                objGo.SendMessage("Init", lst[i].position);
                objGo.transform.SetParent(null);
            }
            catch (System.Exception)
            {

            }

            yield return new WaitForSeconds(0.2f);
        }
    }
    //================================================================================================ 
    IEnumerator LoopMeteorAttack(List<Transform> lst)
    {
        // One meteor per listed enemy every 0.2 s, each fired from 5 up and 5 back of the front
        // point toward that enemy's Transform.
        DtoBullet bullet = new DtoBullet(3, this._HeroInfo._ATK, false);
        bullet._Damage = LibSkill.instance.GetSkillDamage(this._PlayerType, _ArrSkillId[2], bullet._Damage);
        for (int i = 0; i < lst.Count; i++)
        {
            GameObject objGo = Instantiate(_PF_SKILL_01, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
            objGo.transform.SetParent(_POS_SKILL_FRONT);
            objGo.transform.localPosition = new Vector3(0, 5f, -5f);
            objGo.SendMessage("SetBullet", bullet);
            objGo.SendMessage("FireProjectile", lst[i]);
            objGo.transform.SetParent(null);
            yield return new WaitForSeconds(0.2f);
        }
    }
    //================================================================================================ 
    IEnumerator LoopFireArrowRain(List<Transform> lst)
    {
        // Fires every 0.1 s, faster than the other multi-target skills.
        DtoBullet bullet = new DtoBullet(3, this._HeroInfo._ATK, false);
        bullet._Damage = LibSkill.instance.GetSkillDamage(this._PlayerType, _ArrSkillId[2], bullet._Damage);
        for (int i = 0; i < lst.Count; i++)
        {
            GameObject objGo = Instantiate(_PF_SKILL_03, new Vector3(0f, 7f, lst[i].position.z), _POS_SKILL_FRONT.rotation);
            objGo.transform.SetParent(_POS_SKILL_FRONT);
            // The final spot is relative to the front point, 7 above it, with the enemy's world z
            // used as a local z offset, which replaces the world position given to Instantiate.
            objGo.transform.localPosition = new Vector3(0f, 7f, lst[i].position.z);
            objGo.SendMessage("SetBullet", bullet);
            objGo.SendMessage("FireProjectile", lst[i]);
            objGo.transform.SetParent(null);


            yield return new WaitForSeconds(0.1f);
        }
    }
    //===============================================================================================
    public void AnimEvent2(int num)
    {
    }
    //===============================================================================================
    public void TakeDamage(Int64 damage)
    {
    }
    //===============================================================================================
    #region  # HERO SKILL #
    //===============================================================================================
    // 전사 : 회복
    // 승려 : 회복
    // 도적 : 회복

    //===============================================================================================
    public void BuffSkillHeal(object param)
    {
        // Dead heroes ignore the broadcast. The parameter must be a boxed Int64, or the unboxing
        // cast throws InvalidCastException.
        if (this._PS == STATUS.DIE || this._HeroInfo._HP <= 0) { return; }
        Int64 buffValue = (Int64)param;
        GameObject objGo = ObjectPoolMN.instance.GET_PF_SKILL_LIGHT_HEAL();
        objGo.transform.parent = this.transform;
        objGo.transform.localPosition = new Vector3(0f, 0.5f, 0f);

        // Percent of max, using integer division and capped at max. Example: MaxHP 1000 and buff
        // 20 give +200, so at 900 HP the result is capped to 1000.
        Int64 hpAdd = this._HeroInfo._MaxHP * buffValue / 100; // 영웅 최대 Hp 비율만큼 회복
        if (this._HeroInfo._HP + hpAdd > this._HeroInfo._MaxHP) this._HeroInfo._HP = this._HeroInfo._MaxHP;
        else this._HeroInfo._HP += hpAdd;

        Int64 mpAdd = this._HeroInfo._MaxMP * buffValue / 100; // 영웅 최대 Mp 비율만큼 회복
        if (this._HeroInfo._MP + mpAdd > this._HeroInfo._MaxMP) this._HeroInfo._MP = this._HeroInfo._MaxMP;
        else this._HeroInfo._MP += mpAdd;

        EventManager.TriggerEventPm1(EventManager.KEY_HERO_PROFILE_UPDATE, this._HeroInfo);
    }
    #endregion
    //===============================================================================================
    public void AddHeroExp(object param)
    {
    }
    //===============================================================================================
    //===============================================================================================
    private void OnTriggerEnter(Collider other)
    {
        // Only colliders tagged T_ENEMY_BULLET count. Bullets with weapon type 3 are not destroyed
        // here, and all other types are destroyed on contact.
        if (other.CompareTag("T_ENEMY_BULLET"))
        {
            SkillDamage attackInfo = other.gameObject.GetComponent<SkillDamage>();
            TakeDamage(attackInfo._BulletInfo._Damage);

            if (attackInfo._BulletInfo._WeaponType != 3)
            {
                Destroy(other.gameObject);
            }
        }
    }
    //===============================================================================================
    #region  # TIMER #
    //===============================================================================================
    public void StartLoopAutoRecoverHpMp()
    {
        // Stopping first ensures that repeated Init_Player calls never stack regen loops.
        StopLoopAutoRecoverHpMp();
        _LoopAutoRecoverHpMp = StartCoroutine(LoopAutoRecoverHpMp());
    }
    //===============================================================================================
    public void StopLoopAutoRecoverHpMp()
    {
        if (_LoopAutoRecoverHpMp != null) { StopCoroutine(_LoopAutoRecoverHpMp); }
        _LoopAutoRecoverHpMp = null;
    }
    //===============================================================================================
    IEnumerator LoopAutoRecoverHpMp()
    {
        // Adds 1 HP (mirrored to the HUD) and 1 MP per second, each capped at its max. It raises
        // the profile event every tick, even at full, and exits for good once the hero dies or HP
        // drops to 0.
        while (this._PS != PveHeroMN.STATUS.DIE && this._HeroInfo._HP > 0)
        {
            if (this._HeroInfo._HP + 1 <= this._HeroInfo._MaxHP)
            {
                this._HeroInfo._HP += 1;
                this._HUD.AddHpPoint(1);
            }
            if (this._HeroInfo._MP + 1 <= this._HeroInfo._MaxMP)
            {
                this._HeroInfo._MP += 1;
            }
            EventManager.TriggerEventPm1(EventManager.KEY_HERO_PROFILE_UPDATE, this._HeroInfo);
            yield return new WaitForSeconds(1f);
        }
    }
    //===============================================================================================
    #endregion
    //===============================================================================================
    private bool IsAttackCritical()
    {
        Boolean result = false;
        // A float Random.Range includes both ends, so a _CriticalPercent of 0 never crits (the
        // minimum is 0.1), 100 or more always crits, and 25 crits about a quarter of the time.
        float random = Random.Range(0.1f, 100f);
        if (random <= this._HeroInfo._CriticalPercent) { result = true; }
        return result;
    }
    //===============================================================================================
    private Int64 GetCriticalDamage(Int64 damage)
    {
        // Uses integer math, so the bonus truncates. Example: damage 155 with _CriticalDamage 50
        // gives 155 + 7750/100 = 155 + 77 = 232.
        return damage + (damage * this._HeroInfo._CriticalDamage / 100);
    }
}
