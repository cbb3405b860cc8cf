// ScenePvpBattle and ScenePvpLounge.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // ----- ScenePvpBattle -----
    // The boss stands in the middle; my heroes come from the left, the opponent's from the right.
    static void ScenePvpBattle()
    {
        KeptManager();
        var root = Obj("ScenePvpBattle");
        Add<ScenePvpBattleMN>(root, m =>
        {
            m._BGMs = new AudioClip[1];
            m._POS_BOSS = Obj("PosBoss", root);
            m._Arr_POS_HERO = Many(6, i => { var p = Obj("PosHero" + (i + 1), root); p.transform.position = new Vector3(i < 3 ? -8f : 8f, 0f, 1.5f * (i % 3) - 1.5f); return p; });
            m._Arr_PF_HERO = Many(5, i => PvpHero(i + 1));
            var boss = Prefab("PvpBoss", typeof(Animator), typeof(PvpBossMN));
            Add<BoxCollider>(boss, c => c.isTrigger = true);
            m._Arr_PF_BOSS = new[] { boss };
        });
        Add<ScenePvpBattleUI>(root, u =>
        {
            u._ArrNickname = new Text[2];
            u._ArrTotDamage = new Text[2];
            u._ArrHeroPic = new Image[6];
            u._ArrHeroLv = new Text[6];
            u._ArrHeroAtk = new Text[6];
        });
        Libraries(root);
        Child<ObjectPoolMN>(root, "ObjectPoolMN", o =>
        {
            o._PF_EFF_DAMAGE = Prefab("EffDamage");
            o._PF_EFF_DAMAGE_POINT_PVP = Prefab("EffDamagePvP", typeof(EffDamagePvP));
            o._PF_BULLET_ARROW = Bullet("BulletArrow");
            o._PF_BUULET_STORM_HAMMER = Bullet("BulletStormHammer");
        });
        Popup<PopupProgress>(root);
        Popup<PopupPvpResult>(root);
    }

    // My side's tag is the prefab's; the code tags the opponent's clones T_PVP_YOU.
    static GameObject PvpHero(int type)
    {
        var hero = Prefab("PvpHero" + type);
        hero.tag = "T_PVP_ME";
        var clips = new[] { "IDLE", "RUN", "BASE_ATTACK" };
        Add<Animator>(hero, a => a.runtimeAnimatorController = new RuntimeAnimatorController { clips = System.Array.ConvertAll(clips, Art<AnimationClip>) });
        Add<PvpHeroMN>(hero, h =>
        {
            h._PlayerType = type;
            h._POS_SKILL_FRONT = Obj("PosSkillFront", hero).transform;
            h._POS_SKILL_BOTTOM = Obj("PosSkillBottom", hero).transform;
        });
        Add<AnimEventHero2>(hero, e => e._AnimEvents = new[] { new DtoAnimEvent { ClipName = "BASE_ATTACK", EventTime = 0.3f, FuncName = "AnimEventAttack", ActionName = "BASE_ATTACK" } });
        return hero;
    }

    static GameObject Bullet(string name)
    {
        var bullet = Prefab(name, typeof(SkillDamage));
        bullet.tag = "T_ALLY_BULLET";
        Add<BoxCollider>(bullet, c => c.isTrigger = true);
        return bullet;
    }

    // ----- ScenePvpLounge -----
    static void ScenePvpLounge()
    {
        KeptManager();
        var root = Obj("ScenePvpLounge");
        Add<ScenePvpLoungeMN>(root, m => m._PosHeroStartWar = Many(3, i => { var p = Obj("PosHeroStartWar" + (i + 1), root); p.transform.position = new Vector3(2f * i - 2f, 0f, 0f); return p; }));
        Add<ScenePvpLoungeUI>(root);
        Libraries(root);
        Popup<PopupProgress>(root);
        Popup<PopupPvpRank>(root, p => p._PF_TAG = Prefab("TagPvpRank", typeof(TagPvpRank)));
        Popup<PopupPvpBonus>(root, b => { b._TxtMessage = Localized(b.gameObject, "TxtMessage", "POPUP/POPUP_PVP_BONUS_TITLE"); b._TxtBtnOk = Localized(b.gameObject, "TxtBtnOk", "TITLE/TITLE_BTN_OK"); });
    }
}
