/*
 * Runs the main lobby scene: Awake caches library and service components and subscribes to sound
 * and server-result events, and Start plays music, builds the hero display, pushes leaderboard
 * scores, credits resources produced while away and starts a once-per-second production loop.
 * Gold, metal and ruby collect in a warehouse kept by ManagerGame, growing offline from time
 * elapsed since the stored last play time or live from the coroutine. They reach the player's
 * balances only in OnWarehouseServerCheck, after a server time check. The stored last play time is
 * the shared clock, restamped when elapsed time is paid out, focus is lost or the scene is
 * destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using I2.Loc;

public class SceneMainMN : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the newest scene instance; SceneMainUI and other scripts reach the hero
    /// library, the GPGS wrapper and the lounge calls through it.
    /// </summary>
    public static SceneMainMN instance = null;

    [Header("- HERO LIST -")]
    public GameObject _GroupHeroStartWar;
    public GameObject _GroupHeroWait;
    /// <summary>
    /// Markers for the three start-war slots; index i - 1 holds slot i, so at least three entries
    /// are needed.
    /// </summary>
    public GameObject[] _PosHeroStartWar;
    public GameObject[] _PosHeroWait;

    /// <summary>
    /// These library and service references are found at runtime in Awake, not set in the
    /// Inspector: the libraries come from child objects, _GPGS and _UI from this same GameObject.
    /// </summary>
    [HideInInspector]
    public LibSkill _LibSkill;
    [HideInInspector]
    public LibItemDB _LibItem;
    [HideInInspector]
    public LibItemAttr _LibItemAttr;
    [HideInInspector]
    public LibHero _LibHero;
    [HideInInspector]
    public LibArtifact _LibArtifact;
    [HideInInspector]
    public ManagerGpgsScript _GPGS;
    [HideInInspector]
    public SceneMainUI _UI;

    /// <summary>
    /// Only _BGMs[0] is played, in Start.
    /// </summary>
    [Header("- BGM -")]
    public AudioClip[] _BGMs;

    /// <summary>
    /// Handle of the running warehouse coroutine, or null when none runs; kept so it can be stopped
    /// before a new copy starts or when the scene is destroyed.
    /// </summary>
    Coroutine _LoopResWarehouse = null;
    /// <summary>
    /// Becomes true at the end of Start; OnApplicationFocus does nothing until then, so early focus
    /// events neither stamp the time nor credit offline production.
    /// </summary>
    bool _IsStart = false;

    /// <summary>
    /// Each listener added here has a matching StopListening in OnDestroy, so EventManager is left
    /// with none of this object's handlers once the scene is gone.
    /// </summary>
    void Awake() {
        instance = this;
        _UI = this.GetComponent<SceneMainUI> ();
        _LibSkill = this.GetComponentInChildren<LibSkill>();
        _LibItem = this.GetComponentInChildren<LibItemDB>();
        _LibItemAttr = this.GetComponentInChildren<LibItemAttr>();
        _LibHero = this.GetComponentInChildren<LibHero>();
        _LibArtifact = this.GetComponentInChildren<LibArtifact>();
        _GPGS = this.GetComponent<ManagerGpgsScript>();

        //Event Listenner
        EventManager.StartListening(EventManager.KEY_SOUND_BTN_CLICK, OnSoundBtnClick);
        EventManager.StartListening(EventManager.KEY_SOUND_USE_GOLD, OnSoundUseGold);
        EventManager.StartListeningPm1(EventManager.KEY_GIFTBOX_CHECK_API_RESULT, OnApiGiftBoxCheckResult);
        EventManager.StartListeningPm1(EventManager.KEY_PVP_LOUNGE_API_RESULT, OnApiPvpLoungeResult);
        EventManager.StartListeningPm1(EventManager.KEY_PVE_DRAGON_API_RESULT, OnApiPveLoungeResult);
        
        EventManager.StartListeningPm1(EventManager.KEY_WAREHOUSE_SERVER_CHECK_API_RESULT, OnWarehouseServerCheck);

        // Sets the localization language from the device's system language before Start or any
        // popup asks for translated text.
        LocalizationManager.CurrentLanguageCode = Utils.ToCountryCode( Application.systemLanguage );
    }

    /// <summary>
    /// Stops production, stamps the last play time so the next launch measures offline time from
    /// here, then unsubscribes; any exception is caught and ignored, so the steps after a throwing
    /// one are skipped.
    /// </summary>
    void OnDestroy() {
        try
        {
            this.StopLoopResWarehouse();
            ManagerGame.instance.SetLastPlayTime();

            EventManager.StopListening(EventManager.KEY_SOUND_BTN_CLICK, OnSoundBtnClick);
            EventManager.StopListening(EventManager.KEY_SOUND_USE_GOLD, OnSoundUseGold);
            EventManager.StopListeningPm1(EventManager.KEY_GIFTBOX_CHECK_API_RESULT, OnApiGiftBoxCheckResult);
            EventManager.StopListeningPm1(EventManager.KEY_PVP_LOUNGE_API_RESULT, OnApiPvpLoungeResult);

            EventManager.StopListeningPm1(EventManager.KEY_WAREHOUSE_SERVER_CHECK_API_RESULT, OnWarehouseServerCheck);

            EventManager.StopListeningPm1(EventManager.KEY_PVE_DRAGON_API_RESULT, OnApiPveLoungeResult);
        }
        catch (System.Exception)
        {
        }
    }

    // Use this for initialization
    void Start () {
        // Time.timeScale is global and survives scene loads, so it is reset to normal speed here.
        Time.timeScale = 1.0f;
        ManagerGame.instance.AudioPlayBGM(this._BGMs[0]);

        // Hero faces and the three start-war heroes are built before any popup can open.
        _UI.InitHeroFace();
        InitHeroStartWar();

        // Call gpgs login
        if(Application.internetReachability != NetworkReachability.NotReachable) {
            this._GPGS.Login();

            long gpgsValue = ManagerGame.instance.GetGPGsData(ManagerGpgsScript.L_GOLD_RANK_1);
            this._GPGS.UpdateGPGsScore(ManagerGpgsScript.L_GOLD_RANK_1, gpgsValue);

            gpgsValue = ManagerGame.instance.GetGPGsData(ManagerGpgsScript.L_MONSTER_HUNT_RANK_1);
            this._GPGS.UpdateGPGsScore(ManagerGpgsScript.L_MONSTER_HUNT_RANK_1, gpgsValue);

            gpgsValue = ManagerGame.instance.GetGPGsData(ManagerGpgsScript.L_ITEM_COUNT_RANK_1);
            this._GPGS.UpdateGPGsScore(ManagerGpgsScript.L_ITEM_COUNT_RANK_1, gpgsValue);
        }

        // Credits offline production before the live loop starts, so the loop carries on from the
        // freshly stamped last play time.
        CheckEndGameToStartGameTime();
        // Asks the server about gift boxes after a 10 second delay, through Invoke by method name;
        // the answer comes back in OnApiGiftBoxCheckResult.
        Invoke("CallGiftBoxCheck", 10.0f);
        StartLoopResWarehouse();
        
        // The tutorial flag is saved before the help popup opens, so help page 1 appears only on a
        // Start that finds the flag unset.
        if (!ManagerGame.instance.GetIsTutorialView())
        {
            ManagerGame.instance.SetIsTutorialView(true);
            _UI.OnOpenPopupHelp(1);
        }

        _IsStart = true;
    }

    void TestItemAdd(string itemId, int rareLv, int level = 0)
    {
    }

    /// <summary>
    /// Skips the request entirely when offline, leaving the gift box alarm icon as it was.
    /// </summary>
    void CallGiftBoxCheck() {
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            ServerApiMN.instance.OnApiGiftboxCheck();
        }
    }

    /// <summary>
    /// Turns the time since the stored last play time into warehouse resources, one batch of each
    /// mine's GET_VALUE per MAX_WAREHOUSE_COOLTIME seconds; called from Start and whenever the app
    /// regains focus.
    /// </summary>
    void CheckEndGameToStartGameTime()
    {
        DateTime dtLastPlayTime;
        // If the stored time cannot be parsed, TryParse leaves DateTime.MinValue, so the elapsed
        // span runs from year 1.
        DateTime.TryParse(ManagerGame.instance.GetLastPlayTime(), out dtLastPlayTime);
        
        DateTime dtNowTime;
        // Round-tripping through this format drops fractions of a second, so now holds whole
        // seconds like a time written in that format.
        DateTime.TryParse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), out dtNowTime);

        TimeSpan elapsed = dtNowTime - dtLastPlayTime;
        int day = elapsed.Days;
        int hours = elapsed.Hours;
        int min = elapsed.Minutes;
        int seconds = elapsed.Seconds;
        double allHour = elapsed.TotalHours;
        double allMin = elapsed.TotalMinutes;
        double allSecond = elapsed.TotalSeconds;

        // Stamped before crediting, so the next call measures only from this point instead of
        // paying the same period again.
        ManagerGame.instance.SetLastPlayTime();

        long getResGold = 0;
        long getResMetal = 0;
        long getResRuby = 0;

        // Reward Warehouse!
        if(allSecond > 0) {
            long resGold = 0;
            long resMetal = 0;
            long resRuby = 0;

            // Build types here are 1 gold mine, 2 metal mine, 3 ruby mine and 4 warehouse; the
            // warehouse level picks the SAVE_GOLD, SAVE_METAL and SAVE_RUBY values passed to
            // AddWarehouseRes with each amount.
            int minLevelWarehouse = ManagerGame.instance.GetBuildTypeLevel(4);
            DtoBuildWarehouse warehouseData = LibBuild.instance.GetBuildWarehouseInfo(minLevelWarehouse);

            int minLevelGoldMine = ManagerGame.instance.GetBuildTypeLevel(1);
            DtoBuild goldMineData = LibBuild.instance.GetBuildInfo(1, minLevelGoldMine);
            // The cast truncates the number of whole cooldown periods before multiplying: 125
            // seconds with a 60 second cooldown gives (long)2.08 = 2 batches, so a GET_VALUE of 50
            // yields 100 gold; a partial period earns nothing.
            resGold = (long)(allSecond / ManagerGame.instance.MAX_WAREHOUSE_COOLTIME) * goldMineData.GET_VALUE;

            // 금광
            getResGold = resGold;
            ManagerGame.instance.AddWarehouseRes(1, warehouseData.SAVE_GOLD, resGold);

            // 광산
            int uraniumMineLevel = ManagerGame.instance.GetBuildTypeLevel(2);
            DtoBuild metalMineData = LibBuild.instance.GetBuildInfo(2, uraniumMineLevel);
            resMetal = (long)(allSecond / ManagerGame.instance.MAX_WAREHOUSE_COOLTIME) * metalMineData.GET_VALUE;
            getResMetal = resMetal;

            ManagerGame.instance.AddWarehouseRes(2, warehouseData.SAVE_METAL, resMetal);

            // Ruby - Riddle
            int riddleMineLevel = ManagerGame.instance.GetBuildTypeLevel(3);
            DtoBuild rubyMineData = LibBuild.instance.GetBuildInfo(3, riddleMineLevel);
            resRuby = (long)(allSecond / ManagerGame.instance.MAX_WAREHOUSE_COOLTIME) * rubyMineData.GET_VALUE;
            int addPercent = rubyMineData.ADD_PERCENT;
            // Range(1, 101) on ints returns 1 to 100, so the bonus has an ADD_PERCENT in 100
            // chance: 30 succeeds on rolls 1 to 30, 0 never, 100 always. Offline catch-up rolls
            // once for the whole span, not once per batch.
            int rand = UnityEngine.Random.Range(1, 101);
            if (addPercent >= rand) {
                resRuby += rubyMineData.ADD_VALUE;
            }

            getResRuby = resRuby;
            ManagerGame.instance.AddWarehouseRes(3, warehouseData.SAVE_RUBY, resRuby);
        }
    }

    /// <summary>
    /// Stops any running copy first so only one production loop runs at a time.
    /// </summary>
    void StartLoopResWarehouse()
    {
        StopLoopResWarehouse();
        _LoopResWarehouse = StartCoroutine(LoopResWarehouse());
    }

    void StopLoopResWarehouse()
    {
        if (_LoopResWarehouse != null) {
            StopCoroutine(_LoopResWarehouse);
        }
        _LoopResWarehouse = null;
    }

    /// <summary>
    /// Runs until stopped; each real-time second it asks ManagerGame whether a cooldown has elapsed
    /// and, if so, adds one batch of each mine's GET_VALUE to the warehouse, the same per-batch
    /// amount as the offline formula. WaitForSecondsRealtime keeps it ticking even when
    /// Time.timeScale is 0.
    /// </summary>
    IEnumerator LoopResWarehouse()
    {
        yield return new WaitForSecondsRealtime(1.0f);

        while (true)
        {
            bool isResGet = ManagerGame.instance.AddWarehouseResCooltime();
            if (isResGet) {
                long resGold = 0;
                long resMetal = 0;
                long resRuby = 0;

                int minLevelWarehouse = ManagerGame.instance.GetBuildTypeLevel(4);
                DtoBuildWarehouse warehouseData = LibBuild.instance.GetBuildWarehouseInfo(minLevelWarehouse);

                // Gold - 
                int minLevelGoldMine = ManagerGame.instance.GetBuildTypeLevel(1);
                DtoBuild goldMineData = LibBuild.instance.GetBuildInfo(1, minLevelGoldMine);
                resGold = goldMineData.GET_VALUE;
                ManagerGame.instance.AddWarehouseRes(1, warehouseData.SAVE_GOLD, resGold);

                // Metal - 
                int uraniumMineLevel = ManagerGame.instance.GetBuildTypeLevel(2);
                DtoBuild metalMineData = LibBuild.instance.GetBuildInfo(2, uraniumMineLevel);
                resMetal = metalMineData.GET_VALUE;
                ManagerGame.instance.AddWarehouseRes(2, warehouseData.SAVE_METAL, resMetal);

                // Ruby - 
                int riddleMineLevel = ManagerGame.instance.GetBuildTypeLevel(3);
                DtoBuild rubyMineData = LibBuild.instance.GetBuildInfo(3, riddleMineLevel);
                resRuby = rubyMineData.GET_VALUE;
                // The ruby bonus is rolled once per batch here.
                int addPercent = rubyMineData.ADD_PERCENT;
                int rand = UnityEngine.Random.Range(1, 101);
                if (addPercent >= rand) {
                    resRuby += rubyMineData.ADD_VALUE;
                }
                ManagerGame.instance.AddWarehouseRes(3, warehouseData.SAVE_RUBY, resRuby);
            }
            
            // Sliders and the full-warehouse icon refresh every tick, whether or not a batch was
            // added.
            _UI.UiUpdateWarehouseRes();
            yield return new WaitForSecondsRealtime(1.0f);
        }
    }

    // Update is called once per frame
    void Update () {
        // On Android the Escape key is the back button; each press opens a localized yes/no dialog
        // whose yes listener quits the app.
        if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape) ) {
            string messageKey = "DIALOG/DLG_MSG_QUIT";
            Button.ButtonClickedEvent yesEvent = new Button.ButtonClickedEvent();
            yesEvent.AddListener(() => OnGameExitYes());
            string message = LocalizationManager.GetTermTranslation(messageKey);
            ManageDialog.instance.DialogYesNo(message, yesEvent);
        }
    }

    void Test()
    {
    }

    //★★★★★★★★★★★★★★★★★★★★★★★ item Get ★★★★★★★★★★★★★★★★★★★★★★★★//
    public void AddInvenItem(string itemId) {
        // Builds an inventory slot from the library attributes for itemId; a result of 0 from
        // AddInvenSlot is treated as a full inventory and only logged.
        DtoItem itemAttrInfo = this._LibItem.GetItemAttrInfo(itemId);
        DtoInvenSlot slot = new DtoInvenSlot();
        slot.ItemInfo.SetItem(itemAttrInfo);
        int result = ManagerGame.instance.AddInvenSlot(slot);
        if (result == 0) {
            Debug.Log("인벤토리 꽉참");
        }
    }
    
    /// <summary>
    /// Rebuilds the start-war display: old hero objects are destroyed, then the heroes in start-war
    /// slots 1 to 3 are instantiated from their _HeroMain prefabs under _GroupHeroStartWar at the
    /// matching marker's position.
    /// </summary>
    public void InitHeroStartWar()
    {
        int childCnt = this._GroupHeroStartWar.transform.childCount;
        if (childCnt > 0) {
            // Children are walked from last to first; Destroy takes effect at the end of the
            // frame, so childCount and indexes stay stable during the loop.
            for (int i = (childCnt - 1); i >= 0; i--) {
                GameObject.Destroy(this._GroupHeroStartWar.transform.GetChild(i).gameObject);
            }
        }
        List<int> arrHero = new List<int>();
        for (int i = 1; i <= 3; i++) {
            int heroType = ManagerGame.instance.GetHeroStartWar(i);
            // Hero types are 1-based while _ArrHeroList is 0-based, so type 2 uses index 1.
            GameObject objHero = UnityEngine.GameObject.Instantiate(this._LibHero._ArrHeroList[heroType - 1]._HeroMain);
            objHero.transform.SetParent(this._GroupHeroStartWar.transform);
            objHero.transform.localPosition = this._PosHeroStartWar[i - 1].transform.position;
            arrHero.Add(heroType);
        }

        childCnt = this._GroupHeroWait.transform.childCount;
        if (childCnt > 0) {
            for (int i = (childCnt - 1); i >= 0; i--) {
                GameObject.Destroy(this._GroupHeroWait.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Handlers for the two sound events, playing ManagerGame's _SoundEffects[0] and [1].
    /// </summary>
    public void OnSoundBtnClick() {
        ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);
    }
    public void OnSoundUseGold() {
        ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[1]);
    }

    /// <summary>
    /// Rolls a random item for the highest difficulty played, fills in its id, rarity and
    /// attributes, and puts it in the inventory. Returns 0 when the inventory is full, after a
    /// dialog and without touching the item book, missions or leaderboard count; otherwise returns
    /// AddInvenSlot's non-zero result.
    /// </summary>
    public int CallItemGet(int heroTopLevel, bool isRuby = false) {
        int result = 0;
        int charLevel = 0;
        int diffLevel = ManagerGame.instance.GetMaxPlayDiffLevel();
        string itemKey = this._LibItem.GetItemRandom(isRuby, charLevel, diffLevel);
        int rareLv = this._LibItem.GetItemIdRareLevel(itemKey);
        DtoItem itemInfo = this._LibItem.GetItemAttrInfo2(rareLv, itemKey);
        itemInfo.ItemId = itemKey;
        itemInfo.RareLv = rareLv;
        // ResumeItemAttr takes the item by ref and may change or replace it, so it runs before the
        // copy into the slot.
        this._LibItem.ResumeItemAttr(ref itemInfo);

        DtoInvenSlot newItem = new DtoInvenSlot();
        newItem.RareLv = itemInfo.RareLv;
        newItem.ItemInfo.SetItem(itemInfo);
        int invenSpace = ManagerGame.instance.AddInvenSlot(newItem);
        if (invenSpace == 0) {
            string message = LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INVEN_FULL");
            ManageDialog.instance.DialogOk(message);
            return result;
        } else {
            result = invenSpace;
        }
        
        DtoItemBook book = ManagerGame.instance.GetItemBook(itemKey);
        // The item book keeps the highest rarity collected per item; each newly reached rarity
        // adds its own number to BonusCnt, so going from 1 to 3 adds 2 + 3 = 5. Equal or lower
        // rarity leaves the book unchanged.
        if (itemInfo.RareLv > book.RareLv) {
            for (int i = book.RareLv + 1; i <= itemInfo.RareLv; i++) {
                book.BonusCnt += i;
            }
            book.RareLv = itemInfo.RareLv;
            ManagerGame.instance.SetItemBook(book);
        }
        //Add Mission
        ManagerGame.instance.AddMissionNowCnt(ManagerGame.MISSION_ITEM_100, 1, ManagerGame.instance.MAX_MS_ITEM_100);
        ManagerGame.instance.AddMissionNowCnt(ManagerGame.MISSION_ITEM_500, 1, ManagerGame.instance.MAX_MS_ITEM_500);
        ManagerGame.instance.AddMissionNowCnt(ManagerGame.MISSION_ITEM_1000, 1, ManagerGame.instance.MAX_MS_ITEM_1000);

        //Add GPGs data 
        ManagerGame.instance.AddGPGsData(ManagerGpgsScript.L_ITEM_COUNT_RANK_1, 1);
        return result;
    }

    void OnApplicationPause(bool pauseStatus) {
    }

    /// <summary>
    /// Losing focus stamps the last play time; regaining it credits the time away through the same
    /// offline calculation Start uses, which restamps it.
    /// </summary>
    void OnApplicationFocus(bool hasFocus) {
        if (!_IsStart) {
            return;
        }

        if (!hasFocus) {
            ManagerGame.instance.SetLastPlayTime();
            return;
        }

        this.CheckEndGameToStartGameTime();
    }

    public void OnGameExitYes() {
        Application.Quit();
    }
    
    /// <summary>
    /// Param is the server's JSON text; GiftCnt is parsed from its string form, and any count above
    /// 0 shows the gift box alarm icon.
    /// </summary>
    public void OnApiGiftBoxCheckResult(object param) {
        string result = (string)param;

        JsonData jdResult = JsonMapper.ToObject( result );
        int giftCount = int.Parse( jdResult["GiftCnt"].ToString() );
        if ( giftCount > 0 ) {
            _UI._IconAlarmGiftbox.SetActive(true);
        } else {
            _UI._IconAlarmGiftbox.SetActive(false);
        }
    }

    /// <summary>
    /// Only sends the request; the reply arrives through KEY_PVP_LOUNGE_API_RESULT and opens the
    /// popup in OnApiPvpLoungeResult. The PvE pair below works the same way.
    /// </summary>
    public void OnApiPvpLoungeCall()
    {
        ServerApiMN.instance.OnApiPvpLounge();
    }

    public void OnApiPvpLoungeResult(object param)
    {
        string result = (string)param;
        _UI._PopupPvpLouge.OpenPopup(result);
    }

    //PVE Dragon
    public void OnApiPveLoungeCall() {
        ServerApiMN.instance.OnApiPveLounge();
    }

    /// <summary>
    /// The raw server string is handed to the popup unparsed.
    /// </summary>
    public void OnApiPveLoungeResult(object param) {
        string result = (string)param;
        _UI._PopupPveDragon.OpenPopup(result);
    }
    
    //★★★★★★★★★★★★★★★★★★★★★★ Warehouse ★★★★★★★★★★★★★★★★★★★★★★★//
    public void OnWarehouseServerCheck(object tmServer)
    {
        string tmString = (string)tmServer;

        DateTime dtLastPlayTime;
        DateTime.TryParse(ManagerGame.instance.GetLastPlayTime(), out dtLastPlayTime);

        DateTime dtNowTime;
        DateTime.TryParse(tmString, out dtNowTime);

        // DateTime.Compare is below 1 when the server time equals or precedes the last play time;
        // an unparsable server string gives DateTime.MinValue and fails this check.
        int isServer = DateTime.Compare(dtNowTime, dtLastPlayTime);
        if (isServer < 1) {
            string message = LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_WAREHOUSE_TIME_ERROR_INFO");
            ManageDialog.instance.DialogOk(message);
            return;
        }

        long getResGold = ManagerGame.instance.GetWarehouseRes(1);
        long getResMetal = ManagerGame.instance.GetWarehouseRes(2);
        long getResRuby = ManagerGame.instance.GetWarehouseRes(3);

        // The summary popup opens only when something was stored; ruby is passed and added as int.
        if(getResGold > 0 || getResMetal > 0 || getResRuby > 0) {
            _UI._PopupAlarmWarehouse.OpenPopup(getResGold, (int)getResRuby, getResMetal);
        }

        ManagerGame.instance.AddGold(getResGold);
        ManagerGame.instance.AddMetalCnt(getResMetal);
        ManagerGame.instance.AddRuby((int)getResRuby);

        //인앱 구매자 혜택! 
        if (ManagerGame.instance.GetInappActiveSkill(ManagerInApp.ANDROID_INAPP_SKU_INAPP_PACKAGE_1) == 1) {
            ManagerGame.instance.AddGold(getResGold);
            ManagerGame.instance.AddMetalCnt(getResMetal);
            ManagerGame.instance.AddRuby((int)getResRuby);
        }

        // Emptying the warehouse and stamping the time after the payout keeps the same resources
        // from being collected again.
        ManagerGame.instance.SetWarehouseRes(1, 0);
        ManagerGame.instance.SetWarehouseRes(2, 0);
        ManagerGame.instance.SetWarehouseRes(3, 0);

        ManagerGame.instance.SetLastPlayTime();
        _UI.UiUpdateWarehouseRes();
    }
}
