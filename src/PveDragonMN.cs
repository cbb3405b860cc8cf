using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PveDragonMN : MonoBehaviour
{
    //============================
    // ==Anim State Index==
    static int AnimState_Idle = Animator.StringToHash("Base Layer.Idle");
    static int AnimState_Walk = Animator.StringToHash("Base Layer.Walk");
    static int AnimState_Attack = Animator.StringToHash("Base Layer.Attack");
    static int AnimState_Hit = Animator.StringToHash("Base Layer.Hit");
    static int AnimState_Die = Animator.StringToHash("Base Layer.Die");

    public LayerMask _TargetLayer;
    private Vector3 _RaycastPos;

    //==
    [Header("- Attribute -")]
    public Vector3 _PosTakeDamageEffect = new Vector3(-5, 3f, 0);
    private float _NowDelayTimeDamageEff = 0f;
    private float _MaxDelayTimeDamageEff = 1f;//1초
    private bool _IsDamageEffect = true;
    private Coroutine _LoopDamageEffTimeCheck;

    public GameObject _Target;

    private bool _IsMoveStop = false;

    private float _NowDieCheckTime = 0;
    private float _MaxDieCheckTime = 3f;
    private bool _IsDieCheck = false;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        ActionIdle();
    }

    void Update()
    {

    }

    void FixedUpdate()
    {
        if (_IsMoveStop)
        {
            ActionIdle();
            return;
        }
    }

    //=== ACTION ===
    public void ActionIdle()
    {
        AnimIdle();
    }

    public void ActionMove()
    {
        AnimMove();
    }

    public void ActionAttack()
    {
    }

    private void DelayHeroAttack()
    {
    }

    public void ActionHit()
    {
        AnimHit();
    }

    public void ActionDie()
    {
        AnimIdle();

        AnimDie();

        this.transform.SetParent(null);
        this.gameObject.tag = "T_DIE";
    }

    public void ActionLast()
    {
        Object.Destroy(this.gameObject);
    }

    public void RemoveEnemy()
    {
    }


    //=== ANIM ===
    private void AnimIdle()
    {
    }

    private void AnimMove()
    {
    }

    private void AnimAttack()
    {
    }

    private void AnimHit()
    {
    }

    private void AnimDie()
    {
    }

    public void TakeDamage(DtoBullet bullet)
    {
        TakeDamageOk(bullet);
    }

    public void TakeDamageOk(DtoBullet bullet)
    {
        ScenePveDragonMN.instance._NowDamage += bullet._Damage;

        ActionIdle();


        if (_IsDamageEffect)
        {
            GameObject efDamage = Instantiate(ObjectPoolMN.instance._PF_EFF_DAMAGE, Vector3.zero, Quaternion.identity);
            efDamage.transform.position = _PosTakeDamageEffect;
            Destroy(efDamage, 2.0f);//2초후삭제

            _IsDamageEffect = false;

            StartLoopDamageEffTimeCheck();
        }

        GameObject egDamagePoint = Instantiate(ObjectPoolMN.instance._PF_EFF_DAMAGE_POINT, Vector3.zero, Quaternion.identity);
        float offsetY = 3.2f;
        float offsetX = -5;

        //풀로관리하면 메모리재사용이 많아서 될수있따면 Prefab원본을 따로지급해야됨
        egDamagePoint.GetComponent<EffDamage>().Init(new Vector3(this.transform.position.x + offsetX, this.transform.position.y + offsetY, this.transform.position.z), bullet._Damage, bullet._IsCritical);
    }


    //=======================
    public void SetTarget(GameObject target)
    {
    }


    //===================================

    //== State Call ==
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

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("T_ALLY_BULLET"))
        {
            SkillDamage bullet = other.gameObject.GetComponent<SkillDamage>();
            TakeDamageOk(bullet._BulletInfo);
            if (bullet._BulletInfo._WeaponType != 3)
            {
                Destroy(other.gameObject);
            }
        }
        else if (other.CompareTag("T_ALLI_SKILL"))
        {
            SkillDamage bullet = other.gameObject.GetComponent<SkillDamage>();
            TakeDamageOk(bullet._BulletInfo);

            if (bullet._BulletInfo._WeaponType != 3)
            {
                Destroy(other.gameObject);
            }
        }   
    }

    //LOOP Damage Time Check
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

    IEnumerator LoopDamageEffTimeCheck()
    {
        _NowDelayTimeDamageEff = 0;

        while (_NowDelayTimeDamageEff <= _MaxDelayTimeDamageEff)
        {
            _NowDelayTimeDamageEff += 0.1f;
            yield return new WaitForSeconds(0.1f);
        }

        _IsDamageEffect = true;
    }
}
