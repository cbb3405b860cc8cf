/*
 * Evolves a 5-star item at +80 or a 6-star item at +150 into the next rarity. OpenPopup takes the
 * item's slot and the inventory slot number of a second item, which Init re-reads from the game
 * manager each time. OnBtnEvolution checks the level and asks for confirmation. The yes callback
 * plays the animation and, after 3 s, runs AnimEnchantComplete. That method builds the new item,
 * adds it to the inventory and removes both source items. It then enchants the new item 30 times
 * and pays out twice the source's past enchant cost minus the cost of those 30 levels. It finishes
 * by selecting the new slot in the hero weapon list and showing a summary dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubPopupItemEvolution : MonoBehaviour
{
    [Header("- UI -")]
    public Text _TxtItemName;
    /// <summary>
    /// Both labels show the same level; the evolved item's own level is only set in
    /// AnimEnchantComplete.
    /// </summary>
    public Text[] _ArrTxtEnchantLv;
    public Image[] _ArrIconItem;
    public GameObject[] _PrevRareLvStar;
    public GameObject[] _NextRareLvStar;
    public Button _BtnEvolution;
    public GameObject[] _ArrGroupStar;
    public MakeScene _ItemEnchantAnim;
    public AudioClip[] _SoundEffects;

    [Header("- CONFIG -")]
    public DtoInvenSlot _InvenSlot;
    public DtoInvenSlot _InvenSlotSame;
    /// <summary>
    /// This stays -1 until OpenPopup sets it. Init uses it to fetch _InvenSlotSame afresh on every
    /// call.
    /// </summary>
    public int _SameSlotNo = -1;

    private void Init()
    {
        // 동일 슬롯 재요청
        _InvenSlotSame = ManagerGame.instance.GetInvenItemSlot(_SameSlotNo);

        _TxtItemName.text = I2.Loc.LocalizationManager.GetTermTranslation("ITEM/" + _InvenSlot.ItemInfo.ItemId);

        _ArrTxtEnchantLv[0].text = "+" + _InvenSlot.EnchantLv;
        _ArrTxtEnchantLv[1].text = "+" + _InvenSlot.EnchantLv;

        Sprite iconItem = SceneMainMN.instance._LibItem.GetItemIcon(_InvenSlot.ItemInfo.ItemId);
        if (iconItem != null)
        {
            _ArrIconItem[0].sprite = iconItem;
            _ArrIconItem[1].sprite = iconItem;
        }

        for(int noStar = 0; noStar < _PrevRareLvStar.Length; noStar++)
        {
            _PrevRareLvStar[noStar].SetActive(false);
            _NextRareLvStar[noStar].SetActive(false);
        }

        // Only rarity 5 lights single stars. Rarity 6 relies on group 1 and group 3 instead.
        if(_InvenSlot.RareLv == 5)
        {
            for (int i = 0; i < _InvenSlot.RareLv; i++)
            {
                _PrevRareLvStar[i].SetActive(true);
                _PrevRareLvStar[i].GetComponent<Image>().color = SceneMainMN.instance._LibItem.GetItemNumberColor(_InvenSlot.ItemInfo.ItemId);
                _NextRareLvStar[i].SetActive(true);
                _NextRareLvStar[i].GetComponent<Image>().color = SceneMainMN.instance._LibItem.GetItemNumberColor(_InvenSlot.ItemInfo.ItemId);
            }
        }

        _ArrGroupStar[0].SetActive(false);
        _ArrGroupStar[1].SetActive(false);
        _ArrGroupStar[2].SetActive(false);
        _ArrGroupStar[3].SetActive(false);

        // Groups 0 and 2 are shown for rarities below 6, and groups 1 and 3 for rarity 6.
        if(_InvenSlot.RareLv < 6)
        {
            _ArrGroupStar[0].SetActive(true);
            _ArrGroupStar[2].SetActive(true);
        }
        else if(_InvenSlot.RareLv == 6)
        {
            _ArrGroupStar[1].SetActive(true);
            _ArrGroupStar[3].SetActive(true);
        }
    }

    /// <summary>
    /// The second slot number must be set before Init runs, because Init looks it up straight away.
    /// </summary>
    public void OpenPopup(DtoInvenSlot invenSlot, int sameSlotNo)
    {
        _InvenSlot = invenSlot;
        _SameSlotNo = sameSlotNo;

        gameObject.SetActive(true);

        Init();
    }

    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }

    public void OnBtnClose()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        ClosePopup();
    }

    // 진화
    public void OnBtnEvolution()
    {
        // A 5-star item must be at exactly +80 and a 6-star item at exactly +150. Otherwise the
        // matching dialog shows and the method returns before the click sound or the confirmation.
        if((_InvenSlot.RareLv == 5 && _InvenSlot.EnchantLv != 80) ||
         (_InvenSlot.RareLv == 6 && _InvenSlot.EnchantLv != 150))
        {
            if (_InvenSlot.RareLv == 5)
            {
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_ITEM_5_STAR_EVOLUTION_MAX_LV"));
            }
            else
            {
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_ITEM_6_STAR_EVOLUTION_MAX_LV"));
            }

            return;
        }

        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        // The button is disabled while the confirmation opens, so a double press can't raise two
        // dialogs. LoopCheckButton re-enables it after 0.2 s of scaled time.
        _BtnEvolution.enabled = false;

        string dialogText = "POPUP/POPUP_ITEM_EVOLUTION_DLG_QUESTION";
        Button.ButtonClickedEvent onClick = new Button.ButtonClickedEvent();
        onClick.AddListener(() =>
        {
            OnDialogYes();
        });

        string localText = I2.Loc.LocalizationManager.GetTermTranslation(dialogText);
        // Only a yes answer is wired to a callback, so evolution starts only from OnDialogYes.
        ManageDialog.instance.DialogYesNo(localText, onClick);

        StartCoroutine(LoopCheckButton());
    }

    IEnumerator LoopCheckButton()
    {
        yield return new WaitForSeconds(0.2f);
        _BtnEvolution.enabled = true;
    }

    /// <summary>
    /// Sounds play at 1 s and 2 s and the result is applied at 3 s. Unlike the enchant popup, there
    /// is no skip path.
    /// </summary>
    public void OnDialogYes()
    {
        _ItemEnchantAnim.Success();
        Invoke("SoundEffect1", 1.0f);
        Invoke("SoundEffect2", 2.0f);
        Invoke("AnimEnchantComplete", 3.0f);
    }

    private void SoundEffect1()
    {
        ManagerGame.instance.AudioPlayOneShot(_SoundEffects[0]);
    }

    private void SoundEffect2()
    {
        ManagerGame.instance.AudioPlayOneShot(_SoundEffects[1]);
    }

    private void AnimEnchantComplete()
    {
        // The defaults describe a 5-to-6 evolution. The branch below switches them to 7 and "7001"
        // for a 6-star source.
        int evolutionRare = 6;
        string evolutionItemId = string.Empty;
        string evolutionItemType = "6001";

        // 6성 > 7성 진화
        if(_InvenSlot.RareLv == 6)
        {
            evolutionRare = 7;
            evolutionItemType = "7001";
        }

        string[] strArr = Utils.GetStringSplit(_InvenSlot.ItemInfo.ItemId);
        // The new id keeps the first three split parts of the old id and replaces the fourth with
        // evolutionItemType, joined with underscores.
        evolutionItemId = string.Format("{0}_{1}_{2}_{3}", strArr[0], strArr[1], strArr[2], evolutionItemType);

        // 무기 아이템, 등급 전투력 검색
        DtoItem appendItemInfo = SceneMainMN.instance._LibItem.GetItemAttrInfo2(6, evolutionItemId);
        // The returned info gets the new id and rarity written over it, whatever GetItemAttrInfo2
        // filled in.
        appendItemInfo.ItemId = evolutionItemId;
        appendItemInfo.RareLv = evolutionRare;

        // 무기 또는 방패 여부 체크
        int refRare = 1;

        string[] arrAttrId = { "ATTR_001", "ATTR_002", "ATTR_003" };
        // The hero type comes from the parent PopupHeroInfo. For "D" ids it picks the attribute
        // id: ATTR_002 for type 1, ATTR_001 for type 2 and ATTR_003 for type 3. Third parts "01"
        // to "03" set AttrId2 and "04" or "05" set AttrId1.
        int heroType = gameObject.GetComponentInParent<PopupHeroInfo>()._PopupHeroWeapon._HeroType;

        if (strArr[0].Equals("D"))
        {
            if (strArr[2].Equals("01") ||
                strArr[2].Equals("02") ||
                strArr[2].Equals("03"))
            {
                // 무기 아이템
                if(heroType == 1) { appendItemInfo.AttrId2 = arrAttrId[1]; }
                else if (heroType == 2) { appendItemInfo.AttrId2 = arrAttrId[0]; }
                else if (heroType == 3) { appendItemInfo.AttrId2 = arrAttrId[2]; }
                refRare = 2;
            }
            else if (strArr[2].Equals("04") ||
                    strArr[2].Equals("05"))
            {
                // 방패 아이템
                if (heroType == 1) { appendItemInfo.AttrId1 = arrAttrId[1]; }
                else if (heroType == 2) { appendItemInfo.AttrId1 = arrAttrId[0]; }
                else if (heroType == 3) { appendItemInfo.AttrId1 = arrAttrId[2]; }
                refRare = 3;
            }
        }

        // 인벤토리에 무기 획득(또는 인벤토리 부족 알림)
        DtoInvenSlot dtoInvenSlot = new DtoInvenSlot();

        // 진화 무기 정보 갱신
        dtoInvenSlot.RareLv = appendItemInfo.RareLv;
        dtoInvenSlot.ItemInfo.SetItem(appendItemInfo);

        // 획득 무기 인벤에 넣어야 할 슬롯번호 획득해서 강화에 대응
        int retSaveInvenSlotNo = ManagerGame.instance.AddInvenSlot(dtoInvenSlot);
        if (retSaveInvenSlotNo == 0)
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INVEN_FULL"));
            return;
        }

        // 진화에 사용된 아이템 제거
        ManagerGame.instance.SetInvenItemSlot(_InvenSlot.SlotNo, null);
        ManagerGame.instance.SetInvenItemSlot(_InvenSlotSame.SlotNo, null);

        // 아이템 정보 팝업창 닫기
        SubPopupItemInfo popup = gameObject.GetComponentInParent<SubPopupItemInfo>();
        popup.ClosePopup();

        // 사용한 재화의 2배 계산
        DtoItemEnchant enchantRes = SceneMainMN.instance._LibItem.GetItemEnchantRes(_InvenSlot.RareLv);
        int retCostRuby = 0;
        long retCostGold = 0;
        long retCostMetal = 0;

        if(_InvenSlot.EnchantLv > 0)
        {
            for (int i = 0; i < _InvenSlot.EnchantLv; i++)
            {
                retCostGold += enchantRes.Cost(1, i);
                retCostMetal += enchantRes.Cost(2, i);
                retCostRuby += (int)enchantRes.Cost(3, i);
            }
            retCostGold *= 2;
            retCostMetal *= 2;
            retCostRuby *= 2;
        }

        // 강화가 된 상태처럼 표현이 되어야 하기 때문에 아이템 강화
        long costEnchantToGold = 0;
        long costEnchantToMetal = 0;
        int costEnchantToRuby = 0;

        // The table switches to the new rarity. The loop adds up the cost of levels 0 to 29 and
        // calls ItemEnchant once per level, so the new item ends up 30 levels above where it
        // started.
        enchantRes = SceneMainMN.instance._LibItem.GetItemEnchantRes(dtoInvenSlot.RareLv);
        for (int i = 0; i < 30; i++)
        {
            costEnchantToGold += enchantRes.Cost(1, i);
            costEnchantToMetal += enchantRes.Cost(2, i);
            costEnchantToRuby += (int)enchantRes.Cost(3, i);

            ItemEnchant(ref dtoInvenSlot);
        }
        ManagerGame.instance.SetInvenItemSlot(dtoInvenSlot.SlotNo, dtoInvenSlot);

        // 환급 재화에서 30강까지의 강화 비용 차감
        retCostGold -= costEnchantToGold;
        retCostMetal -= costEnchantToMetal;
        retCostRuby -= costEnchantToRuby;

        ManagerGame.instance.AddGold(retCostGold);
        ManagerGame.instance.AddMetalCnt(retCostMetal);
        ManagerGame.instance.AddRuby(retCostRuby);

        // 인벤토리 갱신
        gameObject.GetComponentInParent<PopupHeroInfo>()._PopupHeroWeapon.UpdateInventory();

        // UpdateInventory rebuilds the list first. The returned slot number is 1-based, so slot 3
        // is child index 2, and clicking it opens the new item.
        GameObject slotObj = gameObject.GetComponentInParent<PopupHeroInfo>()._PopupHeroWeapon._GROUP_CONTENT.transform.GetChild(retSaveInvenSlotNo - 1).gameObject;
        slotObj.GetComponent<TagInvenSlot>().OnBtnClick();

        // 결과 메시지 알림 창 출력(30강, 사용금액)
        string localText = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_ITEM_EVOLUTION_RES_INFO"), 30, retCostGold, retCostMetal, retCostRuby);

        // In the formatted message, {0} is the 30 levels and {1} to {3} are the net gold, metal
        // and ruby.
        ManageDialog.instance.DialogOk(localText);

        // 진화 팝업창 닫기
        ClosePopup();
    }

    /// <summary>
    /// Applies the same per-level growth as the enchant popup's AnimEnchantComplete to the given
    /// slot. It charges nothing and writes nothing back; the caller stores the slot after its loop.
    /// refRare is taken from the source item's id.
    /// </summary>
    private void ItemEnchant(ref DtoInvenSlot invenSlot)
    {
        // Here itemGrade is the new rarity, 6 or 7, so every isUpgradeFlag below is true. Each
        // positive attribute therefore grows on every call, and the RareLv gates of 2 to 5 all
        // pass.
        int itemGrade = invenSlot.RareLv;
        int refRare = 1;
        string[] strArr = Utils.GetStringSplit(_InvenSlot.ItemInfo.ItemId);
        if (strArr[0].Equals("D"))
        {
            if (strArr[2].Equals("01") ||
                strArr[2].Equals("02") ||
                strArr[2].Equals("03"))
            {
                refRare = 2;
            }
            else
            {
                refRare = 3;
            }
        }

        invenSlot.EnchantLv++;

        // 공격력
        if (invenSlot.ItemInfo.AttrValue1 > 0)
        {
            float attrPointAddValue = SceneMainMN.instance._LibItemAttr.GetItemAttrAddPoint(invenSlot.ItemInfo.AttrId1);

            invenSlot.ItemInfo.AttrValue1 = invenSlot.ItemInfo.AttrValue1 + attrPointAddValue;

            if (itemGrade == 6)
            {
                invenSlot.ItemInfo.AttrValue1 += 3.0f;
            }
            else if (itemGrade == 7)
            {
                // Example: attribute 1 at 50 with add point 2 on a 7-star item rises by 7 per
                // call, so by 210 over the 30 calls.
                invenSlot.ItemInfo.AttrValue1 += 5.0f;
            }
        }

        // 공격속도
        int randomValue = UnityEngine.Random.Range(1, 101);
        bool isUpgradeFlag = false;

        if (itemGrade == 6 || itemGrade == 7)
        {
            isUpgradeFlag = true;
        }

        if (randomValue >= 50)
        {
            isUpgradeFlag = true;
        }

        if (invenSlot.ItemInfo.AttrValue2 > 0 && isUpgradeFlag == true)
        {
            if (invenSlot.RareLv >= 2)
            {
                float attrPointAddValue = SceneMainMN.instance._LibItemAttr.GetItemAttrAddPoint(invenSlot.ItemInfo.AttrId2);

                invenSlot.ItemInfo.AttrValue2 = invenSlot.ItemInfo.AttrValue2 + attrPointAddValue;

                invenSlot.ItemInfo.AttrValue2 = SceneMainMN.instance._LibItem.GetMaxAttrPoint(invenSlot.ItemInfo.AttrId2, invenSlot.ItemInfo.AttrValue2);

                // As in the enchant popup, this bonus is added after the GetMaxAttrPoint step.
                if (itemGrade == 6 && refRare <= 2)
                {
                    invenSlot.ItemInfo.AttrValue2 += 3.0f;
                }
                else if (itemGrade == 7 && refRare <= 2)
                {
                    invenSlot.ItemInfo.AttrValue2 += 5.0f;
                }
            }
        }

        // 치명타
        randomValue = UnityEngine.Random.Range(1, 101);
        isUpgradeFlag = false;

        if (itemGrade == 6 || itemGrade == 7)
        {
            isUpgradeFlag = true;
        }

        if (randomValue >= 50)
        {
            isUpgradeFlag = true;
        }

        if (invenSlot.ItemInfo.AttrValue3 > 0 && isUpgradeFlag == true)
        {
            if (invenSlot.RareLv >= 3)
            {
                float attrPointAddValue = SceneMainMN.instance._LibItemAttr.GetItemAttrAddPoint(invenSlot.ItemInfo.AttrId3);

                invenSlot.ItemInfo.AttrValue3 = invenSlot.ItemInfo.AttrValue3 + attrPointAddValue;

                invenSlot.ItemInfo.AttrValue3 = SceneMainMN.instance._LibItem.GetMaxAttrPoint(invenSlot.ItemInfo.AttrId3, invenSlot.ItemInfo.AttrValue3);
            }
        }

        // 치명타 피해
        randomValue = UnityEngine.Random.Range(1, 101);
        isUpgradeFlag = false;

        if (itemGrade == 6 || itemGrade == 7)
        {
            isUpgradeFlag = true;
        }

        if (randomValue >= 50)
        {
            isUpgradeFlag = true;
        }

        if (invenSlot.ItemInfo.AttrValue4 > 0 && isUpgradeFlag == true)
        {
            if (invenSlot.RareLv >= 4)
            {
                float attrPointAddValue = SceneMainMN.instance._LibItemAttr.GetItemAttrAddPoint(invenSlot.ItemInfo.AttrId4);

                invenSlot.ItemInfo.AttrValue4 = invenSlot.ItemInfo.AttrValue4 + attrPointAddValue;

                invenSlot.ItemInfo.AttrValue4 = SceneMainMN.instance._LibItem.GetMaxAttrPoint(invenSlot.ItemInfo.AttrId4, invenSlot.ItemInfo.AttrValue4);
            }
        }

        // 속성타입 기본 (속성에 따라 타입이 다름)
        randomValue = UnityEngine.Random.Range(1, 101);
        isUpgradeFlag = false;

        if (itemGrade == 6 || itemGrade == 7)
        {
            isUpgradeFlag = true;
        }

        if (randomValue >= 50)
        {
            isUpgradeFlag = true;
        }

        if (invenSlot.ItemInfo.AttrValue5 > 0 && isUpgradeFlag == true)
        {
            if (invenSlot.RareLv >= 5)
            {
                float attrPointAddValue = SceneMainMN.instance._LibItemAttr.GetItemAttrAddPoint(invenSlot.ItemInfo.AttrId5);

                invenSlot.ItemInfo.AttrValue5 = invenSlot.ItemInfo.AttrValue5 + attrPointAddValue;

                invenSlot.ItemInfo.AttrValue5 = SceneMainMN.instance._LibItem.GetMaxAttrPoint(invenSlot.ItemInfo.AttrId5, invenSlot.ItemInfo.AttrValue5);
            }
        }
    }
}
