/*
 * Shows and performs one enchant step on an item that sits either in the inventory or on a hero.
 * OpenPopup stores the slot and calls Init, which loads the enchant cost table for the item's
 * rarity and fills in the name, icons, levels, cost texts and star groups. Update redraws the
 * player's gold, ruby and metal every frame. OnBtnEnchant checks the level cap and each currency,
 * then starts the animation. AnimEnchantComplete then pays, raises EnchantLv and the attributes,
 * writes the slot back to the game manager and calls Init again, so the costs shown move on to the
 * next level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SubPopupItemEnchant : MonoBehaviour
{
    [Header("- CONFIG -")]
    public DtoInvenSlot _InvenSlot;
    /// <summary>
    /// Init replaces this with the rarity's cost table. Cost(kind, level) is always called with
    /// kind 1 for gold, 2 for metal and 3 for ruby, and with the current EnchantLv, before the
    /// increment.
    /// </summary>
    public DtoItemEnchant _EnchantInfo;
    public MakeScene _ItemEnchantAnim;

    [Header("- UI RES -")]
    public Text _TxtGold;
    public Text _TxtRuby;
    public Text _TxtMetal;

    [Header("- UI -")]
    public Text _TxtItemName;
    /// <summary>
    /// Index 0 shows the current enchant level and index 1 the level after the next enchant.
    /// </summary>
    public Text[] _ArrTxtEnchantLv;
    public Text[] _ArrTxtItemLv;
    public Image[] _ArrIconItem;
    public Text _TxtCostGold;
    public Text _TxtCostMetal;
    public Text _TxtCostRuby;
    public Button _BtnEnchant;
    /// <summary>
    /// Init walks both star arrays with the same index, up to _PrevRareLvStar.Length and up to
    /// RareLv. _NextRareLvStar must therefore be at least as long, and both need one entry per star
    /// for rarities up to 5.
    /// </summary>
    public GameObject[] _PrevRareLvStar;
    public GameObject[] _NextRareLvStar;
    public GameObject _CoverEnchant;
    /// <summary>
    /// The six groups work in pairs: Init turns on 0 and 3 for rarity below 6, 1 and 4 for rarity
    /// 6, and 2 and 5 for rarity 7.
    /// </summary>
    public GameObject[] _ArrGroupStar;
    public Text _TxtEnchantLvInfo;
    public GameObject _IconSKipCheck;

    public AudioClip[] _SoundEffects;

    /// <summary>
    /// Loaded from ManagerGame on each Init and saved back on every toggle, so the choice lasts
    /// between openings.
    /// </summary>
    private bool _IsAnimSkip;

    /// <summary>
    /// Polling every frame keeps the balances current after a payment without an explicit refresh
    /// call.
    /// </summary>
    private void Update()
    {
        _TxtGold.text = Utils.GetDisplayNumberComma(ManagerGame.instance.GetGold());
        _TxtRuby.text = Utils.GetDisplayNumberComma(ManagerGame.instance.GetRuby());
        _TxtMetal.text = Utils.GetDisplayNumberComma(ManagerGame.instance.GetMetalCnt());
    }

    private void Init()
    {
        _IsAnimSkip = ManagerGame.instance.GetIsEnchantAnimSkip();
        _IconSKipCheck.SetActive(_IsAnimSkip);

        _TxtItemName.text = I2.Loc.LocalizationManager.GetTermTranslation("ITEM/" + _InvenSlot.ItemInfo.ItemId);

        Sprite iconItem = SceneMainMN.instance._LibItem.GetItemIcon(_InvenSlot.ItemInfo.ItemId);
        if (iconItem != null)
        {
            _ArrIconItem[0].sprite = iconItem;
            _ArrIconItem[1].sprite = iconItem;
        }

        _ArrTxtItemLv[0].text = "Lv." + _InvenSlot.ItemInfo.ItemLv;
        _ArrTxtItemLv[1].text = "Lv." + _InvenSlot.ItemInfo.ItemLv;

        _ArrTxtEnchantLv[1].gameObject.SetActive(true);

        // The table is fetched again on every Init. At EnchantLv 20 or below its BaseRuby is
        // zeroed before the ruby cost text is built. OnBtnEnchant and AnimEnchantComplete read
        // this same object, so the ruby amount checked and charged comes from the same values as
        // the displayed one.
        _EnchantInfo = SceneMainMN.instance._LibItem.GetItemEnchantRes(_InvenSlot.RareLv);
        if (_InvenSlot.EnchantLv <= 20)
        {
            _EnchantInfo.BaseRuby = 0;
        }

        _TxtCostGold.text = Utils.GetDisplayNumberComma(_EnchantInfo.Cost(1, _InvenSlot.EnchantLv));
        _TxtCostMetal.text = Utils.GetDisplayNumberComma(_EnchantInfo.Cost(2, _InvenSlot.EnchantLv));
        _TxtCostRuby.text = Utils.GetDisplayNumberComma(_EnchantInfo.Cost(3, _InvenSlot.EnchantLv));

        // Example: at +0 the current label is hidden and the next shows +1. At +12 they read +12
        // and +13. At the cap, for example +80 with MaxLv 80, both read +80.
        if (_InvenSlot.EnchantLv > 0)
        {
            _ArrTxtEnchantLv[0].gameObject.SetActive(true);
            _ArrTxtEnchantLv[0].text = "+" + _InvenSlot.EnchantLv;

            if (_InvenSlot.EnchantLv >= _EnchantInfo.MaxLv)
            {
                _ArrTxtEnchantLv[1].text = "+" + _InvenSlot.EnchantLv;
            }
            else
            {
                _ArrTxtEnchantLv[1].text = "+" + (_InvenSlot.EnchantLv + 1);
            }
        }
        else
        {
            _ArrTxtEnchantLv[0].gameObject.SetActive(false);

            _ArrTxtEnchantLv[1].text = "+" + (_InvenSlot.EnchantLv + 1);
        }

        _TxtEnchantLvInfo.text = _InvenSlot.EnchantLv + "/" + _EnchantInfo.MaxLv;

        // The popup object is reused for different items, so every star is cleared before the
        // right ones are lit.
        for (int noStar = 0; noStar < _PrevRareLvStar.Length; noStar++)
        {
            _PrevRareLvStar[noStar].SetActive(false);
            _NextRareLvStar[noStar].SetActive(false);
        }

        _ArrGroupStar[0].SetActive(false);
        _ArrGroupStar[1].SetActive(false);
        _ArrGroupStar[2].SetActive(false);
        _ArrGroupStar[3].SetActive(false);
        _ArrGroupStar[4].SetActive(false);
        _ArrGroupStar[5].SetActive(false);

        // Rarities up to 5 light one star per rarity level, tinted with the item's colour.
        // Rarities 6 and 7 use their own groups with no per-star tint. Any other rarity lights no
        // group.
        if (_InvenSlot.RareLv < 6)
        {
            _ArrGroupStar[0].SetActive(true);
            _ArrGroupStar[3].SetActive(true);

            // Both sides show the same star count, because enchanting never changes rarity.
            for (int i = 0; i < _InvenSlot.RareLv; i++)
            {
                _PrevRareLvStar[i].SetActive(true);
                _PrevRareLvStar[i].GetComponent<Image>().color = SceneMainMN.instance._LibItem.GetItemNumberColor(_InvenSlot.ItemInfo.ItemId);
                _NextRareLvStar[i].SetActive(true);
                _NextRareLvStar[i].GetComponent<Image>().color = SceneMainMN.instance._LibItem.GetItemNumberColor(_InvenSlot.ItemInfo.ItemId);
            }
        }
        else if (_InvenSlot.RareLv == 6)
        {
            _ArrGroupStar[1].SetActive(true);
            _ArrGroupStar[4].SetActive(true);
        }
        else if (_InvenSlot.RareLv == 7)
        {
            _ArrGroupStar[2].SetActive(true);
            _ArrGroupStar[5].SetActive(true);
        }
    }

    /// <summary>
    /// This must run before any button handler, because _InvenSlot and _EnchantInfo are only set by
    /// this call and by Init.
    /// </summary>
    public void OpenPopup(DtoInvenSlot invenSlot)
    {
        _InvenSlot = invenSlot;

        gameObject.SetActive(true);
        _BtnEnchant.gameObject.SetActive(true);

        Init();
    }

    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The checks run in order: level cap, gold, metal, ruby. The first one that fails shows its
    /// dialog and returns. Nothing is paid here; payment happens in AnimEnchantComplete.
    /// </summary>
    public void OnBtnEnchant()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        if (_InvenSlot.EnchantLv >= _EnchantInfo.MaxLv)
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_ENCHANT_MAX_LEVEL"));
            return;
        }

        long gold = ManagerGame.instance.GetGold();
        long metalCnt = ManagerGame.instance.GetMetalCnt();
        long ruby = ManagerGame.instance.GetRuby();

        if (gold < _EnchantInfo.Cost(1, _InvenSlot.EnchantLv))
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_GOLD"));
            return;
        }

        if (metalCnt < _EnchantInfo.Cost(2, _InvenSlot.EnchantLv))
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_METAL"));
            return;
        }

        if (ruby < _EnchantInfo.Cost(3, _InvenSlot.EnchantLv))
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_RUBY"));
            return;
        }

        // The cover stays up until AnimEnchantComplete hides it.
        _CoverEnchant.SetActive(true);
        _BtnEnchant.gameObject.SetActive(false);

        // Without skip, the sounds play at 1 s and 2 s and the result is applied at 3 s. With
        // skip, only the second sound plays and the result is applied at once.
        if (_IsAnimSkip == false)
        {
            _ItemEnchantAnim.Success();
            Invoke("SoundEffect1", 1.0f);
            Invoke("SoundEffect2", 2.0f);
            Invoke("AnimEnchantComplete", 3.0f);
        }
        else
        {
            Invoke("SoundEffect2", 0.0f);
            AnimEnchantComplete();
        }

        // Invoke runs on scaled time, so the button returns 0.3 s later in game time on both
        // paths.
        Invoke("OnBtnEnchantEnable", 0.3f);
    }

    private void OnBtnEnchantEnable()
    {
        _BtnEnchant.gameObject.SetActive(true);
    }

    IEnumerator LoopDelayBtnEnable()
    {
        yield return new WaitForSecondsRealtime(0.3f);

        _BtnEnchant.gameObject.SetActive(true);
    }

    private void SoundEffect1()
    {
        ManagerGame.instance.AudioPlayOneShot(_SoundEffects[0]);
    }

    private void SoundEffect2()
    {
        ManagerGame.instance.AudioPlayOneShot(_SoundEffects[1]);
    }

    /// <summary>
    /// Costs are read at the current EnchantLv before it is incremented, so the amounts charged
    /// match the ones OnBtnEnchant checked and the ones Init displayed.
    /// </summary>
    private void AnimEnchantComplete()
    {
        _CoverEnchant.SetActive(false);

        // 골드 금액, 루비 금액, 메탈 금액 차감
        ManagerGame.instance.UseGold(_EnchantInfo.Cost(1, _InvenSlot.EnchantLv));
        ManagerGame.instance.UseMetalCnt(_EnchantInfo.Cost(2, _InvenSlot.EnchantLv));
        ManagerGame.instance.UseRuby((int)_EnchantInfo.Cost(3, _InvenSlot.EnchantLv));

        // 강화 레벨 상승
        _InvenSlot.EnchantLv++;

        // refRare only matters for the rarity 6/7 bonus on attribute 2. It is 2 when the first id
        // part is "D" and the third is "01" to "03", 3 for other "D" ids, and 1 for everything
        // else. The bonus applies only when refRare is 2 or less.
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

        // The extra bonuses and the guaranteed rolls use ItemInfo.RareLv, while the per-attribute
        // gates below use the slot's RareLv.
        int itemGrade = _InvenSlot.ItemInfo.RareLv;

        // 공격력
        if (_InvenSlot.ItemInfo.AttrValue1 > 0)
        {
            // Attribute 1 grows on every enchant while it is positive. Example: value 100, add
            // point 2, grade 6 gives 100 + 2 + 3 = 105.
            float attrPointAddValue = SceneMainMN.instance._LibItemAttr.GetItemAttrAddPoint(_InvenSlot.ItemInfo.AttrId1);

            _InvenSlot.ItemInfo.AttrValue1 = _InvenSlot.ItemInfo.AttrValue1 + attrPointAddValue;

            if (itemGrade == 6)
            {
                _InvenSlot.ItemInfo.AttrValue1 += 3.0f;
            }
            else if (itemGrade == 7)
            {
                _InvenSlot.ItemInfo.AttrValue1 += 5.0f;
            }
        }

        // 공격속도
        int randomValue = UnityEngine.Random.Range(1, 101);
        // Random.Range(1, 101) returns 1 to 100, so a roll of 50 or more comes up 51 times in 100.
        // Grades 6 and 7 always pass. Each of the four attributes below rolls on its own.
        bool isUpgradeFlag = false;

        if (itemGrade == 6 || itemGrade == 7)
        {
            isUpgradeFlag = true;
        }

        if (randomValue >= 50)
        {
            isUpgradeFlag = true;
        }

        if (_InvenSlot.ItemInfo.AttrValue2 > 0 && isUpgradeFlag == true)
        {
            // Attribute 2 needs slot rarity 2 or higher; attributes 3, 4 and 5 need 3, 4 and 5.
            // After the add, the value is replaced by whatever GetMaxAttrPoint returns for that
            // attribute id.
            if (_InvenSlot.RareLv >= 2)
            {
                float attrPointAddValue = SceneMainMN.instance._LibItemAttr.GetItemAttrAddPoint(_InvenSlot.ItemInfo.AttrId2);

                _InvenSlot.ItemInfo.AttrValue2 = _InvenSlot.ItemInfo.AttrValue2 + attrPointAddValue;

                _InvenSlot.ItemInfo.AttrValue2 = SceneMainMN.instance._LibItem.GetMaxAttrPoint(_InvenSlot.ItemInfo.AttrId2, _InvenSlot.ItemInfo.AttrValue2);

                // This bonus is added after the GetMaxAttrPoint step, so for grades 6 and 7 the
                // final value is that result plus 3 or 5.
                if (itemGrade == 6 && refRare <= 2)
                {
                    _InvenSlot.ItemInfo.AttrValue2 += 3.0f;
                }
                else if (itemGrade == 7 && refRare <= 2)
                {
                    _InvenSlot.ItemInfo.AttrValue2 += 5.0f;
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

        if (_InvenSlot.ItemInfo.AttrValue3 > 0 && isUpgradeFlag == true)
        {
            if (_InvenSlot.RareLv >= 3)
            {
                float attrPointAddValue = SceneMainMN.instance._LibItemAttr.GetItemAttrAddPoint(_InvenSlot.ItemInfo.AttrId3);

                _InvenSlot.ItemInfo.AttrValue3 = _InvenSlot.ItemInfo.AttrValue3 + attrPointAddValue;

                _InvenSlot.ItemInfo.AttrValue3 = SceneMainMN.instance._LibItem.GetMaxAttrPoint(_InvenSlot.ItemInfo.AttrId3, _InvenSlot.ItemInfo.AttrValue3);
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

        if (_InvenSlot.ItemInfo.AttrValue4 > 0 && isUpgradeFlag == true)
        {
            if (_InvenSlot.RareLv >= 4)
            {
                float attrPointAddValue = SceneMainMN.instance._LibItemAttr.GetItemAttrAddPoint(_InvenSlot.ItemInfo.AttrId4);

                _InvenSlot.ItemInfo.AttrValue4 = _InvenSlot.ItemInfo.AttrValue4 + attrPointAddValue;

                _InvenSlot.ItemInfo.AttrValue4 = SceneMainMN.instance._LibItem.GetMaxAttrPoint(_InvenSlot.ItemInfo.AttrId4, _InvenSlot.ItemInfo.AttrValue4);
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

        if (_InvenSlot.ItemInfo.AttrValue5 > 0 && isUpgradeFlag == true)
        {
            if (_InvenSlot.RareLv >= 5)
            {
                float attrPointAddValue = SceneMainMN.instance._LibItemAttr.GetItemAttrAddPoint(_InvenSlot.ItemInfo.AttrId5);

                _InvenSlot.ItemInfo.AttrValue5 = _InvenSlot.ItemInfo.AttrValue5 + attrPointAddValue;

                _InvenSlot.ItemInfo.AttrValue5 = SceneMainMN.instance._LibItem.GetMaxAttrPoint(_InvenSlot.ItemInfo.AttrId5, _InvenSlot.ItemInfo.AttrValue5);
            }
        }

        // 인벤토리에 강화 된 아이템 다시 설정
        if (_InvenSlot.InvenType == 1)
        {
            // InvenType 1 writes back to the inventory slot. Any other type writes back to the
            // equipment of the hero type read from the parent PopupHeroInfo, so in that case the
            // popup must sit under one.
            ManagerGame.instance.SetInvenItemSlot(_InvenSlot.SlotNo, _InvenSlot);
        }
        else
        {
            int heroType = gameObject.GetComponentInParent<PopupHeroInfo>()._PopupHeroWeapon._HeroType;

            ManagerGame.instance.SetHeroItemSlot(heroType, _InvenSlot.SlotNo, _InvenSlot);
        }

        // 강화 후 상태 갱신
        Init();
    }

    /// <summary>
    /// Flips the skip choice, shows it on the check icon and saves it at once.
    /// </summary>
    public void OnBtnAnimSkip()
    {
        _IsAnimSkip = !_IsAnimSkip;
        _IconSKipCheck.SetActive(_IsAnimSkip);
        ManagerGame.instance.SetIsEnchantAnimSkip(_IsAnimSkip);
    }

    public void OnBtnClose()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        // The parent must be a SubPopupItemInfo. Its tag slot is re-read by InvenType and SlotNo,
        // so it shows the new enchant level and stats.
        SubPopupItemInfo parentPopup = gameObject.GetComponentInParent<SubPopupItemInfo>();
        parentPopup._TagSlot.Init(_InvenSlot.InvenType, _InvenSlot.SlotNo);
        parentPopup.Init();

        ClosePopup();
    }
}
