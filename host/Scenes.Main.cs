// SceneMain (being written; merged into Scenes.cs when done).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public static partial class Scenes
{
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
            p._PF_TAG.GetComponent<TagItemList>()._RareLvStar = Stars(p._PF_TAG, "Star");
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
                Child<TagShop>(p.gameObject, sku, t => t._ShopItemId = sku);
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
    static T Popup<T>(GameObject parent, Action<T> set = null) where T : Component => Child(parent, typeof(T).Name, set, false);

    static GameObject[] Stars(GameObject parent, string name) => Many(5, i => Child<Image>(parent, name + (i + 1)).gameObject);

    static TagInvenSlot InvenSlot(GameObject go) => Add<TagInvenSlot>(go, s => { s._RareLvStar = Stars(go, "Star"); s._ArrGroupStar = new GameObject[3]; });

    static TagHeroSkill[] Skills(GameObject parent) => Many(6, i => Child<TagHeroSkill>(parent, "Skill" + (i + 1)));

    static Text Localized(GameObject parent, string name, string term)
    {
        var text = Child<Text>(parent, name);
        Add<Localize>(text.gameObject, l => l.Term = term);
        return text;
    }

    static InputField InputBox(GameObject parent, string name) => Child<InputField>(parent, name, f => f.placeholder = Child<Text>(f.gameObject, "Placeholder"));
}
