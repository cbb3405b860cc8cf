using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PVE 플레이어 스킬 클래스
/// </summary>
public class PvePlayerSkillGroup : MonoBehaviour
{
    [Header("- Player -")]
    public PveHeroMN _Player;

    [Header("- TagSkillButton -")]
    public TagSkillButton[] _TagSkills;

    [Header("- UI -")]
    public GameObject _HeroDieCover;

    #region 스킬 기본 Function
    void Awake()
    {
        EventManager.StartListeningPm1(EventManager.KEY_HERO_DIE, CheckGameOver);
    }

    void OnDestroy()
    {
        try
        {
            EventManager.StopListeningPm1(EventManager.KEY_HERO_DIE, CheckGameOver);
        }
        catch { }

    }


    /// <summary>
    /// 스킬 초기화
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < _TagSkills.Length; i++)
        {
            _TagSkills[i].Init(_Player._ArrSkillId[i]);
        }
    }

    /// <summary>
    /// 스킬 버튼 누를 시
    /// </summary>
    /// <param name="skill"></param>
    public void OnBtnAction(DtoSkill skill)
    {
        //공격 도중이면 쿨링타임중이더라도 다음 스킬을 누를 경우 Ready상태로 변경하고 코루틴에서 쿨링후 바로 실행
        if (_Player._IsAttack && !_Player._LastAnimName.Equals("tAttack01"))
        {
            _TagSkills[skill.SkillActionNo - 1]._IsUseSkill = true;
            return;
        }

        if (_Player._PS == PveHeroMN.STATUS.DIE)
        {
            return;
        }
        //마나가 모잘라면 스킬 미작동
        if ((_Player._HeroInfo._MP - skill.Mana) < 0)
        {
            return;
        }
        //해당 스킬 소모시킴 (이벤트 날려 캐릭터의 MP UI바도 조정하기)
        _Player._HeroInfo._MP -= skill.Mana;
        EventManager.TriggerEventPm1(EventManager.KEY_HERO_PROFILE_UPDATE, _Player._HeroInfo);

        //스킬 시전 작동
        _Player.Anim_SkillAttack(skill.SkillActionNo);
        //해당 스킬 쿨타임 계산 작동
        _TagSkills[skill.SkillActionNo - 1].StartLoopCooltime();
    }

    /// <summary>
    /// 스킬 쿨다운 종료시
    /// </summary>
    /// <param name="skillActionNo"></param>
    public void CompleteSkillCooldown(int skillActionNo)
    {
        
    }

    /// <summary>
    /// 게임오버 체크
    /// </summary>
    /// <param name="param"></param>
    public void CheckGameOver(object param)
    {
        DtoHero hero = (DtoHero)param;
        if (hero._PlayerType == _Player._PlayerType)
        {
            _HeroDieCover.SetActive(true);
        }
        
    }


    #endregion
}
