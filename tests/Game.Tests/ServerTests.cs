using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

// The jobs that go through the game server (J17, J25, J27-J29, J33, J34), against the fresh stand-in each Play starts.
public class ServerTests
{
    static readonly string Refused = Play.Term("DIALOG/DLG_MSG_API_SERVER_CHECK_3") + " ";

    static PopupSetting OpenSetting(Play play)
    {
        play.Get<SceneMainUI>().OnBtnOpenPopupSetting();
        return play.Get<PopupSetting>();
    }

    static TagGiftBox[] OpenGiftBox(Play play)
    {
        play.Get<SceneMainUI>().OnBtnOpenPopupGiftBox();
        play.Run(0.1f);
        return UnityEngine.Object.FindObjectsOfType<TagGiftBox>();
    }

    static void LastPlayTime(int seconds)
        => ObscuredPrefs.SetString("__GAME_LAST_PLAY_TIME__", DateTime.Now.AddSeconds(seconds).ToString("yyyy-MM-dd HH:mm:ss"));

    [Fact]
    public void WarehouseFillsToItsLimitAndPaysOutOnlyAfterTheLastPlayTime()
    {
        using var play = new Play().Start();
        var mg = ManagerGame.instance;
        mg.SetWarehouseRes(1, 48000);
        LastPlayTime(-301);    // the device clock runs those 301 s too
        play.Run(301);
        play.Get<SceneMainMN>().SendMessage("OnApplicationFocus", false);    // pays nothing the loop paid
        Assert.Equal(50000, mg.GetWarehouseRes(1));
        Assert.Equal(20, mg.GetWarehouseRes(2));
        long ruby = mg.GetWarehouseRes(3);
        Assert.InRange(ruby, 1, 2);

        LastPlayTime(-1);    // collected a second later
        play.Get<SceneMainUI>().OnBtnWarehouseResGet();
        play.Run(0.1f);
        Assert.Equal("+ 50000", play.Get<PopupAlarmWarehouse>()._TxtGold.text);
        Assert.Equal(150000, mg.GetGold());
        Assert.Equal(1020, mg.GetMetalCnt());
        Assert.Equal(10000 + ruby, mg.GetRuby());
        Assert.Equal(0, mg.GetWarehouseRes(1));

        mg.SetWarehouseRes(1, 100);
        LastPlayTime(3600);    // a device clock ahead of the server's
        play.Get<SceneMainUI>().OnBtnWarehouseResGet();
        play.Run(0.1f);
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_WAREHOUSE_TIME_ERROR_INFO"), play.Dialog);
        Assert.Equal(150000, mg.GetGold());
        Assert.Equal(100, mg.GetWarehouseRes(1));
        play.NoErrors();
    }

    [Fact]
    public void GiftBoxShowsTheServersGiftsAndEachIsClaimedOnce()
    {
        using var play = new Play().Start();
        var box = play.Get<PopupGiftBox>();
        Assert.Empty(OpenGiftBox(play));
        Assert.Equal(0, box._GroupTag.transform.childCount);
        box.OnBtnClose();

        ServerApiMN.instance.SendCouponAPi("WELCOME");
        ServerApiMN.instance.SendCouponAPi("GOLDRUSH");
        var tags = OpenGiftBox(play);
        Assert.Equal(new[] { "100", "50000" }, tags.Select(t => t._TxtGiftCost.text));
        Assert.Equal(Play.Term("EVENT/GIFT_COUPON"), tags[0]._TxtGiftTitle.text);
        // an ad started on the first gift and skipped: its buttons come back, and its claim is not doubled
        typeof(TagGiftBox).GetField("_IsAdView", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tags[0], true);
        tags[0]._BtnGet.enabled = tags[0]._BtnGetAdView.enabled = false;
        typeof(TagGiftBox).GetMethod("HandleShowResult", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tags[0], new object[] { ShowResult.Skipped });
        Assert.True(tags[0]._BtnGet.enabled && tags[0]._BtnGetAdView.enabled);
        tags[0].OnBtnGiftGet();
        play.Run(0.1f);
        tags[1].OnBtnAdView();
        play.Run(0.1f);
        Assert.Equal(10100, ManagerGame.instance.GetRuby());
        Assert.Equal(200000, ManagerGame.instance.GetGold());
        box.OnBtnClose();
        play.Run(0.1f);
        Assert.False(play.Get<SceneMainUI>()._IconAlarmGiftbox.activeSelf);

        tags = OpenGiftBox(play);
        Assert.All(tags, t => Assert.True(t._Cover.activeSelf));
        tags[0].OnBtnGiftGet();
        play.Run(0.1f);
        Assert.Equal(10100, ManagerGame.instance.GetRuby());
        play.NoErrors();
    }

    [Fact]
    public void CouponCodePutsItsRewardIntoTheGiftBox()
    {
        using var play = new Play().Start();
        var setting = OpenSetting(play);
        setting._InputCouponNo.text = "RUBY500";
        setting.OnBtnCouponOk();
        play.Run(0.1f);
        Assert.Equal("", setting._InputCouponNo.text);
        Assert.True(play.Get<SceneMainUI>()._IconAlarmGiftbox.activeSelf);
        Assert.Equal("500", OpenGiftBox(play).Single()._TxtGiftCost.text);
        play.NoErrors();
    }

    [Fact]
    public void CouponMistakesStayOnTheDeviceAndUsedOrUnknownCodesAreRefused()
    {
        using var play = new Play().Start();
        var setting = OpenSetting(play);
        foreach (var (code, message) in new[] {
            ("AB", Play.Term("DIALOG/DLG_MSG_COUPON_001")), ("RUBY;500", Play.Term("DIALOG/DLG_MSG_COUPON_002")) })
        {
            setting._InputCouponNo.text = code;
            setting.OnBtnCouponOk();
            Assert.Equal(message, play.Dialog);
            Assert.Equal(code, setting._InputCouponNo.text);
        }
        foreach (var (code, reply) in new[] { ("WELCOME", null), ("WELCOME", "002"), ("NOPE", "001") })
        {
            setting._InputCouponNo.text = code;
            setting.OnBtnCouponOk();
            play.Run(0.1f);
            if (reply != null) Assert.Equal(Refused + reply, play.Dialog);
        }
        Assert.Single(OpenGiftBox(play));
    }

    [Fact]
    public void NicknameIsSavedAndBackedUpUnlessTooShortOrTakenByAnotherPlayer()
    {
        using var play = new Play().Start();
        var setting = OpenSetting(play);
        setting._InputNickname.text = "AB";
        setting.OnBtnNicknameChange();
        Assert.Equal(Play.Term("POPUP/POPUP_NICK_INFO_2"), play.Dialog);
        setting._InputNickname.text = "Alice";
        setting.OnBtnNicknameChange();
        play.Run(0.1f);
        Assert.Equal("Alice", ManagerGame.instance.GetPlayerNickname());
        Assert.Contains("SaveBaseInfo : 1", play.Log);

        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", Path.Combine(play.SaveDir, "device2"));
        play.Restart();
        setting = OpenSetting(play);
        setting._InputNickname.text = "alice";
        setting.OnBtnNicknameChange();
        play.Run(0.1f);
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_NICK_USED"), play.Dialog);
        Assert.Equal("", ManagerGame.instance.GetPlayerNickname());
        play.NoErrors();
    }

    [Fact]
    public void RestoreBringsBackTheValuesOfTheLastBackup()
    {
        using var play = new Play().Start();
        var mg = ManagerGame.instance;
        var setting = OpenSetting(play);
        setting.OnBtnDataLoad();
        play.Run(0.1f);
        Assert.Equal(Refused + "NO_DATA", play.Dialog);

        setting.OnBtnDataBackup();
        play.Run(1.1f);
        play.Get<SceneMainUI>().OnBtnOpenPopupBuild();
        play.Get<TagBuild>().OnBtnAction();
        Assert.Equal(80000, mg.GetGold());
        Assert.Equal(2, mg.GetBuildTypeLevel(1));

        setting.OnBtnDataLoad();
        play.Run(0.1f);
        Assert.Equal(100000, mg.GetGold());
        Assert.Equal(1, mg.GetBuildTypeLevel(1));
        Assert.Equal("100,000", play.Get<SceneMainUI>()._TxtGold.text);
        play.NoErrors();
    }

    [Fact]
    public void EventCouponIsIssuedByTheServerOncePerPlayer()
    {
        using var play = new Play().Start();
        var tag = play.Get<TagCouponEvent>();
        tag.OnBtnAction();
        play.Run(1.5f);
        string no = ManagerGame.instance.GetGameExchangeCoupon(tag._EventGamePackage);
        Assert.StartsWith("EC", no);
        Assert.Equal(no, tag._TxtCouponNo.text);
        Assert.Equal(Play.Term("EVENT/EVT_GAME_1_BTN_ACTION_2"), tag._TxtBtnAction.text);

        ManagerGame.instance.SetGameExchangeCoupon(tag._EventGamePackage, "");
        tag._CouponNo = "";
        tag.OnBtnAction();
        play.Run(1.5f);
        Assert.Equal(Play.Term("EVENT/EVT_GAME_ERR_MSG_1"), play.Dialog);
        Assert.Equal(no, ManagerGame.instance.GetGameExchangeCoupon(tag._EventGamePackage));
        play.NoErrors();
    }

    [Fact]
    public void LoginInfoPromptSendsOnYesQuitsOnNoAndOnlyHidesOnClose()
    {
        using var play = new Play().Start();
        var ui = play.Get<SceneMainUI>();
        var popup = play.Get<PopupLoginInfoUpdate>();
        ui.OnOpenPopupLoginInfoUpdate();
        popup.OnBtnClose();
        ui.OnOpenPopupLoginInfoUpdate();
        popup.OnBtnYes();
        play.Run(0.1f);
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(new[] { "LoginInfoUpdate : 1" }, play.Log.Where(l => l.StartsWith("LoginInfoUpdate")));
        Assert.False(UnityEngine.StandIn.QuitRequested);
        ui.OnOpenPopupLoginInfoUpdate();
        popup.OnBtnNo();
        Assert.True(UnityEngine.StandIn.QuitRequested);
    }
}
