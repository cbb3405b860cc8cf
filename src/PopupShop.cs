/*
 * Runs a shop popup that sells in-app items and grants ruby or metal for a rewarded ad. Each
 * reward kind has its own cooldown, stored through ManagerGame under key 1 (ruby) or 2 (metal).
 * Opening calls Init, which sets up ads, subtracts from each cooldown the time since that kind's
 * stored last play time, stamps both kinds anew, and starts a once-a-second loop that draws each
 * button from its stored cooldown.
 * Closing with the close button stops the loop and stamps the last play time for both kinds, so
 * the next Init can deduct the time spent away. A fully watched ad, or a VIP level, sets that
 * cooldown to its maximum and adds a random amount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class PopupShop : MonoBehaviour
{
    #region CONFIG

    [Header("- CONFIG -")]
    public int _MIN_AD_RUBY = 5;
    public int _MAX_AD_RUBY = 8;
    /// <summary>
    /// Inclusive metal bounds, with the same split between HandleShowResult and the VIP path as the
    /// ruby bounds.
    /// </summary>
    public int _MIN_AD_METAL = 10;
    public int _MAX_AD_METAL = 20;

    #endregion

    #region UI

    [Header("- UI -")]
    public Button       _BtnAdRuby;
    public Text         _TxtAdRuby;
    public GameObject   _CoverRuby;
    public Button       _BtnAdMetal;
    public Text         _TxtAdMetal;
    public GameObject   _CoverMetal;

    #endregion

    /// <summary>
    /// Kept so that StartLoopCheckUnityAdTime can stop an earlier loop first and never leave two
    /// loops writing the same labels.
    /// </summary>
    private Coroutine   _LoopCheckUnityAdTime = null;

    private string placementId = "rewardedVideo";
    private string _GameId = string.Empty;
    /// <summary>
    /// Reward kind of the pending ad (1 ruby, 2 metal). It is set before Advertisement.Show because
    /// the result arrives later through HandleShowResult, which reads it.
    /// </summary>
    private int _AdViewType = 1;

    public void Init()
    {
        InitVideoView();

        System.DateTime nowTime;
        System.DateTime lastPlayTime;
        // If parsing fails, lastPlayTime stays DateTime.MinValue, so the span is huge and that
        // cooldown below clamps to 0.
        System.DateTime.TryParse(ManagerGame.instance.GetUnityAdLastPlayTime(1), out lastPlayTime);
        // Formatting and re-parsing the current time drops its sub-second part before the
        // subtraction.
        System.DateTime.TryParse(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), out nowTime);

        System.TimeSpan span = nowTime - lastPlayTime;

        int spanDays = span.Days;               // 일
        int spanHours = span.Hours;             // 시간
        int spanMinutes = span.Minutes;         // 분
        int spanSeconds = span.Seconds;         // 초
        double spanTotalHours = span.TotalHours;
        double spanTotalMinutes = span.TotalMinutes;
        double spanTotalSeconds = span.TotalSeconds;

        int adViewRemainSec = ManagerGame.instance.GetUnityAdViewTime(1);
        if(adViewRemainSec > 0)
        {
            // Example: 300 s left and the last stamp 120 s ago stores 180; a stamp 400 s ago
            // clamps to 0. Cooldowns already at 0 are not rewritten.
            adViewRemainSec -= (int)spanTotalSeconds;
            if (adViewRemainSec < 0) adViewRemainSec = 0;
            ManagerGame.instance.SetUnityAdViewTime(1, adViewRemainSec);
        }

        int adViewRemainSec2 = ManagerGame.instance.GetUnityAdViewTime(2);
        if (adViewRemainSec2 > 0)
        {
            // Metal is stamped on its own (its ad, the VIP path), so its span comes from its stamp.
            System.DateTime.TryParse(ManagerGame.instance.GetUnityAdLastPlayTime(2), out lastPlayTime);
            adViewRemainSec2 -= (int)(nowTime - lastPlayTime).TotalSeconds;
            if (adViewRemainSec2 < 0) adViewRemainSec2 = 0;
            ManagerGame.instance.SetUnityAdViewTime(2, adViewRemainSec2);
        }
        // Stamped now, so a later Init (a reopen, or a restart without the close button) deducts
        // only the time after this one.
        ManagerGame.instance.SetUnityAdLastPlayTime(1);
        ManagerGame.instance.SetUnityAdLastPlayTime(2);

        // Started only after both cooldowns are corrected, so the first tick already shows the
        // deducted time.
        StartLoopCheckUnityAdTime();

        // 인앱결제 복원 체크
        ManagerInApp.instance.OnInappRecovery();
    }

    #region POPUP

    public void OpenPopup()
    {
        gameObject.SetActive(true);

        Init();
    }

    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }

    #endregion

    #region BTN TIME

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
            // Ruby
            int secRuby = ManagerGame.instance.GetUnityAdViewTime(1);
            if (secRuby > 0)
            {
                // Example: 125 s shows as 02:05.
                int min = secRuby / 60;
                int sec = secRuby % 60;

                _CoverRuby.SetActive(true);
                // Disabling the Button component blocks clicks while the cover object is shown
                // over it.
                _BtnAdRuby.enabled = false;
                _TxtAdRuby.text = string.Format("{0:00}:{1:00}", min, sec);
            }
            else
            {
                _BtnAdRuby.enabled = true;
                _CoverRuby.SetActive(false);
                _TxtAdRuby.text = I2.Loc.LocalizationManager.GetTermTranslation("TITLE/TITLE_BTN_AD_VIEW");
            }

            // Metal
            int secMetal = ManagerGame.instance.GetUnityAdViewTime(2);
            if (secMetal > 0)
            {
                int min = secMetal / 60;
                int sec = secMetal % 60;

                _CoverMetal.SetActive(true);
                _BtnAdMetal.enabled = false;
                _TxtAdMetal.text = string.Format("{0:00}:{1:00}", min, sec);
            }
            else
            {
                _BtnAdMetal.enabled = true;
                _CoverMetal.SetActive(false);
                _TxtAdMetal.text = I2.Loc.LocalizationManager.GetTermTranslation("TITLE/TITLE_BTN_AD_VIEW");
            }

            // Real-time wait, so the labels keep refreshing even when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(1);
        }
    }

    #endregion

    #region BTN ON CLICK

    public void OnBtnClose()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);
        StopLoopCheckUnityAdTime();
        // Both kinds are stamped on close so that Init on the next open can subtract the time the
        // popup was closed; ClosePopup alone does not stamp.
        ManagerGame.instance.SetUnityAdLastPlayTime(1);
        ManagerGame.instance.SetUnityAdLastPlayTime(2);
        ClosePopup();
    }

    /// <summary>
    /// shopItemId : 
    /// 스타터 패키지		id_shop_package_0
    /// 영웅 패키지1		    id_shop_package_1
    /// 무기패키지1		    id_shop_package_2
    /// 보석 선물세트 x10	id_shop_jewel_1
    /// 보석 선물세트 x30	id_shop_jewel_2
    /// 보석 선물세트 x60	id_shop_jewel_3
    /// 두루마리 선물세트	id_shop_scroll_1
    /// 코인 선물세트2	    id_shop_coin_2
    /// 행운주머니		    id_shop_luckybag_0
    /// 행운주머니		    id_shop_luckybagbig_0
    /// </summary>
    public void OnBtnBuy(string shopItemId)
    {
        // Only this package is checked: when GetInappActiveSkill returns 1 for it, a warning
        // dialog is shown and no purchase starts. Every other id goes straight to
        // ManagerInApp.Purchase.
        if (shopItemId.Equals("id_shop_package_1"))
        {
            if (ManagerGame.instance.GetInappActiveSkill(shopItemId) == 1)
            {
                ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_SHOP_1_BUY_WARNING"));
                return;
            }
        }

        ManagerInApp.Purchase(shopItemId);
    }

    #endregion

    #region VIDEO BTN

    private void InitVideoView()
    {
        // The Android game id is used on every platform, and the second Initialize argument turns
        // on Unity Ads test mode.
        _GameId = ManagerGame.instance._UnityAdsIdAndroid;

        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(_GameId, true);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            // Only a finished view grants a reward and restarts the cooldown; Failed and Skipped
            // leave balance and cooldown unchanged.
            case ShowResult.Finished:
                ManagerGame.instance.SetUnityAdLastPlayTime(_AdViewType);
                if (_AdViewType == 1)
                {
                    ManagerGame.instance.SetUnityAdViewTime(_AdViewType, ManagerGame.instance._UnityAdRubyMaxSecond);
                    // Random.Range with ints excludes its upper bound, hence +1; with 5 and 8 this
                    // yields 5 to 8.
                    int cnt = UnityEngine.Random.Range(_MIN_AD_RUBY, _MAX_AD_RUBY + 1);
                    ManagerGame.instance.AddRuby(cnt);
                    _BtnAdRuby.enabled = false;
                }
                else if (_AdViewType == 2)
                {
                    ManagerGame.instance.SetUnityAdViewTime(_AdViewType, ManagerGame.instance._UnityAdMetalMaxSecond);
                    int cnt = UnityEngine.Random.Range(_MIN_AD_METAL, _MAX_AD_METAL + 1);
                    ManagerGame.instance.AddMetalCnt(cnt);
                    _BtnAdMetal.enabled = false;
                }
                // Unity Ads is initialized again after each rewarded view.
                InitVideoView();
                break;
            case ShowResult.Failed:
                break;
            case ShowResult.Skipped:
                break;
        }
    }

    public void OnBtnVideoShow(int type)
    {
        _AdViewType = type;

        // 영감 레벨이 되었을 경우
        if(ManagerGame.instance.GetVipLevel() > 0)
        {
            ManagerGame.instance.SetUnityAdLastPlayTime(_AdViewType);
            if (_AdViewType == 1)
            {
                ManagerGame.instance.SetUnityAdViewTime(_AdViewType, ManagerGame.instance._UnityAdRubyMaxSecond);
                int cnt = UnityEngine.Random.Range(ManagerGame.instance._MIN_AD_RUBY, ManagerGame.instance._MAX_AD_RUBY + 1);
                ManagerGame.instance.AddRuby(cnt);
            }
            else if (_AdViewType == 2)
            {
                ManagerGame.instance.SetUnityAdViewTime(_AdViewType, ManagerGame.instance._UnityAdMetalMaxSecond);
                int cnt = UnityEngine.Random.Range(ManagerGame.instance._MIN_AD_METAL, ManagerGame.instance._MAX_AD_METAL + 1);
                ManagerGame.instance.AddMetalCnt(cnt);
            }
        }
        else
        {
            ShowOptions opt = new ShowOptions();
            // Show returns at once; the reward is granted later in HandleShowResult, based on
            // _AdViewType as set above.
            opt.resultCallback = HandleShowResult;

            Advertisement.Show(placementId, opt);
        }
    }

    #endregion
}
