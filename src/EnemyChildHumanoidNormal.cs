using System.Collections;
using UnityEngine;

// Enemy(인간형 - 일반)
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(EnemyBase))]
public class EnemyChildHumanoidNormal : MonoBehaviour, IEnemyAcNormal
{
    [Header("- Attribute -")]
    public bool _PlayerInRange = false;
    public float _TargetStopDistance = 2.0f;
    public float _AttackDelayTime = 2.0f;
    public float _MoveSpeed = 1.0f;
    private float _AttackNowTime = 0.0f;

    [HideInInspector]
    public EnemyBase _EnemyBase;
    public LayerMask _TargetLayer;
    private Vector3 _RaycastPos;

    private float _MaxDelayTimeDamageEff = 1.0f;
    private float _NowDelayTimeDamageEff = 0.0f;
    private bool _IsDamageEffect = true;
    private Coroutine _LoopDamageEffTimeCheck = null;

    // Animation
    private Animator _Anim;
    private AnimatorStateInfo _AnimBaseState;

    private static int AnimState_Idle = Animator.StringToHash("Base Layer.Idle");
    private static int AnimState_Walk = Animator.StringToHash("Base Layer.Walk");
    private static int AnimState_Attack = Animator.StringToHash("Base Layer.Attack");
    private static int AnimState_Hit = Animator.StringToHash("Base Layer.Hit");
    private static int AnimState_Die = Animator.StringToHash("Base Layer.Die");

    public GameObject _Target = null;
    private bool _IsMoveStop = false;

    private HeroBattleMN.STATUS _PS = HeroBattleMN.STATUS.IDLE;
    private float _NowDieCheckTime = 0.0f;
    private float _MaxDieCheckTime = 3.0f;
    private bool _IsDieCheck = false;

    // Use this for initialization
    void Start()
    {
        Init();
        _MoveSpeed = Random.Range(1.0f, 2.0f);
        _RaycastPos = transform.position;
        _RaycastPos.y += 0.5f;
    }

    public void Init()
    {
        _Anim = GetComponent<Animator>();
        _AnimBaseState = _Anim.GetCurrentAnimatorStateInfo(0);

        // HP바 등록
        _EnemyBase = GetComponent<EnemyBase>();
        _EnemyBase.Init();

        if (_EnemyBase._EnemyInfo._EnemyType == 2)
        {
            _AttackDelayTime = 1.0f;
        }

        ActionIdle();
    }

    void Update()
    {
        _RaycastPos = transform.position;
        _RaycastPos.y += 0.5f;
        Debug.DrawRay(_RaycastPos, transform.forward * 100, Color.red);

        if (_Target == null)
        {
            RaycastHit hit;

            if (Physics.Raycast(_RaycastPos, transform.forward, out hit, 100.0f, _TargetLayer))
            {
                _Target = hit.transform.gameObject;
                _PS = _Target.GetComponent<HeroBattleMN>()._PS;
            }
        }
    }

    void FixedUpdate()
    {
        // 사망 체크
        if (!_IsDieCheck)
        {
            if (_EnemyBase._ES == EnemyBase.EnemyState.DIE || _EnemyBase._EnemyInfo._HP <= 0)
            {
                _NowDieCheckTime += 0.02f;

                if (_NowDieCheckTime >= _MaxDieCheckTime)
                {
                    _IsDieCheck = true;
                    Destroy(gameObject);
                }
            }
        }

        if (_EnemyBase._ES == EnemyBase.EnemyState.DIE)
        {
            return;
        }

        if (_IsMoveStop)
        {
            ActionIdle();
            return;
        }

        if (_EnemyBase._ES == EnemyBase.EnemyState.DIE || _EnemyBase._EnemyInfo._HP <= 0)
        {
            _EnemyBase._ES = EnemyBase.EnemyState.DIE;
            return;
        }

        if (_Target != null && Vector3.Distance(_Target.transform.position, transform.position) > _TargetStopDistance)
        {
            transform.Translate(Vector3.forward * _MoveSpeed * Time.fixedDeltaTime);
            ActionMove();
        }
        else
        {
            if (_EnemyBase._ES == EnemyBase.EnemyState.MOVE && _Target != null && Vector3.Distance(_Target.transform.position, transform.position) <= _TargetStopDistance)
            {
                ActionIdle();
                _AttackNowTime = 0.0f;
            }
        }

        if (_EnemyBase._ES != EnemyBase.EnemyState.IDLE)
        {
            if (_AnimBaseState.fullPathHash == AnimState_Idle)
            {
                ActionIdle();
            }
        }

        if (_Target != null)
        {
            if (_PS == HeroBattleMN.STATUS.DIE)
            {
                _Target = null;
                return;
            }
            else
            {
                if (Vector3.Distance(_Target.transform.position, transform.position) > _TargetStopDistance)
                {
                    _PlayerInRange = false;
                }
                else
                {
                    _PlayerInRange = true;
                }
            }

            if (_EnemyBase._ES == EnemyBase.EnemyState.IDLE && _PlayerInRange == false && Vector3.Distance(_Target.transform.position, transform.position) > _TargetStopDistance)
            {
                ActionMove();
            }

            _AttackNowTime += Time.deltaTime;
            if (_PlayerInRange && _EnemyBase._ES == EnemyBase.EnemyState.IDLE && _AttackNowTime >= _AttackDelayTime)
            {
                _AttackNowTime = 0.0f;
                ActionAttack();
            }
        }
    }

    public void ActionIdle()
    {
        _EnemyBase._ES = EnemyBase.EnemyState.IDLE;
        AnimIdle();
    }

    public void ActionMove()
    {
        _EnemyBase._ES = EnemyBase.EnemyState.MOVE;
        _EnemyBase._HUD.ShowHideSprite(false);
        AnimMove();
    }

    public void ActionAttack()
    {
        if (_EnemyBase._ES != EnemyBase.EnemyState.IDLE)
            return;
        
        _EnemyBase._ES = EnemyBase.EnemyState.ATTACK;

        if (_Target != null)
        {
            HeroBattleMN heroBattle = _Target.GetComponent<HeroBattleMN>();
            if (heroBattle._HeroInfo._HP <= 0)
            {
                _Target = null;
                return;
            }
            else
            {
                AnimAttack();
                Invoke("DelayHeroAttack", 0.2f);
            }
        }
    }

    private void DelayHeroAttack()
    {
        if (_EnemyBase._EnemyInfo._EnemyType == 2)
        {
            // 원거리 공격일 경우 '궁수 화살'을 발사한다.
            DtoBullet bullet = new DtoBullet(
                1,
                _EnemyBase._EnemyInfo._ATK,
                false);

            GameObject go = Instantiate(
                ObjectPoolMN.instance._PF_BULLET_ENEMY_ARROW_01,
                transform.position,
                transform.rotation);

            go.transform.SetParent(transform);
            go.transform.localRotation = Quaternion.Euler(0, 0, 0);
            go.transform.localPosition = new Vector3(0, 1.0f, 0.5f);
            go.SendMessage("SetBullet", bullet);
            go.transform.SetParent(null);
        }
        else
        {
            _Target.SendMessage("TakeDamage", _EnemyBase._EnemyInfo._ATK);
        }
    }

    public void ActionHit()
    {
        _EnemyBase._ES = EnemyBase.EnemyState.HIT;
        AnimHit();
    }

    public void ActionDie()
    {
        _EnemyBase._ES = EnemyBase.EnemyState.DIE;
        AnimIdle();
        AnimDie();

        transform.SetParent(null);
        gameObject.tag = "T_DIE";

        // 컬리전 OFF
        if (GetComponent<BoxCollider>() != null)
        {
            GetComponent<BoxCollider>().enabled = false;
        }
        else if (GetComponent<CapsuleCollider>() != null)
        {
            GetComponent<CapsuleCollider>().enabled = false;
        }
        else if (GetComponentInChildren<SphereCollider>() != null)
        {
            GetComponentInChildren<SphereCollider>().enabled = false;
        }

        // HUD Destroy.
        if (_EnemyBase._HUD._GoHUD != null)
            Destroy(_EnemyBase._HUD._GoHUD.gameObject);
        
        _IsMoveStop = true;

        // Destroy Call.
        _EnemyBase.EnemyDestroy();

        Invoke("ActionLast", 1.0f);
    }

    public void ActionLast()
    {
        Destroy(gameObject);
    }

    public void RemoveEnemy()
    {
        // 컬리전 OFF
        if (GetComponent<BoxCollider>() != null)
        {
            GetComponent<BoxCollider>().enabled = false;
        }
        else if (GetComponent<CapsuleCollider>() != null)
        {
            GetComponent<CapsuleCollider>().enabled = false;
        }
        else if (GetComponent<SphereCollider>() != null)
        {
            GetComponentInChildren<SphereCollider>().enabled = false;
        }

        // HUD Destroy.
        if (_EnemyBase._HUD._GoHUD != null)
            Destroy(_EnemyBase._HUD._GoHUD.gameObject);

        ActionLast();
    }

    // play Animation
    private void AnimIdle()
    {
        _Anim.SetFloat("fRun", 0.0f);
    }

    private void AnimMove()
    {
        _Anim.SetFloat("fRun", 1.0f);
    }

    private void AnimAttack()
    {
        _Anim.SetTrigger("Attack");
    }

    private void AnimHit()
	{
        _Anim.SetTrigger("Hit");
	}

    private void AnimDie()
	{
        _Anim.SetTrigger("tDie");
	}

    private IEnumerator LoopTakeDamageStop()
    {
        _IsMoveStop = true;

        yield return new WaitForSeconds(0.2f);

        if (_EnemyBase._ES != EnemyBase.EnemyState.DIE)
        {
            _IsMoveStop = false;
        }
    }

    public void PlayerTargetMoveStop(GameObject target)
    {
        SetTarget(target);
        StartCoroutine(LoopPlayerTargetMoveStop());
    }

    private IEnumerator LoopPlayerTargetMoveStop()
    {
        _IsMoveStop = true;

        yield return new WaitForSeconds(10.0f);

        if (_EnemyBase._ES != EnemyBase.EnemyState.DIE)
        {
            _IsMoveStop = false;
        }
    }

    public void TakeDamage(DtoBullet bullet)
    {
        if (_Target != null && Vector3.Distance(transform.position, _Target.transform.position) > 3.0f)
        {
            return;
        }

        TakeDamageOk(bullet);
    }

    public void TakeDamageOk(DtoBullet bullet)
    {
        if (_EnemyBase == null || _EnemyBase._ES == EnemyBase.EnemyState.DIE)
        {
            return;
        }

        ActionIdle();

        if (_IsDamageEffect)
        {
            GameObject go = Instantiate(ObjectPoolMN.instance._PF_EFF_DAMAGE, Vector3.zero, Quaternion.identity);
            go.transform.position = new Vector3(transform.position.x, transform.position.y + 1.0f, transform.position.z);
            Destroy(go, 2.0f);
            _IsDamageEffect = false;

            StartLoopDamageEffTimeCheck();
        }

        _EnemyBase._EnemyInfo._HP -= bullet._Damage;
        _EnemyBase._HUD.DamageProcess(bullet._Damage);

        if (_EnemyBase._EnemyInfo._HP <= 0)
        {
            // 강제로 애니메이션을 실행하기위해 상태를 변경한다.
            _EnemyBase._ES = EnemyBase.EnemyState.IDLE;
            ActionDie();
        }
        else
        {
            _EnemyBase._HUD.ShowHideSprite(true);

            // EFF - 데미지
            GameObject goDamage = Instantiate(ObjectPoolMN.instance._PF_EFF_DAMAGE_POINT, Vector3.zero, Quaternion.identity);
            float offsetY = 1.0f;
            if (_EnemyBase._EnemyInfo._EnemyType == 2 || _EnemyBase._EnemyInfo._EnemyType == 3)
            {
                offsetY = 2.5f;
            }
            else if (_EnemyBase._EnemyInfo._EnemyType == 5)
            {
                offsetY = 5.0f;
            }

            goDamage.GetComponent<EffDamage>().Init(new Vector3(transform.position.x, transform.position.y + offsetY, transform.position.z), bullet._Damage, bullet._IsCritical);
        }

        EventManager.TriggerEventPm1(EventManager.KEY_ENEMY_PROFILE_DISPLAY, _EnemyBase);
    }

    // - Target -
    public void SetTarget(GameObject target)
    {
        if (_EnemyBase == null || _EnemyBase._ES == EnemyBase.EnemyState.DIE)
        {
            return;
        }

        _Target = target;

        Vector3 myPos = transform.position;
        Vector3 targetPos = _Target.transform.position;
        
        // 캐릭터의 방향을 조절해준다.
        if (myPos.x >= targetPos.x)
        {
            // 좌측
            transform.rotation = Quaternion.Euler(0, -120, 0);
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 120, 0);
            // 우측
        }
    }

    // - Action Number -
    public void OnActionNumber(int num)
    {
        switch (num)
        {
            case 1:
                ActionIdle();
                break;
            case 2:
                ActionMove();
                break;
            case 3:
                ActionAttack();
                break;
            case 4:
                ActionHit();
                break;
            case 5:
                ActionDie();
                break;
            default:
                ActionIdle();
                break;
        }
    }

    private void FindAllianceCheck()
    {
        _Target = GameObject.FindWithTag("Player");
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("T_ALLY_BULLET"))
        {
            SkillDamage skill = other.gameObject.GetComponent<SkillDamage>();
            TakeDamageOk(skill._BulletInfo);

            // 3 : 강펀치(관통)
            if (skill._BulletInfo._WeaponType != 3)
            {
                Destroy(other.gameObject);
            }
        }
        else if (other.CompareTag("T_ALLI_SKILL"))
        {
            SkillDamage skill = other.gameObject.GetComponent<SkillDamage>();
            TakeDamageOk(skill._BulletInfo);

            if (skill._BulletInfo._WeaponType != 3)
            {
                Destroy(other.gameObject);
            }
        }
    }

    private void StartLoopDamageEffTimeCheck()
    {
        StopLoopDamageEffTimeCheck();
        _LoopDamageEffTimeCheck = StartCoroutine(LoopDamageEffTimeCheck());
    }

    private void StopLoopDamageEffTimeCheck()
    {
        if (_LoopDamageEffTimeCheck != null)
        {
            StopCoroutine(_LoopDamageEffTimeCheck);
        }

        _LoopDamageEffTimeCheck = null;
    }

    private IEnumerator LoopDamageEffTimeCheck()
    {
        _NowDelayTimeDamageEff = 0.0f;

        while (_NowDelayTimeDamageEff <= _MaxDelayTimeDamageEff)
        {
            _NowDelayTimeDamageEff += 0.1f;
            yield return new WaitForSeconds(0.1f);
        }

        _IsDamageEffect = true;
    }
}
