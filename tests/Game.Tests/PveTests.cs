using System;
using UnityEngine;
using Xunit;

// The PvE dragon raid (J49 lounge and weekly bonus, J50 raid), with the ticket and weekly-bonus rules.
public class PveTests
{
    static readonly string NoTicket = Play.Term("PVP/POPUP_PVP_BATTLE_TICKET_EMPTY");

    static Play Alice()
    {
        var play = new Play().Start();
        ServerApiMN.instance.ReqNicknameChange("Alice");
        ManagerGame.instance.SetPlayerNickname("Alice");
        play.Run(0.1f);
        return play;
    }

    static PopupPveDragon OpenLounge(Play play)
    {
        play.Get<SceneMainUI>().OnBtnOpenPopupPveLounge();
        play.Run(0.1f);
        return play.Get<PopupPveDragon>();
    }

    static string BonusMessage(PopupPveDragon lounge)
    {
        lounge.OnBtnBonusGet();
        return lounge._PopupPveBonus._TxtMessage.text;
    }

    [Fact]
    public void LoungeShowsTheWeeksRankingTheNicknameDamageRankAndTickets()
    {
        using var play = Alice();
        var bob = new WWWForm();    // another device
        bob.AddField("AID", "bob");
        bob.AddField("Nickname", "Bob");
        new WWW(play.Server.Url + "/nickname/change", bob);
        new WWW(play.Server.Url + "/pve/lounge", bob);
        ManagerGame.instance.SetPveDragonTicketCnt(7);

        var lounge = OpenLounge(play);
        Assert.Equal(new[] { "1 Bob 0", "1 Alice 0" }, Array.ConvertAll(lounge._GroupPveTopRankTag.GetComponentsInChildren<TagPvpRank>(),
            t => t._TxtRankNum.text + " " + t._TxtNickname.text + " " + t._TxtBattlePoint.text));
        Assert.Equal("Alice", lounge._TxtNickname.text);
        Assert.Equal("0", lounge._TxtMyTotDamage.text);
        Assert.Equal("1", lounge._TxtMyRank.text);
        Assert.Equal("(7)", lounge._TxtTicketCnt.text);
        Assert.False(lounge._IconPveAlarm.activeSelf);
        Assert.False(lounge._CoverPveNoList.activeSelf);

        lounge.OpenPopup("{'PveRank50':[],'PvPUserInfo':[{'TicketCnt':7}],'PveUserInfo':[{'Nickname':'Alice','TotDamage':0,"
            + "'NowRank':1,'PrevDT':'','PrevRank':0,'PrevBonusType':'','PrevBonusDT':''}]}");    // a week nobody raided
        Assert.True(lounge._CoverPveNoList.activeSelf);
        Assert.False(lounge._GroupPveTopRankTag.activeSelf);
        play.NoErrors();
    }

    [Fact]
    public void AClosedWeeksBonusIsClaimedOnce()
    {
        using var play = Alice();
        OpenLounge(play).OnBtnClose();
        play.Server.PveWeek = TimeSpan.Zero;
        var lounge = OpenLounge(play);
        play.Server.PveWeek = TimeSpan.FromDays(7);
        Assert.True(lounge._IconPveAlarm.activeSelf);
        Assert.Contains("1" + Play.Term("TERM/TERM_RANK_NO"), BonusMessage(lounge));

        lounge._PopupPveBonus.OnBtnBonusOk();
        play.Run(0.1f);
        Assert.Equal(10100, ManagerGame.instance.GetRuby());
        Assert.Equal(600000, ManagerGame.instance.GetGold());
        Assert.False(lounge._IconPveAlarm.activeSelf);
        Assert.EndsWith(Play.Term("POPUP/POPUP_PVP_MSG_TYPE_2"), lounge._PopupPveBonus._TxtMessage.text);

        lounge._PopupPveBonus.OnBtnBonusOk();
        Assert.False(lounge._PopupPveBonus.gameObject.activeSelf);
        ServerApiMN.instance.OnApiPveBonusGet();    // the server too gives it once
        play.Run(0.1f);
        Assert.Equal(10100, ManagerGame.instance.GetRuby());
        Assert.False(OpenLounge(play)._IconPveAlarm.activeSelf);
        play.NoErrors();
    }

    [Fact]
    public void ARaidOfAPartyWithoutHeroType1SpendsATicketAddsItsDamageToTheWeekAndRetriesOrGoesToMain()
    {
        using var play = Alice();
        ManagerGame.instance.SetHeroAddCheck(4, 1);
        for (int order = 1; order <= 3; order++) ManagerGame.instance.SetHeroStartWar(order, order + 1);
        OpenLounge(play).OnBtnPvpBattle();
        play.Run(1.6f);
        Assert.Equal(ManagerGame.SCENE_PVE_DRAGON, play.Scene);
        Assert.Equal(19, ManagerGame.instance.GetPveDragonTicketCnt());

        play.Get<Animator>(1).Play("RUN");    // the leader runs to the dragon
        play.Run(1.5f);
        play.Get<PveHeroMN>(1).AnimEventAttack("BASE_ATTACK");
        long damage = ScenePveDragonMN.instance._NowDamage;
        Assert.True(damage > 0);
        play.Run(5f);
        var result = play.Get<PopupPveResult>();
        Assert.True(result.gameObject.activeSelf);
        Assert.Equal(damage.ToString(), result._TxtNowTotalDamage.text);
        Assert.Equal(damage.ToString(), result._TxtAllTotalDamage.text);
        Assert.Equal("( 19 )", result._TxtBattleTicket.text);

        result.OnBtnBattle();
        play.Run(0.1f);
        Assert.Equal(18, ManagerGame.instance.GetPveDragonTicketCnt());
        Assert.Equal(0, ScenePveDragonMN.instance._NowDamage);
        play.Run(6.5f);
        play.Get<PopupPveResult>().OnBtnMain();
        play.Run(2f);
        Assert.Equal(ManagerGame.SCENE_MAIN, play.Scene);
        Assert.Equal(damage.ToString(), OpenLounge(play)._TxtMyTotDamage.text);
        play.NoErrors();
    }

    [Fact]
    public void ADeadHeroStaysDeadWhenTheRaidEnds()
    {
        using var play = Alice();
        OpenLounge(play).OnBtnPvpBattle();
        play.Run(1.6f);
        var hero = play.Get<PveHeroMN>(1);
        hero._HeroInfo._HP = 0;
        play.Run(0.1f);
        Assert.Equal(PveHeroMN.STATUS.DIE, hero._PS);
        var anim = hero.GetComponent<Animator>();
        anim.ResetTrigger("tDie");    // the die clip has played
        play.Run(7f);
        Assert.True(play.Get<PopupPveResult>().gameObject.activeSelf);
        Assert.Equal(PveHeroMN.STATUS.DIE, hero._PS);
        Assert.False(anim.GetBool("tDie"));
        play.NoErrors();
    }

    [Fact]
    public void WithoutATicketNoRaidStartsAndTicketsComeBackOnePerCooldown()
    {
        using var play = Alice();
        var mg = ManagerGame.instance;
        mg.SetPveDragonTicketCnt(0);
        OpenLounge(play).OnBtnPvpBattle();
        play.Run(1.6f);
        Assert.Equal(NoTicket, play.Dialog);
        Assert.Equal(ManagerGame.SCENE_MAIN, play.Scene);

        mg.SetPveDragonCooltime(2);
        play.Run(3.5f);
        Assert.Equal(1, mg.GetPveDragonTicketCnt());
        Assert.InRange(mg.GetPveDragonCooltime(), mg._MAX_PVE_DRAGON_COOLTIME - 2, mg._MAX_PVE_DRAGON_COOLTIME);
        play.NoErrors();
    }
}
