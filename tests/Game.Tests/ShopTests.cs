using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class ShopTests
{
    static Play Village()
    {
        var play = new Play().Start();
        play.Get<PopupHelp>().OnBtnClose();
        return play;
    }

    static void Billing(string handler, object arg)
        => typeof(ManagerInApp).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { arg });

    static BillingResult Paid(string sku) => new BillingResult(true, new GooglePurchaseTemplate { SKU = sku, OriginalJson = "{}", Signature = "" });

    [Fact]
    public void BuyingGrantsNothingWhileTheStoreAnswersUnpaid()
    {
        using var play = Village();
        play.Get<SceneMainUI>().OnBtnOpenPopupShop();
        play.Get<PopupShop>().OnBtnBuy(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_500);
        play.Get<PopupShop>().OnBtnBuy(ManagerInApp.ANDROID_INAPP_SKU_INAPP_PACKAGE_1);
        play.Run(1);
        Assert.Equal(2, play.Log.Count(l => l.Contains(": not paid")));
        Assert.Equal(10000, ManagerGame.instance.GetRuby());
        Assert.Equal(0, (int)ManagerGame.instance.GetVipLevel());
        Assert.Equal(0, ManagerGame.instance.GetInappActiveSkill(ManagerInApp.ANDROID_INAPP_SKU_INAPP_PACKAGE_1));
        play.NoErrors();
    }

    [Fact]
    public void APaidResultStopsAtTheReceiptCheckAndItsHandlersGrantTheProduct()
    {
        using var play = Village();
        var mg = ManagerGame.instance;
        Billing("OnProductPurchased", Paid(ManagerInApp.ANDROID_INAPP_SKU_INAPP_PACKAGE_1));
        play.Run(0.5f);
        Assert.Equal(100000, mg.GetGold());
        Billing("OnProductConsumed", Paid(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_1000));
        Assert.Equal(12000, mg.GetRuby());
        Assert.Equal(2, (int)mg.GetVipLevel());
        Billing("OnProcessingPurchasedProduct", Paid(ManagerInApp.ANDROID_INAPP_SKU_INAPP_PACKAGE_1).Purchase);
        Assert.Equal(20100000, mg.GetGold());
        Assert.Equal(17000, mg.GetRuby());
        Assert.Equal(3, (int)mg.GetVipLevel());
        play.Get<SceneMainUI>().OnBtnOpenPopupShop();
        play.Get<PopupShop>().OnBtnBuy(ManagerInApp.ANDROID_INAPP_SKU_INAPP_PACKAGE_1);
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_SHOP_1_BUY_WARNING"), play.Dialog);
        Assert.DoesNotContain(play.Log, l => l.Contains("not paid"));
    }

    [Fact]
    public void AWatchedAdGrantsItsRewardAndAVipClaimsWithoutOne()
    {
        using var play = Village();
        var mg = ManagerGame.instance;
        play.Get<SceneMainUI>().OnBtnOpenPopupShop();
        play.Tap("_BtnAdRuby");
        play.Run(1.1f);
        Assert.InRange(mg.GetRuby(), 10005, 10008);
        Assert.Equal("01:09", play.Text("_TxtAdRuby"));
        mg.SetVipLevel(1);
        play.Tap("_BtnAdMetal");
        Assert.Single(play.Log, l => l.StartsWith("[Advertisement.Show]"));
        Assert.InRange(mg.GetMetalCnt(), 1100, 1200);
        Assert.Equal(80, mg.GetUnityAdViewTime(2));
        play.NoErrors();
    }

    [Fact]
    public void DuringTheCooldownTheAdButtonStaysDisabledUntilItCountsDown()
    {
        using var play = Village();
        play.Get<SceneMainUI>().OnBtnOpenPopupShop();
        var shop = play.Get<PopupShop>();
        play.Tap("_BtnAdRuby");
        play.Run(30.1f);
        Assert.False(shop._BtnAdRuby.enabled);
        Assert.Equal("00:40", play.Text("_TxtAdRuby"));
        Assert.True(shop._BtnAdMetal.enabled);
        play.Run(40);
        Assert.True(shop._BtnAdRuby.enabled);
        Assert.Equal(Play.Term("TITLE/TITLE_BTN_AD_VIEW"), play.Text("_TxtAdRuby"));
    }

    [Fact]
    public void OpeningDeductsFromEachCooldownTheTimeSinceItsOwnStampOnce()
    {
        using var play = Village();
        var mg = ManagerGame.instance;
        mg.SetUnityAdViewTime(1, 60);
        mg.SetUnityAdViewTime(2, 60);
        ObscuredPrefs.SetString("__UNITY_AD_TYPE_1_LAST_PLAY_TIME__", System.DateTime.Now.AddSeconds(-30).ToString("yyyy-MM-dd HH:mm:ss"));
        mg.SetUnityAdLastPlayTime(2);
        play.Get<SceneMainUI>().OnBtnOpenPopupShop();
        play.Get<SceneMainUI>().OnBtnOpenPopupShop();    // opened again without the close button
        Assert.InRange(mg.GetUnityAdViewTime(1), 28, 30);
        Assert.InRange(mg.GetUnityAdViewTime(2), 58, 60);
    }

    [Fact]
    public void SoundAndMusicTogglesAreSavedAndReadBackOnTheNextOpen()
    {
        using var play = Village();
        var bgm = ManagerGame.instance.GetComponents<AudioSource>()[0];
        play.Get<SceneMainUI>().OnBtnOpenPopupSetting();
        var setting = play.Get<PopupSetting>();
        setting.OnBtnSoundOnOff();
        setting.OnBtnBgmOnOff();
        Assert.False(bgm.isPlaying);
        setting.OnBtnClose();
        play.Get<SceneMainUI>().OnBtnOpenPopupSetting();
        Assert.Equal(("Off", "Off"), (play.Text("_TxtSound"), play.Text("_TxtBgm")));
        Assert.Same(setting._IconSounds[1], setting._IconSound.sprite);
        Assert.Equal(0, ManagerGame.instance.GetConfigSound());
        setting.OnBtnBgmOnOff();
        Assert.True(bgm.isPlaying);
        Assert.Equal(("On", 1), (play.Text("_TxtBgm"), ManagerGame.instance.GetConfigBGM()));
    }

    [Fact]
    public void SupportMailGoesToTheSupportAddress()
    {
        using var play = Village();
        play.Get<SceneMainUI>().OnBtnOpenPopupSetting();
        play.Get<PopupSetting>().OnBtnEmail();
        Assert.Contains(play.Log, l => l.StartsWith("[Mail] to: " + ManagerGame.QA_EMAIL) && l.Contains("subject: Q&A"));
    }

    [Fact]
    public void RatingAsksFirstAndYesOpensTheStorePage()
    {
        using var play = Village();
        play.Get<SceneMainUI>().OnBtnOpenPopupSetting();
        play.Get<PopupSetting>().OnBtnReview();
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_GAME_REIVEW"), play.Dialog);
        play.Tap("_BtnYes");
        play.Run(0.1f);
        Assert.Contains("[OpenURL] " + ManagerGame.instance.STORE_RINK, play.Log);
        Assert.Null(play.Dialog);
    }

    [Fact]
    public void HelpPagesTurnWithinThePageCount()
    {
        using var play = Village();
        play.Get<SceneMainUI>().OnBtnOpenPopupSetting();
        play.Get<PopupSetting>().OnBtnPopupHelp();
        var help = play.Get<PopupHelp>();
        Assert.False(play.Get<PopupSetting>().gameObject.activeSelf);
        help.OnBtnPrevPage();
        Assert.Equal("1/3", play.Text("_TxtPage"));
        for (int i = 0; i < 3; i++) help.OnBtnNextPage();
        Assert.Equal("3/3", play.Text("_TxtPage"));
        Assert.True(help._ArrGroup[2].activeSelf && !help._ArrGroup[0].activeSelf);
        Assert.True(ManagerGame.instance.GetIsTutorialView());
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        using var play = Village();
        play.Get<SceneMainMN>().OnGameExitYes();
        Assert.True(StandIn.QuitRequested);
        StandIn.QuitRequested = false;
        play.Get<PopupLoginInfoUpdate>().OnBtnNo();
        Assert.Equal(2, play.Log.Count(l => l == "[Application.Quit]"));
    }
}
