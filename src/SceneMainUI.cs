using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;


#if UNITY_ADS
using UnityEngine.Advertisements;
#endif

public class SceneMainUI : MonoBehaviour {
    [Header("- UI -")]
    public Text _TxtGold;
    public Text _TxtRuby;
    public Text _TxtMetal;
    public Text _TxtLastStage;
    public Text _TxtLog;
    public Button _BtnWarehouse;

    [Header("- POPUP -")]
    public PopupHeroInfo _PopupHeroInfo;
    public PopupHeroSkill _PopupHeroSkill;
    public PopupArtifact _PopupArtifact;
    public PopupStageSelect _PopupStageSelect = null;
    public PopupItemList _PopupItemList;
    public PopupHeroStartWar _PopupHeroStartWar;
    public PopupMission _PopupMission;
    public PopupSetting _PopupSetting;
    public PopupShop _PopupShop;
    public PopupItemCall _PopupItemCall;
    public PopupGiftBox _PopupGiftBox;
    public PopupBuild _PopupBuild;
    public PopupPvpLounge _PopupPvpLouge;
    public PopupPveDragon _PopupPveDragon;
    public PopupLoginInfoUpdate _PopupLoginInfoUpdate;
    public PopupHeroAttrInfo _PopupHeroAttrInfo;
    public PopupProgress _PopupProgress;
    public PopupHelp _PopupHelp;
    public PopupBossCall _PopupBossCall;

    [Header("- HERO FACE -")]
    public GameObject _GroupHeroList;
    public TagHeroFace[] _ArrHeroFace;

    [Header("- START WAR HERO -")]
    public TagHeroFace[] _ArrHeroStartWar;

    [Header("- ICON ALARM -")]
    public GameObject _IconAlarmGiftbox;

    [Header("- WAREHOUSE -")]
    public GameObject _IconAlarmWarehouse;
    public Slider[] _ArrSliderWarehouseRes;

    public PopupAlarmWarehouse _PopupAlarmWarehouse;

    void Update() {
        this.UiUpdateGold();
        this.UiUpdateRuby();
        this.UiUpdateMetal();
        this.UiUpdateLastStage();
    }

    public void UiUpdateGold() {
        this._TxtGold.text = Utils.GetDisplayNumberComma(ManagerGame.instance.GetGold());
    }

    public void UiUpdateRuby() {
        this._TxtRuby.text = Utils.GetDisplayNumberComma(ManagerGame.instance.GetRuby());
    }

    public void UiUpdateMetal() {
        this._TxtMetal.text = Utils.GetDisplayNumberComma(ManagerGame.instance.GetMetalCnt());
    }

    public void UiUpdateLastStage()
    {
        DtoStage stageInfo = new DtoStage(ManagerGame.instance.GetClearStageLevel());
        this._TxtLastStage.text = string.Format("{0}막 {1}장    {2}", stageInfo.NowAct, stageInfo.NowChapter, stageInfo.NowLevel);
    }

    public void UiUpdateWarehouseRes()
    {
        int minLevelWarehouse = ManagerGame.instance.GetBuildTypeLevel(4);
        DtoBuildWarehouse warehouseData = LibBuild.instance.GetBuildWarehouseInfo(minLevelWarehouse);

        //SaveMax
        long maxGold = warehouseData.SAVE_GOLD;
        long maxMetal = warehouseData.SAVE_METAL;
        long maxRuby = warehouseData.SAVE_RUBY;

        _ArrSliderWarehouseRes[0].maxValue = maxGold;
        _ArrSliderWarehouseRes[1].maxValue = maxMetal;
        _ArrSliderWarehouseRes[2].maxValue = maxRuby;

        //SaveNow
        long nowGold = ManagerGame.instance.GetWarehouseRes(1);
        long nowMetal = ManagerGame.instance.GetWarehouseRes(2);
        long nowRuby = ManagerGame.instance.GetWarehouseRes(3);

        _ArrSliderWarehouseRes[0].value = nowGold;
        _ArrSliderWarehouseRes[1].value = nowMetal;
        _ArrSliderWarehouseRes[2].value = nowRuby;

        if (nowGold >= maxGold || nowMetal >= maxMetal || nowRuby >= maxRuby) {
            this._IconAlarmWarehouse.SetActive(true);
        } else {
            this._IconAlarmWarehouse.SetActive(false);
        }
    }

    //★★★★★★★★★★★★★★★★★★★★★★★ BUTTON ★★★★★★★★★★★★★★★★★★★★★★★★//
    public void OnBtnWarehouseResGet()
    {
        this._BtnWarehouse.enabled  = false;

        long nowGold = ManagerGame.instance.GetWarehouseRes(1);
        long nowMetal = ManagerGame.instance.GetWarehouseRes(2);
        long nowRuby = ManagerGame.instance.GetWarehouseRes(3);

        if(Application.internetReachability == NetworkReachability.NotReachable) {
            this.StartCoroutine(this.LoopBtnEnable(_BtnWarehouse));
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INTERNET_CHECK"));

            return;
        }

        if(nowGold > 0 || nowMetal > 0 || nowRuby > 0) {
            ServerApiMN.instance.ReqTimeServer();
        }
        this.StartCoroutine(this.LoopBtnEnable(_BtnWarehouse));
        
    }
    IEnumerator LoopBtnEnable(Button btn)
    {
        yield return new WaitForSeconds(0.5f);
        btn.enabled  = true;
    }
    public void OnBtnBattle()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        this._PopupStageSelect.OpenPopup();
    }

    //HERO
    public void OnBtnHeroInfo(int heroType)
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        this._PopupHeroInfo.OpenPopup(heroType);
    }

    public void OnBtnHeroWeapon()
    {

    }

    public void OnBtnBossCall() {
        ManagerGame.instance.SetBossCallScene(ManagerGame.SCENE_MAIN);
        this._PopupBossCall.OpenPopup();
    }

    public void OnBtnHeroSkill()
    {
        this._PopupHeroSkill.OpenPopup();
    }

    //ARTIFACT
    public void OnBtnArtifact()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        this._PopupArtifact.OpenPopup();
    }

    public void OpenPopupItemList()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        this._PopupItemList.OpenPopup();
    }

    public void OnBtnHeroStartWar()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        this._PopupHeroStartWar.OpenPopup();
    }

    public void OnBtnOpenPopupMission()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        this._PopupMission.OpenPopup();
    }

    public void OnBtnOpenPopupSetting()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        this._PopupSetting.OpenPopup();
    }

    public void OnBtnOpenPopupShop()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        this._PopupShop.OpenPopup();
    }

    public void OnBtnOpenPopupItemCall()
    {
        this._PopupItemCall.OpenPopup();
    }

    public void OnOpenPopupLoginInfoUpdate()
    {
        this._PopupLoginInfoUpdate.OpenPopup();
    }

    public void OnOpenPopupProgress()
    {
        this._PopupProgress.OpenPopup();
    }

    public void OnClosePopupProgress()
    {
        this._PopupProgress.OnBtnClose();
    }

    public void OnOpenPopupHelp(int pageNo = 1)
    {
        this._PopupHelp.OpenPopup(pageNo);
    }

    public void OnBtnOpenPopupGiftBox() {
        if(Application.internetReachability == NetworkReachability.NotReachable) {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INTERNET_CHECK"));
            return;
        }
        this._PopupGiftBox.OpenPopup();
    }

    public void OnBtnOpenPopupPvpLounge() {

        if(Application.internetReachability == NetworkReachability.NotReachable) {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INTERNET_CHECK"));
            return;
        }

        SceneMainMN.instance._GPGS.Login();

        if (!ManagerGame.instance._IsGPGsLoginSuccess) {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_GOOGLE_PLAY_INFO"));
            return;
        }
        if (ManagerGame.instance.GetPlayerNickname().Length == 0)
        {
            string messageKey = "PVP/POPUP_PVP_LOUNGE_SAVE_DATA_INFO";
            Button.ButtonClickedEvent yesEvent = new Button.ButtonClickedEvent();
            yesEvent.AddListener(() => OnSaveData());
            string message = I2.Loc.LocalizationManager.GetTermTranslation(messageKey);
            ManageDialog.instance.DialogYesNo(message, yesEvent);
            return;
        }

        SceneMainMN.instance.OnApiPvpLoungeCall();
    }

    public void OnBtnOpenPopupPveLounge() {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INTERNET_CHECK"));
            return;
        }

        SceneMainMN.instance._GPGS.Login();

        if (!ManagerGame.instance._IsGPGsLoginSuccess) {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_GOOGLE_PLAY_INFO"));
            return;
        }
        if (ManagerGame.instance.GetPlayerNickname().Length == 0)
        {
            string messageKey = "PVP/POPUP_PVP_LOUNGE_SAVE_DATA_INFO";
            Button.ButtonClickedEvent yesEvent = new Button.ButtonClickedEvent();
            yesEvent.AddListener(() => OnSaveData());
            string message = I2.Loc.LocalizationManager.GetTermTranslation(messageKey);
            ManageDialog.instance.DialogYesNo(message, yesEvent);
            return;
        }
        SceneMainMN.instance.OnApiPveLoungeCall();
    }

    public void OnSaveData() {
        ServerApiMN.instance.SaveBaseInfo();
    }

    public void OnBtnOpenPopupBuild() {
        this._PopupBuild.OpenPopup();
    }

    public void OnBtnOpenPopupHeroAttrInfo()
    {
        this._PopupHeroAttrInfo.OpenPopup();
    }

    public void InitHeroFace() {
        int arrHeroCnt = this._ArrHeroFace.Length;
        for (int i =0; i < arrHeroCnt; i++) {
            if ( (i+1 <= 3) ) {
                this._ArrHeroFace[i].gameObject.SetActive(true);
                this._ArrHeroFace[i].Init(i + 1);
            } else {
                if (ManagerGame.instance.GetHeroAddCheck(i + 1) == 2) {
                    this._ArrHeroFace[i].gameObject.SetActive(false);
                } else {
                    this._ArrHeroFace[i].gameObject.SetActive(true);
                    this._ArrHeroFace[i].Init(i + 1);
                }
            }
        }
    }

    public void InitStartWarList()
    {
        int arrHeroStartWarCnt = this._ArrHeroStartWar.Length;
        for (int i = 0; i < arrHeroStartWarCnt; i++)
        {
            int heroType = ManagerGame.instance.GetHeroStartWar(i+1);
            if (heroType == 0) {
                heroType = i + 1;
            }
            this._ArrHeroStartWar[i].gameObject.SetActive(true);
            this._ArrHeroStartWar[i].Init(heroType);

        }
    }

    public void AddDisplayLog(string log)
    {
       this._TxtLog.text = this._TxtLog.text +"\n"+ log;
    }
}
