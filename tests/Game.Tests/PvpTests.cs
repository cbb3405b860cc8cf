using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The PvP jobs (J45-J48) through the scenes, two players on the harness's one server.
public class PvpTests
{
    static void Nickname(Play play, string name)
    {
        play.Get<SceneMainUI>().OnBtnOpenPopupSetting();
        var setting = play.Get<PopupSetting>();
        setting._InputNickname.text = name;
        setting.OnBtnNicknameChange();
        play.Run(0.1f);
        setting.OnBtnClose();
    }

    // Another device on the same server: a new player with that nickname.
    static void NewPlayer(Play play, string name)
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", Path.Combine(play.SaveDir, name));
        play.Restart();
        Nickname(play, name);
    }

    static PopupPvpLounge OpenLounge(Play play)
    {
        play.Get<SceneMainUI>().OnBtnOpenPopupPvpLounge();
        play.Run(0.1f);
        return play.Get<PopupPvpLounge>();
    }

    static string[] Rows(GameObject group)
        => group.GetComponentsInChildren<TagPvpRank>().Select(t => t._TxtRankNum.text + " " + t._TxtNickname.text + " " + t._TxtBattlePoint.text).ToArray();

    static void BattleResult(Play play, int isVictory)
    {
        ServerApiMN.instance.OnApiPvpBattleResult(isVictory, "1");
        play.Run(0.1f);
    }

    [Fact]
    public void LoungeShowsTheRanksAndTheOwnStandingAsTheServerComputedThem()
    {
        using var play = new Play().Start();
        play.Get<SceneMainUI>().OnBtnOpenPopupPvpLounge();
        Assert.Equal(Play.Term("PVP/POPUP_PVP_LOUNGE_SAVE_DATA_INFO"), play.Dialog);
        Nickname(play, "Alice");
        OpenLounge(play);

        NewPlayer(play, "Bob");
        OpenLounge(play);
        BattleResult(play, 1);
        var lounge = OpenLounge(play);
        Assert.Equal(new[] { "1 Bob 10", "2 Alice 0" }, Rows(lounge._GroupTopRankTag));
        Assert.Equal(new[] { "Bob", "10", "1", "(19)" }, new[] { lounge._TxtNickname.text, lounge._TxtMyBp.text, lounge._TxtMyRank.text, lounge._TxtTicketCnt.text });
        var me = lounge._DtoPvpMyInfo;
        Assert.Equal((1, 1, 0), (me.NowTotWinCnt, me.NowWinningCnt, me.NowTotDefeatCnt));
        play.NoErrors();
    }

    [Fact]
    public void SeasonBonusIsClaimedOnceAndTheServerMarksItTaken()
    {
        using var play = new Play().Start();
        var mg = ManagerGame.instance;
        Nickname(play, "Alice");
        var lounge = OpenLounge(play);
        lounge.OnBtnBonusGet();
        var bonus = play.Get<PopupPvpBonus>();
        Assert.EndsWith(Play.Term("POPUP/POPUP_PVP_MSG_TYPE_3"), bonus._TxtMessage.text);
        bonus.OnBtnBonusOk();
        Assert.False(bonus.gameObject.activeSelf);

        BattleResult(play, 1);
        play.Server.PvpClock = () => DateTime.Now.AddDays(8);
        lounge = OpenLounge(play);
        Assert.True(lounge._IconAlarm.activeSelf);
        lounge.OnBtnBonusGet();
        Assert.Contains(Play.Term("TITLE/TITLE_RUBY") + " 300", bonus._TxtMessage.text);
        bonus.OnBtnBonusOk();
        play.Run(0.1f);
        Assert.Equal((10300, 1100000L), (mg.GetRuby(), mg.GetGold()));
        Assert.False(lounge._IconAlarm.activeSelf);
        Assert.EndsWith(Play.Term("POPUP/POPUP_PVP_MSG_TYPE_2"), bonus._TxtMessage.text);
        bonus.OnBtnBonusOk();
        play.Run(0.1f);
        Assert.False(bonus.gameObject.activeSelf);
        Assert.Equal(10300, mg.GetRuby());

        lounge = OpenLounge(play);
        Assert.False(lounge._IconAlarm.activeSelf);
        Assert.NotEmpty(lounge._DtoPvpMyInfo.PrevBonusDT);
        play.NoErrors();
    }

    [Fact]
    public void MatchAndBattleAgainstAnotherPlayersLineupShowTheServersResult()
    {
        using var play = new Play().Start();
        Nickname(play, "Alice");
        ManagerGame.instance.AddSkillLevel(2, LibHero.instance._ArrHeroList[1]._ArrSkillId[0], 2);    // hero 2 stands first
        OpenLounge(play).OnBtnPvpBattle();
        play.Run(0.1f);
        Assert.Equal(Play.Term("PVP/POPUP_PVP_READY_INFO"), play.Dialog);

        NewPlayer(play, "Bob");
        OpenLounge(play).OnBtnPvpBattle();
        play.Run(2f);
        Assert.Equal(ManagerGame.SCENE_PVP_BATTLE, play.Scene);
        Assert.Equal("Alice", play.Text("_ArrNickname[1]"));
        Assert.Equal("24", play.Text("_ArrHeroAtk[5]"));
        play.Get<PvpBossMN>().TakeDamageOk(new DtoBullet(1, 50, false) { _HeroTag = "T_PVP_YOU" });    // a hit of the opponent's
        Assert.Equal("50", play.Text("_TxtDamage"));
        Assert.Equal(new[] { 3, 1 }, new[] { 3, 4 }.Select(k => ScenePvpBattleMN.instance._LstPvpHero[k].SkillLevel[0]));
        var hammer = UnityEngine.Object.FindObjectsOfType<PvpHeroMN>().First(h => h._PlayerType == 1);
        hammer._PvpHeroInfo.HeroInfo._CriticalPercent = 100;
        hammer._PvpHeroInfo.HeroInfo._CriticalDamage = 50;
        hammer.AnimEventAttack("BASE_ATTACK");
        var hit = UnityEngine.Object.FindObjectsOfType<SkillDamage>().Last()._BulletInfo;
        Assert.Equal((true, 60L), (hit._IsCritical, hit._Damage));
        play.Run(32f);
        var result = play.Get<PopupPvpResult>();
        Assert.Equal(new[] { "Bob " + Play.Term("TERM/TERM_DEFEAT"), "-5", "0", "1", Play.Term("TERM/TERM_BATTLE") + " ( 19)", Play.Term("PVP/POPUP_PVP_TODAY_BONUS_VS_1") },
            new[] { result._TxtGameResult, result._TxtAddBattlePoint, result._TxtTotalBattlePoint, result._TxtMyRank, result._TxtTicketCnt, result._TxtPvpFirstBonus }.Select(t => t.text));
        Assert.Equal(10010, ManagerGame.instance.GetRuby());

        result.OnBtnBattle();
        play.Run(32f);
        result = play.Get<PopupPvpResult>();
        Assert.Equal(new[] { "+10", "10", "1" }, new[] { result._TxtAddBattlePoint.text, result._TxtTotalBattlePoint.text, result._TxtMyRank.text });
        Assert.False(result._TxtPvpFirstBonus.gameObject.activeSelf);
        result.OnBtnMain();
        play.Run(2f);
        Assert.Equal(ManagerGame.SCENE_MAIN, play.Scene);

        for (int i = 0; i < 18; i++) BattleResult(play, 1);
        OpenLounge(play).OnBtnPvpBattle();
        Assert.Equal(Play.Term("PVP/POPUP_PVP_BATTLE_TICKET_EMPTY"), play.Dialog);
        play.NoErrors();
    }

    [Fact]
    public void PvpLoungeSceneShowsTheTop50()
    {
        using var play = new Play().Start();
        Nickname(play, "Alice");
        play.Load("ScenePvpLounge");
        play.Run(0.5f);
        play.Get<ScenePvpLoungeUI>().OnBtnRankTop50();
        play.Run(0.1f);
        var rank = play.Get<PopupPvpRank>();
        Assert.True(rank.gameObject.activeSelf);
        Assert.Equal(new[] { "1 Alice 0" }, Rows(rank._Contents));
        Assert.False(rank._CoverNoList.activeSelf);
        rank.OpenPopup("{'PvpRank50':[]}");    // a season nobody has fought
        Assert.True(rank._CoverNoList.activeSelf);
        play.NoErrors();
    }
}
