/*
 * Drives the second test hero on the same plan as TstPlayer01, but it finishes at x 75 and reports
 * to Test02MN. Update looks ahead with a ray for an enemy within stopping distance. FixedUpdate
 * then runs, attacks or restarts the scene, reading the Animator's current state to decide when to
 * switch. Attack hits arrive as animation events relayed to AnimEventAttack, which damages the
 * held target. Init_Player here only starts the run.
 */
using UnityEngine;
using UnityEngine.UI;

public class TstPlayer02 : MonoBehaviour
{
    /// <summary>
    /// Matched against the full path hash of layer 0's current state, so the controller must have
    /// states at exactly these paths.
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
        // HUDInfo is read from the same GameObject; AttachHud depends on it.
        _HUD = GetComponent<HUDInfo>();
        _HeroInfo = new DtoHero();
        _GroupEnemy = GameObject.Find("GROUP_ENEMY");

        // Ray origin is 0.5 above the pivot; Update recomputes it every frame.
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
        // Only searches while no target is held, up to 100 units ahead on _TargetLayer.
        if (_Target == null && Physics.Raycast(_RaycastPos, transform.forward, out hit, 100f, _TargetLayer))
        {
            // The enemy is taken only when its pivot is within _StopDistance; farther hits are
            // ignored until the hero closes in.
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
        if (transform.position.x >= 75.0f)
        {
            // Past world x 75 the hero goes idle and Test02MN reloads the scene; the return skips
            // all movement this step.
            ChangePlayerStatus(1);
            Test02MN.instance.SceneLoad();
            return;
        }

        //타겟이 생성 되어있다면 타겟을 추적한다.
        if (_Target != null && Vector3.Distance(transform.position, _Target.transform.position) <= _StopDistance && _Target._EnemyBase._ES != EnemyBase.EnemyState.DIE)
        {
            //IDLE
            ChangePlayerStatus(1);

            // Status is forced to IDLE each step while in range. The attack trigger fires only
            // when the Animator has returned to Idle, giving one attack per cycle.
            if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE)
            {
                ChangePlayerStatus(3);
            }
        }
        //타겟이 없을때
        else
        {
            // Clearing here covers both a dead target and one left behind, so Update can search
            // again.
            _Target = null;
            // Switches to MOVE only once the Animator is in Idle, so any attack animation finishes
            // before the hero runs again.
            if (_Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE)
            {
                ChangePlayerStatus(2);
            }

            //RUN
            if (_PLAYER_STATUS == STATUS.MOVE)
            {
                // Local-space Translate at 3 units per second with a 0.02 s step moves the hero
                // 0.06 units per step.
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
        // Only sets MOVE; no HUD is attached for this hero here.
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
        // Accepts 1 to 4 for idle, move, attack and die; any other number changes nothing.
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
                // Attack zeroes fRun and always fires attack number 1.
                AttackNormal(1);
                break;

            //DIE
            case 4:
                _PLAYER_STATUS = STATUS.DIE;
                // _IsDie stays true once set; nothing in this class resets it.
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

        // Default trigger for numbers outside 1 to 8.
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
        // Stored for AnimEventAttack, which only acts after the tAttack01 trigger.
        _LastAnimName = sAnimName;
        _Anim.SetTrigger(sAnimName);
    }

    //HUD 주입
    void AttachHud()
    {
        // Takes the HUD prefab from Test01MN.instance, so a Test01MN must exist in the scene when
        // this runs.
        GameObject hudClone = Test01MN.instance.Get_PF_HUD();
        hudClone.transform.position = new Vector3(0f, 100f, 0f);
        hudClone.AddComponent<HUDFollowObject>();

        hudClone.GetComponent<HUDFollowObject>().setOffset(_HUD._Offset);
        hudClone.GetComponent<HUDFollowObject>().setTarget(transform);

        // GROUP_HUD_HP must exist in the scene, otherwise Find returns null and this line throws.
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
        // Only an event value of exactly 99999 after the tAttack01 trigger deals damage.
        if (_LastAnimName.Equals("tAttack01") == true && num == 99999)
        {

            if (_Target != null)
            {
                // Fixed arguments per hit; nothing happens if the target was cleared before the
                // event arrived.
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
            // Relays to AnimEventAttack on every script of this GameObject by SendMessage;
            // exceptions are swallowed.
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
            // Relays to AnimEventBuff the same way; no such method exists in this class.
            this.gameObject.SendMessage("AnimEventBuff", num);
        }
        catch (System.Exception e)
        {
        }

    }
}
