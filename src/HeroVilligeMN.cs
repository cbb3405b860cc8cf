/*
 * Builds a village hero's stats and shows them on a spawned profile sprite. Init runs on Start and
 * spawns the profile. The village hero-info-update event, subscribed in Awake and removed in
 * OnDestroy, recomputes the stats and refreshes the profile. The stat order is: base attributes
 * for the saved level, then six equipment slots, then three skill buffs, then artifact buffs.
 */
using System;
using UnityEngine;

public class HeroVilligeMN : MonoBehaviour
{
    [Header("- CONFIG -")]
    public int _HeroType = 1;

    [Header("- HERO PROFILE -")]
    public GameObject _PF_HERO_PROFILE;
    private SpriteHeroProfile _HeroProfile;


    public DtoHero _HeroInfo;

    // ##### System Start ##### //
    void Awake()
    {
        EventManager.StartListening(EventManager.KEY_VILLAGE_HERO_INFO_UPDATE, UpdateHeroInfo2);
    }

    void OnDestroy()
    {
        try
        {
            // Any exception while unsubscribing is swallowed, so teardown of this object always
            // completes.
            EventManager.StopListening(EventManager.KEY_VILLAGE_HERO_INFO_UPDATE, UpdateHeroInfo2);
        }
        catch (Exception) { }


    }

    // Use this for initialization
    void Start()
    {
        Init();
    }
    // ##### System End ##### //

    public void Init()
    {
        // The player type must be set before UpdateHeroInfo, because that method reads the level
        // through _PlayerType before it replaces _HeroInfo.
        _HeroInfo._PlayerType = _HeroType;

        UpdateHeroInfo();

        GameObject objTmp = GameObject.Instantiate(_PF_HERO_PROFILE);
        objTmp.transform.SetParent(transform);
        objTmp.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        objTmp.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // The new profile receives this transform through SendMessage so it can follow the hero.
        objTmp.SendMessage("setTarget", transform);

        _HeroProfile = objTmp.GetComponent<SpriteHeroProfile>();
        _HeroProfile.InitProfile(_HeroInfo._Level, _HeroInfo._ATK);
    }


    // ##### System Start ##### //
    public void UpdateHeroInfo2()
    {
        UpdateHeroInfo();
        // Only the level and ATK are pushed to the profile; the other recomputed stats are not
        // shown there.
        _HeroProfile.InitProfile(_HeroInfo._Level, _HeroInfo._ATK);
    }

    public void UpdateHeroInfo()
    {
        // The level is read first because GetHeroAttr then returns a fresh DtoHero for it. That
        // replaces any earlier bonuses, so repeated calls do not stack them, and the player type
        // has to be restored afterward.
        _HeroInfo._Level = ManagerGame.instance.GetHeroLevel(_HeroInfo._PlayerType);

        _HeroInfo = LibHero.instance.GetHeroAttr(_HeroType, _HeroInfo._Level);
        _HeroInfo._PlayerType = _HeroType;

        // Slots 1 to 6 each add all five of their item's attribute id and value pairs.
        for (int i = 1; i <= 6; i++)
        {
            DtoInvenSlot itemSlotInfo = ManagerGame.instance.GetHeroItemSlot(_HeroInfo._PlayerType, i);
            LibHero.instance.AddHeroAttr(ref _HeroInfo, itemSlotInfo.ItemInfo.AttrId1, itemSlotInfo.ItemInfo.AttrValue1);
            LibHero.instance.AddHeroAttr(ref _HeroInfo, itemSlotInfo.ItemInfo.AttrId2, itemSlotInfo.ItemInfo.AttrValue2);
            LibHero.instance.AddHeroAttr(ref _HeroInfo, itemSlotInfo.ItemInfo.AttrId3, itemSlotInfo.ItemInfo.AttrValue3);
            LibHero.instance.AddHeroAttr(ref _HeroInfo, itemSlotInfo.ItemInfo.AttrId4, itemSlotInfo.ItemInfo.AttrValue4);
            LibHero.instance.AddHeroAttr(ref _HeroInfo, itemSlotInfo.ItemInfo.AttrId5, itemSlotInfo.ItemInfo.AttrValue5);
        }

        // 스킬로 인한 추가
        string skill_id = "ID_SKILL_ADD_STR";
        DtoSkill dtoSkill = LibSkill.instance.GetSkillInfo(skill_id);
        // The skill level is written into the shared skill info before GetSkillBuff, so the buff
        // reflects this hero's level. The long result is cast to int and added to STR, and INT and
        // AGT repeat the same pattern.
        int skill_lv = ManagerGame.instance.GetSkillLevel(_HeroInfo._PlayerType, skill_id);
        dtoSkill.Level = skill_lv;
        long skill_buff = dtoSkill.GetSkillBuff(_HeroInfo._PlayerType);
        _HeroInfo._STR += (int)skill_buff;

        skill_id = "ID_SKILL_ADD_INT";
        dtoSkill = LibSkill.instance.GetSkillInfo(skill_id);
        skill_lv = ManagerGame.instance.GetSkillLevel(_HeroInfo._PlayerType, skill_id);
        dtoSkill.Level = skill_lv;
        skill_buff = dtoSkill.GetSkillBuff(_HeroInfo._PlayerType);
        _HeroInfo._INT += (int)skill_buff;

        skill_id = "ID_SKILL_ADD_AGT";
        dtoSkill = LibSkill.instance.GetSkillInfo(skill_id);
        skill_lv = ManagerGame.instance.GetSkillLevel(_HeroInfo._PlayerType, skill_id);
        dtoSkill.Level = skill_lv;
        skill_buff = dtoSkill.GetSkillBuff(_HeroInfo._PlayerType);
        _HeroInfo._AGT += (int)skill_buff;

        // 스킬로 인한 추가임. 그런데 다른 유물도 영향을 미치도록 하면 재 계산.
        LibArtifact.instance.GetHeroBuff(1, ref _HeroInfo);

        // 재 계산 추가.
        LibHero.instance.GetHeroAttrReSum(ref _HeroInfo);

        // Artifact buff 2 runs after the re-sum, so whatever it changes is not folded into that
        // recalculation.
        LibArtifact.instance.GetHeroBuff(2, ref _HeroInfo); // 상업의 증표
    }
    // ##### System End ##### //
}
