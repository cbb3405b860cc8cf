/*
 * A skill button that loads its skill data, shows the hero's skill icon and fires the skill when
 * pressed while usable. A press sends the skill to the parent object and blocks further presses.
 * StartLoopCooltime then counts the cooldown down, re-enables the button and reports completion to
 * the parent. Meanwhile a once-per-second loop covers the button whenever the hero's MP is below
 * the skill's mana cost.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ============================================================
/// - Scene : TestSceneBattle
/// - Skill
/// ============================================================
/// </summary>
public class TagSkillButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    // ================================================================================

    #region INSPECTOR ( CONFIG )

    [Header("- Config -")]
    public DtoSkill _SkillInfo;
    /// <summary>
    /// Set on pointer down and cleared on pointer up, so holding one press cannot fire twice.
    /// </summary>
    public bool isClick;
    /// <summary>
    /// True only while the skill can fire; cleared on press and restored when the cooldown loop
    /// ends.
    /// </summary>
    public bool _IsUseSkill;

    #endregion

    #region INSPECTOR ( UI )

    [Header("- UI -")]
    public Image _IconSkill;
    public Image _IconCooltime;
    public Text _TxtCooltime;
    public GameObject _CoverMana;
    public Text _TxtMana;

    #endregion

    #region INSPECTOR ( FOR ENGINE )

    public bool OneClick = true;

    private float _NowCooltime;
    private Coroutine _LoopCooltime;
    private Coroutine _LoopManaCheck;
    private PlayerSkillGroup _PlayerSkillGroup;
    private PvePlayerSkillGroup _PvePlayerSkillGroup;

    #endregion

    // ================================================================================

    #region INIT

    public void Init(string skillId)
    {
        // SkillActionNo comes from the inspector data. It is saved before the library lookup
        // replaces _SkillInfo and then written back, since it picks the icon and identifies the
        // slot to the parent.
        int oSkillActionNo = this._SkillInfo.SkillActionNo;
        this._SkillInfo = LibSkill.instance.GetSkillInfo(skillId);
        this._SkillInfo.SkillActionNo = oSkillActionNo;

        this._PlayerSkillGroup = this.GetComponentInParent<PlayerSkillGroup>();
        this._PvePlayerSkillGroup = this.GetComponentInParent<PvePlayerSkillGroup>();
        int playerType = this.HeroInfo()._PlayerType;
        // Both indices are one-based, e.g. player type 1 with action 2 uses icon 1 of hero 0.
        this._IconSkill.sprite = LibHero.instance._ArrHeroList[playerType - 1]._ArrSkillIcon[oSkillActionNo - 1];
        this._IconCooltime.gameObject.SetActive(false);
        this._IsUseSkill = true;
        // Mana checking starts one second later, invoked by method name.
        this.Invoke("StartLoopManaCheck", 1.0f);
    }

    public void StartLoopCooltime()
    {
        this.StopLoopCooltime();
        this._LoopCooltime = this.StartCoroutine(this.LoopCooltime());
    }

    public void StopLoopCooltime()
    {
        if (this._LoopCooltime != null)
            this.StopCoroutine(this._LoopCooltime);

        this._LoopCooltime = null;
    }

    IEnumerator LoopCooltime()
    {
        float delayTime = 0.1f;
        this._NowCooltime = this._SkillInfo.CoolTime;
        this._IconCooltime.gameObject.SetActive(true);
        this._IsUseSkill = false;

        // Counts down in 0.1 s steps. For example, CoolTime 3 shows 3, 2.9 and so on, and the loop
        // ends once the value drops below zero, after roughly 3 seconds.
        while (this._NowCooltime >= 0f)
        {
            this._TxtCooltime.text = this._NowCooltime.ToString("##.#");
            this._NowCooltime -= delayTime;

            yield return new WaitForSeconds(delayTime);
        }

        this._IconCooltime.gameObject.SetActive(false);
        this._IsUseSkill = true;

        // Tells the parent which action slot has finished cooling down.
        transform.parent.gameObject.SendMessage("CompleteSkillCooldown", this._SkillInfo.SkillActionNo);
    }

    public void StartLoopManaCheck()
    {
        this.StopLoopManaCheck();
        this._LoopManaCheck = this.StartCoroutine(this.LoopManaCheck());
    }

    public void StopLoopManaCheck()
    {
        if (this._LoopManaCheck != null)
            this.StopCoroutine(this._LoopManaCheck);

        this._LoopManaCheck = null;
    }

    IEnumerator LoopManaCheck()
    {
        // The loop ends for good once the hero dies or HP reaches zero; nothing here restarts it.
        while (!this.IsHeroDie() && this.HeroInfo()._HP > 0)
        {
            if (this._SkillInfo.Mana > this.HeroInfo()._MP)
            {
                this._CoverMana.SetActive(true);
                // Shows current MP over the cost, e.g. MP 30 with cost 50 shows 30/50.
                this._TxtMana.text = this.HeroInfo()._MP + "/" + this._SkillInfo.Mana;
            }
            else
            {
                this._CoverMana.SetActive(false);
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    // 스테이지는 PlayerSkillGroup, PVE 는 PvePlayerSkillGroup 아래에 놓인다.
    DtoHero HeroInfo()
    {
        return this._PvePlayerSkillGroup != null ? this._PvePlayerSkillGroup._Player._HeroInfo : this._PlayerSkillGroup._Player._HeroInfo;
    }

    bool IsHeroDie()
    {
        // Uses the same group choice as HeroInfo, so the DIE value compared comes from that
        // group's hero type.
        return this._PvePlayerSkillGroup != null ? this._PvePlayerSkillGroup._Player._PS == PveHeroMN.STATUS.DIE : this._PlayerSkillGroup._Player._PS == HeroBattleMN.STATUS.DIE;
    }

    #endregion

    // ================================================================================

    #region ACTION

    public void OnBtnAction()
    {
        this.gameObject.transform.parent.gameObject.SendMessage("OnBtnAction", this._SkillInfo);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Fires only when no press is held and the skill is usable. Clearing _IsUseSkill here
        // keeps the button locked until the cooldown loop finishes.
        if (!this.isClick && this._IsUseSkill == true)
        {
            this.isClick = true;
            this._IsUseSkill = false;
            this.OnBtnAction();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        this.isClick = false;
        this.OneClick = true;
    }

    #endregion
}
