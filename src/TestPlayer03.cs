/*
 * Controls one auto-battling hero. It walks forward, raycasts along its facing to pick an enemy
 * and attacks once that enemy is within _StopDistance, repeating until the enemy dies or leaves
 * range. Awake builds the hero data and subscribes to skill events; Start then loads level-1 stats
 * from LibHero, announces them to the profile UI, attaches a HUD and starts moving. FixedUpdate,
 * the attack methods and LoopCheckIdle share _PLAYER_STATUS, _IsAttack and _LastAnimName, and
 * LoopCheckIdle ends an attack once the animator is back in IDLE. Animation events deal area
 * damage, and incoming damage updates HP, the HUD and the profile UI.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ============================================================
/// - Scene : SceneTest03
/// - Character Control Class
/// ============================================================
/// </summary>
public class TestPlayer03 : MonoBehaviour
{
    // ================================================================================

    #region ANIM STATE

    // check current animator state ( CRC )
    // ex) if(_anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE)
    private static int ANIM_STATE_INFO_IDLE = Animator.StringToHash("Base Layer.IDLE");
    private static int ANIM_STATE_INFO_RUN = Animator.StringToHash("Base Layer.RUN");
    private static int ANIM_STATE_INFO_ATT_01 = Animator.StringToHash("Base Layer.1HAttack");

    #endregion

    #region PLAYER STATUS

    // player control status
    public enum STATUS
    {
        IDLE = 0,
        MOVE = 1,
        ATTACK = 2,
        DIE = 3
    }

    #endregion

    #region INSPECTOR ( CONFIG )

    [Header("- Config -")]
    public int _PlayerType = 1; // 플레이어 번호 ( 1 ~ 3 번 )
    public float _MoveSpeed = 3.0f;
    /// <summary>
    /// Distance at or below which the hero stops and attacks its target.
    /// </summary>
    public float _StopDistance = 1.5f;
    public bool _IsDie = false;
    /// <summary>
    /// True while an attack or skill animation is in progress. FixedUpdate starts no new attack
    /// while it is set, and LoopCheckIdle clears it.
    /// </summary>
    public bool _IsAttack = false;
    /// <summary>
    /// The last trigger set. It is used to reset a pending tAttack01 and to accept damage events
    /// only from the base attack.
    /// </summary>
    [HideInInspector] public string _LastAnimName = string.Empty;
    /// <summary>
    /// Only colliders on these layers can become targets.
    /// </summary>
    public LayerMask _TargetLayer;

    #endregion

    #region INSPECTOR ( PLAYER STATUS )

    public STATUS _PLAYER_STATUS;

    #endregion     

    #region INSPECTOR ( HERO INFO )

    [Header("- Hero Info -")]
    public DtoHero _HeroInfo;
    [HideInInspector] public HUDInfo _HUD;            // Hud  - don't touch

    #endregion

    #region INSPECTOR ( TARGET )

    [Header("- TARGET -")]
    public EnemyChildHumanoidNormal _Target;

    #endregion

    #region INSPECTOR ( INTERNAL )

    private Animator _Anim;
    private GameObject _GroupEnemy;
    /// <summary>
    /// Ray origin, 0.5 units above the pivot, recomputed every Update.
    /// </summary>
    private Vector3 _RaycastPos;
    private Coroutine _LoopCheckIdle;

    #endregion

    // ================================================================================

    #region INIT

    private void Awake()
    {
        this._Anim = this.GetComponent<Animator>();
        this._HUD = this.GetComponent<HUDInfo>();
        // Init_Player writes _Level into this object before UpdateHeroInfo replaces it, so it must
        // exist before Start.
        this._HeroInfo = new DtoHero();
        this._HeroInfo._PlayerType = this._PlayerType;
        this._GroupEnemy = GameObject.Find("GROUP_ENEMY");

        this._RaycastPos = this.transform.position;
        this._RaycastPos.y += 0.5f;

        // The UI's skill buttons raise this event through SceneTest03UI.OnBtnSkillPlayer1.
        EventManager.StartListeningPm1(EventManager.KEY_PLAYER_1_SKILL_01, this.AttackSkill);
    }

    private void OnDestroy()
    {
        try
        {
            EventManager.StopListeningPm1(EventManager.KEY_PLAYER_1_SKILL_01, this.AttackSkill);
        }
        catch (System.Exception) { }
    }

    // Use this for initialization
    private void Start()
    {
        this.Init_Player();
    }

    // Update is called once per frame
    private void Update()
    {
        this._RaycastPos = this.transform.position;
        this._RaycastPos.y += 0.5f;

        Debug.DrawRay(this._RaycastPos, this.transform.forward * 100f, Color.red);

        // A new target is sought only when there is none or the current one is dead. A hit also
        // sets the scene's war flag.
        if (this._Target == null || (this._Target != null && this._Target._EnemyBase._ES == EnemyBase.EnemyState.DIE))
        {
            RaycastHit oHit;
            if (Physics.Raycast(this._RaycastPos, this.transform.forward, out oHit, 100f, this._TargetLayer))
            {
                SceneTest03MN.instance._IsWar = true;
                this._Target = oHit.transform.gameObject.GetComponent<EnemyChildHumanoidNormal>();
            }
        }
    }

    private void FixedUpdate()
    {
        // Past x 90 the hero goes idle and asks SceneTest03MN to load a scene. Every later physics
        // step repeats this and skips the rest.
        if (this.transform.position.x >= 90)
        {
            this.ChangePlayerStatus(1);
            SceneTest03MN.instance.SceneLoad();
            return;
        }

        // Attack branch: the target exists, is within _StopDistance and is alive.
        if (this._Target != null && Vector3.Distance(this.transform.position, this._Target.transform.position) <= this._StopDistance && this._Target._EnemyBase._ES != EnemyBase.EnemyState.DIE)
        {
            if (this._IsAttack)
            {
                return;
            }

            // A new attack starts only from IDLE or RUN and only when not already attacking.
            // ChangePlayerStatus(3) triggers tAttack01, and LoopCheckIdle later sets status IDLE.
            // The next step here then attacks again if the target is still in range.
            if (this._Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == TestPlayer03.ANIM_STATE_INFO_IDLE || this._Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == TestPlayer03.ANIM_STATE_INFO_RUN)
            {
                if (this._PLAYER_STATUS != TestPlayer03.STATUS.ATTACK)
                {
                    this._PLAYER_STATUS = TestPlayer03.STATUS.ATTACK;
                    this.ChangePlayerStatus(3);
                }
            }
        }
        else
        {
            // Out of range, dead or missing: dropping the target lets Update raycast for a new
            // one.
            this._Target = null;

            // Clears a tAttack01 trigger that has not played yet, so no swing happens after the
            // target is gone.
            if (this._LastAnimName.Length > 0 && this._LastAnimName.Equals("tAttack01"))
            {
                this._Anim.ResetTrigger("tAttack01");
                this._LastAnimName = string.Empty;
            }

            if (this._Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == TestPlayer03.ANIM_STATE_INFO_IDLE)
            {
                this.ChangePlayerStatus(2);
            }

            // During any other animation, such as an attack or skill, the hero does not move.
            if (this._Anim.GetCurrentAnimatorStateInfo(0).fullPathHash != TestPlayer03.ANIM_STATE_INFO_IDLE && this._Anim.GetCurrentAnimatorStateInfo(0).fullPathHash != TestPlayer03.ANIM_STATE_INFO_RUN)
            {
                return;
            }

            if (this._PLAYER_STATUS == TestPlayer03.STATUS.MOVE)
            {
                this._IsAttack = false;

                if (this._LastAnimName.Equals("tAttack01"))
                {
                    this._Anim.ResetTrigger(this._LastAnimName);
                    this._LastAnimName = string.Empty;
                }

                // Moves along local forward; e.g. with _MoveSpeed 3 and a 0.02 s fixed step, that
                // is 0.06 units per step.
                this.transform.Translate(Vector3.forward * this._MoveSpeed * Time.fixedDeltaTime);
            }
        }
    }


    /// <summary>
    /// 플레이어 초기화
    /// </summary>
    public void Init_Player()
    {
        this._HeroInfo._Level = 1;
        this.UpdateHeroInfo();
        // SceneTest03UI.UiUpdateHeroProfile receives this to fill the hero's bars.
        EventManager.TriggerEventPm1(EventManager.KEY_HERO_PROFILE_UPDATE, this._HeroInfo);
        this.AttachHud();
        this.ChangePlayerStatus(2);
    }

    public void UpdateHeroInfo()
    {
        // The library result replaces _HeroInfo, so _PlayerType is set again afterwards; the
        // profile UI indexes its arrays by it.
        this._HeroInfo = LibHero.instance.GetHeroAttr(this._PlayerType, this._HeroInfo._Level);
        this._HeroInfo._PlayerType = this._PlayerType;
    }

    #endregion

    // ================================================================================

    #region ANIM CONTROLLER

    /// <summary>
    /// Animation Idle
    /// </summary>
    public void AnimIdle()
    {
        this._Anim.SetFloat("fRun", 0);
    }

    /// <summary>
    /// Animation Run
    /// </summary>
    public void AnimMove()
    {
        this._Anim.SetFloat("fRun", 1);
    }

    /// <summary>
    /// Animation Die
    /// </summary>
    public void AnimDie()
    {
        this._Anim.SetTrigger("tDie");
    }

    #endregion

    // ================================================================================

    #region PLAYER STATUS

    public void ChangePlayerStatus(int num)
    {

        // Codes are 1 idle, 2 move, 3 attack (stops running and triggers the base attack) and 4
        // die. Any other value changes nothing.
        switch (num)
        {
            case 1: this._PLAYER_STATUS = STATUS.IDLE; this.AnimIdle(); break;
            case 2: this._PLAYER_STATUS = STATUS.MOVE; this.AnimMove(); break;
            case 3: this._PLAYER_STATUS = STATUS.ATTACK; this.AnimIdle(); this.AttackNormal(1); break;
            case 4:
                this._PLAYER_STATUS = STATUS.DIE;
                this._IsDie = true;
                this.AnimDie();
                break;
        }
    }

    #endregion

    // ================================================================================

    #region CONTROL

    public void AttackSkill(object param)
    {
        int skillNo = (int)param;
        // Drops a queued base attack so it does not play after the skill.
        this._Anim.ResetTrigger("tAttack01");
        this._IsAttack = true;
        this._PLAYER_STATUS = STATUS.ATTACK;

        string skillAnimName = "tSkill01";

        // Skill numbers outside 1 to 4 fall back to tSkill01.
        switch (skillNo)
        {
            case 1: skillAnimName = "tSkill01"; break;
            case 2: skillAnimName = "tSkill02"; break;
            case 3: skillAnimName = "tSkill03"; break;
            case 4: skillAnimName = "tSkill04"; break;
        }

        this._LastAnimName = skillAnimName;
        this.AnimTrigger(skillAnimName);
        // The 0.2 s delay lets the animator leave IDLE first, because LoopCheckIdle ends an attack
        // as soon as it sees IDLE.
        this.Invoke("StartLoopCheckIdle", 0.2f);
    }

    private void AttackNormal(int num)
    {
        this._IsAttack = true;
        this._PLAYER_STATUS = STATUS.ATTACK;

        string attackAnimName = "tAttack01";

        switch (num)
        {
            case 1: attackAnimName = "tAttack01"; break;
            case 2: attackAnimName = "Attack02"; break;
            case 3: attackAnimName = "Attack03"; break;
            case 4: attackAnimName = "Attack04"; break;
            case 5: attackAnimName = "Attack05"; break;
            case 6: attackAnimName = "Attack08"; break;
            case 7: attackAnimName = "Attack07"; break;
            case 8: attackAnimName = "Attack06"; break;
        }

        this._LastAnimName = attackAnimName;
        this.AnimTrigger(attackAnimName);
        // Same reasoning as in AttackSkill, with a 0.1 s delay.
        this.Invoke("StartLoopCheckIdle", 0.1f);
    }

    /// <summary>
    /// 어태치
    /// </summary>
    private void AttachHud()
    {
        GameObject oGoHud = SceneTest03MN.instance.Get_PF_HUD();
        // Starts at height 100; HUDFollowObject is then given this hero and the HUDInfo offset.
        oGoHud.transform.position = new Vector3(0, 100, 0);
        oGoHud.AddComponent<HUDFollowObject>();
        oGoHud.GetComponent<HUDFollowObject>().setOffset(this._HUD._Offset);
        oGoHud.GetComponent<HUDFollowObject>().setTarget(this.transform);
        oGoHud.transform.parent = GameObject.Find("GROUP_HUD_HP").transform;
        oGoHud.transform.localRotation = Quaternion.Euler(0, 0, 0);
        this._HUD.SetColor(Color.green);
        this._HUD.setHUD(oGoHud);
        // The HP bar starts from the stats loaded by UpdateHeroInfo, so AttachHud must run after
        // it.
        this._HUD.setHealth(this._HeroInfo._HP);
        this._HUD.ShowHideSprite(true);
    }

    /// <summary>
    /// 데미지 전송
    /// </summary>
    public void AnimEventAttack(int num)
    {
        // Damage is dealt only for events carrying 99999 while the last trigger was the base
        // attack, so skill animations that send the same event deal none here.
        if (this._LastAnimName.Equals("tAttack01") && num == 99999)
        {
            int tempEnemyCount = this._GroupEnemy.transform.childCount;
            if (tempEnemyCount > 0)
            {
                foreach (EnemyBase tempEnemy in this._GroupEnemy.transform.GetComponentsInChildren<EnemyBase>())
                {
                    // Every living enemy under GROUP_ENEMY closer than 3 units is hit, each with
                    // its own DtoBullet built from the hero's ATK.
                    if (tempEnemy._ES != EnemyBase.EnemyState.DIE && Vector3.Distance(tempEnemy.gameObject.transform.position, this.transform.position) < 3.0f)
                    {
                        DtoBullet oDB = new DtoBullet(1, this._HeroInfo._ATK, false);
                        tempEnemy.gameObject.SendMessage("TakeDamageOk", oDB);
                    }
                }
            }
        }
    }

    private void StartLoopCheckIdle()
    {
        this.StopLoopCheckIdle();
        this._LoopCheckIdle = this.StartCoroutine(this.LoopCheckIdle());
    }

    private void StopLoopCheckIdle()
    {
        if (this._LoopCheckIdle != null)
            this.StopCoroutine(this._LoopCheckIdle);

        this._LoopCheckIdle = null;
    }

    IEnumerator LoopCheckIdle()
    {
        // Marks the attack as in progress. Polling every 0.1 s, the first IDLE state seen sets
        // status IDLE and ends the loop.
        this._IsAttack = true;

        while (this._IsAttack)
        {
            if (this._Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == TestPlayer03.ANIM_STATE_INFO_IDLE)
            {
                this.ChangePlayerStatus(1);
                this._IsAttack = false;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// 데미지 전송
    /// </summary>
    public void AnimEvent(int num)
    {
        try
        {
            // SendMessage reaches every component on this GameObject that has an
            // AnimEventAttack(int) method, including this class's own. Exceptions are ignored.
            this.gameObject.SendMessage("AnimEventAttack", num);
        }
        catch (System.Exception) { }
    }

    public void AnimEvent2(int num)
    {
        try
        {
            // Relays to any AnimEventBuff method on this GameObject's components; exceptions are
            // ignored.
            this.gameObject.SendMessage("AnimEventBuff", num);
        }
        catch (System.Exception) { }
    }

    /// <summary>
    /// 애니메이터 Trigger 세팅
    /// </summary>
    /// <param name="triggerName"></param>
    private void AnimTrigger(string triggerName)
    {
        // Clears every trigger parameter first so only triggerName is left pending.
        foreach (AnimatorControllerParameter param in this._Anim.parameters)
        {
            if (param.type == AnimatorControllerParameterType.Trigger)
            {
                this._Anim.ResetTrigger(param.name);
            }
        }

        this._Anim.SetTrigger(triggerName);
    }

    #endregion

    // ================================================================================

    #region CALLBACK
    /// <summary>
    /// Take Damage
    /// </summary>
    public void TakeDamage(long damage)
    {
        // A dead hero ignores further damage.
        if (this._PLAYER_STATUS == STATUS.DIE)
        {
            return;
        }

        this._HeroInfo._HP -= damage;
        this._HUD.DamageProcess(damage);

        // Example: HP 50 taking 80 drops to -30, is clamped to 0 and the hero dies, so the UI
        // shows 0/MaxHP.
        if (this._HeroInfo._HP <= 0)
        {
            this._HeroInfo._HP = 0;
            this.ChangePlayerStatus(4);
        }

        // Sent on every hit so the profile bars track HP.
        EventManager.TriggerEventPm1(EventManager.KEY_HERO_PROFILE_UPDATE, this._HeroInfo);
    }
    #endregion
}
