/*
 * Drives the battle HUD: gold, stage and inventory text, per-hero profile bars, the enemy profile
 * panel, battle speed and auto-skill toggles, popups and rewarded-video buttons. Hero and enemy
 * panels update from EventManager events registered in Awake, while gold and inventory counts are
 * polled every FixedUpdate from SceneStageBattleMN and ManagerGame. Short coroutines hide panels
 * after a delay, count down the speed boost, and refresh the ad buttons once per real second. Ad
 * rewards go through OnBtnVideoShow, which grants directly for VIP players or shows a Unity Ads
 * placement whose result lands in HandleShowResult.
 */
using I2.Loc;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
public class SceneStageBattleUI : MonoBehaviour
{
    [Header("- Common -")]
    public Text _TxtGold = null;
    public Text _TxtChest = null;
    public Text _TxtStageNo = null;
    public Text _TxtInvenCnt = null;
    [Header("- Hero Profile -")]
    public Image[] _ArrHeroPic = null;
    public Text[] _ArrTxtHeroLevel = null;
    public Slider[] _ArrSliderHp = null;
    public Text[] _ArrTxtHeroHp = null;
    public Slider[] _ArrSliderMp = null;
    public Text[] _ArrTxtHeroMp = null;
    public Slider[] _ArrSliderExp = null;
    public GameObject[] _CoverDie = null;

    [Header("- Enemy Profile -")]
    public GameObject _GroupEnemyProfile = null;
    public Image _ImgEnemyPic = null;
    public Text _TxtEnemyLevel = null;
    public Text _TxtEnemyName = null;
    public Slider _SliderEnemyHp = null;
    public Text _TxtEnemyHp = null;
    [Header("- POPUP -")]
    public PopupBattlePause _PopupBattlePause = null;
    public PopupInvenFull _PopupInvenFull = null;
    public PopupGameResult _PopupGameResult = null;
    public PopupHeroDead _PopupHeroDead = null;
    [Header("- UI -")]
    public Text _Txt2xBattleSpeed = null;
    public GameObject _Cover2xSpeed = null;
    public Text _Txt2xSpeedCooltime = null;
    public Text _TxtAdRuby = null;
    public Text _TxtAdMetal = null;
    public GameObject _CoverAutoSkill = null;
    private Coroutine _LoopEnemyProfileDisplay = null;
    /// <summary>
    /// Seconds the enemy panel stays visible after its latest update.
    /// </summary>
    public float _EnemyProfileDisplayTime = 5f;
    [Header("- UI -")]
    public Text _TxtLog = null;
    public Button _BtnAdRuby = null;
    public Button _BtnAdMetal = null;
    [Header("- Test UI -")]
    public GameObject _GroupLog = null;
    public UnityEngine.UI.Text _TestTxtLog_EnenmyCnt = null;

    [Header("- Popup -")]
    public PopupBossCall _PopupBossCall = null;
    /// <summary>
    /// Which reward the pending ad grants, 1 for ruby and 2 for metal; set in OnBtnVideoShow and
    /// read in HandleShowResult.
    /// </summary>
    private int _AdViewType = 1;
    /// <summary>
    /// Unity Ads placement shown for both reward types.
    /// </summary>
    private string placementId = "rewardedVideo";
    private string _GameId = string.Empty;
    private Coroutine _LoopCheckUnityAdTime = null;
    private Coroutine _LoopDisplayLog = null;

    void Awake()
    {
        EventManager.StartListeningPm1(EventManager.KEY_ENEMY_PROFILE_DISPLAY, UiUpdateEnemyProfile);
        EventManager.StartListeningPm1(EventManager.KEY_HERO_PROFILE_UPDATE, UiUpdateHeroProfile);
    }

    void Start()
    {
        InitVideoView();
        // Runs for the life of this object, refreshing both ad buttons every real second.
        StartLoopCheckUnityAdTime();
    }
    void OnDestroy()
    {
        try
        {
            EventManager.StopListeningPm1(EventManager.KEY_ENEMY_PROFILE_DISPLAY, UiUpdateEnemyProfile);
            EventManager.StopListeningPm1(EventManager.KEY_HERO_PROFILE_UPDATE, UiUpdateHeroProfile);
        }
        catch { }
    }
    void FixedUpdate()
    {
        // Polled each physics step because these values raise no change event here.
        UiUpdateGold();
        UiUpdateInvenCnt();
    }
    public void UiUpdateGold()
    {
        _TxtGold.text = Utils.GetDisplayNumberComma(SceneStageBattleMN.instance._Gold);
    }
    public void UiUpdateStageNo()
    {
        DtoStage stage = SceneStageBattleMN.instance._Stage;
        string stageNo = string.Format("{0}.{1}.{2}.{3}", stage.Difficult, stage.NowAct, stage.NowChapter, stage.NowLevel);
        _TxtStageNo.text = stageNo + "\n" + stage.NowWave + " / " + stage.MaxWave;
    }
    public void UiUpdateInvenCnt()
    {
        _TxtInvenCnt.text = SceneStageBattleMN.instance._CntInvenItem + "/" + ManagerGame.instance.GetMaxInvenCnt();
    }
    public void UiUpdateHeroPic(int orderNo, Sprite icon)
    {
        // orderNo is 1-based, the same numbering as _WarOrderNo in UiUpdateHeroProfile.
        _ArrHeroPic[orderNo - 1].sprite = icon;
    }
    public void UiUpdateHeroProfile(object param)
    {
        // Every profile array is indexed by the hero's 1-based _WarOrderNo, so slot 1 uses element
        // 0.
        DtoHero info = (DtoHero)param;
        // Level
        _ArrTxtHeroLevel[info._WarOrderNo - 1].text = "LV." + info._Level.ToString();

        // - HP -
        _ArrTxtHeroHp[info._WarOrderNo - 1].text = info._HP.ToString() + "/" + info._MaxHP.ToString();
        // Bounds are set before value so Slider clamps the new HP against the current maximum
        // rather than the previous one.
        _ArrSliderHp[info._WarOrderNo - 1].minValue = 0f;
        _ArrSliderHp[info._WarOrderNo - 1].maxValue = (float)info._MaxHP;
        _ArrSliderHp[info._WarOrderNo - 1].value = (float)info._HP;
        // - MP -
        _ArrTxtHeroMp[info._WarOrderNo - 1].text = info._MP.ToString() + "/" + info._MaxMP.ToString();
        _ArrSliderMp[info._WarOrderNo - 1].minValue = 0f;
        _ArrSliderMp[info._WarOrderNo - 1].maxValue = (float)info._MaxMP;
        _ArrSliderMp[info._WarOrderNo - 1].value = (float)info._MP;
        // - EXP -
        _ArrSliderExp[info._WarOrderNo - 1].minValue = 0f;
        _ArrSliderExp[info._WarOrderNo - 1].maxValue = (float)info._MaxExp;
        // The EXP value comes from ManagerGame by player type, not from the DTO as HP and MP do.
        _ArrSliderExp[info._WarOrderNo - 1].value = (float)ManagerGame.instance.GetHeroExp(info._PlayerType);

        // The death cover is only ever switched on in this method.
        if (info._HP <= 0)
        {
            _CoverDie[info._WarOrderNo - 1].SetActive(true);
        }
    }
    public void UiUpdateLog(long metal)
    {
        // Restarting the timer keeps the log visible until 2 seconds after the latest gain.
        StartLoopDisplayLog();
        _GroupLog.SetActive(true);
        _TxtLog.text = string.Format("{0} {1} {2}"
                                    , LocalizationManager.GetTermTranslation("TITLE/TITLE_METAL")
                                    , metal
                                    , LocalizationManager.GetTermTranslation("TITLE/TITLE_BTN_GET"));
    }
    private void StartLoopDisplayLog()
    {
        StopLoopDisplayLog();
        _LoopDisplayLog = StartCoroutine(LoopDisplayLog());
    }
    private void StopLoopDisplayLog()
    {
        if (_LoopDisplayLog != null) StopCoroutine(_LoopDisplayLog);
        _LoopDisplayLog = null;
    }
    private IEnumerator LoopDisplayLog()
    {
        yield return new WaitForSeconds(2f);
        _GroupLog.SetActive(false);
    }
    public void UiUpdateWave2xSpeedTime()
    {
        _Cover2xSpeed.SetActive(false);
        // Option 1 means the boost is active, so the stored speed is shown; otherwise "X 1" is
        // shown.
        if (ManagerGame.instance.GetWave2xSpeedOption() == 1)
        {
            _Txt2xBattleSpeed.text = "X " + ManagerGame.instance.GetWaveSpeed();
        }
        else
        {
            _Txt2xBattleSpeed.text = "X " + 1;
        }

    }
    public void OnBtnWave2xSpeed()
    {
        int speed = ManagerGame.instance.GetWaveSpeed();
        // Cycles the speed. With MAX_TIMESCALE_2X_SPEED at 2, speed 1 becomes 2 with timeScale 2
        // and option 1; pressing again at 2 resets to speed 1, timeScale 1 and option 0.
        if (speed >= ManagerGame.instance.MAX_TIMESCALE_2X_SPEED)
        {
            ManagerGame.instance.SetWave2xSpeedOption(0);
            speed = 1;
            Time.timeScale = 1;
        }
        else if (speed < ManagerGame.instance.MAX_TIMESCALE_2X_SPEED)
        {
            speed = speed + 1;
            Time.timeScale = (float)speed;
            ManagerGame.instance.SetWave2xSpeedOption(1);
        }
        ManagerGame.instance.SetWaveSpeed(speed);
        UiUpdateWave2xSpeedTime();
    }
    private Coroutine _LoopWave2xSpeedCooltime = null;
    public void StartLoopWave2xSpeedCooltime()
    {
        StopLoopWave2xSpeedCooltime();
        _LoopWave2xSpeedCooltime = StartCoroutine(LoopWave2xSpeedCooltime());
    }
    public void StopLoopWave2xSpeedCooltime()
    {
        if (_LoopWave2xSpeedCooltime != null) StopCoroutine(_LoopWave2xSpeedCooltime);
        _LoopWave2xSpeedCooltime = null;
        // Stopping restores normal time even when no countdown was running.
        Time.timeScale = 1;
    }
    private IEnumerator LoopWave2xSpeedCooltime()
    {
        int totSec = ManagerGame.instance.GetWave2xSpeedTime();
        UiUpdateWave2xSpeedTime();
        // The boost runs at the maximum speed whatever wave speed is stored.
        Time.timeScale = (float)ManagerGame.instance.MAX_TIMESCALE_2X_SPEED;
        // Realtime waits keep one tick per real second even though timeScale is raised.
        yield return new WaitForSecondsRealtime(1f);
        while (totSec > 0)
        {
            totSec--;
            // Remaining seconds are saved each tick, so a later start continues from the stored
            // value.
            ManagerGame.instance.SetWave2xSpeedTime(totSec);
            UiUpdateWave2xSpeedTime();
            yield return new WaitForSecondsRealtime(1f);
        }
        // Only non-VIP players lose the speed option when the time runs out.
        if (ManagerGame.instance.GetVipLevel() == 0)
        {
            ManagerGame.instance.SetWave2xSpeedOption(0);
        }
        UiUpdateWave2xSpeedTime();
        Time.timeScale = 1;
    }
    public void UiUpdateEnemyProfile(object param)
    {
        _GroupEnemyProfile.SetActive(true);
        EnemyBase enemy = (EnemyBase)param;
        _TxtEnemyLevel.text = "LV." + enemy._EnemyInfo._EnemyLv.ToString();
        long currHp = enemy._EnemyInfo._HP;
        // Negative HP is clamped so text and slider never go below zero.
        if (currHp < 0) currHp = 0;
        _TxtEnemyLevel.text = "Lv." + enemy._EnemyInfo._EnemyLv;
        _ImgEnemyPic.sprite = SceneStageBattleMN.instance._LibEnemy.GetIconEnemy(enemy._EnemyName);


        if (currHp > 0)
        {
            // Example: 450 of 1000 HP gives 45 and shows "45%"; the "###.##" format keeps up to
            // two decimals and drops trailing zeros.
            _TxtEnemyHp.text = ((((float)currHp / (float)enemy._EnemyInfo._MaxHP) * 100f).ToString("###.##") + "%");
        }
        else
        {
            _TxtEnemyHp.text = "0%";
        }
        _SliderEnemyHp.minValue = 0f;
        _SliderEnemyHp.maxValue = (float)enemy._EnemyInfo._MaxHP;
        _SliderEnemyHp.value = (float)currHp;
        // Each update restarts the hide timer, so the panel stays up until
        // _EnemyProfileDisplayTime seconds after the latest update.
        StartLoopEnemyProfileDisplay();
    }
    private void StartLoopEnemyProfileDisplay()
    {
        StopLoopEnemyProfileDisplay();
        _LoopEnemyProfileDisplay = StartCoroutine(LoopEnemyProfileDisplay());
    }
    private void StopLoopEnemyProfileDisplay()
    {
        if (_LoopEnemyProfileDisplay != null) StopCoroutine(_LoopEnemyProfileDisplay);
        _LoopEnemyProfileDisplay = null;
    }
    private IEnumerator LoopEnemyProfileDisplay()
    {
        yield return new WaitForSeconds(_EnemyProfileDisplayTime);
        _GroupEnemyProfile.SetActive(false);
    }

    public void OnBtnSkillPlayer1(int skillNo)
    {
        EventManager.TriggerEventPm1(EventManager.KEY_PLAYER_1_SKILL_01, skillNo);
    }
    public void OnBtnPause()
    {
        SceneStageBattleMN.instance.Game_Pause();
        _PopupBattlePause.OpenPopup();
    }
    public void OnOpenPopupInvenFull()
    {
        _PopupInvenFull.OpenPopup();
    }
    public void OnOpenPopupGameResult(int bonusDiffLv)
    {
        _PopupGameResult.OpenPopup(bonusDiffLv);
    }
    public void OnOpenPopupHeroDead()
    {
        _PopupHeroDead.OpenPopup();
    }



    /*
    ############################################
        - UNITY AD START -
    ############################################
    */

    private void InitVideoView()
    {
        _GameId = ManagerGame.instance._UnityAdsIdAndroid;
        if (Advertisement.isSupported)
        {
            // The second argument turns on Unity Ads test mode.
            Advertisement.Initialize(_GameId, true);
        }

    }

    private void HandleShowResult(ShowResult result)
    {
        // Skipped or failed views grant nothing and leave the cooldown unchanged.
        if (result == ShowResult.Finished)
        {
            ManagerGame.instance.SetUnityAdLastPlayTime(_AdViewType);
            if (_AdViewType == 1)
            {
                // Starts the ruby cooldown that LoopCheckUnityAdTime counts down on the button.
                ManagerGame.instance.SetUnityAdViewTime(_AdViewType, ManagerGame.instance._UnityAdRubyMaxSecond);
                // The +1 makes _MAX_AD_RUBY reachable, since integer Range excludes its upper
                // bound.
                var adRuby = UnityEngine.Random.Range(ManagerGame.instance._MIN_AD_RUBY, ManagerGame.instance._MAX_AD_RUBY + 1);
                ManagerGame.instance.AddRuby(adRuby);
                // Disabled at once; LoopCheckUnityAdTime enables it again when the cooldown
                // reaches zero.
                _BtnAdRuby.enabled = false;
                StringBuilder sb = new StringBuilder();
                sb.Append(LocalizationManager.GetTermTranslation("TITLE/TITLE_RUBY"));
                sb.Append(" ");
                sb.Append(adRuby);
                sb.Append(LocalizationManager.GetTermTranslation("TERM/TERM_RUBY_CNT"));
                sb.Append(" ");
                sb.Append(LocalizationManager.GetTermTranslation("TITLE/TITLE_BTN_GET"));
                ManageDialog.instance.DialogOk(sb.ToString());

            }
            else if (_AdViewType == 2)
            {
                ManagerGame.instance.SetUnityAdViewTime(_AdViewType, ManagerGame.instance._UnityAdMetalMaxSecond);
                var adMetal = UnityEngine.Random.Range(ManagerGame.instance._MIN_AD_METAL, ManagerGame.instance._MAX_AD_METAL + 1);
                ManagerGame.instance.AddMetalCnt(adMetal);
                _BtnAdMetal.enabled = false;
                StringBuilder sb = new StringBuilder();
                sb.Append(LocalizationManager.GetTermTranslation("TITLE/TITLE_METAL"));
                sb.Append(" ");
                sb.Append(adMetal);
                // The metal message uses the same count term as the ruby message.
                sb.Append(LocalizationManager.GetTermTranslation("TERM/TERM_RUBY_CNT"));
                sb.Append(" ");
                sb.Append(LocalizationManager.GetTermTranslation("TITLE/TITLE_BTN_GET"));
                ManageDialog.instance.DialogOk(sb.ToString());
            }
            // Initialize is called again after every finished view.
            InitVideoView();
        }
    }

    public void OnBtnVideoShow(int type)
    {
        _AdViewType = type;
        // VIP players get the reward and cooldown with no ad and no dialog; the button is disabled
        // by the next LoopCheckUnityAdTime tick rather than here.
        if (ManagerGame.instance.GetVipLevel() > 0)
        {
            ManagerGame.instance.SetUnityAdLastPlayTime(_AdViewType);
            if (_AdViewType == 1)
            {
                ManagerGame.instance.SetUnityAdViewTime(_AdViewType, ManagerGame.instance._UnityAdRubyMaxSecond);
                var adRuby = UnityEngine.Random.Range(ManagerGame.instance._MIN_AD_RUBY, ManagerGame.instance._MAX_AD_RUBY + 1);
                ManagerGame.instance.AddRuby(adRuby);
            }
            else if (_AdViewType == 2)
            {
                ManagerGame.instance.SetUnityAdViewTime(_AdViewType, ManagerGame.instance._UnityAdMetalMaxSecond);
                var adMetal = UnityEngine.Random.Range(ManagerGame.instance._MIN_AD_METAL, ManagerGame.instance._MAX_AD_METAL + 1);
                ManagerGame.instance.AddMetalCnt(adMetal);
            }
        }
        else
        {
            var options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            // The reward is granted later in HandleShowResult, using the _AdViewType stored above.
            Advertisement.Show(placementId, options);
        }
    }
    /// <summary>
    /// Shows an ad for whatever _AdViewType was last set, ruby (1) if none was.
    /// </summary>
    public void OnVideoShow()
    {
        var options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show(placementId, options);
    }


    public void UiUpdateAutoSkill()
    {
        var autoSkill = ManagerGame.instance.GetBattleAutoSkill();
        // The cover is shown while auto skill is off.
        _CoverAutoSkill.SetActive(!autoSkill);
    }
    public void OnBtnAutoSkill()
    {
        bool autoSkill = ManagerGame.instance.GetBattleAutoSkill();
        autoSkill = !autoSkill;
        ManagerGame.instance.SetBattleAutoSkill(autoSkill);
        UiUpdateAutoSkill();
    }

    public void OnBtnBossCall()
    {
        // Records the battle scene as the boss-call origin before the popup opens.
        ManagerGame.instance.SetBossCallScene(ManagerGame.SCENE_BATTLE);
        _PopupBossCall.OpenPopup();
    }
    private void StartLoopCheckUnityAdTime()
    {
        StopLoopCheckUnityAdTime();
        _LoopCheckUnityAdTime = StartCoroutine(LoopCheckUnityAdTime());
    }
    private void StopLoopCheckUnityAdTime()
    {
        if (_LoopCheckUnityAdTime != null) StopCoroutine(_LoopCheckUnityAdTime);
        _LoopCheckUnityAdTime = null;
    }
    private IEnumerator LoopCheckUnityAdTime()
    {
        while (true)
        {
            // Example: 125 seconds left shows "02:05" with the button disabled; at 0 the button is
            // enabled with the localized ad label.
            var secRuby = ManagerGame.instance.GetUnityAdViewTime(1);
            if (secRuby > 0)
            {

                var min = secRuby / 60;
                var sec = secRuby % 60;
                _BtnAdRuby.enabled = false;
                _TxtAdRuby.text = string.Format("{0:00}:{1:00}", min, sec);
            }
            else
            {
                _BtnAdRuby.enabled = true;
                _TxtAdRuby.text = LocalizationManager.GetTermTranslation("TITLE/TITLE_BTN_AD_VIEW");
            }
            var secMetal = ManagerGame.instance.GetUnityAdViewTime(2);
            if (secMetal > 0)
            {
                var min = secMetal / 60;
                var sec = secMetal % 60;
                _BtnAdMetal.enabled = false;
                _TxtAdMetal.text = string.Format("{0:00}:{1:00}", min, sec);
            }
            else
            {
                _BtnAdMetal.enabled = true;
                _TxtAdMetal.text = LocalizationManager.GetTermTranslation("TITLE/TITLE_BTN_AD_VIEW");
            }
            // A realtime wait keeps the countdown at one second per tick even under a raised
            // timeScale.
            yield return new WaitForSecondsRealtime(1f);
        }
    }
}
