/*
 * Drives one PvP hero. On each physics step it walks the hero toward its boss target, switches to
 * an auto-attack loop once it is within _StopDistance, and idles whenever the scene's battle
 * status is not PLAY. Movement and attack choices come from the Animator's current state hash, not
 * from _PS, which several methods overwrite. Animation events call AnimEventAttack, which builds a
 * DtoBullet from the hero's attack and critical stats and spawns a projectile that receives it
 * through SendMessage. ScenePvpBattleMN sets the target and hero data by SendMessage right after
 * spawning, before Start runs.
 */
using UnityEngine;
using System.Collections;

    public class PvpHeroMN : MonoBehaviour
    {
    /// <summary>
    /// FixedUpdate reads this only in its attack-entry guard; every other decision there uses
    /// Animator state hashes.
    /// </summary>
    public enum STATUS
	{
		IDLE,
		MOVE,
		ATTACK,
		SKILL,
		DIE
	}

        // Animator Controller Statu Info
        private static int ANIM_STATE_INFO_IDLE = Animator.StringToHash("Base Layer.IDLE");
        private static int ANIM_STATE_INFO_RUN = Animator.StringToHash("Base Layer.RUN");

        /// <summary>
        /// Compared against GetCurrentAnimatorStateInfo(0).fullPathHash, so each must match a state
        /// path on layer 0 of the controller exactly; only IDLE and RUN are checked in this class.
        /// </summary>
        private static int ANIM_STATE_INFO_BASE_ATTACK_01 = Animator.StringToHash("Base Layer.BASE_ATTACK");
        private static int ANIM_STATE_INFO_SKILL_ATTACK_01 = Animator.StringToHash("Base Layer.SKILL_01");
        private static int ANIM_STATE_INFO_SKILL_ATTACK_02 = Animator.StringToHash("Base Layer.SKILL_02");
        private static int ANIM_STATE_INFO_SKILL_ATTACK_03 = Animator.StringToHash("Base Layer.SKILL_03");

        /// <summary>
        /// 1, 2 and 3 select the branches in AnimEventAttack; SetHeroInfo copies this value over
        /// the hero data's type, so the prefab's setting wins.
        /// </summary>
        public int _PlayerType = 1;

        [Header("- Config -")]
        public STATUS _PS = STATUS.IDLE;
        public bool _IsDie = false;
        /// <summary>
        /// While true, FixedUpdate skips all in-range logic; in this class it is only ever set back
        /// to false, on the running path.
        /// </summary>
        public bool _IsAttack = false;
        public LayerMask _TargetLayer;
        public float _MoveSpeed = 3f;
        /// <summary>
        /// Distance to the target's pivot at or below which the hero stops and attacks; with 1.5, a
        /// boss 1.4 units away starts the attack.
        /// </summary>
        public float _StopDistance = 1.5f;
        public bool _IsBattle = false;

        [Header("- PREFAB -")]
        public GameObject _PF_SKILL_01;
        public GameObject _PF_SKILL_02;
        public GameObject _PF_SKILL_03;

        [Header("- ETC-")]
        public Transform _POS_SKILL_FRONT;
        public Transform _POS_SKILL_BOTTOM;

        [Header("- HERO SKILL ID -")]
        public string[] _ArrSkillId;

    [Header("- Hero Info -")]
    public DtoPvpHero _PvpHeroInfo;

        [Header("- TARGET -")]
        public PvpBossMN _Target = null;

        private Vector3 _RaycastPos;

        private Animator _Anim = null;

        /// <summary>
        /// Handle of the running LoopAutoAttack so it can be stopped; null when none is running.
        /// </summary>
        private Coroutine _LoopAutoAttack = null;
        [HideInInspector]
        public string _LastAnimName = string.Empty;

        //========================================================================================
        //
        // 초기화
        //
        //========================================================================================

        private void Awake()
        {
            // 히어로 애니메이션 셋팅
            _Anim = GetComponent<Animator>();

           _RaycastPos = this.transform.position;
            _RaycastPos.y += 0.5f;
        }

        private void Start()
        {
            // Runs for the life of the component, re-asserting the idle parameters every 0.1 s.
            StartCoroutine(LoopCheckAnimStatus());

            // Idle followed by Init_Player leaves the hero in MOVE with fRun 1, so it starts
            // running as soon as the battle plays.
            ChangePlayerStatus(1);

            Init_Player();
        }
        /// <summary>
        /// Runs every physics step; because it re-applies idle and stops the attack loop on every
        /// step outside PLAY, heroes stand still during INIT and END.
        /// </summary>
        private void FixedUpdate()
        {
            // 전투가 아닐때 정지
            if (ScenePvpBattleMN.instance._BATTLE_STATUS != ScenePvpBattleMN.BATTLE_STATUS.PLAY)
            {
                ChangePlayerStatus(1);
                StopLoopAutoAttack();
                return;
            }

            // 타겟이 사정거리 안에 있으면 공격하고, 아니면 앞으로 이동한다.
            if (_Target != null && Vector3.Distance(this.transform.position, _Target.gameObject.transform.position) <= _StopDistance)
            {
                    // 움직이지 않는 상태
                    if (_IsAttack)
                    {
                        return;
                    }

                    // 공격상태 변경
                    if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE || _Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_RUN)
                    {
                        // _PS is also rewritten by Anim_Idle, Anim_BaseAttack and
                        // LoopCheckAnimStatus, and case 3 itself ends with Anim_Idle setting IDLE,
                        // so this branch can be entered again later; StartLoopAutoAttack stops any
                        // earlier loop, so only one remains.
                        if(_PS != STATUS.ATTACK)
                        {
                            _PS = STATUS.ATTACK;
                            ChangePlayerStatus(3);
                        }
                    }
            }
            else
            {
                    // Leaving range, or having no target, ends auto-attack and clears a queued
                    // tBaseAttack so the hero does not swing after it starts running.
                    StopLoopAutoAttack();

                    if (_LastAnimName.Length > 0 && _LastAnimName.Equals("BaseAttack"))
                    {
                        _Anim.ResetTrigger("tBaseAttack");
                        _LastAnimName = string.Empty;
                    }

                    // RUN 으로 변경
                    if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE)
                    {
                        // Only from IDLE: setting fRun 1 lets the controller move to RUN on a
                        // later frame, while attack and skill states are left to finish.
                        ChangePlayerStatus(2);
                    }

                    // 공격상태면 무시한다.
                    if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash != ANIM_STATE_INFO_RUN && _Anim.GetCurrentAnimatorStateInfo(0).fullPathHash != ANIM_STATE_INFO_IDLE)
                    {
                        // Returning while an attack or skill state plays lets that animation
                        // finish before the hero moves.
                        return;
                    }

                    // RUN 상태면 이동한다.
                    if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_RUN)
                    {
                        _IsAttack = false;

                        if (_LastAnimName.Equals("BaseAttack"))
                        {
                            _Anim.ResetTrigger("tBaseAttack");
                            _LastAnimName = string.Empty;
                        }

                        // Translate works in local space, so forward is the facing set at spawn
                        // (yaw 90 or -90); at 3 units/s and a 0.02 s step the hero moves 0.06
                        // units per step.
                        this.transform.Translate(Vector3.forward * _MoveSpeed * Time.fixedDeltaTime);

                        return;
                    }
            }
        }

        public void Init_Player()
        {
            ChangePlayerStatus(2);
        }

        /// <summary>
        /// 히어로 정보 셋팅
        /// </summary>
        public void SetHeroInfo(DtoPvpHero pvpHero)
        {
            // Keeps the reference and stamps the prefab's _PlayerType onto HeroInfo; damage and
            // critical rolls later read this object.
            _PvpHeroInfo = pvpHero;
            _PvpHeroInfo.HeroInfo._PlayerType = _PlayerType;
        }

        public void UpdateHeroInfo()
        {

        }

	    /// <summary>
	    /// 1 idle, 2 run toward the target, 3 start auto-attacking, 4 die; any other number changes
	    /// nothing. Case 3 calls Anim_Idle so the controller sits in IDLE, the state LoopAutoAttack
	    /// waits for before firing tBaseAttack.
	    /// </summary>
	    public void ChangePlayerStatus(int num)
	    {
        switch (num)
        {
        case 1:
            _PS = STATUS.IDLE;
            Anim_Idle();
            break;
        case 2:
            _PS = STATUS.MOVE;
            _IsBattle = false;
            Anim_Run();
            break;
        case 3:
            _IsBattle = true;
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

    #region STATUS - ACTION
    void StartLoopAutoAttack()
    {
        // Stopping first keeps at most one auto-attack coroutine per hero.
        StopLoopAutoAttack();

        _LoopAutoAttack = StartCoroutine(LoopAutoAttack());
    }

    void StopLoopAutoAttack()
    {
        if (_LoopAutoAttack != null)
        {
            StopCoroutine(_LoopAutoAttack);
        }

        _LoopAutoAttack = null;
    }

    /// <summary>
    /// Polls every 0.1 s of scaled time and fires tBaseAttack only when the Animator is back in
    /// IDLE, so attacks chain at the pace of the attack animation, not the poll rate; it runs until
    /// StopLoopAutoAttack.
    /// </summary>
    IEnumerator LoopAutoAttack()
    {
        while (true)
        {
            if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE)
            {
                Anim_BaseAttack();
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Waits first, then every 0.1 s resets fRun to 0 and _PS to IDLE while the Animator is in
    /// IDLE.
    /// </summary>
    IEnumerator LoopCheckAnimStatus()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE)
            {
                Anim_Idle();
            }
        }
    }

    void Anim_Idle()
    {
        _PS = STATUS.IDLE;
        _Anim.SetInteger("fRun", 0);
    }

    void Anim_Run()
    {
        _Anim.SetInteger("fRun", 1);
        _PS = STATUS.MOVE;
    }

    void Anim_Die()
    {
        _Anim.SetTrigger("tDie");

        _PS = STATUS.DIE;

        _Anim.SetInteger("fRun", 0);
    }

    void Anim_Getup()
    {
        _Anim.SetTrigger("tGetup");
    }

    /// <summary>
    /// fRun 0 keeps the controller from returning to RUN after the swing, and _LastAnimName lets
    /// FixedUpdate reset this trigger when the hero leaves range.
    /// </summary>
    void Anim_BaseAttack()
    {
        _Anim.SetTrigger("tBaseAttack");

        _PS = STATUS.ATTACK;

        _Anim.SetInteger("fRun", 0);

        _LastAnimName = "BaseAttack";
    }

    /// <summary>
    /// Only skill numbers 1 to 3 fire a trigger; any other number just sets SKILL and fRun 0.
    /// </summary>
    public void Anim_SkillAttack(int skillNo)
    {
        // 스킬 공격은 동작을 끝낸후 트리거를 호출한것이므로 이전 동작은 무시하게 한다.
        switch(skillNo)
        {
            case 1:
                _Anim.SetTrigger("tSkillAttack01");
                _LastAnimName = "SkillAttack01";
                break;
            case 2:
                _Anim.SetTrigger("tSkillAttack02");
                _LastAnimName = "SkillAttack02";
                break;
            case 3:
                _Anim.SetTrigger("tSkillAttack03");
                _LastAnimName = "SkillAttack03";
                break;
        }

        _PS = STATUS.SKILL;
        _Anim.SetInteger("fRun", 0);
    }
    #endregion

    /// <summary>
    /// 애니메이션 - 이벤트 처리 : 공격
    /// </summary>
    public void AnimEventAttack(string actionName)
    {
        // 평타 - 공격이펙트 생성
        if (actionName.Equals("BASE_ATTACK"))
        {
            // Invoked by name from animation events. Bullet type 1 carries the hero's _ATK as
            // damage together with the critical roll, and the hero's tag is copied in; right-side
            // heroes are tagged T_PVP_YOU at spawn.
            DtoBullet bullet = new DtoBullet(1, _PvpHeroInfo.HeroInfo._ATK, IsAttackCritical());
            bullet._HeroTag = this.gameObject.tag;

            // 크리티컬 판단해서 셋팅
            if(bullet._IsCritical)
            {
                // For example, 200 damage with _CriticalDamage 50 becomes 300.
                bullet._Damage = GetCriticalDamage(bullet._Damage);
            }

            // 궁수
            if (_PlayerType == 3)
            {
                ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[4]);

                 // Spawned at the front point, parented, zeroed locally, given its bullet through
                 // a synchronous SendMessage, then unparented so the hero's later movement does
                 // not carry it. Player type 2 spawns nothing on a base attack.
                 GameObject obj = Object.Instantiate(ObjectPoolMN.instance._PF_BULLET_ARROW, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
                obj.transform.SetParent(_POS_SKILL_FRONT);

                obj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                obj.transform.localPosition = new Vector3(0, 0.0f, 0);

                obj.SendMessage("SetBullet", bullet);

                // 미싱 포지션 문제로 부모에서 제거 처리한다.
                obj.transform.SetParent(null);
            }
            // 완력
            else if (_PlayerType == 1)
            {
                ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[4]);

                // Same sequence as the type 3 branch, using the hammer prefab.
                GameObject obj = Object.Instantiate(ObjectPoolMN.instance._PF_BUULET_STORM_HAMMER, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
                obj.transform.SetParent(_POS_SKILL_FRONT);

                obj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                obj.transform.localPosition = new Vector3(0, 0.0f, 0);

                obj.SendMessage("SetBullet", bullet);

                // 미싱 포지션 문제로 부모에서 제거 처리한다.
                obj.transform.SetParent(null);
            }
        }
        else if (actionName.Equals("SKILL_03"))
        {
            DtoBullet bullet = new DtoBullet(3, _PvpHeroInfo.HeroInfo._ATK, IsAttackCritical());
            bullet._HeroTag = this.gameObject.tag;
            // With damage set to 0, the critical branch below still yields 0 (0 + 0 × pct / 100),
            // so only _IsCritical can differ.
            bullet._Damage = 0;

            // 크리티컬 판단해서 셋팅
            if (bullet._IsCritical)
            {
                bullet._Damage = GetCriticalDamage(bullet._Damage);
            }

            // 마법사
            if (_PlayerType == 2)
            {
                // 2 : Pvp 마법사 스킬3 뇌우 공격
                GameObject obj = Object.Instantiate(_PF_SKILL_03, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
                obj.transform.SetParent(_POS_SKILL_FRONT);

                // The offset is applied in the front point's own axes before unparenting, placing
                // the effect lower and further ahead; Init receives the bottom transform after
                // SetBullet.
                obj.transform.localPosition = new Vector3(0f, -0.89f, 0.5f);

                // 스킬 정보 가져오기
                obj.SendMessage("SetBullet", bullet);

                // 미싱 포지션 문제로 부모에서 제거 처리한다.
                obj.transform.SetParent(null);

                obj.SendMessage("Init", _POS_SKILL_BOTTOM.transform);
            }
        }
    }

    /// <summary>
    /// Strikes each listed target in order, one every 0.2 s, all sharing one non-critical type 3
    /// bullet with the hero's _ATK. An exception for one target is discarded so the remaining
    /// targets still get strikes, and an empty list ends at once.
    /// </summary>
    IEnumerator LoopLightningStormAttack(System.Collections.Generic.List<Transform> lst)
    {
        DtoBullet bullet = new DtoBullet(3, _PvpHeroInfo.HeroInfo._ATK, false);
        bullet._HeroTag = this.gameObject.tag;

        for (int i = 0; i < lst.Count; i++)
        {
            try
            {
                GameObject obj = Object.Instantiate(_PF_SKILL_02, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
                obj.transform.SetParent(_POS_SKILL_FRONT);
                obj.transform.localPosition = new Vector3(0f, 5f, 0f);

                obj.SendMessage("SetBullet", bullet);
                obj.SendMessage("Init", lst[i].position);

                obj.transform.SetParent(null);
            }
            catch (System.Exception)
            {

            }

            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Same pacing as the lightning loop, spawning _PF_SKILL_01 5 up and 5 back in the front
    /// point's axes and aiming it with FireProjectile at each target transform.
    /// </summary>
    IEnumerator LoopMeteorAttack(System.Collections.Generic.List<Transform> lst)
    {
        DtoBullet bullet = new DtoBullet(3, _PvpHeroInfo.HeroInfo._ATK, false);
        bullet._HeroTag = this.gameObject.tag;

        for (int i = 0; i < lst.Count; i++)
        {
            GameObject obj = Object.Instantiate(_PF_SKILL_01, _POS_SKILL_FRONT.position, _POS_SKILL_FRONT.rotation);
            obj.transform.SetParent(_POS_SKILL_FRONT);
            obj.transform.localPosition = new Vector3(0f, 5f, -5f);

            // 스킬 정보 가져오기
            obj.SendMessage("SetBullet", bullet);
            obj.SendMessage("FireProjectile", lst[i]);

            // 미싱 포지션 문제로 부모에서 제거 처리한다.
            obj.transform.SetParent(null);

            yield return new WaitForSeconds(0.2f);
        }
    }

    IEnumerator LoopFireArrowRain(System.Collections.Generic.List<Transform> lst)
    {
        DtoBullet bullet = new DtoBullet(3, _PvpHeroInfo.HeroInfo._ATK, false);
        bullet._HeroTag = this.gameObject.tag;

        for (int i = 0; i < lst.Count; i++)
        {
            
            // The world position passed to Instantiate is replaced right after: the local position
            // (0, 7, target z) is measured in the front point's space, so the target's world z
            // serves as a local offset. Arrows follow one every 0.1 s.
            GameObject obj = Object.Instantiate(_PF_SKILL_03, new Vector3(0f, 7f, lst[i].position.z), _POS_SKILL_FRONT.rotation);
            obj.transform.SetParent(_POS_SKILL_FRONT);
            obj.transform.localPosition = new Vector3(0f, 7f, lst[i].position.z);

            // 스킬 정보 가져오기
            obj.SendMessage("SetBullet", bullet);
            obj.SendMessage("FireProjectile", lst[i]);

            // 미싱 포지션 문제로 부모에서 제거 처리한다.
            obj.transform.SetParent(null);

            yield return new WaitForSeconds(0.1f);
        }
    }

    #region ANIM EVENT
    public void AnimEvent2(int num)
    {
    }
    #endregion

    // 이 히어로가 공격할시 크리티컬인지 판단해준다.
    bool IsAttackCritical()
    {
        bool result = false;

        // The range runs from 0.1 to 100, so a _CriticalPercent of 0 never crits and 100 always
        // does; at 25 about a quarter of rolls succeed.
        float rand = Random.Range(0.1f, 100f);

        // 성공
        if(rand <= _PvpHeroInfo.HeroInfo._CriticalPercent)
        {
            result = true;
        }
        return result;
    }

    long GetCriticalDamage(long damage)
    {
        // Adds _CriticalDamage percent using integer division: 150 at 30 gives 150 + 4500/100 =
        // 195, and 7 at 10 gives 7 + 70/100 = 7.
        return damage + ((damage * _PvpHeroInfo.HeroInfo._CriticalDamage) / 100);
    }

    /// <summary>
    /// Called through SendMessage at spawn; FixedUpdate treats a null target as out of range and
    /// keeps running forward.
    /// </summary>
    public void SetTarget(PvpBossMN boss)
    {
        _Target = boss;
    }
}
