using System.Collections;
using UnityEngine;

public class PvpBossMN : MonoBehaviour, IEnemyAcNormal
{
    /// <summary>
    /// AnimState_Idle
    /// </summary>
    private static int AnimState_Idle = Animator.StringToHash("Base Layer.Idle");
    /// <summary>
    /// AnimState_Walk
    /// </summary>
    private static int AnimState_Walk = Animator.StringToHash("Base Layer.Walk");
    /// <summary>
    /// AnimState_Attack
    /// </summary>
    private static int AnimState_Attack = Animator.StringToHash("Base Layer.Attack");
    /// <summary>
    /// AnimState_Hit
    /// </summary>
    private static int AnimState_Hit = Animator.StringToHash("Base Layer.Hit");
    /// <summary>
    /// AnimState_Die
    /// </summary>
    private static int AnimState_Die = Animator.StringToHash("Base Layer.Die");

    [HideInInspector]
    public EnemyBase _EnemyBase;

    [Header("- Attribute -")]
    public Vector3 _PosEffect = new Vector3(0.0f, 0.0f, 0.0f);

    private float _MaxDelayTimeDamageEff = 1.0f; //데미지 처리 간격
    private float _NowDelayTimeDamageEff = 0.0f; //현재 데미지 처리 간격
    private bool _IsDamageEffect = true; //데미지 효과 출력할건지 판단
    Coroutine _LoopDamageEffTimeCheck;

    //ANIM
    private Animator _Anim;
    private AnimatorStateInfo _AnimBaseState;


    //유도할 타겟 GameOBject
    public GameObject _Target;
    bool _IsMoveStop;
    
    // Use this for initialization
    void Start()
    {
        Init();
    }

    #region Action +++++++++++++++++++++++++++++++++++
    ///<summary>
    ///최초 초기화
    ///</summary>
    public void Init()
    {
        _Anim = GetComponent<Animator>();
        _AnimBaseState = _Anim.GetCurrentAnimatorStateInfo(0);

        //최초에는 IDLE
        ActionIdle();
    }

    ///<summary>
    ///애니 IDLE
    ///</summary>
    public void ActionIdle()
    {
        //ACTION
        AnimIdle();
    }

    //액션 move
    public void ActionMove()
    {
        AnimMove();
    }

    /// <summary>
    /// 애니 ATTACK
    /// </summary>
    public void ActionAttack()
    {

    }


    private void DelayHeroAttack()
    {
        
    }

    /// <summary>
    /// 애니 HIT
    /// </summary>
    public void ActionHit()
    {
        AnimHit();
    }

    /// <summary>
    /// 애니 Die
    /// </summary>
    public void ActionDie()
    {
        
    }

    /// <summary>
    /// 애니 LAST
    /// </summary>
    public void ActionLast()
    {
        //Destroy
        Destroy(gameObject);
    }

    /// <summary>
    /// 몬스터 삭제 처리
    /// </summary>
    public void RemoveEnemy()
    {
        
    }
    #endregion

    #region Anim 처리 Function *******************************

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
    #endregion

    #region 데미지 체크 ++++++++++++++++++++++++++++++

    /// <summary>
    /// 데미지 처리
    /// - 메인 함수
    /// </summary>
    /// <param name="bullet"></param>
    public void TakeDamage(DtoBullet bullet)
    {
        if (_Target != null)
        {
            if (Vector3.Distance(transform.position, _Target.transform.position) > 3.0f)
            {
                return;
            }
        }

        TakeDamageOk(bullet);
    }

    /// <summary>
    /// 데미지 처리 - 서브버전
    /// </summary>
    /// <param name="bullet"></param>
    public void TakeDamageOk(DtoBullet bullet)
    {
        Vector3 posDamageText = new Vector3(-5, 3.4f, 0);
        if (bullet._HeroTag.Equals("T_PVP_ME"))
        {
            ScenePvpBattleMN.instance._ArrTotHeroDamage[0] += bullet._Damage;
            posDamageText = new Vector3(-9, 3.4f, 0);
        }
        else if (bullet._HeroTag.Equals("T_PVP_YOU"))
        {
            ScenePvpBattleMN.instance._ArrTotHeroDamage[1] += bullet._Damage;
            posDamageText = new Vector3(-5, 3.4f, 0);
        }

        //적을 타격하면 플레이어를 바라보고 공격, 보스는 캐릭터와 반대로 위치시킴 (초기값이니까)
        Quaternion myRotate = this.transform.rotation;
        if (ScenePvpBattleMN.instance._ArrTotHeroDamage[0] >= ScenePvpBattleMN.instance._ArrTotHeroDamage[1])
        {
            myRotate.y = 240;
        }
        else
        {
            myRotate.y = -260;
        }
        this.transform.rotation = Quaternion.Euler(myRotate.x, myRotate.y, myRotate.z);

        //타격 효과 처리
        ActionIdle();

        //데미지 이펙트 나오게 처리
        GameObject objEffectImpact = Instantiate(ObjectPoolMN.instance._PF_EFF_DAMAGE, Vector3.zero, Quaternion.identity);
        Vector3 effPos = _PosEffect;
        effPos.x = Random.Range(-0.9f, 0.9f);
        effPos.y = Random.Range(-0.8f, 0.8f);
        objEffectImpact.transform.position = effPos;
        Destroy(objEffectImpact, 2.0f);

        //일정시간 동안 데미지 이펙트 안나오게 처리
        _IsDamageEffect = false;
        StartLoopDamageEffTimeCheck();

        //데미지 숫자 표시
        GameObject obj = Instantiate(ObjectPoolMN.instance._PF_EFF_DAMAGE_POINT_PVP, Vector3.zero, Quaternion.identity);
        float posAdj = 4.0f;
        obj.GetComponent<EffDamagePvP>().Init(new Vector3(transform.position.x, transform.position.y + posAdj, transform.position.z), bullet._Damage, posDamageText, bullet._IsCritical);
    }
    #endregion


    #region 액션 처리
    /// <summary>
    /// TARGET 설정 & 방향 바라보기
    /// </summary>
    /// <param name="target"></param>
    public void SetTarget(GameObject target)
    {
        _Target = target;
        Vector3 pos1 = transform.position;
        Vector3 pos2 = _Target.transform.position;

        //타겟 방향 바라보기
        if (pos1.x >= pos2.x)
        {
            transform.rotation = Quaternion.Euler(0, -120, 0);
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 120, 0);
        }
    }
    #endregion


    #region 액션 인덱스 처리
    /// <summary>
    /// 해당 숫자와 매칭되는 Action처리
    /// 이벤트 할당 Function
    /// </summary>
    /// <param name="num"></param>
    public void OnActionNumber(int num)
    {
        switch (num)
        {
            //IDLE
            case 1:
                ActionIdle();
                break;
            //WALK
            case 2:
                ActionMove();
                break;
            //ATTACK
            case 3:
                ActionAttack();
                break;
            //HIT
            case 4:
                ActionHit();
                break;
            //DIE
            case 5:
                ActionDie();
                break;
            default:
                ActionIdle();
                break;
        }
    }
    #endregion

    private void FindAllianceCheck()
    {
        _Target = GameObject.FindWithTag("Player");
    }
    #region 충돌 체크 +++++++++++++++++++++++++++++
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("T_ALLY_BULLET"))
        {
            SkillDamage bulletTmp = other.gameObject.GetComponent<SkillDamage>();
            TakeDamageOk(bulletTmp._BulletInfo);
            if (bulletTmp._BulletInfo._WeaponType != 3)
                Destroy(other.gameObject);
        }
        //스킬은 화살 무시에서 제외
        else if (other.CompareTag("T_ALLI_SKILL"))
        {
            SkillDamage skill = other.gameObject.GetComponent<SkillDamage>();
            TakeDamageOk(skill._BulletInfo);
            if (skill._BulletInfo._WeaponType != 3)
                Destroy(other.gameObject);
        }
    }
    #endregion

    #region 데미지 체크 타임 확인 ++++++++++++++++++++++
    /// <summary>
    /// 일시적으로 대미지 체크 못하게 처리
    /// </summary>
    void StartLoopDamageEffTimeCheck()
    {
        StopLoopDamageEffTimeCheck();
        _LoopDamageEffTimeCheck = StartCoroutine(LoopDamageEffTimeCheck());
    }

    /// <summary>
    /// 일시 정지 - 대미지 발생 처리 못하게 되었던 것 원상 복귀
    /// </summary>
    void StopLoopDamageEffTimeCheck()
    {
        if (_LoopDamageEffTimeCheck != null) StopCoroutine(_LoopDamageEffTimeCheck);
        _LoopDamageEffTimeCheck = null;
    }

    IEnumerator LoopDamageEffTimeCheck()
    {
        //초기화
        _NowDelayTimeDamageEff = 0;

        //데미지 발생시 이펙트가 너무 자주 발생하는 걸 방지
        while (_NowDelayTimeDamageEff <= _MaxDelayTimeDamageEff)
        {
            _NowDelayTimeDamageEff += 0.1f;
            yield return new WaitForSeconds(0.1f);
        }

        //대미지 이펙트 처리가능으로 변경
        _IsDamageEffect = true;
    }
    #endregion
}
