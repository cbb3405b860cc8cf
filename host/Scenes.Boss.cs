// SceneStageBoss: the boss war, on the stage battle's heroes, pool, cameras and skill groups; the
// bosses are LibEnemy's _BOSS_WAR_LIST, spawned by EnemyBossGen.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // ----- SceneStageBoss -----
    static void SceneStageBoss()
    {
        var env = BattleGround();
        var root = Obj("SceneStageBoss");
        Add<StageBossMN>(root, m =>
        {
            m._ArrFollowCamera = FollowCameras();
            m._HeroLeader = None<HeroBattleMN>();
            m._Player = Many(3, i => None<Transform>().gameObject);
            m._ArrPosPlayer = Lanes();
            m._ArrPlayerSkillGroup = Many(3, i => SkillGroup(root, i + 1));
            m._GROUP_ENV = env;
            m._BGMs = new[] { Art<AudioClip>("BgmBoss") };
        });
        Add<StageBossUI>(root, u =>
        {
            u._ArrHeroPic = new Image[3]; u._ArrTxtHeroLevel = new Text[3]; u._ArrSliderHp = new Slider[3]; u._ArrTxtHeroHp = new Text[3];
            u._ArrSliderMp = new Slider[3]; u._ArrTxtHeroMp = new Text[3]; u._ArrSliderExp = new Slider[3];
            u._CoverDie = Many(3, i => Obj("CoverDie" + (i + 1), root, false));
            u._PopupBonus = Obj("PopupBonus", root, false);
        });
        Libraries(root);
        LibEnemy(root);
        ObjectPool();
        Child<EnemyBossGen>(null, "EnemyBossGen");

        Popup<PopupBossPause>(root);
        Popup<PopupBossDefeat>(root);
        Popup<PopupBossResult>(root);
    }
}
