// What the missing scene and prefab files would hold: for each scene, its objects and
// components, inspector values and array lengths, and the prefabs' components. Art is blank.
// Fields left unset here get what a loaded scene would leave in them (see StandIn).
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    // The layers the heroes and the enemies stand on, which the other side's raycasts look for (TargetLayer masks).
    const int HeroLayer = 8;
    const int EnemyLayer = 9;

    public static void Register()
    {
        StandIn.Scenes[ManagerGame.SCENE_INTRO] = SceneIntro;
        StandIn.Scenes[ManagerGame.SCENE_LOADING] = SceneLoading;
        StandIn.Scenes[ManagerGame.SCENE_MAIN] = SceneMain;
        StandIn.Scenes[ManagerGame.SCENE_BATTLE] = SceneStageBattle;
        StandIn.Scenes[ManagerGame.SCENE_STAGE_BOSS] = SceneStageBoss;
        StandIn.Scenes[ManagerGame.SCENE_PVP_BATTLE] = ScenePvpBattle;
        StandIn.Scenes["ScenePvpLounge"] = ScenePvpLounge;
        StandIn.Scenes[ManagerGame.SCENE_PVE_DRAGON] = ScenePveDragon;
        StandIn.Scenes["SceneTest01"] = SceneTest01;
        StandIn.Scenes["SceneTest02"] = SceneTest02;
        StandIn.Scenes["SceneTest03"] = SceneTest03;
        StandIn.Scenes["SceneTest04"] = SceneTest04;
    }

    // ----- helpers -----
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        if (!active) go.SetActive(false);
        return go;
    }

    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    static T Child<T>(GameObject parent, string name, Action<T> set = null, bool active = true) where T : Component
        => Add(Obj(name, parent, active), set);

    static GameObject Prefab(string name, params Type[] components)
    {
        var go = StandIn.Prefab(name);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    static T Art<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    static T[] Many<T>(int n, Func<int, T> make) => Enumerable.Range(0, n).Select(make).ToArray();

    // A popup, closed at the start, named after its class.
    static T Popup<T>(GameObject parent, Action<T> set = null) where T : Component => Child(parent, typeof(T).Name, set, false);

    // A reference the inspector leaves empty (a runtime target): a destroyed object, which reads as
    // null and is not filled in with a blank one.
    static T None<T>() where T : Component
    {
        var go = Prefab("None", typeof(T));
        var c = go.GetComponent<T>();
        UnityEngine.Object.DestroyImmediate(go);
        return c;
    }

    static Text Localized(GameObject parent, string name, string term)
    {
        var text = Child<Text>(parent, name);
        Add<Localize>(text.gameObject, l => l.Term = term);
        return text;
    }

    static InputField InputBox(GameObject parent, string name) => Child<InputField>(parent, name, f => f.placeholder = Child<Text>(f.gameObject, "Placeholder"));

    // The ids of the item table (ITEM_DB): kinds by 1001.. numbers.
    static readonly string[] ItemKinds = { "W_S_01", "W_M_01", "W_A_01", "D_C_01", "D_C_02", "D_C_03", "D_C_04", "D_C_05" };
    static readonly int[] ItemKindCounts = { 20, 18, 20, 20, 20, 20, 20, 20 };
    static IEnumerable<string> ItemIds()
        => ItemKinds.SelectMany((k, i) => Enumerable.Range(1, ItemKindCounts[i]).Select(n => k + "_" + (1000 + n)));

    // ----- the object kept across scenes -----
    // ManagerGame keeps its object with DontDestroyOnLoad; every scene holds it, and the first one
    // loaded keeps it (a later copy would destroy itself at once, so it is built only when missing).
    static void KeptManager()
    {
        if (ManagerGame.instance != null) return;
        var go = Obj("ManagerGame");
        Add<ManagerGame>(go, m => m._SoundEffects = new AudioClip[5]);
        Add<AudioSource>(go);
        Add<AudioSource>(go);
        Add<PlayCooltimeMN>(go);
        Add<ServerApiMN>(go);
        var ok = Prefab("DialogOk", typeof(DialogOk));
        var yesNo = Prefab("DialogYesNo", typeof(DialogYesNoQuit));
        Add<ManageDialog>(go, d => { d._PF_DIALOG_OK = ok; d._PF_DIALOG_YES_NO = yesNo; });
    }

    // ----- SceneIntro -----
    static void SceneIntro()
    {
        KeptManager();
        Child<DotTweenMN>(null, "DotTweenMN");
        var item = Prefab("IntroItem", typeof(AnimIntroItem));
        Add<tk2dSprite>(item, s => s._SpriteNames = ItemIds().ToArray());
        Child<SceneIntroMN>(null, "SceneIntroMN", s => s._PF_ITEM = item);
    }

    // ----- SceneLoading -----
    static void SceneLoading()
    {
        KeptManager();
        Child<SceneLoadingMN>(null, "SceneLoadingMN");
    }

    static readonly string[] ArtifactIds
        = Enumerable.Range(1, 11).Select(n => "CD_AT_" + n.ToString("000")).Concat(new[] { "CD_BF_001", "CD_BF_002" }).ToArray();

    // ----- SceneMain -----
    // Popup and sub-popup fields left unset find their object by type (one of each in the scene).
    static void SceneMain()
    {
        KeptManager();
        // LibBuild reads its table in Start, which SceneMainMN.Start uses: its object comes first.
        var build = Obj("LibBuild");
        Add<LibBuild>(build);
        var root = Obj("SceneMain");
        build.transform.SetParent(root.transform, false);

        Add<SceneMainMN>(root, m =>
        {
            m._PosHeroStartWar = Many(3, i => { var p = Obj("PosHeroStartWar" + (i + 1), root); p.transform.position = new Vector3(2f * i - 2f, 0f, 0f); return p; });
            m._BGMs = new[] { Art<AudioClip>("BgmMain") };
        });
        var ui = Add<SceneMainUI>(root);
        Add<ManagerGpgsScript>(root);

        Libraries(root);
        Child<LibStage>(root, "LibStage");
        Child<ManagerInApp>(root, "ManagerInApp");

        // ----- HUD -----
        ui._ArrHeroFace = Many(5, i => Child<TagHeroFace>(root, "HeroFace" + (i + 1)));
        ui._ArrHeroStartWar = Many(3, i => Child<TagHeroFace>(root, "HeroStartWar" + (i + 1)));
        ui._ArrSliderWarehouseRes = new Slider[3];
        Child<TagCouponEvent>(root, "TagCouponEvent", t =>
        {
            t._EventGamePackage = "com.example.eventgame";
            t._TxtBtnAction = Localized(t.gameObject, "TxtBtnAction", "EVENT/EVT_GAME_1_BTN_ACTION_1");
        });

        var effect = Prefab("Effect", typeof(SelfDestroy));

        // ----- hero info: weapons, items, skills -----
        var heroInfo = Popup<PopupHeroInfo>(root).gameObject;
        heroInfo.GetComponent<PopupHeroInfo>()._ArrHeroFace = Many(5, i => Child<TagHeroFace>(heroInfo, "Face" + (i + 1)));
        var slot = Prefab("TagInvenSlot");
        InvenSlot(slot);
        Child<PopupHeroWeapon>(heroInfo, "PopupHeroWeapon", w =>
        {
            w._PF_TAG_SLOT = slot;
            w._ArrHeroSlot = Many(6, i => InvenSlot(Obj("HeroSlot" + (i + 1), w.gameObject)));
            var info = Popup<SubPopupItemInfo>(w.gameObject, s => { s._RareLvStar = Stars(s.gameObject, "Star"); s._ArrGroupStar = new GameObject[3]; }).gameObject;
            Popup<SubPopupItemEnchant>(info, e =>
            {
                e._ArrTxtEnchantLv = new Text[2]; e._ArrTxtItemLv = new Text[2]; e._ArrIconItem = new Image[2];
                e._PrevRareLvStar = Stars(e.gameObject, "PrevStar"); e._NextRareLvStar = Stars(e.gameObject, "NextStar");
                e._ArrGroupStar = new GameObject[6]; e._SoundEffects = new AudioClip[2];
                e._ItemEnchantAnim = Child<MakeScene>(e.gameObject, "ItemEnchantAnim");
            });
            Popup<SubPopupItemEvolution>(info, e =>
            {
                e._ArrTxtEnchantLv = new Text[2]; e._ArrIconItem = new Image[2];
                e._PrevRareLvStar = Stars(e.gameObject, "PrevStar"); e._NextRareLvStar = Stars(e.gameObject, "NextStar");
                e._ArrGroupStar = new GameObject[4]; e._SoundEffects = new AudioClip[2];
                e._ItemEnchantAnim = Child<MakeScene>(e.gameObject, "ItemEnchantAnim");
            });
            Popup<SubPopupItemAttrChange>(info);
        });
        Popup<PopupItemDestroyOption>(heroInfo, p => p._SliderOption = Child<Slider>(p.gameObject, "SliderOption", s => s.maxValue = 5));
        Popup<SubPopupSkill>(heroInfo, s => { s._ArrTagHeroSkill = Skills(s.gameObject); s._PF_EFFECT = effect; });
        Popup<PopupHeroAttrInfo>(root);
        Popup<PopupHeroSkill>(root, p =>
        {
            p._ArrHeroSkillPoint = new Text[3];
            p._ArrSkillInfo = Many(3, i => Child<SubPopupSkillInfo>(p.gameObject, "SkillInfo" + (i + 1), s => s._ArrSkillItem = Skills(s.gameObject)));
        });
        Popup<PopupHeroStartWar>(root, p => { p._PF_FACE = Prefab("TagHeroFace", typeof(TagHeroFace)); p._ArrAddHeroInfo = new GameObject[2]; });

        // ----- artifacts -----
        Popup<PopupArtifact>(root, p =>
        {
            p._Content = Obj("Content", p.gameObject);
            foreach (var id in ArtifactIds) Child<TagArtifact>(p._Content, id, t => t._ArtifactInfo = new DtoArtifact { ArtifactId = id });
            p._PF_EFFECT = effect;
            Popup<SupPopupArtifactDetail>(p.gameObject);
        });

        // ----- stage select: 5 act tabs, 5 chapters x 10 levels -----
        Popup<PopupStageSelect>(root, p =>
        {
            p._ArrTabAct = Many(5, i =>
            {
                var b = Child<Button>(p.gameObject, "TabAct" + (i + 1), x => x.onClick.AddListener(() => p.OnBtnAct(i + 1)));
                Add<Image>(b.gameObject);
                Child<Text>(b.gameObject, "TxtAct");
                return b;
            });
            var content = Obj("Content", p.gameObject);
            p._RectContent = (RectTransform)content.transform;
            for (int n = 1; n <= 50; n++)
            {
                int no = n;
                Child<TagBtnStage>(content, "BtnStage" + no, t => t._Btn = Add<Button>(t.gameObject, b => b.onClick.AddListener(() => p.OnBtnSelectStage(no))));
            }
            Popup<SubPopupDiffLv>(p.gameObject);
        });

        // ----- item book, item call, shop -----
        Popup<PopupItemList>(root, p =>
        {
            p._PF_TAG = Prefab("TagItemList", typeof(Button), typeof(TagItemList));
            var tag = p._PF_TAG.GetComponent<TagItemList>();
            tag._RareLvStar = Stars(p._PF_TAG, "Star");
            tag._GroupRuby = Obj("_GroupRuby", p._PF_TAG);
            tag._TxtRuby = Child<Text>(tag._GroupRuby, "_TxtRuby");
        });
        Popup<PopupItemCall>(root, p =>
        {
            p._ArrBtnItelCall = new Button[6];
            Popup<SubPopupItemCallView>(p.gameObject, v => { v._InvenSlot = InvenSlot(Obj("InvenSlot", v.gameObject)); v._PF_EFFECT = effect; });
            Popup<SubPopupItemCall>(p.gameObject, c => c._ArrInvenSlot = Many(11, i =>
            {
                var go = Obj("InvenSlot" + (i + 1), c.gameObject);
                return Add<TagInvenSlot2>(go, s => s._RareLvStar = Stars(go, "Star"));
            }));
        });
        Popup<PopupShop>(root, p =>
        {
            foreach (var sku in new[] { ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_500, ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_1000, ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_2000,
                ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_3000, ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_5000, ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_8000, ManagerInApp.ANDROID_INAPP_SKU_INAPP_PACKAGE_1 })
                Child<TagShop>(p.gameObject, sku, t =>
                {
                    t._ShopItemId = sku;
                    t._BtnBuy = Child<Button>(t.gameObject, "_BtnBuy", b => b.onClick.AddListener(() => p.OnBtnBuy(sku)));
                });
            p._BtnAdRuby = Child<Button>(p.gameObject, "_BtnAdRuby", b => b.onClick.AddListener(() => p.OnBtnVideoShow(1)));
            p._BtnAdMetal = Child<Button>(p.gameObject, "_BtnAdMetal", b => b.onClick.AddListener(() => p.OnBtnVideoShow(2)));
        });

        // ----- village: missions, buildings, gift box, boss call, warehouse -----
        var missions = new[] { ManagerGame.MISSION_KILL_MONSTER_500, ManagerGame.MISSION_KILL_MONSTER_1000, ManagerGame.MISSION_KILL_MONSTER_2000,
            ManagerGame.MISSION_ITEM_100, ManagerGame.MISSION_ITEM_500, ManagerGame.MISSION_ITEM_1000, ManagerGame.MISSION_CLEAR_CHAPTER, ManagerGame.MISSION_CLEAR_ACT };
        var rubies = new[] { 10, 20, 30, 10, 20, 30, 5, 10 };
        Popup<PopupMission>(root, p =>
        {
            for (int i = 0; i < missions.Length; i++)
            {
                var info = new DtoMission { MissionId = missions[i], RubyCnt = rubies[i] };
                Child<TagMission>(p.gameObject, missions[i], t => t._MissionInfo = info);
            }
        });
        Popup<PopupBuild>(root, p => { for (int t = 1; t <= 4; t++) { int type = t; Child<TagBuild>(p.gameObject, "TagBuild" + type, b => b._Type = type); } });
        Popup<PopupGiftBox>(root, p =>
        {
            p._TagGiftBox = Prefab("TagGiftBox", typeof(TagGiftBox));
            p._TagGiftBoxInfo = p._TagGiftBox.GetComponent<TagGiftBox>();    // set at claim time; the prefab's keeps a stray row out of the scene
            p._TagGiftBoxInfo._ArrIcon = new Image[2];
            p._Txt30daysInfo = Prefab("Txt30daysInfo", typeof(Text));
        });
        Popup<PopupBossCall>(root, p => p._ArrTagBossCall = Many(3, i => Child<TagBossCall>(p.gameObject, "TagBossCall" + (i + 1), t => t._BossNo = i + 1)));
        Popup<PopupAlarmWarehouse>(root);

        // ----- setting, help, progress, login info -----
        Popup<PopupSetting>(root, p =>
        {
            p._InputCouponNo = InputBox(p.gameObject, "InputCouponNo");
            p._InputNickname = InputBox(p.gameObject, "InputNickname");
            p._IconSounds = new Sprite[2];
            p._IconBgms = new Sprite[2];
        });
        Popup<PopupHelp>(root, p => p._ArrGroup = new GameObject[3]);
        Popup<PopupProgress>(root);
        Popup<PopupLoginInfoUpdate>(root);

        // ----- PvP and PvE lounges -----
        Popup<PopupPvpLounge>(root, p =>
        {
            p._PF_TagPvpRank = Prefab("TagPvpRank", typeof(TagPvpRank));
            p._PF_TagPveRank = Prefab("TagPveRank", typeof(TagPveRank));
            Popup<PopupPvpBonus>(p.gameObject, b => { b._TxtMessage = Localized(b.gameObject, "TxtMessage", "POPUP/POPUP_PVP_BONUS_TITLE"); b._TxtBtnOk = Localized(b.gameObject, "TxtBtnOk", "TITLE/TITLE_BTN_OK"); });
        });
        Popup<PopupPveDragon>(root, p =>
        {
            p._PF_TagPveRank = Prefab("TagPveRank", typeof(TagPvpRank));
            Popup<PopupPveBonus>(p.gameObject, b => { b._TxtMessage = Localized(b.gameObject, "TxtMessage", "POPUP/POPUP_PVP_BONUS_TITLE"); b._TxtBtnOk = Localized(b.gameObject, "TxtBtnOk", "TITLE/TITLE_BTN_OK"); });
        });
    }

    // The libraries each scene holds under its root (GetComponentInChildren finds them), in the
    // order their tables load.
    static void Libraries(GameObject root)
    {
        Child<LibSkill>(root, "LibSkill");
        Child<LibItemDB>(root, "LibItemDB", l =>
        {
            l._ArrIcon = ItemIds().Concat(ItemKinds.SelectMany(k => new[] { k + "_6001", k + "_7001" })).Select(id => Art<Sprite>(id)).ToArray();
            l._ArrrIconCover = Many(7, i => Art<Sprite>("IconCover" + (i + 1)));
            l._ItemRareRate = new[] { 20f, 20f, 10f, 5f, 1f };
            l._ArrMaxItemCnt = ItemKindCounts.ToArray();
        });
        Child<LibItemAttr>(root, "LibItemAttr");
        var profile = Prefab("HeroProfile", typeof(SpriteHeroProfile), typeof(HUDFollowObject));
        Child<LibHero>(root, "LibHero", l => l._ArrHeroList = Many(5, i =>
        {
            int type = i + 1;
            var skills = Many(3, k => "SKILL_AT" + (char)('A' + i) + "_" + (k + 1)).Concat(new[] { "ID_SKILL_ADD_STR", "ID_SKILL_ADD_INT", "ID_SKILL_ADD_AGT" }).ToArray();
            var main = Prefab("HeroMain" + type);
            Add<HeroVilligeMN>(main, h => { h._HeroType = type; h._PF_HERO_PROFILE = profile; });
            return new DtoHeroList
            {
                _HeroMain = main, _HeroWar = HeroWar(type),
                _IconHero = Art<Sprite>("IconHero" + type), _PicHero = Art<Sprite>("PicHero" + type),
                _ArrSkillId = skills, _ArrSkillIcon = skills.Select(s => Art<Sprite>(s)).ToArray(),
            };
        }));
        Child<LibArtifact>(root, "LibArtifact", l => l._ArrIcon = ArtifactIds.Select(id => Art<Sprite>(id)).ToArray());
    }

    // ----- SceneMain helpers -----
    static GameObject[] Stars(GameObject parent, string name) => Many(5, i => Child<Image>(parent, name + (i + 1)).gameObject);

    static TagInvenSlot InvenSlot(GameObject go) => Add<TagInvenSlot>(go, s => { s._RareLvStar = Stars(go, "Star"); s._ArrGroupStar = new GameObject[3]; });

    static TagHeroSkill[] Skills(GameObject parent) => Many(6, i => Child<TagHeroSkill>(parent, "Skill" + (i + 1)));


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
            u._BtnAdRuby = Child<Button>(root, "_BtnAdRuby", b => b.onClick.AddListener(() => u.OnBtnVideoShow(1)));
            u._BtnAdMetal = Child<Button>(root, "_BtnAdMetal", b => b.onClick.AddListener(() => u.OnBtnVideoShow(2)));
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
            p._BtnNextPlay = Child<Button>(p.gameObject, "_BtnNextPlay", b => b.onClick.AddListener(p.OnBtnNexDiffLvPlay));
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

    // The heroes' start, one behind the other, leader in front, each within a unit of the three lanes the enemies
    // spawn in (z -0.6, 0.5, 1.2: EnemyGenMN, EnemyBossGen), so that an enemy's raycast in any lane finds them.
    static Vector3[] Lanes() => new[] { new Vector3(-16.9f, 0, 0.3f), new Vector3(-18.5f, 0, 0.35f), new Vector3(-20f, 0, 0.25f) };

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
        go.layer = HeroLayer;
        go.transform.rotation = Quaternion.Euler(0, 90, 0);    // facing the enemies (+x)
        go.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { clips = HeroClips.Select(c => Art<AnimationClip>(c)).ToArray() };
        Add<AnimEventHero2>(go, e => e._AnimEvents = HeroClips.Skip(2).Take(4)
            .Select(c => new DtoAnimEvent { ClipName = c, EventTime = 0.3f, FuncName = "AnimEventAttack", ActionName = c }).ToArray());
        Add<HeroBattleMN>(go, h =>
        {
            h._PlayerType = type;
            h._Target = None<EnemyChildHumanoidNormal>();
            h._TargetLayer = 1 << EnemyLayer;
            h._ArrSkillId = Many(3, k => "SKILL_AT" + (char)('A' + type - 1) + "_" + (k + 1));
            (h._PF_SKILL_01, h._PF_SKILL_02, h._PF_SKILL_03, h._POS_SKILL_FRONT, h._POS_SKILL_BOTTOM) = HeroSkills(go, type);
        });
        return go;
    }

    // A hero's three skill prefabs and the two points they start from. The sword's first two skills
    // and the lightning (skill 2 of types 1, 4, 5) stay where they land; every other skill flies.
    static (GameObject, GameObject, GameObject, Transform, Transform) HeroSkills(GameObject hero, int type)
    {
        var skills = Many(3, k => Bullet("Skill" + type + "_0" + (k + 1), "T_ALLI_SKILL", type == 2 ? k < 2 : k == 1 && type != 3));
        var front = Obj("POS_SKILL_FRONT", hero).transform;
        front.localPosition = new Vector3(0, 0.5f, 0);
        var bottom = Obj("POS_SKILL_BOTTOM", hero).transform;
        bottom.localPosition = new Vector3(0, 0, 2f);
        return (skills[0], skills[1], skills[2], front, bottom);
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

    // Its Animator starts in the controller's default state, Idle, which the enemy reads once (Init).
    static GameObject Enemy(string name, int type, int level)
    {
        var go = Prefab(name, typeof(CapsuleCollider), typeof(HUDInfo), typeof(EnemyChildHumanoidNormal));
        go.layer = EnemyLayer;
        go.GetComponent<Animator>().Play("Idle");
        Add<DtoEnemy>(go, d => { d._EnemyType = type; d._EnemyLv = level; });
        var enemy = go.GetComponent<EnemyChildHumanoidNormal>();
        enemy._Target = None<Transform>().gameObject;
        enemy._TargetLayer = 1 << HeroLayer;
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
        ObjectPool();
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
            (h._PF_SKILL_01, h._PF_SKILL_02, h._PF_SKILL_03, h._POS_SKILL_FRONT, h._POS_SKILL_BOTTOM) = HeroSkills(hero, type);
        });
        Add<AnimEventHero2>(hero, e => e._AnimEvents = new[] { new DtoAnimEvent { ClipName = "BASE_ATTACK", EventTime = 0.3f, FuncName = "AnimEventAttack", ActionName = "BASE_ATTACK" } });
        return hero;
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

    // ----- ScenePveDragon -----
    // The dragon stands in GROUP_ENEMY ahead of the heroes' start (ScenePveDragonMN._ArrPosPlayer), and the
    // heroes face it (+x). Nothing spawns it; the heroes' attacks reach it by distance (PveHeroMN).
    static void ScenePveDragon()
    {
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
        ObjectPool();

        var dragon = Obj("Dragon", Obj("GROUP_ENEMY"));
        dragon.transform.position = new Vector3(-13f, 0f, 2f);
        dragon.layer = EnemyLayer;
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
            Add<PveHeroMN>(hero, h =>
            {
                h._PlayerType = i + 1; h._ArrSkillId = heroes[i]._ArrSkillId.Take(3).ToArray(); h._TargetLayer = 1 << EnemyLayer;
                (h._PF_SKILL_01, h._PF_SKILL_02, h._PF_SKILL_03, h._POS_SKILL_FRONT, h._POS_SKILL_BOTTOM) = HeroSkills(hero, i + 1);
            });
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

    static void SceneTest01() => Child<Test01MN>(null, "Test01MN", m => m._FP_HUD = TestRunField<TstPlayer01>(p => { p._Target = None<EnemyChildHumanoidNormal>(); p._TargetLayer = 1 << EnemyLayer; }));

    static void SceneTest02() => Child<Test02MN>(null, "Test02MN", m => m._FP_HUD = TestRunField<TstPlayer02>(p => { p._Target = None<EnemyChildHumanoidNormal>(); p._TargetLayer = 1 << EnemyLayer; }));

    static void SceneTest03()
    {
        TestField<TestPlayer03>(out var hud, p => { p._Target = None<EnemyChildHumanoidNormal>(); p._TargetLayer = 1 << EnemyLayer; });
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
        hud = ObjectPool()._PF_HUD;
        return group;
    }

    // Test 01 and 02: three enemies placed by hand on the hero's way.
    static GameObject TestRunField<TPlayer>(Action<TPlayer> set) where TPlayer : Component
    {
        var group = TestField(out var hud, set);
        for (int i = 1; i <= 3; i++) TestEnemy(Obj("Enemy" + i, group)).transform.position = new Vector3(10f * i, 0f, 0f);
        return hud;
    }

    // An enemy on the enemies' layer with the stats of MonsterLevelConfig's first row (LibEnemy rewrites a prefab's).
    static GameObject TestEnemy(GameObject go)
    {
        go.layer = EnemyLayer;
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
