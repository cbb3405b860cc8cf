/*
 * A test controller for a hero's Animator. Two 0.1 s polling loops keep _PS in step with the IDLE
 * state, and while auto attack is on they trigger a base attack each time the hero is idle. UI
 * buttons call OnBtnClick to play movement, death, get-up, base attack or one of three skills by
 * number. Each trigger records _LastAnimName, and animation events call AnimEventAttack, which
 * spawns a skill's effect prefab only when the event name matches the skill last triggered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ============================================================
/// - Hero
/// - AR-138
/// ============================================================
/// </summary>
public class TestHeroMN04 : MonoBehaviour
{
    // ================================================================================

    #region INSPECTOR ( PREFAB )

    [Header("- PREFAB -")]
    public GameObject _PF_SKILL_BREATH;
    public GameObject _PF_SKILL_LIGHTNING_STORM;
    public GameObject _PF_SKILL_METEOR;
    #endregion

    // ================================================================================

    #region INSPECTOR ( CONFIG )

    [Header("- Config -")]
    public bool _IsAutoAttack = true;
    /// <summary>
    /// Name of the last attack or skill triggered; AnimEventAttack compares it with the event name
    /// so only that skill's effect spawns.
    /// </summary>
    private string _LastAnimName = string.Empty;

    #endregion

    // ================================================================================

    #region INSPECTOR ( ETC )

    [Header("- ETC-")]
    public Transform _POS_SKILL_FRONT;
    /// <summary>
    /// Aim point for skills 1 and 2, which read it in their animation events.
    /// </summary>
    public GameObject _Target;

    #endregion

    // ================================================================================

    #region INSPECTOR ( FOR ENGINE )

    private Animator _Anim;

    #endregion

    // ================================================================================


    #region STATUS

    // hero status
    public enum STATUS
    {
        IDLE = 0,
        MOVE = 1,
        ATTACK = 2,
        SKILL = 3,
        DIE = 4
    }

    public STATUS _PS;

    #endregion

    // ================================================================================

    #region ANIM STATE

    // check current animator state ( CRC )
    // ex) if(_anim.GetCurrentAnimatorStateInfo(0).fullPathHash == ANIM_STATE_INFO_IDLE)
    private static int ANIM_STATE_INFO_IDLE = Animator.StringToHash("Base Layer.IDLE");
    private static int ANIM_STATE_INFO_RUN = Animator.StringToHash("Base Layer.RUN");
    private static int ANIM_STATE_INFO_BASE_ATTACK_01 = Animator.StringToHash("Base Layer.BASE_ATTACK");
    private static int ANIM_STATE_INFO_SKILL_ATTACK_01 = Animator.StringToHash("Base Layer.SKILL_01");
    private static int ANIM_STATE_INFO_SKILL_ATTACK_02 = Animator.StringToHash("Base Layer.SKILL_02");
    private static int ANIM_STATE_INFO_SKILL_ATTACK_03 = Animator.StringToHash("Base Layer.SKILL_03");

    #endregion

    // ================================================================================

    #region INIT

    // Use this for initialization
    void Awake()
    {
        // Both loops started in Start read _Anim, so it is fetched here first.
        this._Anim = GetComponent<Animator>();
    }

    void Start()
    {
        this.StartCoroutine(this.LoopCheckAnimStatus());
        this.StartCoroutine(this.LoopAutoAttack());
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// On every 0.1 s check that finds layer 0 in IDLE while auto attack is on, this triggers a
    /// base attack. It cannot trigger again until the animator is back in IDLE.
    /// </summary>
    private IEnumerator LoopAutoAttack()
    {
        while (true)
        {
            if (this._IsAutoAttack && this._Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == TestHeroMN04.ANIM_STATE_INFO_IDLE)
            {
                this.Anim_BaseAttack();
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    private IEnumerator LoopCheckAnimStatus()
    {
        while (true)
        {
            // Waits first, then resets _PS to IDLE and fRun to 0 whenever layer 0 is in IDLE. This
            // undoes the ATTACK or SKILL status set by the trigger methods.
            yield return new WaitForSeconds(0.1f);

            if (this._Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == TestHeroMN04.ANIM_STATE_INFO_IDLE)
            {
                this.Anim_Idle();
            }
        }
    }

    #endregion

    #region ANIM
    private void Anim_Idle()
    {
        this._PS = STATUS.IDLE;
        this._Anim.SetInteger("fRun", 0);
    }

    private void Anim_Run()
    {
        this._Anim.SetInteger("fRun", 1);
        this._PS = STATUS.MOVE;
    }

    private void Anim_Die()
    {
        this._Anim.SetTrigger("tDie");
        this._PS = STATUS.DIE;
        this._Anim.SetInteger("fRun", 0);
    }

    /// <summary>
    /// Only fires the trigger; _PS keeps its previous value.
    /// </summary>
    private void Anim_Getup()
    {
        this._Anim.SetTrigger("tGetup");
    }

    private void Anim_BaseAttack()
    {
        this._Anim.SetTrigger("tBaseAttack");
        this._PS = STATUS.ATTACK;
        this._Anim.SetInteger("fRun", 0);
        this._LastAnimName = "BaseAttack";
    }

    private void Anim_SkillAttack(int skillNo)
    {
        // Numbers outside 1 to 3 set no trigger but still mark the hero as SKILL and stop running.
        switch (skillNo)
        {
            case 1:
                this._Anim.SetTrigger("tSkillAttack01");
                this._LastAnimName = "SkillAttack01";
                break;
            case 2:
                this._Anim.SetTrigger("tSkillAttack02");
                this._LastAnimName = "SkillAttack02";
                break;
            case 3:
                this._Anim.SetTrigger("tSkillAttack03");
                this._LastAnimName = "SkillAttack03";
                break;
        }

        this._PS = STATUS.SKILL;
        this._Anim.SetInteger("fRun", 0);
    }

    #endregion

    // ================================================================================

    public void OnBtnClick(int no)
    {
        // Button numbers map as follows: 1 idle, 2 run, 3 die, 4 get up, 5 base attack, 6 to 8
        // skills 1 to 3. Any other number does nothing.
        switch (no)
        {
            case 1: this.Anim_Idle(); break;
            case 2: this.Anim_Run(); break;
            case 3: this.Anim_Die(); break;
            case 4: this.Anim_Getup(); break;
            case 5: this.Anim_BaseAttack(); break;
            case 6: this.Anim_SkillAttack(1); break;
            case 7: this.Anim_SkillAttack(2); break;
            case 8: this.Anim_SkillAttack(3); break;
        }
    }

    /// <summary>
    /// 애니메이션 이벤트에 따른 데미지 처리
    /// 무기가 공통이기 때문에 Component는 동시에 작동을 할 수 없음
    /// 따라서 이벤트 매개변수를 이용함
    /// </summary>
    public void AnimEventAttack(string actionName)
    {   
        // The event name must match both the animation that fired and _LastAnimName. For example,
        // a SKILL_02 event that arrives after a later base attack spawns nothing.
        if (actionName.Equals("BaseAttack"))
        {
            // nothing
        }
        else if (this._LastAnimName.Equals("SkillAttack03") && actionName.Equals("SKILL_03"))          
        {
            GameObject temp = Instantiate(this._PF_SKILL_BREATH, this._POS_SKILL_FRONT.position, this._POS_SKILL_FRONT.rotation);
            // Parenting to _POS_SKILL_FRONT makes the effect follow that point, and zeroing
            // localPosition places it exactly on it.
            temp.transform.SetParent(this._POS_SKILL_FRONT);
            temp.transform.localPosition = new Vector3(0, 0, 0);
        }
        else if (this._LastAnimName.Equals("SkillAttack02") && actionName.Equals("SKILL_02"))
        {
            GameObject temp = Instantiate(this._PF_SKILL_LIGHTNING_STORM, this._POS_SKILL_FRONT.position, this._POS_SKILL_FRONT.rotation);
            temp.transform.SetParent(this._POS_SKILL_FRONT);
            temp.transform.localPosition = new Vector3(0, 0, 0);
            // The lightning effect receives the target's position as it is at spawn time.
            temp.SendMessage("Init", this._Target.transform.position);
        }
        else if (this._LastAnimName.Equals("SkillAttack01") && actionName.Equals("SKILL_01"))
        {
            GameObject temp = Instantiate(this._PF_SKILL_METEOR, this._POS_SKILL_FRONT.position, this._POS_SKILL_FRONT.rotation);
            temp.transform.SetParent(this._POS_SKILL_FRONT);
            // The meteor starts 5 units above the spawn point in local space and is sent the
            // target's Transform.
            temp.transform.localPosition = new Vector3(0, 5, 0);
            temp.SendMessage("FireProjectile", this._Target.transform);
        }
    }

    public void AnimEvent2(int num)
    {
    }
}
