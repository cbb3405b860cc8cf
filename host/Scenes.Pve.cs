// ScenePveDragon (being written; merged into Scenes.cs when done).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // ----- ScenePveDragon -----
    // The dragon stands in GROUP_ENEMY ahead of the heroes' start (ScenePveDragonMN._ArrPosPlayer), and the
    // heroes face it (+x). Nothing spawns it; the heroes' attacks reach it by distance (PveHeroMN).
    static void ScenePveDragon()
    {
        const int enemyLayer = 9;
        KeptManager();
        var root = Obj("ScenePveDragon");
        var mn = Add<ScenePveDragonMN>(root, m => { m._BGMs = new[] { Art<AudioClip>("BgmPve") }; m._Player = new GameObject[3]; });
        var ui = Add<ScenePveDragonUI>(root, u =>
        {
            u._ArrHeroPic = new Image[3]; u._ArrTxtHeroLevel = new Text[3]; u._ArrSliderHp = new Slider[3]; u._ArrTxtHeroHp = new Text[3];
            u._ArrSliderMp = new Slider[3]; u._ArrTxtHeroMp = new Text[3]; u._ArrSliderExp = new Slider[3]; u._CoverDie = new GameObject[3];
        });
        Libraries(root);
        Child<LibEnemy>(root, "LibEnemy");
        Child<ManagerGpgsScript>(root, "ManagerGpgsScript");
        Child<ObjectPoolMN>(root, "ObjectPoolMN", p =>
        {
            p._PF_EFF_DAMAGE_POINT = Prefab("EffDamagePoint", typeof(EffDamage));
            p._PF_BULLET_ARROW = Prefab("BulletArrow", typeof(SkillDamage));
            p._PF_BUULET_STORM_HAMMER = Prefab("BulletStormHammer", typeof(SkillDamage));
        });

        var dragon = Obj("Dragon", Obj("GROUP_ENEMY"));
        dragon.transform.position = new Vector3(-13f, 0f, 2f);
        dragon.layer = enemyLayer;
        Add<BoxCollider>(dragon);
        Add<EnemyBase>(dragon);
        Add<PveDragonMN>(dragon);

        var heroes = root.GetComponentInChildren<LibHero>()._ArrHeroList;
        var controller = new RuntimeAnimatorController();
        mn._ArrHero = Many(5, i =>
        {
            var hero = Prefab("PveHero" + (i + 1));
            hero.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            Add<Animator>(hero, a => a.runtimeAnimatorController = controller);
            Add<HUDInfo>(hero);
            Add<PveHeroMN>(hero, h => { h._PlayerType = i + 1; h._ArrSkillId = heroes[i]._ArrSkillId.Take(3).ToArray(); h._TargetLayer = 1 << enemyLayer; });
            Add<AnimEventHero2>(hero);
            return hero;
        });
        // Game_Play sets the leader and each group's hero; the prefab's stands in until then, so the
        // scene holds no stray hero.
        mn._HeroLeader = mn._ArrHero[0].GetComponent<PveHeroMN>();
        mn._ArrPlayerSkillGroup = Many(3, i => Child<PvePlayerSkillGroup>(root, "PvePlayerSkillGroup" + (i + 1), g =>
        {
            g._Player = mn._HeroLeader;
            g._TagSkills = Many(3, k => Child<TagSkillButton>(g.gameObject, "TagSkillButton" + (k + 1), t => t._SkillInfo = new DtoSkill { SkillActionNo = k + 1 }));
        }));
        ui._PopupPveResult = Popup<PopupPveResult>(root);
    }
}
