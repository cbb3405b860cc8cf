/*
 * Shows one hero's equipment and inventory in a Unity popup and moves items between the two
 * through ManagerGame. Init sizes the scroll content and builds one inventory slot object per slot
 * number under _GROUP_CONTENT, or re-initializes them if they already exist. It then initializes
 * the hero equipment slots and recomputes the displayed stats. The equip, release, dismantle and
 * align handlers change ManagerGame's slot data first and then re-run the slot Init calls,
 * UpdateHeroAttr and UiUpdateInvenCnt so the UI reads the new state. _HeroType must be 1 or more
 * before Init, because it indexes the hero list at _HeroType - 1; ChangeHero sets it and calls
 * Init in that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupHeroWeapon : MonoBehaviour
{
    #region Field
    /// <summary>
    /// _HeroType is the hero currently shown; OnDisable resets it to 0, so it must be set again
    /// through ChangeHero before the next Init.
    /// </summary>
    [Header("- CONFIG -")]
    public int _HeroType = 0;

    [Header("- UI -")]
    public Image _PicHero = null;
    public Text _TxtHeroLv = null;
    public Text _TxtHeroAttrStr = null;
    public Text _TxtHeroAttrInt = null;
    public Text _TxtHeroAttrAgt = null;
    public Text _TxtHeroAttrHP = null;
    public Text _TxtHeroAttrMP = null;
    public Text _TxtHeroAttrLucky = null;
    public Text _TxtHeroAttrCriticalRate = null;
    public Text _TxtHeroAttrCriticalDamage = null;
    public Text _TxtHeroAttack = null;
    public Text _TxtHeroArmor = null;
    public Text _TxtInvenCnt = null;

    public Button _BtnInvenAlign = null;

    [Header("- TAG SLOT -")]
    public GameObject _PF_TAG_SLOT = null;

    [Header("- INVENTORY CONTENT -")]
    public GameObject _GROUP_CONTENT = null;

    [Header("- Sub Popup-")]
    public SubPopupItemInfo _SubPopupItemInfo = null;

    /// <summary>
    /// Array index i shows hero slot number i + 1; the equip and release handlers use indices 0 to
    /// 4 for item kinds "01" to "05" and index 5 for weapons.
    /// </summary>
    [Header("- Hero Slot -")]
    public TagInvenSlot[] _ArrHeroSlot = null;

    [Header("- Test View -")]
    public int _TotInvenUseCnt = 0; // 인벤토리 아이템 사용 개수 합산
    public int _InvenTabType = 1; // 1:All, 2:장비, 3:소모품

    #endregion


    #region Main

    /// <summary>
    /// Runs whenever the popup deactivates, including from ClosePopup, and destroys every inventory
    /// slot object, so the next Init takes its creation branch instead of reusing stale children.
    /// </summary>
    private void OnDisable()
    {
        _HeroType = 0;
        _BtnInvenAlign.enabled = true; // LoopCheckBtnEnable stops with the popup
        // 기존 컨텐츠 삭제
        if (_GROUP_CONTENT.transform.childCount > 0)
        {
            for (int i = _GROUP_CONTENT.transform.childCount - 1; i >= 0; i--)
            {
                Destroy(_GROUP_CONTENT.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Builds or refreshes the whole popup for _HeroType, in this order: hero picture, content
    /// height, inventory slots, used count, hero slots, then stats.
    /// </summary>
    public void Init()
    {
        // 프리팹 설정
        _PicHero.sprite = SceneMainMN.instance._LibHero._ArrHeroList[_HeroType - 1]._PicHero;

        // 현재 챕터에 따른 최대 인벤 개수 정보
        _TotInvenUseCnt = 0;
        // Uses the larger of the normal and war-tutorial limits, so slots granted by the tutorial
        // still get slot objects.
        int maxInvenCnt = ManagerGame.instance.GetMaxInvenCnt();
        int maxWarInvenCnt = ManagerGame.instance.GetMaxWarInvenCnt();
        if (maxWarInvenCnt > maxInvenCnt) // 워 튜토리얼은 한시적이라 원복 처리
        {
            maxInvenCnt = maxWarInvenCnt;
        }

        // ScrollView Content Size 계산
        int max_row = maxInvenCnt / 5;
        // Rows hold 5 slots each, rounded up; for example, 23 slots give 23 / 5 = 4 plus one row
        // for the remainder of 3, so 5 rows and a content height of 5 * 110 = 550.
        if (maxInvenCnt % 5 > 0)
        {
            max_row++;
        }
        int content_sizeY = max_row * 110;
        RectTransform r_rect = _GROUP_CONTENT.GetComponent<RectTransform>();
        // The x of sizeDelta is 0, so the content's width follows its anchors and only the height
        // is set.
        r_rect.sizeDelta = new Vector2(0, content_sizeY);

        // 기존 컨텐츠가 있으면 갱신
        if (_GROUP_CONTENT.transform.childCount > 0)
        {
            // Existing children are re-initialized in place by their position; no slot objects are
            // added or removed on this path.
            UpdateInventory();
        }
        // 기존 컨텐츠가 삭제되어있는 상태
        else
        {
            // 최대 인벤 개수만큼
            for (int i = 1; i <= maxInvenCnt; i++)
            {
                // Slot numbers start at 1, so the i-th created child gets slot number i, matching
                // the numbering UpdateInventory assumes from child order.
                GameObject obj_tag_slot = Instantiate(_PF_TAG_SLOT);
                obj_tag_slot.transform.SetParent(_GROUP_CONTENT.transform);
                // SetParent keeps the world transform by default, so scale and local position are
                // reset afterwards to sit cleanly inside the layout.
                obj_tag_slot.transform.localScale = new Vector3(1f, 1f, 1f);
                obj_tag_slot.transform.localPosition = new Vector3(0f, 0f, 0f);
                TagInvenSlot tag_inven_slot = obj_tag_slot.GetComponent<TagInvenSlot>();

                // Depth2: slot_no
                tag_inven_slot.Init(1, i);
            }
        }

        UiUpdateInvenCnt();

        // 영웅 슬롯 장착
        for (int i = 0; i < _ArrHeroSlot.Length; i++)
        {
            // Hero slots pass 2 as the first Init argument, where inventory slots pass 1, and take
            // slot numbers 1 to the array length.
            _ArrHeroSlot[i].Init(2, i + 1);
        }

        // 영웅 기본 정보
        UpdateHeroAttr();
    }

    /// <summary>
    /// Counts the slot objects whose ManagerGame entry has SlotNo above 0 and shows that count over
    /// the normal limit, not the war limit; for example, 18 filled of 20 shows "18/20".
    /// </summary>
    public void UiUpdateInvenCnt()
    {
        TagInvenSlot[] arrSlot = _GROUP_CONTENT.GetComponentsInChildren<TagInvenSlot>();
        _TotInvenUseCnt = 0;
        for (int i = 0; i < arrSlot.Length; i++)
        {
            int slot_no = arrSlot[i]._InvenSlot.SlotNo;
            if (ManagerGame.instance.GetInvenItemSlot(slot_no).SlotNo > 0)
            {
                ++_TotInvenUseCnt;
            }
        }
        _TxtInvenCnt.text = _TotInvenUseCnt + "/" + ManagerGame.instance.GetMaxInvenCnt();
        // Once the used count fits within the normal limit, the war-tutorial limit is set to 0, so
        // later Init and align calls fall back to the normal limit.
        if (_TotInvenUseCnt <= ManagerGame.instance.GetMaxInvenCnt())
        {
            // 인벤한계치가 되면, 튜토리얼 워 인벤 한계는 사라진다!
            ManagerGame.instance.SetMaxWarInvenCnt(0);
        }
    }

    /// <summary>
    /// Rebuilds the hero's stats from scratch each call, so repeated calls do not stack buffs; each
    /// later step adds onto the same dtoHero.
    /// </summary>
    public void UpdateHeroAttr()
    {
        // 영웅 레벨
        int hero_lv = ManagerGame.instance.GetHeroLevel(_HeroType);

        // 영웅 장비 스탯 합산
        // Summary: 기본 Attr 설정, 장비에 의한 버프, 스킬에 의한 버프, 장신구에 의한 버프 (재합산)
        DtoHero dtoHero = SceneMainMN.instance._LibHero.GetHeroAttr(_HeroType, hero_lv); // 기본 Attr 설정
        // Every hero slot contributes five attribute id/value pairs from its item, whatever slot
        // it is.
        for (int i = 0; i < _ArrHeroSlot.Length; i++) // 장비에 의한 버프
        {
            LibHero.instance.AddHeroAttr(ref dtoHero, _ArrHeroSlot[i]._InvenSlot.ItemInfo.AttrId1, _ArrHeroSlot[i]._InvenSlot.ItemInfo.AttrValue1);
            LibHero.instance.AddHeroAttr(ref dtoHero, _ArrHeroSlot[i]._InvenSlot.ItemInfo.AttrId2, _ArrHeroSlot[i]._InvenSlot.ItemInfo.AttrValue2);
            LibHero.instance.AddHeroAttr(ref dtoHero, _ArrHeroSlot[i]._InvenSlot.ItemInfo.AttrId3, _ArrHeroSlot[i]._InvenSlot.ItemInfo.AttrValue3);
            LibHero.instance.AddHeroAttr(ref dtoHero, _ArrHeroSlot[i]._InvenSlot.ItemInfo.AttrId4, _ArrHeroSlot[i]._InvenSlot.ItemInfo.AttrValue4);
            LibHero.instance.AddHeroAttr(ref dtoHero, _ArrHeroSlot[i]._InvenSlot.ItemInfo.AttrId5, _ArrHeroSlot[i]._InvenSlot.ItemInfo.AttrValue5);
        }

        // 스킬 버프
        string skillId = "ID_SKILL_ADD_STR"; // STR 증가
        // Each of the three skill buffs uses the hero's own level for that skill; the buff comes
        // back as a long and is truncated to int before it is added.
        DtoSkill skill = SceneMainMN.instance._LibSkill.GetSkillInfo(skillId);
        int skillLevel = ManagerGame.instance.GetSkillLevel(_HeroType, skillId);
        skill.Level = skillLevel;
        long buff = skill.GetSkillBuff(_HeroType);
        dtoHero._STR += (int)buff;

        skillId = "ID_SKILL_ADD_INT"; // INT 증가
        skill = SceneMainMN.instance._LibSkill.GetSkillInfo(skillId);
        skillLevel = ManagerGame.instance.GetSkillLevel(_HeroType, skillId);
        skill.Level = skillLevel;
        buff = skill.GetSkillBuff(_HeroType);
        dtoHero._INT += (int)buff;

        skillId = "ID_SKILL_ADD_AGT"; // AGT 증가
        skill = SceneMainMN.instance._LibSkill.GetSkillInfo(skillId);
        skillLevel = ManagerGame.instance.GetSkillLevel(_HeroType, skillId);
        skill.Level = skillLevel;
        buff = skill.GetSkillBuff(_HeroType);
        dtoHero._AGT += (int)buff;

        // 장신구 버프
        SceneMainMN.instance._LibArtifact.GetHeroBuff(1, ref dtoHero); // 장신구 기본 버프
        // The re-sum runs after the first artifact buff and before the second, so the artifact
        // buff of type 2 is applied on top of the re-summed values.
        SceneMainMN.instance._LibHero.GetHeroAttrReSum(ref dtoHero); // 장비에 버프 후 재합산
        SceneMainMN.instance._LibArtifact.GetHeroBuff(2, ref dtoHero); // 장신구 직업 버프

        // UI
        _TxtHeroAttrStr.text = dtoHero._STR.ToString();
        _TxtHeroAttrInt.text = dtoHero._INT.ToString();
        _TxtHeroAttrAgt.text = dtoHero._AGT.ToString();
        _TxtHeroAttrHP.text = dtoHero._HP.ToString();
        _TxtHeroAttrMP.text = dtoHero._MP.ToString();
        _TxtHeroAttrLucky.text = dtoHero._LUK.ToString();
        _TxtHeroAttrCriticalRate.text = dtoHero._CriticalPercent.ToString();
        _TxtHeroAttrCriticalDamage.text = dtoHero._CriticalDamage.ToString();
        _TxtHeroArmor.text = dtoHero._DEF.ToString();
        _TxtHeroLv.text = "Lv." + dtoHero._Level;
        // Appends " (MAX)" when the level reaches or passes ManagerGame's cap.
        if (dtoHero._Level >= ManagerGame.instance.MAX_HERO_LEVEL)
        {
            _TxtHeroLv.text += " (MAX)";
        }
        _TxtHeroAttack.text = dtoHero._ATK.ToString();
    }

    /// <summary>
    /// Re-initializes each existing child as inventory slot number position + 1, so it relies on
    /// the children keeping the order Init created them in.
    /// </summary>
    public void UpdateInventory()
    {
        int maxInvenCnt = _GROUP_CONTENT.transform.childCount; // every slot Init made, the war tutorial's extra ones too
        if (_GROUP_CONTENT.transform.childCount > 0)
        {
            for (int i = 1; i <= maxInvenCnt; i++)
            {
                GameObject obj_tag_slot = _GROUP_CONTENT.transform.GetChild(i - 1).gameObject;                
                TagInvenSlot tag_inven_slot = obj_tag_slot.GetComponent<TagInvenSlot>();

                // Depth2: slot_no
                tag_inven_slot.Init(1, i);
            }
        }
    }

    // 상세 정보 보기
    public void ShowItemInfo(TagInvenSlot tagSlot)
    {       
        // 서브팝업 상세정보
        _SubPopupItemInfo.OpenPopup(tagSlot);
    }

    // 장비 착용
    public void ChangeHeroEquip(DtoInvenSlot slot)
    {
        // The item id is split into parts: a first part of "W" selects the weapon slot (hero slot
        // 6); otherwise the third part "01" to "05" selects hero slots 1 to 5. An id that matches
        // none of these equips nothing, but the stats and inventory are still refreshed.
        string[] splits = Utils.GetStringSplit(slot.ItemInfo.ItemId);
        if (splits[0].Equals("W"))
        {
            // 무기(총) 장착중이냐?
            if (_ArrHeroSlot[5]._InvenSlot.SlotNo > 0)
            {
                // 착용 장비 <-> 인벤에 위치
                ManagerGame.instance.SetInvenItemSlot(slot.SlotNo, _ArrHeroSlot[5]._InvenSlot);
            }
            else // 아이템이 비어있으니 공란 표시
            {
                // With no item worn, the inventory slot the new item came from is emptied;
                // otherwise the worn item takes that same slot, so the exchange needs no free
                // space.
                ManagerGame.instance.SetInvenItemSlot(slot.SlotNo, null);
            }
            // The weapon branch sets InvenType to 2 on the incoming item before storing it on the
            // hero.
            slot.InvenType = 2;
            // 영웅에 착용
            ManagerGame.instance.SetHeroItemSlot(_HeroType, 6, slot);
            _ArrHeroSlot[5].Init(2, 6);
        }
        else if (splits[2].Equals("01"))
        {
            // 갑옷 장착중이냐?
            if (_ArrHeroSlot[0]._InvenSlot.SlotNo > 0)
            {
                // 착용 장비 <-> 인벤에 위치
                ManagerGame.instance.SetInvenItemSlot(slot.SlotNo, _ArrHeroSlot[0]._InvenSlot);
            }
            else // 아이템이 비어있으니 공란 표시
            {
                ManagerGame.instance.SetInvenItemSlot(slot.SlotNo, null);
            }
            // 영웅에 착용
            ManagerGame.instance.SetHeroItemSlot(_HeroType, 1, slot);
            _ArrHeroSlot[0].Init(2, 1);
        }
        else if (splits[2].Equals("02"))
        {
            // 헬멧 장착중이냐?
            if (_ArrHeroSlot[1]._InvenSlot.SlotNo > 0)
            {
                // 착용 장비 <-> 인벤에 위치
                ManagerGame.instance.SetInvenItemSlot(slot.SlotNo, _ArrHeroSlot[1]._InvenSlot);
            }
            else // 아이템이 비어있으니 공란 표시
            {
                ManagerGame.instance.SetInvenItemSlot(slot.SlotNo, null);
            }
            // 영웅에 착용
            ManagerGame.instance.SetHeroItemSlot(_HeroType, 2, slot);
            _ArrHeroSlot[1].Init(2, 2);
        }
        else if (splits[2].Equals("03"))
        {
            // 신발 장착중이냐?
            if (_ArrHeroSlot[2]._InvenSlot.SlotNo > 0)
            {
                // 착용 장비 <-> 인벤에 위치
                ManagerGame.instance.SetInvenItemSlot(slot.SlotNo, _ArrHeroSlot[2]._InvenSlot);
            }
            else // 아이템이 비어있으니 공란 표시
            {
                ManagerGame.instance.SetInvenItemSlot(slot.SlotNo, null);
            }
            // 영웅에 착용
            ManagerGame.instance.SetHeroItemSlot(_HeroType, 3, slot);
            _ArrHeroSlot[2].Init(2, 3);
        }
        else if (splits[2].Equals("04"))
        {
            // 장신구1 장착중이냐?
            if (_ArrHeroSlot[3]._InvenSlot.SlotNo > 0)
            {
                // 착용 장비 <-> 인벤에 위치
                ManagerGame.instance.SetInvenItemSlot(slot.SlotNo, _ArrHeroSlot[3]._InvenSlot);
            }
            else // 아이템이 비어있으니 공란 표시
            {
                ManagerGame.instance.SetInvenItemSlot(slot.SlotNo, null);
            }
            // 영웅에 착용
            ManagerGame.instance.SetHeroItemSlot(_HeroType, 4, slot);
            _ArrHeroSlot[3].Init(2, 4);
        }
        else if (splits[2].Equals("05"))
        {
            // 장신구2 장착중이냐?
            if (_ArrHeroSlot[4]._InvenSlot.SlotNo > 0)
            {
                // 착용 장비 <-> 인벤에 위치
                ManagerGame.instance.SetInvenItemSlot(slot.SlotNo, _ArrHeroSlot[4]._InvenSlot);
            }
            else // 아이템이 비어있으니 공란 표시
            {
                ManagerGame.instance.SetInvenItemSlot(slot.SlotNo, null);
            }
            // 영웅에 착용
            ManagerGame.instance.SetHeroItemSlot(_HeroType, 5, slot);
            _ArrHeroSlot[4].Init(2, 5);
        }

        // 영웅 기본 정보
        UpdateHeroAttr();

        // 인벤 재설정
        UpdateInventory();
        UiUpdateInvenCnt();
    }

    // 장비 해제
    public void ReleaseHeroEquip(DtoInvenSlot slot)
    {
        // 영웅 TO 인벤 갈곳이 있는지
        bool isBlank = false;
        // Only the normal limit is searched for an empty entry (SlotNo 0); if none is free, the
        // inventory-full dialog is shown and nothing changes.
        int maxInvenCnt = ManagerGame.instance.GetMaxInvenCnt();
        for (int i = 1; i <= maxInvenCnt; i++)
        {
            DtoInvenSlot invenSlot = ManagerGame.instance.GetInvenItemSlot(i);
            if (invenSlot.SlotNo == 0)
            {
                isBlank = true;
                break;
            }
        }
        if (!isBlank)
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INVEN_FULL", true, 0, true, false, null, null));
            return;
        }

        // The passed slot only picks which hero slot to empty; the item actually moved to the
        // inventory is the one that hero slot object holds.
        string[] splits = Utils.GetStringSplit(slot.ItemInfo.ItemId);
        if (splits[0].Equals("W"))
        {
            // 착용 장비 -> 인벤에 위치
            ManagerGame.instance.AddInvenSlot(_ArrHeroSlot[5]._InvenSlot);
 
            // 영웅에서 해제
            ManagerGame.instance.SetHeroItemSlot(_HeroType, 6, null);
            _ArrHeroSlot[5].Init(2, 6);
            
            // 인벤 재설정
            UpdateInventory();
        }
        else if (splits[2].Equals("01"))
        {
            // 착용 장비 -> 인벤에 위치
            ManagerGame.instance.AddInvenSlot(_ArrHeroSlot[0]._InvenSlot);

            // 영웅에서 해제
            ManagerGame.instance.SetHeroItemSlot(_HeroType, 1, null);
            _ArrHeroSlot[0].Init(2, 1);

            // 인벤 재설정
            UpdateInventory();
        }
        else if (splits[2].Equals("02"))
        {
            // 착용 장비 -> 인벤에 위치
            ManagerGame.instance.AddInvenSlot(_ArrHeroSlot[1]._InvenSlot);

            // 영웅에서 해제
            ManagerGame.instance.SetHeroItemSlot(_HeroType, 2, null);
            _ArrHeroSlot[1].Init(2, 2);

            // 인벤 재설정
            UpdateInventory();
        }
        else if (splits[2].Equals("03"))
        {
            // 착용 장비 -> 인벤에 위치
            ManagerGame.instance.AddInvenSlot(_ArrHeroSlot[2]._InvenSlot);

            // 영웅에서 해제
            ManagerGame.instance.SetHeroItemSlot(_HeroType, 3, null);
            _ArrHeroSlot[2].Init(2, 3);

            // 인벤 재설정
            UpdateInventory();
        }
        else if (splits[2].Equals("04"))
        {
            // 착용 장비 -> 인벤에 위치
            ManagerGame.instance.AddInvenSlot(_ArrHeroSlot[3]._InvenSlot);

            // 영웅에서 해제
            ManagerGame.instance.SetHeroItemSlot(_HeroType, 4, null);
            _ArrHeroSlot[3].Init(2, 4);

            // 인벤 재설정
            UpdateInventory();
        }
        else if (splits[2].Equals("05"))
        {
            // 착용 장비 -> 인벤에 위치
            ManagerGame.instance.AddInvenSlot(_ArrHeroSlot[4]._InvenSlot);

            // 영웅에서 해제
            ManagerGame.instance.SetHeroItemSlot(_HeroType, 5, null);
            _ArrHeroSlot[4].Init(2, 5);

            // 인벤 재설정
            UpdateInventory();
        }

        // 영웅 기본 정보
        UpdateHeroAttr();

        UiUpdateInvenCnt();
    }

    public void OpenPopup()
    {
        gameObject.SetActive(true);
    }

    public void ClosePopup()
    {
        // 기존 컨텐츠 삭제
        if (_GROUP_CONTENT.transform.childCount > 0)
        {
            for (int i = _GROUP_CONTENT.transform.childCount - 1; i >= 0; i--)
            {
                Destroy(_GROUP_CONTENT.transform.GetChild(i).gameObject);
            }
        }
        gameObject.SetActive(false);
    }

    #endregion


    #region Events

    public void OnBtnClose()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);
        ClosePopup();
    }

    public void ChangeHero(int type)
    {
        _HeroType = type;
        Init();
    }

    #endregion

    #region Custom

    // 인벤 탭 이벤트 처리
    public void ChangeTabInven(int type)
    {
        _InvenTabType = type;

        // Counts down over all children, hides each one, then shows it again only for tab 1 (all),
        // tab 2 with a "W" id prefix, or tab 3 with a "D" prefix.
        int cnt = _GROUP_CONTENT.transform.childCount;
        for (int i = cnt - 1; i >= 0; i--)
        {
            GameObject obj = _GROUP_CONTENT.transform.GetChild(i).gameObject;
            TagInvenSlot t_slot = obj.GetComponent<TagInvenSlot>();
            string item_id = t_slot._InvenSlot.ItemInfo.ItemId;
            string[] splits = Utils.GetStringSplit(item_id);

            obj.SetActive(false);

            if (_InvenTabType == 1) // All
            {
                obj.SetActive(true);
            }
            else if (_InvenTabType == 2 && splits[0].Equals("W")) // 장비
            {
                obj.SetActive(true);
            }
            else if (_InvenTabType == 3 && splits[0].Equals("D")) // 소모품
            {
                obj.SetActive(true);
            }

        }
        RectTransform r_rect = _GROUP_CONTENT.GetComponent<RectTransform>();
        // Pins the content's top edge to its parent's top at its current height, which moves the
        // list back to its start after the filter.
        r_rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0f, r_rect.rect.height);

    }

    // 일괄 분해 처리
    public void OnBtnDismantle(int rareLv)
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        // 모든 아이템 슬롯 체크
        TagInvenSlot[] arrSlot = _GROUP_CONTENT.GetComponentsInChildren<TagInvenSlot>();
        _TotInvenUseCnt = 0;
        long totDismantleMetalCnt = 0;
        for (int i = 0; i < arrSlot.Length; i++)
        {
            // Only filled slots with the requested rarity and enchant level 0 are dismantled.
            if (arrSlot[i]._InvenSlot.SlotNo > 0 &&
                arrSlot[i]._InvenSlot.RareLv == rareLv &&
                arrSlot[i]._InvenSlot.EnchantLv == 0 /* 혹시 모르는 안전장치 기초아이템만 분해 가능 */)
            {
                OnDismantleItem(arrSlot[i]);
                // Uses the same arguments as OnDismantleItem, so the total shown matches the metal
                // actually added.
                totDismantleMetalCnt += SceneMainMN.instance._LibItem.GetDismantleMetalCnt(rareLv, rareLv);
            }
        }
        // The completion dialog appears only if at least one item was dismantled; the used count
        // is recomputed either way.
        if (totDismantleMetalCnt > 0)
        {
            string msg = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_ITEM_DISMANTLE_COMPLETE_1"), totDismantleMetalCnt);
            ManageDialog.instance.DialogOk(msg);
        }

        UiUpdateInvenCnt();
    }

    // 몇번 슬롯의 아이템인지, 슬롯번호와 정보만 바뀌고 무기는 기존의 무기 UI리소스를 그대로 사용한다.
    public void OnDismantleItem(TagInvenSlot slot)
    {
        // 분해 재료 메탈 가산
        int dismantleMetalCnt = SceneMainMN.instance._LibItem.GetDismantleMetalCnt(slot._InvenSlot.RareLv, slot._InvenSlot.RareLv);
        ManagerGame.instance.AddMetalCnt(dismantleMetalCnt);
        EventManager.TriggerEvent(EventManager.KEY_SOUND_USE_GOLD);

        // 인벤 삭제 후 갱신
        ManagerGame.instance.SetInvenItemSlot(slot._SlotNo, null);
        slot.Init(slot._InvenSlot.InvenType, slot._SlotNo);
    }

    // 영웅 능력치 상세보기
    public void OnBtnHeroAttrInfo()
    {
        SceneMainMN.instance._UI.OnBtnOpenPopupHeroAttrInfo();
    }

    // 인벤정렬
    public void OnInvenAlign()
    {
        // 중복 실행 막기
        _BtnInvenAlign.enabled = false;

        int maxInvenCnt = ManagerGame.instance.GetMaxInvenCnt();
        int maxWarInvenCnt = ManagerGame.instance.GetMaxWarInvenCnt();
        if (maxWarInvenCnt > maxInvenCnt) // 워 튜토리얼은 한시적이라 원복 처리
        {
            maxInvenCnt = maxWarInvenCnt;
        }

        _GROUP_CONTENT.SetActive(false);

        int index = 1;
        // Compacts filled entries toward slot 1 in their original order; for example, items in
        // slots 2 and 5 end up in 1 and 2. Because index never exceeds i, a write can never land
        // on a slot the loop has yet to read.
        for (int i = 1; i <= maxInvenCnt; i++)
        {
            DtoInvenSlot invenSlot = ManagerGame.instance.GetInvenItemSlot(i);
            if (invenSlot.SlotNo > 0)
            {
                // 기존 슬롯 초기화
                ManagerGame.instance.SetInvenItemSlot(invenSlot.SlotNo, null);

                // 앞에서부터 차례대로 채우기
                ManagerGame.instance.SetInvenItemSlot(index, invenSlot);
                index += 1;
            }
        }

        _GROUP_CONTENT.SetActive(true);

        // Re-enables the align button after 0.5 seconds; if the popup closes first, the coroutine
        // stops and OnDisable re-enables the button instead.
        StartCoroutine(LoopCheckBtnEnable());

        // 갱신
        UpdateInventory();
    }

    // 0.5초 후에 버튼 활성화
    IEnumerator LoopCheckBtnEnable()
    {
        yield return new WaitForSeconds(0.5f);
        _BtnInvenAlign.enabled = true;
    }

    #endregion
}
