using System.Linq;
using UnityEngine;
using Xunit;

public class EconomyTests
{
    static ManagerGame MG => ManagerGame.instance;

    static Play Village() => new Play().Start();

    static PopupItemCall ItemCall(Play play)
    {
        play.Get<SceneMainUI>().OnBtnOpenPopupItemCall();
        return play.Get<PopupItemCall>();
    }

    static int Items() => Enumerable.Range(1, MG.GetMaxInvenCnt()).Count(i => MG.GetInvenItemSlot(i).SlotNo > 0);

    static void Fill(int n) { for (int i = 0; i < n; i++) SceneMainMN.instance.CallItemGet(0); }

    // ----- J2, J3 -----
    [Fact]
    public void StageSelectOpensUpToTheProgressAndLeavesForBattleThroughLoading()
    {
        using var play = Village();
        MG.SetMaxClearStage("01_02_02_03");
        play.Get<SceneMainUI>().OnBtnBattle();
        var popup = play.Get<PopupStageSelect>();
        Assert.Equal(new[] { true, true, false, false, false }, popup._ArrTabAct.Select(b => b.enabled));
        var open = popup.GetComponentsInChildren<TagBtnStage>().Select(t => t._Btn.enabled).ToArray();
        Assert.Equal(14, open.Count(o => o));
        Assert.True(open[13] && !open[14]);

        popup.OnBtnSelectStage(13);
        play.Run(0.1f);
        Assert.Equal(ManagerGame.SCENE_LOADING, play.Scene);
        Assert.Equal(ManagerGame.SCENE_BATTLE, MG.GetNextSceneName());
        Assert.Equal("02_02_03", MG.GetNowStageLevel());
        Assert.Equal(1, MG.GetNowPlayDiffLevel());
    }

    [Fact]
    public void AFullInventoryKeepsThePlayerInTheVillage()
    {
        using var play = Village();
        Fill(60);
        play.Get<SceneMainUI>().OnBtnBattle();
        play.Get<PopupStageSelect>().OnBtnSelectStage(1);
        play.Run(0.1f);
        Assert.Equal(ManagerGame.SCENE_MAIN, play.Scene);
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_INVEN_FULL"), play.Dialog);
    }

    [Fact]
    public void DifficultySavesAReachedLevelAndNotALockedOne()
    {
        using var play = Village();
        MG.SetMaxPlayDiffLevel(2);
        MG.SetMaxClearStage("01_03_02_05");
        play.Get<SceneMainUI>().OnBtnBattle();
        var popup = play.Get<PopupStageSelect>();
        popup.OnBtnOpenPopupDiffLv();
        var diff = play.Get<SubPopupDiffLv>();
        diff.OnBtnNextDiffLv();
        Assert.False(diff._IconLock.activeSelf);
        diff.OnBtnClose();
        Assert.Equal(2, MG.GetNowPlayDiffLevel());
        Assert.Equal("2", popup._TxtDiffLv.text);
        Assert.True(popup.GetComponentsInChildren<TagBtnStage>()[0]._Btn.enabled);    // act 1 of the new difficulty

        popup.OnBtnOpenPopupDiffLv();
        for (int i = 0; i < 5; i++) diff.OnBtnNextDiffLv();
        Assert.Equal("5", diff._TxtDiffLv.text);
        Assert.True(diff._IconLock.activeSelf);
        diff.OnBtnClose();
        Assert.Equal(2, MG.GetNowPlayDiffLevel());
    }

    // ----- J12..J14 -----
    [Fact]
    public void SummonsFillTheInventoryBookAndMissions()
    {
        using var play = Village();
        var call = ItemCall(play);
        call.OnBtnBuy(1);
        play.Run(1.5f);
        string id = MG.GetInvenItemSlot(1).ItemInfo.ItemId;
        Assert.Equal(id, play.Get<SubPopupItemCallView>()._InvenSlot._Icon.sprite.name);
        Assert.True(MG.GetItemBook(id).RareLv > 0);
        call.OnBtnBuy(1);
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_TODAY_FREE_GET"), play.Dialog);

        call.OnBtnBuy(3);
        play.Run(2.5f);
        var shown = play.Get<SubPopupItemCall>()._ArrInvenSlot;
        Assert.Equal(11, shown.Count(s => s.gameObject.activeSelf));
        Assert.Equal(MG.GetInvenItemSlot(12).ItemInfo.ItemId, shown[10]._Icon.sprite.name);
        play.Run(1f);
        call.OnBtnBuy(5);
        call.OnBtnBuy(6);
        play.Run(5f);
        Assert.Equal(24, Items());
        Assert.Equal(24, MG.GetMissionNowCnt(ManagerGame.MISSION_ITEM_100));
        Assert.Equal(100000 - 500, MG.GetGold());
        Assert.Equal(10000 - 550, MG.GetRuby());
        Assert.True(Enumerable.Range(13, 12).All(i => MG.GetInvenItemSlot(i).RareLv >= 3));

        MG.SetGold(10);
        call.OnBtnBuy(2);
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_NOT_ENOUGH_GOLD"), play.Dialog);
        Fill(36);
        MG.SetGold(1000);
        call.OnBtnBuy(2);
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_INVEN_FULL"), play.Dialog);
        Assert.Equal(1000, MG.GetGold());
        play.NoErrors();
    }

    [Fact]
    public void AFullInventoryDoesNotUseUpTheFreeDraw()
    {
        using var play = Village();
        Fill(60);
        var call = ItemCall(play);
        call.OnBtnBuy(1);
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_INVEN_FULL"), play.Dialog);
        MG.SetInvenItemSlot(60, (DtoInvenSlot)null);
        play.Run(1.1f);
        call.OnBtnBuy(1);
        Assert.Equal(60, Items());
    }

    [Fact]
    public void OnlyTheGoldElevenDrawAppliesTheAutoDestroyGrade()
    {
        using var play = Village();
        MG.SetItemAutoDestroyOption(5);
        var call = ItemCall(play);
        call.OnBtnAutoDestoryOption();
        call.OnBtnBuy(6);
        play.Run(5f);
        Assert.Equal(11, Items());
        call.OnBtnBuy(3);
        play.Run(5f);
        Assert.Equal(11, Items());
        Assert.True(MG.GetMetalCnt() > 1000);

        Fill(38);
        call.OnBtnBuy(3);
        Fill(2);    // the inventory fills up during the draw, which stops after nine items
        play.Run(5f);
        Assert.Equal(51, Items());
    }

    [Fact]
    public void InventoryGrowsByTenForTwentyRubyUpTo120()
    {
        using var play = Village();
        var call = ItemCall(play);
        call.OnBtnBuy(4);
        Assert.Equal(70, MG.GetMaxInvenCnt());
        Assert.Equal(9980, MG.GetRuby());
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_INVEN_ADD_COMPLETE"), play.Dialog);
        MG.SetMaxInvenCnt(110);
        play.Run(1.1f);
        call.OnBtnBuy(4);
        Assert.Equal(120, MG.GetMaxInvenCnt());
        play.Run(1.1f);
        call.OnBtnBuy(4);
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_INVEN_MAXIMUM_ADD"), play.Dialog);
        Assert.Equal(120, MG.GetMaxInvenCnt());
        Assert.Equal(9960, MG.GetRuby());
        Assert.Equal("120 / 120", play.Text("_TxtInvenInfo"));
    }

    [Fact]
    public void MetalIsBoughtWithRuby()
    {
        using var play = Village();
        var call = ItemCall(play);
        call.OnBtnBuyMetal(1);
        call.OnBtnBuyMetal(2);
        Assert.Equal(1000 + 200 + 2000, MG.GetMetalCnt());
        Assert.Equal(10000 - 110, MG.GetRuby());
        MG.SetRuby(99);
        call.OnBtnBuyMetal(2);
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_NOT_ENOUGH_RUBY"), play.Dialog);
        Assert.Equal(99, MG.GetRuby());
        Assert.Equal(3200, MG.GetMetalCnt());
    }

    // ----- J15, J16 -----
    [Fact]
    public void AnArtifactDrawRaisesOneBelowTheCapAndShowsIt()
    {
        using var play = Village();
        var ids = SceneMainMN.instance._LibArtifact._Data.Keys.ToArray();
        foreach (var id in ids.Skip(1)) MG.SetArtifactLevel(id, MG.MAX_ARTIFACT_LEVEL);
        play.Get<SceneMainUI>().OnBtnArtifact();
        var popup = play.Get<PopupArtifact>();
        popup.OnBtnArtifactCall();
        play.Run(1.1f);
        Assert.Equal(1, MG.GetArtifactLevel(ids[0]));
        Assert.Equal(9800, MG.GetRuby());
        var detail = play.Get<SupPopupArtifactDetail>();
        Assert.Equal(Play.Term("BUFF/" + ids[0] + "_NAME"), detail._TxtName.text);
        Assert.Equal("LV 1/20", detail._TxtLv.text);
        Assert.Equal(ids[0], detail._Icon.sprite.name);
        detail.OnBtnClose();
        Assert.Equal("LV 1/20", popup._Content.transform.GetChild(0).GetComponent<TagArtifact>()._TxtLv.text);

        MG.SetRuby(199);
        popup.OnBtnArtifactCall();
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_NOT_ENOUGH_RUBY"), play.Dialog);
        MG.SetArtifactLevel(ids[0], MG.MAX_ARTIFACT_LEVEL);
        MG.SetRuby(1000);
        popup.OnBtnArtifactCall();
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_ARTIFACT_MAX_LEVEL"), play.Dialog);
        Assert.Equal(1000, MG.GetRuby());
    }

    [Fact]
    public void BuildingsLevelUpForTheirCostAndShowTheNewOutput()
    {
        using var play = Village();
        play.Get<SceneMainUI>().OnBtnOpenPopupBuild();
        var tags = Enumerable.Range(1, 4).Select(i => play.Get<TagBuild>(i)).ToArray();
        foreach (var t in tags) t.OnBtnAction();
        Assert.All(Enumerable.Range(1, 4), t => Assert.Equal(2, MG.GetBuildTypeLevel(t)));
        Assert.Equal(100000 - 40000, MG.GetGold());
        Assert.Equal(10000 - 5 - 10, MG.GetRuby());
        Assert.Equal("Lv.2", tags[0]._TxtLv.text);
        Assert.Equal(string.Format(Play.Term("POPUP/POPUP_BUILD_MINE_INFO"), "7,000"), tags[0]._TxtInfo.text);
        Assert.Equal("20", tags[3]._TxtCost.text);

        MG.SetGold(100);
        tags[0].OnBtnAction();
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_NOT_ENOUGH_GOLD"), play.Dialog);
        MG.SetRuby(0);
        tags[3].OnBtnAction();
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_NOT_ENOUGH_RUBY"), play.Dialog);
        Assert.Equal(2, MG.GetBuildTypeLevel(1));

        MG.SetBuildTypeLevel(1, 0);
        MG.SetGold(100000);
        play.Get<SceneMainUI>().OnBtnOpenPopupBuild();
        Assert.Equal("20K", tags[0]._TxtCost.text);
        tags[0].OnBtnAction();
        Assert.Equal(80000, MG.GetGold());
        play.NoErrors();
    }

    [Fact]
    public void BuildingsStopAtTheirCaps()
    {
        using var play = Village();
        int[] caps = { MG.MAX_LV_BUILD_MINE, MG.MAX_LV_BUILD_FORGE, MG.MAX_LV_BUILD_ALCHEMY, MG.MAX_LV_BUILD_WAREHOUSE };
        for (int t = 1; t <= 4; t++) MG.SetBuildTypeLevel(t, caps[t - 1] - 1);
        MG.SetGold(10000000);
        play.Get<SceneMainUI>().OnBtnOpenPopupBuild();
        for (int t = 1; t <= 4; t++)
        {
            var tag = play.Get<TagBuild>(t);
            tag.OnBtnAction();
            Assert.Equal(caps[t - 1], MG.GetBuildTypeLevel(t));
            Assert.True(tag._BtnCover.activeSelf);
            long gold = MG.GetGold(); int ruby = MG.GetRuby();
            tag.OnBtnAction();
            Assert.Equal(Play.Term("DIALOG/DLG_MSG_MAX_LEVEL"), play.Dialog);
            Assert.Equal(caps[t - 1], MG.GetBuildTypeLevel(t));
            Assert.Equal((gold, ruby), (MG.GetGold(), MG.GetRuby()));
        }
        Assert.Equal(string.Format(Play.Term("POPUP/POPUP_BUILD_ALCHEMY_INFO_2"), 5), play.Get<TagBuild>(3)._TxtInfo.text);
        play.NoErrors();
    }

    // ----- J21, J22 -----
    [Fact]
    public void AMissionPaysOnceItsCountIsReached()
    {
        using var play = Village();
        string ms = ManagerGame.MISSION_ITEM_100;
        for (int i = 0; i < 99; i++) MG.AddMissionNowCnt(ms, 1, MG.MAX_MS_ITEM_100);
        play.Get<SceneMainUI>().OnBtnOpenPopupMission();
        var tag = play.Get<PopupMission>().GetComponentsInChildren<TagMission>().Single(t => t.name == ms);
        Assert.Equal("99/100", tag._TxtCount.text);
        tag.OnBtnGet();
        Assert.Equal(10000, MG.GetRuby());

        MG.AddMissionNowCnt(ms, 1, MG.MAX_MS_ITEM_100);
        tag.Init();
        tag.OnBtnGet();
        Assert.Equal(10000 + tag._MissionInfo.RubyCnt, MG.GetRuby());
        Assert.Equal("Lv.1", tag._TxtLevel.text);
        Assert.Equal("0/100", tag._TxtCount.text);
        Assert.Equal(0, MG.GetMissionBonusCnt(ms));

        for (int i = 0; i < 200; i++) MG.AddMissionNowCnt(ms, 1, MG.MAX_MS_ITEM_100);
        tag.Init();
        tag.OnBtnGet();
        Assert.Equal(10000 + 3 * tag._MissionInfo.RubyCnt, MG.GetRuby());
        Assert.Equal(Play.Term("TITLE/TITLE_RUBY") + " " + 2 * tag._MissionInfo.RubyCnt + Play.Term("TERM/TERM_RUBY_CNT") + " ", play.Dialog);
        Assert.Equal("Lv.3", tag._TxtLevel.text);
        play.NoErrors();
    }

    [Fact]
    public void TheItemBookShowsACollectedItemAndPaysItsRubyOnce()
    {
        using var play = Village();
        Fill(1);
        var item = MG.GetInvenItemSlot(1);
        int bonus = Enumerable.Range(1, item.RareLv).Sum();
        play.Get<SceneMainUI>().OpenPopupItemList();
        play.Run(5f);
        var row = play.Get<PopupItemList>().GetComponentsInChildren<TagItemList>().Single(t => t.Icon.sprite.name == item.ItemInfo.ItemId);
        Assert.Equal(bonus.ToString(), row._TxtRuby.text);
        row.OnBtnClick();
        row.OnBtnClick();
        Assert.Equal(10000 + bonus, MG.GetRuby());
        Assert.Equal(0, MG.GetItemBook(item.ItemInfo.ItemId).BonusCnt);
        Assert.False(row._GroupRuby.activeSelf);
        play.NoErrors();
    }

    // ----- rules -----
    [Fact]
    public void TheRubyPityForcesFiveStarsOnTheTenthDraw()
    {
        using var play = Village();
        var lib = SceneMainMN.instance._LibItem;
        Random.InitState(7);
        var rares = Enumerable.Range(0, 10).Select(_ => lib.GetItemIdRareLevel(lib.GetItemRandom(true))).ToArray();
        Assert.All(rares, r => Assert.InRange(r, 3, 5));
        Assert.Contains(5, rares);
        for (int seed = 0; seed < 20; seed++)
        {
            Random.InitState(seed);
            MG.SetRubyItemBonusCnt(9);
            Assert.Equal(5, lib.GetItemIdRareLevel(lib.GetItemRandom(true)));
        }
        MG.SetRubyItemBonusCnt(3);
        Random.InitState(1);
        int r1 = lib.GetItemIdRareLevel(lib.GetItemRandom(true));
        Assert.Equal(r1 == 5 ? 3 : 4, MG.GetRubyItemBonusCnt());
        lib.GetItemRandom(false);
        Assert.Equal(r1 == 5 ? 3 : 4, MG.GetRubyItemBonusCnt());
    }

    [Fact]
    public void SummoningStillWorksAfterABattleClearedTheStoredStage()
    {
        using var play = Village();
        MG.SetNowStageLevel(string.Empty);
        ItemCall(play).OnBtnBuy(2);
        Assert.Equal(1, Items());
        play.NoErrors();
    }
}
