using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    // The village's stage select, then the loading scene into the battle; set runs on the save first.
    static Play Battle(int stage = 1, Action set = null)
    {
        var play = new Play().Start();
        UnityEngine.Random.InitState(7);
        set?.Invoke();
        play.Get<SceneMainUI>().OnBtnBattle();
        play.Get<PopupStageSelect>().OnBtnSelectStage(stage);
        play.Run(3);
        Assert.Equal(ManagerGame.SCENE_BATTLE, play.Scene);
        return play;
    }

    // The animator runs the leader (again after each reload), and its attack clip's event strikes
    // every 0.2 s until done.
    internal static void Fight(Play play, Func<bool> done, float seconds = 150)
    {
        HeroBattleMN leader = null;
        for (float t = 0; t < seconds && !done(); t += 0.2f)
        {
            if (leader == null && (leader = UnityEngine.Object.FindObjectOfType<HeroBattleMN>()) != null) leader.GetComponent<Animator>().Play("RUN");
            if (leader != null) leader.AnimEventAttack("BASE_ATTACK");
            play.Run(0.2f);
        }
        Assert.True(done(), "the fight did not reach its end");
    }

    static Transform Enemies => GameObject.Find("GROUP_ENEMY").transform;
    static long EnemyHp => Enumerable.Range(0, Enemies.childCount).Sum(i => Enemies.GetChild(i).GetComponent<DtoEnemy>()._HP);
    static ManagerGame Game => ManagerGame.instance;

    [Fact]
    public void J36_ThreeWavesClearTheLevelAndTheNextOneLoads()
    {
        using var play = Battle();
        long gold = Game.GetGold();
        Fight(play, () => Enemies.childCount > 0);
        Fight(play, () => play.Text("_TxtStageNo").EndsWith("2 / 3"));
        Assert.True(Enemies.childCount > 0);
        Fight(play, () => Game.GetNowStageLevel() == "01_01_02");
        long earned = SceneStageBattleMN.instance._Gold;
        play.Run(4.5f);
        Assert.Equal("1.1.1.2\n1 / 3", play.Text("_TxtStageNo"));
        Assert.Equal("01_01_01_01", Game.GetMaxClearStage());
        Assert.Equal(gold + earned, Game.GetGold());
        Assert.True(Game.GetMissionNowCnt(ManagerGame.MISSION_KILL_MONSTER_500) >= 6);
        Assert.Equal(Game.GetMissionNowCnt(ManagerGame.MISSION_KILL_MONSTER_500), Game.GetGPGsData(ManagerGpgsScript.L_MONSTER_HUNT_RANK_1));
        play.NoErrors();
    }

    [Fact]
    public void AKillPaysGoldAndExpToEachHeroAndItsDropTurnsToMetalUnderTheAutoDestroyOption()
    {
        using var play = Battle(1, () => { Game.SetItemAutoDestroyOption(5); Game.SetHeroExp(1, 49); });
        long metal = Game.GetMetalCnt(), gold = Game.GetGold();
        int points = Game.GetHeroSkillPoint(1);
        Fight(play, () => Game.GetMissionNowCnt(ManagerGame.MISSION_KILL_MONSTER_500) > 0);
        var mn = SceneStageBattleMN.instance;
        Assert.True(mn._Gold >= 10);
        Assert.Equal(gold + mn._Gold, Game.GetGold());
        Assert.Equal(2, Game.GetHeroLevel(1));
        Assert.Equal(points + 1, Game.GetHeroSkillPoint(1));
        Assert.Equal("LV.2", play.Text("_ArrTxtHeroLevel[1]"));
        Fight(play, () => Game.GetMissionNowCnt(ManagerGame.MISSION_ITEM_100) > 0);
        Assert.True(Game.GetMetalCnt() > metal);
        Assert.Equal(0, Game.GetInvenItemSlot(1).SlotNo);
        Assert.Equal(Game.GetMissionNowCnt(ManagerGame.MISSION_ITEM_100), Game.GetGPGsData(ManagerGpgsScript.L_ITEM_COUNT_RANK_1));
        play.NoErrors();
    }

    [Fact]
    public void ADropKeptGoesToTheFirstFreeSlotAndTheItemBook()
    {
        using var play = Battle();
        Fight(play, () => Game.GetMissionNowCnt(ManagerGame.MISSION_ITEM_100) > 0);
        var slot = Game.GetInvenItemSlot(1);
        Assert.Equal(1, slot.SlotNo);
        Assert.True(Game.GetItemBook(slot.ItemInfo.ItemId).RareLv > 0);
        var returned = ObjectPoolMN.instance.GET_PF_ITEM();
        ObjectPoolMN.instance.RemoveObject(returned);
        play.Run(0.1f);
        Assert.True(returned == null);
        Assert.Equal(Game.GetMissionNowCnt(ManagerGame.MISSION_ITEM_100) + "/60", play.Text("_TxtInvenCnt"));
    }

    [Fact]
    public void AClipThatTwoAnimatorStatesShareStillGetsItsAttackEvent()
    {
        using var play = new Play();
        var hero = new GameObject("Hero");
        hero.SetActive(false);
        var attack = new AnimationClip { name = "BASE_ATTACK" };
        hero.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { clips = new[] { attack, new AnimationClip { name = "IDLE" }, attack } };
        hero.AddComponent<AnimEventHero>()._AnimEvents = new[] { new DtoAnimEvent { ClipName = "BASE_ATTACK", EventTime = 0.3f, FuncName = "AnimEvent", ParamNum = 1 } };
        hero.SetActive(true);
        Assert.Equal("AnimEvent", attack.events.Single().functionName);
    }

    [Fact]
    public void TheLastWaveOfAChaptersLastLevelIsItsBossAlone()
    {
        using var play = Battle(10, () => { Game.SetMaxClearStage("01_01_01_09"); Game.SetHeroLevel(2, 30); });
        Fight(play, () => play.Text("_TxtStageNo").EndsWith("3 / 3"));
        var boss = Enemies.GetChild(0).GetComponent<DtoEnemy>();
        Assert.Equal(1, Enemies.childCount);
        Assert.Equal("BossChapter1(Clone)", boss.name);
        Assert.Equal(5 * (100 + 50 * 5), boss._MaxHP);
    }

    [Fact]
    public void J37_ClearingTheLastLevelGrantsTheBonusAndMovesOnToTheNextDifficulty()
    {
        using var play = Battle(50, () => { Game.SetMaxClearStage("01_05_05_09"); foreach (int type in new[] { 1, 2, 3 }) Game.SetHeroLevel(type, 60); });
        int ruby = Game.GetRuby();
        long metal = Game.GetMetalCnt(), gold = Game.GetGold();
        Fight(play, () => play.Get<PopupGameResult>().gameObject.activeSelf, 300);
        Assert.Equal("Ruby  1000", play.Text("_TxtBonusRuby"));
        Assert.Equal(ruby + 1000, Game.GetRuby());
        Assert.Equal(metal + 5000, Game.GetMetalCnt());
        Assert.True(Game.GetGold() >= gold + 3000000);
        Assert.Equal(2, Game.GetMaxPlayDiffLevel());
        Assert.Equal("Next difficulty starts in 15 s.", play.Text("_TxtWaitCnt"));
        play.Run(15.5f);
        Assert.Equal("2.1.1.1\n1 / 3", play.Text("_TxtStageNo"));
        play.Get<SceneStageBattleUI>().OnBtnPause();
        play.NoErrors();
    }

    [Fact]
    public void J38_ASkillSpendsManaCoolsDownAndHitsAndTheHealRestoresHpAndMp()
    {
        using var play = Battle();
        var heroes = UnityEngine.Object.FindObjectsOfType<HeroBattleMN>();
        Fight(play, () => heroes[0]._Target != null);
        long mp = heroes[0]._HeroInfo._MP, hp = EnemyHp;
        var button = play.Get<TagSkillButton>(1);
        button.OnPointerDown(null);
        Assert.Equal(mp - 20, heroes[0]._HeroInfo._MP);
        Assert.True(button._IconCooltime.gameObject.activeSelf);
        heroes[0].AnimEventAttack("SKILL_01");
        var skill = GameObject.Find("Skill2_01(Clone)").GetComponent<Collider>();
        Enemies.GetChild(0).gameObject.SendMessage("OnTriggerEnter", skill);    // the contact the host types
        Assert.True(EnemyHp < hp);

        var healer = heroes[1]._HeroInfo;
        heroes[1].TakeDamage(300);
        long hurt = healer._HP;
        play.Get<TagSkillButton>(4).OnPointerDown(null);
        Assert.Equal(280, healer._MP);
        heroes[1].AnimEventAttack("SKILL_01");
        Assert.Equal(hurt + healer._MaxHP / 5, healer._HP);
        Assert.Equal(healer._MaxMP, healer._MP);

        healer._MP = 10;
        play.Get<TagSkillButton>(6).OnPointerDown(null);
        Assert.Equal(10, healer._MP);
        Assert.False(play.Get<TagSkillButton>(6)._IconCooltime.gameObject.activeSelf);

        play.Get<SceneStageBattleUI>().OnBtnAutoSkill();
        Assert.True(Game.GetBattleAutoSkill());
        play.NoErrors();
    }

    [Fact]
    public void J39_TheSpeedButtonSwitchesBetweenOneAndTwoAndTheNextBattleKeepsIt()
    {
        using var play = Battle();
        play.Get<SceneStageBattleUI>().OnBtnWave2xSpeed();
        Assert.Equal(2f, Time.timeScale);
        Assert.Equal("X 2", play.Text("_Txt2xBattleSpeed"));
        SceneStageBattleMN.instance.SceneLoad();
        play.Run(1);
        Assert.Equal(2f, Time.timeScale);
        play.Get<SceneStageBattleUI>().OnBtnWave2xSpeed();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, Game.GetWave2xSpeedOption());
        Assert.Equal("X 1", play.Text("_Txt2xBattleSpeed"));
    }

    [Fact]
    public void J40_PauseFreezesResumeGoesOnAndMainLeavesThroughLoading()
    {
        using var play = Battle();
        var leader = play.Get<HeroBattleMN>();
        leader.GetComponent<Animator>().Play("RUN");
        play.Get<SceneStageBattleUI>().OnBtnPause();
        float x = leader.transform.position.x;
        play.Run(2);
        Assert.Equal(x, leader.transform.position.x);
        play.Get<PopupBattlePause>().OnBtnResume();
        play.Run(1);
        Assert.True(leader.transform.position.x > x + 2);
        play.Get<SceneStageBattleUI>().OnBtnPause();
        play.Get<PopupBattlePause>().OnBtnSceneMain();
        play.Run(0.1f);
        Assert.Equal(ManagerGame.SCENE_LOADING, play.Scene);
        play.Run(3);
        Assert.Equal(ManagerGame.SCENE_MAIN, play.Scene);
        Assert.Equal("", Game.GetNowStageLevel());
        play.NoErrors();
    }

    [Fact]
    public void J41_TheEnemiesWipeTheStandingPartyAndItRetriesOneChapterBackAfterTenSeconds()
    {
        using var play = Battle(25, () => Game.SetMaxClearStage("01_01_03_04"));
        play.RunUntilActive(play.Get<PopupHeroDead>().gameObject, 60);    // the enemies' own hits
        Assert.Equal("All heroes fell. Retry from stage 01_02_01.", play.Text("_TxtInfoStage"));
        play.Run(10.5f);
        Assert.Equal(ManagerGame.SCENE_BATTLE, play.Scene);
        Assert.Equal("1.1.2.1\n1 / 3", play.Text("_TxtStageNo"));
        play.NoErrors();
    }

    [Fact]
    public void J42_ALevelThatOverfillsTheInventoryEndsInTheVillage()
    {
        using var play = Battle(1, () => { for (int i = 0; i < 59; i++) UnityEngine.Object.FindObjectOfType<LibItemDB>().AddInvenItem("W_S_01_1001"); });
        Fight(play, () => play.Get<PopupInvenFull>().gameObject.activeSelf);
        Assert.Equal("Back to the village in 10 s.", play.Text("_TxtWaitCnt"));
        Assert.Equal("01_01_02", Game.GetNowStageLevel());
        Assert.True(Game.GetMaxWarInvenCnt() > 60);
        play.Run(10.5f);
        Assert.Equal(ManagerGame.SCENE_MAIN, play.Scene);
        play.NoErrors();
    }

    [Fact]
    public void J43_TheAdGrantsRubyAndStartsTheCooldown()
    {
        using var play = Battle();
        int ruby = Game.GetRuby();
        play.Get<SceneStageBattleUI>().OnBtnVideoShow(1);
        Assert.InRange(Game.GetRuby() - ruby, Game._MIN_AD_RUBY, Game._MAX_AD_RUBY);
        Assert.StartsWith("Ruby " + (Game.GetRuby() - ruby), play.Dialog);
        play.Run(1.1f);
        Assert.Matches(@"^\d\d:\d\d$", play.Text("_TxtAdRuby"));
        Assert.False(play.Get<SceneStageBattleUI>()._BtnAdRuby.enabled);
        play.NoErrors();
    }
}
