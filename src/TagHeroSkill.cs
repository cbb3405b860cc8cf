/*
 * Shows one skill of a hero with its level, name, effect text and level-up button, and spends a
 * hero skill point to raise it. Init stores the hero type, skill id and icon so later refreshes
 * can reuse them. OnBtnLevelup checks the points and the level cap against ManagerGame, then
 * updates the level. It then refreshes the parent SubPopupSkill and this tag and plays an effect
 * over the icon.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class TagHeroSkill : MonoBehaviour
{
    [Header("- CONFIG -")]
    public int _HeroType = 1;
    public DtoSkill _SkillInfo;
    private Sprite _IconSprite;
    

    [Header("- UI -")]
    public Text _TxtName;
    public Text _TxtLv;
    public Text _TxtInfo;
    public Button _BtnLevelup;
    public Image _Icon;

    #region Initialized

    //// UI Immediately update
    public void Init(int heroType, string skillId, Sprite icon)
    {
        _HeroType = heroType;
        _SkillInfo.SkillId = skillId;
        _IconSprite = icon;

        int skillLevel = ManagerGame.instance.GetSkillLevel(_HeroType, _SkillInfo.SkillId);
        _TxtLv.text = "LV " + skillLevel;

        string txtInfo = string.Empty;
        // The name and info texts come from terms built as SKILL/ plus the skill id plus _NAME or
        // _INFO.
        txtInfo = LocalizationManager.GetTermTranslation("SKILL/" + _SkillInfo.SkillId + "_NAME");
        _TxtName.text = txtInfo;

        // Effect text appears only from level 1 upward. The library entry gets the current level
        // so GetSkillBuff computes the buff for this hero type, which then fills the info format.
        if (skillLevel > 0)
        {
            DtoSkill dto = SceneMainMN.instance._LibSkill.GetSkillInfo(_SkillInfo.SkillId);
            dto.Level = skillLevel;
            long addValue = dto.GetSkillBuff(_HeroType);
            string skillInfo = string.Empty;
            skillInfo = LocalizationManager.GetTermTranslation("SKILL/" + _SkillInfo.SkillId + "_INFO");
            _TxtInfo.text = string.Format(skillInfo, addValue);
        }
        else
        {
            _TxtInfo.text = string.Empty;
        }

        _Icon.sprite = _IconSprite;

        _BtnLevelup.gameObject.SetActive(true);
        // Below the cap the button is enabled; at or above it, the button is hidden.
        if (skillLevel < ManagerGame.instance.MAX_SKILL_LEVEL)
        {
            _BtnLevelup.enabled = true;
        }
        else if (skillLevel >= ManagerGame.instance.MAX_SKILL_LEVEL)
        {
            _BtnLevelup.gameObject.SetActive(false);
        }
        else
        {
            _BtnLevelup.enabled = false;
        }

    }


    #endregion


    #region Button Action

    /// <summary>
    /// Skill lvelup
    /// </summary>
    public void OnBtnLevelup()
    {

        int heroSkillPoint = ManagerGame.instance.GetHeroSkillPoint(_HeroType);
        // Failed checks still call Init, so the tag shows the values currently held in
        // ManagerGame.
        if (heroSkillPoint <= 0)
        {
            ManageDialog.instance.DialogOk(LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_SKILL_POINT"));
            Init(_HeroType, _SkillInfo.SkillId, _IconSprite);
            return;
        }

        int heroSkillCurrentLevel = ManagerGame.instance.GetSkillLevel(_HeroType, _SkillInfo.SkillId);
        if (heroSkillCurrentLevel >= ManagerGame.instance.MAX_SKILL_LEVEL)
        {
            ManageDialog.instance.DialogOk(LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_MAX_LEVEL"));
            Init(_HeroType, _SkillInfo.SkillId, _IconSprite);
            return;
        }

        ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);

        // One skill point buys exactly one level.
        ManagerGame.instance.UseHeroSkillPoint(_HeroType);
        ManagerGame.instance.AddSkillLevel(_HeroType, _SkillInfo.SkillId, 1);

        GetComponentInParent<SubPopupSkill>().Init(_HeroType);
        Init(_HeroType, _SkillInfo.SkillId, _IconSprite);

        // The effect prefab comes from the parent SubPopupSkill; it is parented to the icon,
        // placed at local position (1,1,1) and scaled by 20.
        GameObject objEffect = Instantiate(GetComponentInParent<SubPopupSkill>()._PF_EFFECT);
        objEffect.transform.SetParent(_Icon.gameObject.transform);
        objEffect.transform.localPosition = Vector3.one;
        objEffect.transform.localScale = new Vector3(20.0f, 20.0f, 20.0f);
    }

    #endregion

}
