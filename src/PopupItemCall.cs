/*
 * Runs the item-summon shop popup. OpenPopup calls Init, which re-enables the buy buttons, records
 * the highest level among the three start-war heroes and syncs the auto-destroy icon. OnBtnBuy
 * branches on a button type: a free daily draw, single and eleven-item draws paid in gold or ruby,
 * and an inventory expansion. Each draw checks for free slots and enough currency, spends the
 * currency, asks SceneMainMN.CallItemGet for an item slot, and refunds when that returns 0.
 * Eleven-item draws run in the LoopItem11CallView coroutine, which reads the cost fields OnBtnBuy
 * set just before it. OnBtnBuyMetal trades ruby for metal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupItemCall : MonoBehaviour {
    [Header("- UI -")]
    public Text _TxtInvenInfo;
    /// <summary>
    /// Indexed by buy type minus one, in both OnBtnBuy and LoopCheckBtnEnable, so type 1 is element
    /// 0.
    /// </summary>
    public Button[] _ArrBtnItelCall;
    public GameObject _IconAutoDestroyCheck;

    [Header("- POPUP -")]
    public SubPopupItemCallView _SubPopupItemCallView;
    public SubPopupItemCall _SubPopupItemCall;

    [Header("- SOUND -")]
    public AudioClip _SoundEffect;

    // private
    private int _TopHeroLevel = 0;
    /// <summary>
    /// These hold what the current purchase charged. OnBtnBuy zeroes both and then sets at most
    /// one, and the refund in LoopItem11CallView picks gold whenever _CostUseGold is above 0.
    /// </summary>
    private long _CostUseGold = 0;
    private int _CostUseRuby = 0;
    /// <summary>
    /// Set only by the gold eleven-draw. LoopItem11CallView reads it at the end to allow
    /// auto-destroy, so ruby eleven-draws are never auto-destroyed.
    /// </summary>
    private bool _IsGoldCostBuy11 = false;

    // config
    [Header("- Config -")]
    public long _CostItemBuy1Gold = 50;
    public long _CostItemBuy11Gold = 500;
    public int _CostItemBuy1Ruby = 50;
    public int _CostItemBuy11Ruby = 500;
    public int _CostInvenAddRuby = 20;
    
    public void Init() {
        // Buttons are re-enabled here because deactivating the popup stops its coroutines, so a
        // pending LoopCheckBtnEnable may never have run.
        for(int i = 0;i < _ArrBtnItelCall.Length;i++) {
            _ArrBtnItelCall[i].enabled = true;
        }

        // Start-war heroes are looked up at positions 1 to 3. _TopHeroLevel keeps the highest
        // level seen, and that level is passed to every CallItemGet.
        for(int i = 1;i <= 3;i++) {
            int unit_id = ManagerGame.instance.GetHeroStartWar(i);
            if(ManagerGame.instance.GetHeroLevel(unit_id) > _TopHeroLevel) {
                _TopHeroLevel = ManagerGame.instance.GetHeroLevel(unit_id);                
            }
        }

        if (ManagerGame.instance.GetItemCallAutoDestroyOption()) {
            _IconAutoDestroyCheck.SetActive(true);
        }
        else {
            _IconAutoDestroyCheck.SetActive(false);
        }
    }    
        
    void Update() {
        // Shows current inventory capacity over the hard cap, refreshed every frame so a type 4
        // expansion appears at once.
        _TxtInvenInfo.text = ManagerGame.instance.GetMaxInvenCnt() + " / " + ManagerGame.instance.MAX_INVEN_SLOT;
    }

    public void OnBtnBuy(int type) {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        _IsGoldCostBuy11 = false;
        _CostUseGold = 0;
        _CostUseRuby = 0;

        // The button is disabled before any check, so even a rejected click locks it for one
        // second until LoopCheckBtnEnable restores it.
        _ArrBtnItelCall[type - 1].enabled = false;
        StartCoroutine(LoopCheckBtnEnable(type));

        // Counts occupied slots, meaning those whose SlotNo is above 0, among slots 1 up to the
        // current capacity. Each drawn item needs one free slot.
        int invenCnt = ManagerGame.instance.GetMaxInvenCnt();
        int cnt = 0;
        for (int i = 1; i <= invenCnt; i++) {
            DtoInvenSlot slot = ManagerGame.instance.GetInvenItemSlot(i);
            if (slot.SlotNo > 0) {
                cnt++;
            }
        }

        int slotNo = 0;

        if (type == 1) {
            // 무료 소환 기능이 1일 1회로 변경됨
            string today = System.DateTime.Now.ToString("yyyy-MM-dd");
            

            // The free draw is limited by comparing the date stored under key 1 with today's local
            // date in yyyy-MM-dd form.
            if(ManagerGame.instance.GetTodayFreeItem(1).Equals(today)) {
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_TODAY_FREE_GET"));
                return;
            }

            if (cnt + 1 > invenCnt) {
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INVEN_FULL"));
                return;
            }

            // The date is stored before the draw and cleared again if CallItemGet returns 0, so a
            // failed draw does not use up the day's free draw.
            ManagerGame.instance.SetTodayFreeItem(1, today);
            
            slotNo = SceneMainMN.instance.CallItemGet(_TopHeroLevel);
            
            if (slotNo == 0) {
                // 아이템 세트 이상. 다시 원복
                ManagerGame.instance.SetTodayFreeItem(1, string.Empty);   
            }
            else {
                _SubPopupItemCallView.OpenPopup(slotNo);                
            }

            // The single-item view is closed after two seconds on every path that reaches here,
            // including when no item was shown.
            Invoke("HidePopupView", 2.0f);
        }
        else if (type == 2) {
            if (cnt + 1 > invenCnt) {
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INVEN_FULL"));
                return;
            }

            if (ManagerGame.instance.GetGold() < _CostItemBuy1Gold) {
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_GOLD"));
                return;
            }

            // Gold is spent before the draw, and the same amount is returned if the draw yields
            // slot 0.
            ManagerGame.instance.UseGold(_CostItemBuy1Gold);
            _CostUseGold = _CostItemBuy1Gold;
            slotNo = SceneMainMN.instance.CallItemGet(_TopHeroLevel);

            if (slotNo == 0) {
                ManagerGame.instance.AddGold(_CostUseGold);
            }
            else {
                _SubPopupItemCallView.OpenPopup(slotNo);
            }

            Invoke("HidePopupView", 2.0f);
        }
        else if (type == 3) {
            // An eleven-draw needs 11 free slots. With capacity 30 it runs only when at most 19
            // slots are filled, since 19 + 11 = 30.
            if (cnt + 11 > invenCnt) {
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INVEN_FULL"));
                return;
            }

            if (ManagerGame.instance.GetGold() < _CostItemBuy11Gold) {
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_GOLD"));
                return;
            }

            _IsGoldCostBuy11 = true;
            _SubPopupItemCall.OpenPopup();

            // Gold is taken up front. LoopItem11CallView refunds the share for undrawn items if a
            // draw fails.
            ManagerGame.instance.UseGold(_CostItemBuy11Gold);

            _CostUseGold = _CostItemBuy11Gold;

            StartCoroutine(LoopItem11CallView(false));
        }
        else if (type == 4) {
            // 인벤 추가 기능
            if (ManagerGame.instance.GetMaxInvenCnt() + 10 > ManagerGame.instance.MAX_INVEN_SLOT) {
                // Reached when capacity plus 10 would pass MAX_INVEN_SLOT. With a cap of 100, a
                // capacity of 95 gives 105 and is refused, so capacity grows only in steps of 10
                // up to the cap.
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INVEN_MAXIMUM_ADD"));
                return;
            }

            if (ManagerGame.instance.GetRuby() < _CostInvenAddRuby) {
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_RUBY"));
                return;
            }

            ManagerGame.instance.UseRuby(_CostInvenAddRuby);
            ManagerGame.instance.SetMaxInvenCnt(ManagerGame.instance.GetMaxInvenCnt() + 10);

            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INVEN_ADD_COMPLETE"));
        }
        else if (type == 5) {
            if (cnt + 1 > invenCnt) {
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INVEN_FULL"));
                return;
            }

            if (ManagerGame.instance.GetRuby() < _CostItemBuy1Ruby) {
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_RUBY"));
                return;
            }

            ManagerGame.instance.UseRuby(_CostItemBuy1Ruby);
            _CostUseRuby = _CostItemBuy1Ruby;
            // Ruby draws pass true as the second argument to CallItemGet, as LoopItem11CallView
            // also does for ruby eleven-draws.
            slotNo = SceneMainMN.instance.CallItemGet(_TopHeroLevel, true);

            if (slotNo == 0) {
                ManagerGame.instance.AddRuby(_CostUseRuby);
            }
            else {
                _SubPopupItemCallView.OpenPopup(slotNo);
            }
           
            Invoke("HidePopupView", 2.0f);
        }
        else if (type == 6) {
            if (cnt + 11 > invenCnt) {
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INVEN_FULL"));
                return;
            }

            if (ManagerGame.instance.GetRuby() < _CostItemBuy11Ruby) {
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_RUBY"));
                return;
            }

            // Unlike the gold eleven-draw, this path leaves _IsGoldCostBuy11 false, so
            // auto-destroy is skipped after the draws.
            _SubPopupItemCall.OpenPopup();
            ManagerGame.instance.UseRuby(_CostItemBuy11Ruby);
            _CostUseRuby = _CostItemBuy11Ruby;

            StartCoroutine(LoopItem11CallView(true));
        }
    }

    /// <summary>
    /// Draws up to 11 items 0.2 seconds apart and adds each one to the multi-draw popup. On a
    /// failed draw it refunds and stops. After 2 more seconds it may auto-destroy items, then
    /// closes the popup.
    /// </summary>
    IEnumerator LoopItem11CallView(bool isRuby) {
        int maxCnt = 11;
        int nowCnt = 1;

        while (nowCnt <= maxCnt) {
            int slotNo = SceneMainMN.instance.CallItemGet(_TopHeroLevel, isRuby);
            if (slotNo == 0) {
                if (_CostUseGold > 0) {
                    // The refund covers the draws not yet made, including the failed one, using
                    // integer division. For example, 500 gold failing on draw 4 returns 500 * 8 /
                    // 11 = 363.
                    ManagerGame.instance.AddGold(_CostUseGold * (maxCnt - nowCnt + 1) / maxCnt);
                }
                else {
                    ManagerGame.instance.AddRuby(_CostUseRuby * (maxCnt - nowCnt + 1) / maxCnt);
                }

                // 1000 exceeds maxCnt, so the loop ends after the increment below. The sound and
                // the 0.2 second wait still run once for this pass.
                nowCnt = 1000; // 중지
            }
            else {
                _SubPopupItemCall.AddInvenSlot(slotNo);
            }

            nowCnt++;

            ManagerGame.instance.AudioPlayOneShot(_SoundEffect);
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(2.0f);

        // Auto-destroy needs both a gold eleven-draw and the stored option to be on.
        if (_IsGoldCostBuy11 && ManagerGame.instance.GetItemCallAutoDestroyOption()) {
            _SubPopupItemCall.ItemAutoDestroy();
        }

        _SubPopupItemCall.ClosePopup();
    }

    public void HidePopupView() {
        _SubPopupItemCallView.ClosePopup();
    }

    IEnumerator LoopCheckBtnEnable(int btnType) {
        // WaitForSeconds uses scaled time, so the one-second lock stretches or halts with
        // Time.timeScale.
        yield return new WaitForSeconds(1.0f);
        _ArrBtnItelCall[btnType - 1].enabled = true;
    }

    public void OnBtnBuyMetal(int type) {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        int metalCnt = 0;
        int totalRubyCost = 0;

        // Type 1 gives 200 metal for 10 ruby and type 2 gives 2000 for 100. Any other type leaves
        // both amounts at zero.
        if (type == 1) {
            metalCnt = 200;
            totalRubyCost = 10;
        }
        else if (type == 2) {
            metalCnt = 2000;
            totalRubyCost = 100;
        }

        if (ManagerGame.instance.GetRuby() < totalRubyCost) {
            // 루비 부족
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NOT_ENOUGH_RUBY"));
            return;
        }

        ManagerGame.instance.UseRuby(totalRubyCost);
        ManagerGame.instance.AddMetalCnt(metalCnt);

        // The message joins the localized metal title, the amount formatted by
        // Utils.GetDisplayNumberComma, and the localized get label, separated by spaces.
        string strMessage = string.Format("{0} {1} {2}", I2.Loc.LocalizationManager.GetTermTranslation("TITLE/TITLE_METAL"), Utils.GetDisplayNumberComma(metalCnt), I2.Loc.LocalizationManager.GetTermTranslation("TITLE/TITLE_BTN_GET"));
        ManageDialog.instance.DialogOk(strMessage);
    }

    public void OpenPopup() {
        this.gameObject.SetActive(true);
        // Init runs on every open, so the buttons, top hero level and auto-destroy icon reflect
        // the current game state.
        Init();
    }

    public void ClosePopup() {
        // gpgs
        long item_rank_1 = ManagerGame.instance.GetGPGsData(ManagerGpgsScript.L_ITEM_COUNT_RANK_1);
        SceneMainMN.instance._GPGS.UpdateGPGsScore(ManagerGpgsScript.L_ITEM_COUNT_RANK_1, item_rank_1);

        this.gameObject.SetActive(false);
    }

    public void OnBtnClose() {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);
        ClosePopup();
    }

    public void OnBtnAutoDestoryOption() {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        // Flips the stored option. The explanatory dialog is shown only when switching it on.
        bool isDestroyOption = ManagerGame.instance.GetItemCallAutoDestroyOption();

        if (isDestroyOption) {
            isDestroyOption = false;
        }
        else {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_ITEM_CALL_AUTO_DESTORY_OPTION"));
            isDestroyOption = true;
        }

        _IconAutoDestroyCheck.SetActive(isDestroyOption);
        ManagerGame.instance.SetItemCallAutoDestroyOption(isDestroyOption);
    }
}
