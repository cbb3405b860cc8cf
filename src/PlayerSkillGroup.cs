/*
 * Connects one hero's skill buttons to that hero's battle state. Init hands each TagSkillButton
 * the skill id at the same index in the player's _ArrSkillId; OnBtnAction either flags a press on
 * its button or spends mana and fires the skill, and a KEY_HERO_DIE listener shows the death cover
 * for this group's hero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSkillGroup : MonoBehaviour
{
    [Header("- Player -")]
    public HeroBattleMN _Player;
    [Header("- TagSkillButton -")]
    public TagSkillButton[] _TagSkills;
    [Header("- UI -")]
    public GameObject _HeroDieCover = null;

    void Awake()
    {
        EventManager.StartListeningPm1(EventManager.KEY_HERO_DIE, CheckGameOver);
    }
    void OnDestroy()
    {
        try { EventManager.StopListeningPm1(EventManager.KEY_HERO_DIE, CheckGameOver); } catch { }
    }
    public void Init()
    {
        // Requires _ArrSkillId to have at least as many entries as _TagSkills.
        for (int i = 0; i < _TagSkills.Length; i++)
        {
            _TagSkills[i].Init(_Player._ArrSkillId[i]);
        }
    }
    public void OnBtnAction(DtoSkill skill)
    {
        // While the hero is attacking with any animation other than tAttack01, the press is only
        // flagged on its button and no mana is spent now.
        if (_Player._IsAttack && _Player._LastAnimName.Equals("tAttack01") == false)
        {
            // SkillActionNo is 1-based: action 1 maps to _TagSkills[0].
            _TagSkills[skill.SkillActionNo - 1]._IsUseSkill = true;
        }
        else
        {
            if (_Player._PS == HeroBattleMN.STATUS.DIE)
            {
                return;
            }
            // Example: MP 30 and Mana 50 gives -20, so the press is ignored; MP equal to Mana is
            // allowed and leaves 0.
            if (_Player._HeroInfo._MP - skill.Mana < 0)
            {
                return;
            }
            _Player._HeroInfo._MP = _Player._HeroInfo._MP - skill.Mana;
            // SceneStageBattleUI listens for this event and redraws the hero's MP text and bar.
            EventManager.TriggerEventPm1(EventManager.KEY_HERO_PROFILE_UPDATE, _Player._HeroInfo);
            _Player.Anim_SkillAttack(skill.SkillActionNo);
            _TagSkills[skill.SkillActionNo - 1].StartLoopCooltime();
        }
    }
    public void CompleteSkillCooldown(int skillActionNo)
    {
    }

    public void CheckGameOver(object param)
    {
        DtoHero hero = (DtoHero)param;
        // Every group hears every hero's death, so only a matching player type shows this cover.
        if (hero._PlayerType == _Player._PlayerType)
        {
            _HeroDieCover.SetActive(true);
        }
    }
}
