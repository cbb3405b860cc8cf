// The developer test scenes: a hero running past enemies placed by hand to the finish (01, 02),
// a hero with generated waves and skill buttons (03), and the animation and skill preview (04).
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void SceneTest01() => Child<Test01MN>(null, "Test01MN", m => m._FP_HUD = TestRunField<TstPlayer01>(p => p._Target = None<EnemyChildHumanoidNormal>()));

    static void SceneTest02() => Child<Test02MN>(null, "Test02MN", m => m._FP_HUD = TestRunField<TstPlayer02>(p => p._Target = None<EnemyChildHumanoidNormal>()));

    static void SceneTest03()
    {
        TestField<TestPlayer03>(out var hud, p => p._Target = None<EnemyChildHumanoidNormal>());
        var root = Obj("SceneTest03");
        Add<SceneTest03MN>(root, m =>
        {
            m._FP_HUD = hud;
            m._LibEnemy = Child<LibEnemy>(root, "LibEnemy", l => l._EnemyList = Many(2, i => TestEnemy(Prefab("TestEnemy" + (i + 1)))));
        });
        T[] Three<T>(string name) where T : Component => Many(3, i => Child<T>(root, name + (i + 1)));
        Add<SceneTest03UI>(root, u =>
        {
            u._ArrTxtHeroLevel = Three<Text>("TxtHeroLevel"); u._ArrTxtHeroHp = Three<Text>("TxtHeroHp"); u._ArrTxtHeroMp = Three<Text>("TxtHeroMp");
            u._ArrSliderHp = Three<Slider>("SliderHp"); u._ArrSliderMp = Three<Slider>("SliderMp");
        });
        Child<LibHero>(root, "LibHero");
        Child<EnemyGen03MN>(null, "EnemyGen03MN");
    }

    // AR-138: the mage and the sword hero facing their target, the archer beside them.
    static void SceneTest04()
    {
        var mon = Obj("TestMon01");
        Add<TestMon01>(mon);
        mon.transform.position = new Vector3(6f, 0f, 0f);
        TestHero04<TestHeroMN04>("HeroMage", 0f, (h, front) =>
        {
            h._PF_SKILL_BREATH = Prefab("SkillBreath", typeof(SelfDestroy));
            h._PF_SKILL_LIGHTNING_STORM = Prefab("SkillLightningStorm", typeof(SelfDestroy), typeof(EffectStrike));
            h._PF_SKILL_METEOR = Prefab("SkillMeteor", typeof(SelfDestroy), typeof(EffectProjectile));
            h._POS_SKILL_FRONT = front; h._Target = mon;
        });
        TestHero04<TestHeroSword04>("HeroSword", 2f, (h, front) =>
        {
            h._PF_SKILL_01 = Prefab("SwordSkill01", typeof(SelfDestroy));
            h._PF_SKILL_02 = Prefab("SwordSkill02", typeof(SelfDestroy));
            h._PF_SKILL_03 = Prefab("SwordSkill03", typeof(SelfDestroy), typeof(EffectProjectile));
            h._POS_SKILL_FRONT = front; h._Target = mon;
        });
        TestHero04<TestHeroArcher04>("HeroArcher", -2f, (h, front) => { });
    }

    // ----- test scene helpers -----
    // The hero at the start line facing +x (its Animator and HP bar owner), the main camera that
    // follows it, GROUP_ENEMY, GROUP_HUD_HP and the pool; gives the HP bar prefab.
    static GameObject TestField<TPlayer>(out GameObject hud, Action<TPlayer> set) where TPlayer : Component
    {
        var hero = Obj("Player");
        hero.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Add<Animator>(hero);
        Add<HUDInfo>(hero);
        Add(hero, set);
        var cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, 3f, -8f);
        Add<Camera>(cam);
        Add<CameraFollow>(cam);
        var group = Obj("GROUP_ENEMY");
        Obj("GROUP_HUD_HP");
        hud = Prefab("HUD", typeof(Slider));
        Child<Image>(hud, "Bar");
        var h = hud;
        Child<ObjectPoolMN>(null, "ObjectPoolMN", p =>
        {
            p._PF_HUD = h;
            p._PF_EFF_DAMAGE = Prefab("EffDamage", typeof(SelfDestroy));
            p._PF_EFF_DAMAGE_POINT = Prefab("EffDamagePoint", typeof(EffDamage));
        });
        return group;
    }

    // Test 01 and 02: three enemies placed by hand on the hero's way.
    static GameObject TestRunField<TPlayer>(Action<TPlayer> set) where TPlayer : Component
    {
        var group = TestField(out var hud, set);
        for (int i = 1; i <= 3; i++) TestEnemy(Obj("Enemy" + i, group)).transform.position = new Vector3(10f * i, 0f, 0f);
        return hud;
    }

    // An enemy with the stats of MonsterLevelConfig's first row (LibEnemy rewrites a prefab's).
    static GameObject TestEnemy(GameObject go)
    {
        go.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
        Add<CapsuleCollider>(go);
        Add<HUDInfo>(go);
        Add<EnemyChildHumanoidNormal>(go, e => e._Target = None<Transform>().gameObject);
        Add<DtoEnemy>(go, d => { d._HP = d._MaxHP = 100; d._ATK = 10; d._EnemyGold = 10; d._EnemyExp = 5; });
        return go;
    }

    static void TestHero04<T>(string name, float z, Action<T, Transform> set) where T : Component
    {
        var go = Obj(name);
        go.transform.position = new Vector3(0f, 0f, z);
        go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Add<Animator>(go);
        var front = Obj("POS_SKILL_FRONT", go).transform;
        front.localPosition = new Vector3(0f, 1f, 1f);
        Add<T>(go, t => set(t, front));
    }
}
