/*
 * Drives the first test hero. Each frame it casts a ray forward to pick an enemy within stopping
 * distance. Each physics step it runs forward, stands and attacks the chosen enemy, or reloads the
 * scene once it passes the finish. Status changes go through ChangePlayerStatus, which sets the
 * Animator's run float or triggers. Moving or attacking is decided from the Animator's current
 * state, so the controller's Idle state paces the attack loop. Damage lands when the attack clip
 * fires AnimEvent, which is relayed to AnimEventAttack.
 */
using UnityEngine;
using UnityEngine.UI;

public class TstPlayer01 : MonoBehaviour
{
    /// <summary>
    /// These hashes are compared against fullPathHash, so the layer and state names must match the
    /// controller exactly.
    /// </summary>
    private static int ANIM_STATE_INFO_IDLE = Animator.StringToHash("Base Layer.Idle");
    private static int ANIM_STATE_INFO_RUN = Animator.StringToHash("Base Layer.Run");
    private static int ANIM_STATE_INFO_ATT_01 = Animator.StringToHash("Base Layer.singleattack01");
    //STATUS
    //캐릭터 동작 상태
    public enum STATUS
    {
        IDLE,
        MOVE,
        ATTACK,
        DIE
    }

    //별도 보정 속성(외부 설정)
    public bool _IsDie;     //사망 유무

    //내부 속성
    private bool _IsAttack;         //공격 유무

    //히어로 정보
    [HeaderAttribute("- Hero Info -")]
    public DtoHero _HeroInfo;

    public LayerMask _TargetLayer;  //타겟 찾을 레이어 설정
    public STATUS _PLAYER_STATUS;
    [HideInInspector]
    public HUDInfo _HUD;

    //타겟
    [HeaderAttribute("- TARGET -")]
    public EnemyChildHumanoidNormal _Target;  //추적 타겟

    //기타
    private Animator _Anim;             //애니메이션
    private GameObject _GroupEnemy;      //몹 그룹오브젝트

    //기본이동
    [HeaderAttribute("- Config -")]
    public float _MoveSpeed = 3f;       //이동 스피드(외부 설정)
    public float _StopDistance = 1.5f;  //멈출 거리

    //몹 타겟 찾는 RAY(Vector3)
    private Vector3 _RaycastPos;

    //기타
    private string _LastAnimName = string.Empty;

    //
    //
    //유니티 함수
    //
    void Awake()
    {
        _Anim = GetComponent<Animator>();
        // AttachHud calls into this component, so a HUDInfo must be on the same GameObject.
        _HUD = GetComponent<HUDInfo>();
        _HeroInfo = new DtoHero();
        _GroupEnemy = GameObject.Find("GROUP_ENEMY");

        // The ray starts half a unit above the hero's pivot.
        _RaycastPos = transform.position;
        _RaycastPos.y += 0.5f;
    }


    // Use this for initialization
    void Start()
    {
        Init_Player();
    }

    // Update is called once per frame
    void Update()
    {
        _RaycastPos = transform.position;
        _RaycastPos.y += 0.5f;

        //몹 찾기
        Debug.DrawRay(_RaycastPos, transform.forward * 100f, Color.red);

        RaycastHit hit;
        // Searching stops while a target is held; FixedUpdate clears the target when it dies or is
        // out of range.
        if (_Target == null && Physics.Raycast(_RaycastPos, transform.forward, out hit, 100f, _TargetLayer))
        {
            // A hit only counts within _StopDistance of the hero's pivot. For example, with 1.5 an
            // enemy 4 units ahead is seen but ignored until the hero has run within 1.5.
            if (Vector3.Distance(transform.position, hit.transform.position) <= _StopDistance)
            {
                _Target = hit.transform.gameObject.GetComponent<EnemyChildHumanoidNormal>();
            }
        }
    }

    //일반 움직임
    void FixedUpdate()
    {
        //클리어...
        if (transform.position.x >= 45.0f)
        {
            // The finish is checked first, on world x. It is reached only if the hero's forward
            // points along +x, because movement uses Translate in local space.
            ChangePlayerStatus(1);
            Test01MN.instance.SceneLoad();
            return;
        }

        //타겟이 생성 되어있다면 타겟을 추적한다.
        if (_Target != null && Vector3.Distance(transform.position, _Target.transform.position) <= _StopDistance && _Target._EnemyBase._ES != EnemyBase.EnemyState.DIE)
        {
            //IDLE
            ChangePlayerStatus(1);

            // While engaged, status is reset to IDLE every step. The attack trigger fires only
            // once the Animator is back in Idle, so one attack starts per return to Idle rather
            // than one per step.
            if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE)
            {
                ChangePlayerStatus(3);
            }
        }
        //타겟이 없을때
        else
        {
            // Dropping a dead or distant target here lets Update search again.
            _Target = null;
            // Running restarts only from the Animator's Idle state, so after a target dies
            // mid-swing the hero waits until the attack clip has ended.
            if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE)
            {
                ChangePlayerStatus(2);
            }

            //RUN
            if (_PLAYER_STATUS == STATUS.MOVE)
            {
                // With speed 3 and a 0.02 s physics step, the hero moves 0.06 units per step.
                transform.Translate(Vector3.forward * _MoveSpeed * Time.fixedDeltaTime);
            }
        }
    }
    //
    //
    //일반 함수
    //

    /// <summary>
    /// 초기화
    /// </summary>
    public void Init_Player()
    {
        // Runs in Start, after every Awake, so Test01MN.instance is already set when AttachHud
        // uses it.
        AttachHud();

        ChangePlayerStatus(2);
    }

    /// <summary>
    /// IDLE
    /// </summary>
    public void AnimIdle()
    {
        _Anim.SetFloat("fRun", 0.0f);
    }

    /// <summary>
    /// 움직이기
    /// </summary>
    public void AnimMove()
    {
        _Anim.SetFloat("fRun", 1.0f);
    }

    /// <summary>
    /// 사망 처리
    /// </summary>
    public void AnimDie()
    {
        _Anim.SetTrigger("tDie");
    }

    /// <summary>
    /// 상태변경
    /// </summary>
    /// <param name="num"></param>
    /// 1.IDLE
    /// 2.MOVE
    /// 3.ATTACK
    /// 4.DIE
    public void ChangePlayerStatus(int num)
    {
        // 1 to 4 select idle, move, attack and die; other values leave status and Animator
        // unchanged.
        switch (num)
        {
            //IDLE
            case 1:
                _PLAYER_STATUS = STATUS.IDLE;
                AnimIdle();
                break;

            //MOVE
            case 2:
                _PLAYER_STATUS = STATUS.MOVE;
                AnimMove();
                break;

            //ATT
            case 3:
                _PLAYER_STATUS = STATUS.ATTACK;
                AnimIdle();
                // Attack sets fRun to 0 and then always uses attack number 1, the tAttack01
                // trigger.
                AttackNormal(1);
                break;

            //DIE
            case 4:
                _PLAYER_STATUS = STATUS.DIE;
                // _IsDie is set only here; nothing in this class clears it.
                _IsDie = true;
                AnimDie();
                break;
        }
    }

    /// <summary>
    /// ATT
    /// </summary>
    /// <param name="num"></param>
    void AttackNormal(int num)
    {
        _IsAttack = true;
        _PLAYER_STATUS = STATUS.ATTACK;

        // Numbers outside 1 to 8 keep this default trigger.
        string sAnimName = "tAttack01";

        switch (num)
        {
            case 1:
                sAnimName = "tAttack01";
                break;

            case 2:
                sAnimName = "Attack02";
                break;

            case 3:
                sAnimName = "Attack03";
                break;

            case 4:
                sAnimName = "Attack04";
                break;

            case 5:
                sAnimName = "Attack05";
                break;

            case 6:
                sAnimName = "Attack08";
                break;

            case 7:
                sAnimName = "Attack07";
                break;

            case 8:
                sAnimName = "Attack06";
                break;
        }
        // Remembered so AnimEventAttack can tell which attack the event came from.
        _LastAnimName = sAnimName;
        _Anim.SetTrigger(sAnimName);
    }

    //HUD 주입
    void AttachHud()
    {
        GameObject hudClone = Test01MN.instance.Get_PF_HUD();
        hudClone.transform.position = new Vector3(0f, 100f, 0f);
        // The clone gets a follower that tracks this transform with HUDInfo's offset. It is then
        // parented under GROUP_HUD_HP, which must exist or Find returns null and this throws.
        // Finally it is registered with HUDInfo, coloured green and filled with the hero's HP.
        hudClone.AddComponent<HUDFollowObject>();

        hudClone.GetComponent<HUDFollowObject>().setOffset(_HUD._Offset);
        hudClone.GetComponent<HUDFollowObject>().setTarget(transform);

        hudClone.transform.parent = GameObject.Find("GROUP_HUD_HP").transform;

        hudClone.transform.localRotation = Quaternion.Euler(0, 0, 0);

        _HUD.SetColor(Color.green);
        _HUD.setHUD(hudClone);

        _HUD.setHealth(_HeroInfo._HP);

        _HUD.ShowHideSprite(true);
    }

    /// <summary>
    /// Att 이벤트
    /// </summary>
    /// <param name="num"></param>
    public void AnimEventAttack(int num)
    {
        // Damage is dealt only when the last trigger was tAttack01 and the event passes exactly
        // 99999; any other number is ignored.
        if (_LastAnimName.Equals("tAttack01") == true && num == 99999)
        {

            if (_Target != null)
            {
                // A new DtoBullet is built per hit with fixed arguments; nothing lands if the
                // target was cleared before the event fired.
                DtoBullet bullet = new DtoBullet(1, 50L, false);
                _Target.TakeDamageOk(bullet);
            }
        }
    }

    //애님 이벤트
    public void AnimEvent(int num)
    {
        try
        {
            // Routed by SendMessage so the event reaches AnimEventAttack on any script of this
            // GameObject; exceptions are caught and dropped.
            this.gameObject.SendMessage("AnimEventAttack", num);
        }
        catch (System.Exception e)
        {
        }
        
    }

    //각각의 공격 이벤트
    public void AnimEvent2(int num)
    {
        try
        {
            // Forwards to AnimEventBuff the same way; this class defines no such method.
            this.gameObject.SendMessage("AnimEventBuff", num);
        }
        catch (System.Exception e)
        {
        }

    }
}
