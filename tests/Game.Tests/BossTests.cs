using System;
using UnityEngine;
using Xunit;

public class BossTests
{
    static ManagerGame Game => ManagerGame.instance;

    // The boss button of the village, or of the first stage's battle, then the first boss's summon.
    static Play Summon(bool fromBattle = false, Action set = null)
    {
        var play = new Play().Start();
        UnityEngine.Random.InitState(7);
        Game.SetHeroLevel(2, 30);
        set?.Invoke();
        if (fromBattle)
        {
            play.Get<SceneMainUI>().OnBtnBattle();
            play.Get<PopupStageSelect>().OnBtnSelectStage(1);
            play.Run(3);
            play.Get<SceneStageBattleUI>().OnBtnBossCall();
        }
        else play.Get<SceneMainUI>().OnBtnBossCall();
        play.Get<TagBossCall>().OnBtnBossCall();
        play.Run(3);
        Assert.Equal(ManagerGame.SCENE_STAGE_BOSS, play.Scene);
        return play;
    }

    static bool ResultOpen(Play play) => play.Get<PopupBossResult>().gameObject.activeSelf;

    [Fact]
    public void J44_FromTheVillageTheKillsChainThroughTheCooledBossesAndTheResultReturnsThere()
    {
        using var play = Summon();
        int ruby = Game.GetRuby();
        var ui = play.Get<StageBossUI>();
        ui.UiUpdateLog(12);
        play.Run(2.1f);
        Assert.False(ui._GroupLog.activeSelf);
        BattleTests.Fight(play, () => ResultOpen(play), 300);
        Assert.Equal(ruby + 15, Game.GetRuby());
        for (int no = 1; no <= 3; no++)
        {
            Assert.Equal(2, Game.GetBossLevel(no));
            Assert.InRange(Game.GetSecBossCooltime(no), 800, 900);
        }
        Assert.Equal("Boss defeated!", play.Text("_TxtTitle"));
        Assert.Equal("Back to the village in 10 s.", play.Text("_TxtWaitCnt"));
        play.Run(13.5f);
        Assert.Equal(ManagerGame.SCENE_MAIN, play.Scene);
        play.NoErrors();
    }

    [Fact]
    public void J44_FromTheBattleAKillAboveLevelOneRaisesOnlyThatBossAndStopsAtACoolingOne()
    {
        using var play = Summon(true, () => { Game.SetBossLevel(1, 3); Game.SetBossLevel(2, 1); Game.SetSecBossCooltime(2, 600); });
        int ruby = Game.GetRuby();
        BattleTests.Fight(play, () => ResultOpen(play));
        UnityEngine.Object.FindObjectOfType<EnemyBase>().EnemyDestroy();    // its kill announced again after the war ended
        Assert.Equal(ruby + 5, Game.GetRuby());
        Assert.Equal(4, Game.GetBossLevel(1));
        Assert.Equal(1, Game.GetBossLevel(2));
        Assert.Equal(0, Game.GetBossLevel(3));
        Assert.Equal("Boss defeated! Back to battle.", play.Text("_TxtTitle"));
        Assert.Equal("Back to battle in 10 s.", play.Text("_TxtWaitCnt"));
        play.Run(13.5f);
        Assert.Equal(ManagerGame.SCENE_BATTLE, play.Scene);
        play.NoErrors();
    }

    [Fact]
    public void J44_PauseFreezesUntilResumedAndTheBossWipesTheIdlePartyWhichIsBackInTheVillageAfterTenSeconds()
    {
        using var play = Summon(false, () => Game.SetHeroLevel(2, 1));
        var leader = play.Get<HeroBattleMN>();
        leader.GetComponent<Animator>().Play("RUN");
        play.Get<StageBossUI>().OnBtnPause();
        Assert.False(play.Get<PopupBossPause>()._BtnBattle.activeSelf);
        float x = leader.transform.position.x;
        play.Run(2);
        Assert.Equal(x, leader.transform.position.x);
        play.Get<PopupBossPause>().OnBtnResume();
        play.Run(3);
        Assert.True(leader.transform.position.x > x + 2);
        play.RunUntilActive(play.Get<PopupBossDefeat>().gameObject, 180);    // the boss's own hits
        Assert.True(play.Get<PopupBossDefeat>().gameObject.activeSelf);
        Assert.Equal("Back to the village in 10 s.", play.Text("_TxtWaitCnt"));
        Assert.Equal(1, Game.GetBossLevel(1));
        play.Run(10.5f);
        Assert.Equal(ManagerGame.SCENE_MAIN, play.Scene);
        play.NoErrors();
    }

    [Fact]
    public void ABossOnItsCooldownCannotBeSummonedUntilTheCountReachesZeroAndALockedOneDoesNotCount()
    {
        using var play = new Play().Start();
        Game.SetSecBossCooltime(1, 3);
        Game.SetSecBossCooltime(2, 3);
        play.Get<SceneMainUI>().OnBtnBossCall();
        var tag = play.Get<TagBossCall>();
        Assert.Equal("00:03", tag._TxtCooltime.text);
        Assert.False(tag._BtnBossCall.enabled);
        Assert.False(play.Get<TagBossCall>(2)._BtnBossCall.gameObject.activeSelf);
        tag.OnBtnBossCall();
        play.Run(3);
        Assert.Equal(ManagerGame.SCENE_MAIN, play.Scene);
        Assert.Contains("소환 쿨타임이 남아있습니다.", play.Log);
        play.Run(1);
        Assert.Equal(0, Game.GetSecBossCooltime(1));
        Assert.Equal(3, Game.GetSecBossCooltime(2));
        Assert.Equal("Fight", tag._TxtCooltime.text);
        Assert.True(tag._BtnBossCall.enabled);
        tag.OnBtnBossCall();
        Assert.Equal(900, Game.GetSecBossCooltime(1));
        play.Run(3);
        Assert.Equal(ManagerGame.SCENE_STAGE_BOSS, play.Scene);
        play.NoErrors();
    }
}
