using System.Linq;
using UnityEngine;
using Xunit;

public class TestSceneTests
{
    [Theory]
    [InlineData("SceneTest01", "Test01MN", "TstPlayer01", 6f)]
    [InlineData("SceneTest02", "Test02MN", "TstPlayer02", 16f)]
    public void AStoppedHeroStaysAndARunningOneKillsEachEnemyOnItsWayAndReloadsTheSceneAtTheFinish(string scene, string manager, string player, float toFinish)
    {
        using var play = new Play();
        play.Load(scene);
        play.Run(0.1f);
        foreach (var no in new[] { 1, 3, 4 }) Program.Command("call " + manager + ".OnBtnEvent " + no);
        var hero = GameObject.Find("Player").transform;
        float x = hero.position.x;
        play.Run(5);
        Assert.Equal(x, hero.position.x);
        Program.Command("call " + manager + ".OnBtnEvent 2");
        for (int i = 1; i <= 3; i++)
        {
            play.Run(4);
            Assert.InRange(hero.position.x, 10f * i - 1.6f, 10f * i - 1.4f);    // stopped within 1.5 of enemy i
            Program.Command("call Animator#1.Play Idle");    // its attack starts
            play.Run(0.1f);
            for (int hit = 0; hit < 2; hit++) Program.Command("call " + player + ".AnimEventAttack 99999");
        }
        play.Run(toFinish);
        Assert.Equal(2, play.Log.Count(l => l == "[scene] " + scene));
        play.NoErrors();
    }

    [Fact]
    public void Scene03SpawnsAWaveCastsTheSkillsPaysTheGoldOfEachKillAndSendsTheNextWave()
    {
        using var play = new Play();
        UnityEngine.Random.InitState(3);    // a first wave with enemies in the hero's lane
        play.Load("SceneTest03");
        play.Run(0.1f);
        var hero = play.Get<TestPlayer03>();
        var anim = hero.GetComponent<Animator>();
        var group = GameObject.Find("GROUP_ENEMY").transform;
        int wave = group.childCount;
        Assert.InRange(wave, 2, 9);
        for (int n = 1; n <= 3; n++)
        {
            play.Get<SceneTest03UI>().OnBtnSkillPlayer1(n);
            Assert.True(anim.GetBool("tSkill0" + n));
            Assert.Equal(TestPlayer03.STATUS.ATTACK, hero._PLAYER_STATUS);
        }

        anim.Play("IDLE");
        play.Run(10.3f);
        Assert.True(SceneTest03MN.instance._IsWar);    // the hero's raycast found the wave
        anim.Play("1HAttack");
        for (int i = 0; i < 5; i++)
        {
            play.Get<SceneTest03MN>().OnBtnEvent(3);
            hero.AnimEvent(99999);
        }
        play.Run(2f);
        Assert.Equal((wave * 10).ToString(), play.Text("_TxtGold"));
        Assert.InRange(group.GetComponentsInChildren<EnemyBase>().Count(e => e._ES != EnemyBase.EnemyState.DIE), 2, 9);
        play.NoErrors();
    }

    [Fact]
    public void Scene04PreviewsEachAnimationAndCastsTheSkillsAtTheTarget()
    {
        using var play = new Play();
        play.Load("SceneTest04");
        play.Run(0.1f);
        var mage = play.Get<TestHeroMN04>();
        for (int n = 1; n <= 8; n++) { mage.OnBtnClick(n); play.Get<TestHeroSword04>().OnBtnClick(n); }
        Assert.All(new[] { "tDie", "tGetup", "tBaseAttack", "tSkillAttack01", "tSkillAttack02", "tSkillAttack03" },
            t => Assert.True(mage.GetComponent<Animator>().GetBool(t)));

        mage.OnBtnClick(6);
        mage.AnimEventAttack("SKILL_01");
        mage.OnBtnClick(7);
        mage.AnimEventAttack("SKILL_02");
        play.Get<TestHeroSword04>().AnimEventAttack("SKILL_03");
        play.Run(0.5f);
        var target = GameObject.Find("TestMon01").transform.position;
        Assert.NotNull(GameObject.Find("SkillMeteor(Clone)"));
        Assert.True(Vector3.Distance(target, GameObject.Find("SkillLightningStorm(Clone)").transform.position) < 0.01f);

        var sword = play.Get<TestHeroSword04>();
        sword._IsAutoAttack = false;    // auto-attack off: the idle hero fires no base attack
        sword.GetComponent<Animator>().Play("IDLE");
        sword.GetComponent<Animator>().ResetTrigger("tBaseAttack");
        play.Run(0.3f);
        Assert.False(sword.GetComponent<Animator>().GetBool("tBaseAttack"));
        play.NoErrors();
    }
}
