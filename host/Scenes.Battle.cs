// SceneStageBattle, and the battle prefabs the other battle scenes share: the heroes' _HeroWar,
// LibEnemy with its enemies, ObjectPoolMN with its effects and bullets, the follow cameras.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // ----- SceneStageBattle -----
    static void SceneStageBattle()
    {
        var env = BattleGround();
        var root = Obj("SceneStageBattle");
        Add<SceneStageBattleMN>(root, m =>
        {
            m._ArrFollowCamera = FollowCameras();
            m._HeroLeader = None<HeroBattleMN>();
            m._Player = Many(3, i => None<Transform>().gameObject);
            m._ArrPosPlayer = Lanes();
            m._ArrPlayerSkillGroup = Many(3, i => SkillGroup(root, i + 1));
            m._GROUP_ENV = env;
            m._BGMs = new[] { Art<AudioClip>("BgmBattle") };
        });
        Add<SceneStageBattleUI>(root, u =>
        {
            u._ArrHeroPic = new Image[3]; u._ArrTxtHeroLevel = new Text[3]; u._ArrSliderHp = new Slider[3]; u._ArrTxtHeroHp = new Text[3];
            u._ArrSliderMp = new Slider[3]; u._ArrTxtHeroMp = new Text[3]; u._ArrSliderExp = new Slider[3];
            u._CoverDie = Many(3, i => Obj("CoverDie" + (i + 1), root, false));
        });
        Libraries(root);
        LibEnemy(root);
        Child<ManagerGpgsScript>(root, "ManagerGpgsScript");
        ObjectPool();
        Child<EnemyGenMN>(null, "EnemyGenMN");

        Popup<PopupBattlePause>(root);
        Popup<PopupInvenFull>(root);
        Popup<PopupGameResult>(root, p =>
        {
            p._TxtBonusRuby = Localized(p.gameObject, "_TxtBonusRuby", "TITLE/TITLE_RUBY");
            p._TxtBonusGold = Localized(p.gameObject, "_TxtBonusGold", "TITLE/TITLE_GOLD");
            p._TxtBonusMetal = Localized(p.gameObject, "_TxtBonusMetal", "TITLE/TITLE_METAL");
        });
        Popup<PopupHeroDead>(root);
        Popup<PopupBossCall>(root, p => p._ArrTagBossCall = Many(3, i => Child<TagBossCall>(p.gameObject, "TagBossCall" + (i + 1), t => t._BossNo = i + 1)));
    }

    // Beside the root of each stage-battle scene: the objects found by name; returns the stage
    // background's parent.
    static GameObject BattleGround()
    {
        KeptManager();
        Child<DotTweenMN>(null, "DotTweenMN");
        Obj("GROUP_ENEMY");
        Obj("GROUP_HUD_HP");
        return Obj("_GROUP_ENV");
    }

    // The heroes' start in the three lanes the enemies spawn in (EnemyGenMN, EnemyBossGen), leader in the middle one.
    static Vector3[] Lanes() => new[] { new Vector3(-16.9f, 0, 0.5f), new Vector3(-18.5f, 0, 1.2f), new Vector3(-20f, 0, -0.6f) };

    // A reference the inspector leaves empty (a runtime target): a destroyed object, which reads as
    // null and is not filled in with a blank one.
    static T None<T>() where T : Component
    {
        var go = Prefab("None", typeof(T));
        var c = go.GetComponent<T>();
        UnityEngine.Object.DestroyImmediate(go);
        return c;
    }

    // Two follow cameras over the heroes' start; the first is the main one (enemies spawn ahead of it).
    static Camera[] FollowCameras() => Many(2, i =>
    {
        var cam = Child<Camera>(null, i == 0 ? "Main Camera" : "UICamera");
        if (i == 0) cam.tag = "MainCamera";
        cam.transform.position = new Vector3(-15f, 4f, -10f);
        Add<CameraFollow>(cam.gameObject, f => f.target = None<Transform>());
        return cam;
    });

    static PlayerSkillGroup SkillGroup(GameObject parent, int no) => Child<PlayerSkillGroup>(parent, "PlayerSkillGroup" + no, g =>
    {
        g._Player = None<HeroBattleMN>();
        g._HeroDieCover = Obj("HeroDieCover", g.gameObject, false);
        g._TagSkills = Many(3, k => Child<TagSkillButton>(g.gameObject, "TagSkillButton" + (k + 1), t =>
        {
            t._SkillInfo = new DtoSkill { SkillActionNo = k + 1 };
            t._IconCooltime = Child<Image>(t.gameObject, "IconCooltime");
            t._TxtCooltime = Child<Text>(t._IconCooltime.gameObject, "TxtCooltime");
            t._CoverMana = Obj("CoverMana", t.gameObject, false);
            t._TxtMana = Child<Text>(t._CoverMana, "TxtMana");
        }));
    });

    // ----- heroes -----
    static readonly string[] HeroClips = { "IDLE", "RUN", "BASE_ATTACK", "SKILL_01", "SKILL_02", "SKILL_03", "DIE" };

    // The battle prefab of hero type 1..5: its attack and skill clips call AnimEventAttack.
    static GameObject HeroWar(int type)
    {
        var go = Prefab("HeroWar" + type, typeof(Animator), typeof(HUDInfo), typeof(BoxCollider));
        go.transform.rotation = Quaternion.Euler(0, 90, 0);    // facing the enemies (+x)
        go.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { clips = HeroClips.Select(c => Art<AnimationClip>(c)).ToArray() };
        Add<AnimEventHero2>(go, e => e._AnimEvents = HeroClips.Skip(2).Take(4)
            .Select(c => new DtoAnimEvent { ClipName = c, EventTime = 0.3f, FuncName = "AnimEventAttack", ActionName = c }).ToArray());
        Add<HeroBattleMN>(go, h =>
        {
            h._PlayerType = type;
            h._Target = None<EnemyChildHumanoidNormal>();
            h._ArrSkillId = Many(3, k => "SKILL_AT" + (char)('A' + type - 1) + "_" + (k + 1));
            // the sword's first two skills and the lightning (skill 2 of types 1, 4, 5) stay where they
            // land; every other skill flies
            var skills = Many(3, k => Bullet("Skill" + type + "_0" + (k + 1), "T_ALLI_SKILL", type == 2 ? k < 2 : k == 1 && type != 3));
            h._PF_SKILL_01 = skills[0]; h._PF_SKILL_02 = skills[1]; h._PF_SKILL_03 = skills[2];
            h._POS_SKILL_FRONT = Obj("POS_SKILL_FRONT", go).transform;
            h._POS_SKILL_FRONT.localPosition = new Vector3(0, 0.5f, 0);
            h._POS_SKILL_BOTTOM = Obj("POS_SKILL_BOTTOM", go).transform;
            h._POS_SKILL_BOTTOM.localPosition = new Vector3(0, 0, 2f);
        });
        return go;
    }

    // A bullet or skill effect: whoever it touches reads its damage from SkillDamage.
    static GameObject Bullet(string name, string tag, bool strike = false)
    {
        var go = Prefab(name, typeof(SkillDamage), typeof(SelfDestroy), strike ? typeof(EffectStrike) : typeof(EffectProjectile));
        Add<SphereCollider>(go, c => c.isTrigger = true);
        go.tag = tag;
        return go;
    }

    // ----- enemies -----
    // Enemy numbers 0..5 (act a spawns a-1..a), archers, skull warriors, the bosses of the chapters
    // (4 an act) and acts, and the boss war's ten; _EnemyLv is the row of Csv/MonsterLevelConfig.
    static LibEnemy LibEnemy(GameObject root) => Child<LibEnemy>(root, "LibEnemy", l =>
    {
        l._EnemyList = Many(6, i => Enemy("Enemy" + (i + 1), 1, i * 5));
        l._EnemyArcherList = Many(2, i => Enemy("EnemyArcher" + (i + 1), 2, 10 + i * 20));
        l._EnemySkullWarriorList = Many(2, i => Enemy("EnemySkullWarrior" + (i + 1), 3, 20 + i * 20));
        l._EnemyChapterBossList = Many(20, i => Enemy("BossChapter" + (i + 1), 5, 5 + i * 5));
        l._EnemyActBossList = Many(5, i => Enemy("BossAct" + (i + 1), 5, 25 + i * 25));
        l._BOSS_WAR_LIST = Many(10, i => Enemy("BossWar" + (i + 1), 5, 0));
        l._IconEnemyNormal = new[] { l._EnemyList, l._EnemyArcherList, l._EnemySkullWarriorList, l._EnemyChapterBossList, l._EnemyActBossList, l._BOSS_WAR_LIST }
            .SelectMany(a => a).Select(e => Art<Sprite>(e.name)).ToArray();
    });

    static GameObject Enemy(string name, int type, int level)
    {
        var go = Prefab(name, typeof(CapsuleCollider), typeof(HUDInfo), typeof(EnemyChildHumanoidNormal));
        Add<DtoEnemy>(go, d => { d._EnemyType = type; d._EnemyLv = level; });
        go.GetComponent<EnemyChildHumanoidNormal>()._Target = None<Transform>().gameObject;
        return go;
    }

    // ----- effects and bullets -----
    static ObjectPoolMN ObjectPool() => Child<ObjectPoolMN>(null, "ObjectPoolMN", p =>
    {
        p._PF_HUD = Prefab("HUD", typeof(Slider));
        Child<Image>(p._PF_HUD, "Bar");
        p._PF_EFF_LEVEL_UP = Prefab("EffLevelUp", typeof(SelfDestroy));
        p._PF_EFF_GOLD = Prefab("EffGold", typeof(EffGold));
        p._PF_EFF_GOLD.GetComponent<EffGold>()._TxtGold = Child<Text>(p._PF_EFF_GOLD, "TxtGold");
        p._PF_EFF_DAMAGE_POINT = Prefab("EffDamagePoint", typeof(EffDamage));
        p._PF_EFF_DAMAGE_POINT_PVP = Prefab("EffDamagePointPvp", typeof(EffDamagePvP));
        p._PF_EFF_DAMAGE_CRITICAL = Prefab("EffDamageCritical", typeof(SelfDestroy));
        p._PF_EFF_DAMAGE = Prefab("EffDamage");
        p._PF_EFF_DAMAGE_ALLY = Prefab("EffDamageAlly");
        p._PF_SKILL_LIGHT_HEAL = Prefab("SkillLightHeal", typeof(SelfDestroy));
        p._PF_BULLET_ARROW = Bullet("BulletArrow", "T_ALLY_BULLET");
        p._PF_BULLET_BLACK_ARROW = Bullet("BulletBlackArrow", "T_ALLY_BULLET");
        p._PF_BUULET_FIRE_ARROW = Bullet("BulletFireArrow", "T_ALLY_BULLET");
        p._PF_BUULET_STORM_HAMMER = Bullet("BulletStormHammer", "T_ALLY_BULLET");
        p._PF_BULLET_ENEMY_ARROW_01 = Bullet("BulletEnemyArrow01", "T_ENEMY_BULLET");
        p._PF_ITEM = Prefab("Item", typeof(AnimIntroItem));
        Add<tk2dSprite>(p._PF_ITEM, s => s._SpriteNames = ItemIds().ToArray());
    });
}
