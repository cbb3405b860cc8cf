using System.Linq;
using UnityEngine;
using Xunit;

public class HeroTests
{
    static ManagerGame MG => ManagerGame.instance;

    // The village with these items in the inventory, and hero info open on that hero.
    static Play Info(int hero = 1, params string[] items)
    {
        var play = new Play().Start();
        foreach (var id in items) AddItem(play, id);
        play.Get<SceneMainUI>().OnBtnHeroInfo(hero);
        play.Run(0.5f);
        return play;
    }

    // An item into the inventory with its grade, as the game's draws give it.
    static void AddItem(Play play, string id)
    {
        var lib = play.Get<LibItemDB>();
        var slot = new DtoInvenSlot { RareLv = lib.GetItemIdRareLevel(id) };
        slot.ItemInfo.SetItem(lib.GetItemAttrInfo(id));
        MG.AddInvenSlot(slot);
    }

    static TagInvenSlot Slot(Play play, int no) => play.Get<PopupHeroWeapon>()._GROUP_CONTENT.transform.GetChild(no - 1).GetComponent<TagInvenSlot>();

    static SubPopupItemInfo Open(Play play, int no)
    {
        Slot(play, no).OnBtnClick();
        return play.Get<SubPopupItemInfo>();
    }

    static void SetSlot(int no, int rare, int enchant)
    {
        var s = MG.GetInvenItemSlot(no);
        s.RareLv = rare;
        s.EnchantLv = enchant;
        MG.SetInvenItemSlot(no, s);
    }

    static SubPopupItemEnchant Enchant(Play play, int no)
    {
        Open(play, no).OnBtnEnchant();
        return play.Get<SubPopupItemEnchant>();
    }

    [Fact]
    public void HeroInfoStatsFollowLevelSkillsAndArtifactsAndClosingUpdatesTheVillageBadge()
    {
        using var play = Info();
        MG.SetHeroLevel(1, 3);
        MG.AddArtifactLevel("CD_AT_001", 2);
        play.Get<PopupHeroInfo>().OnBtnTab(2);
        Assert.True(play.Get<SubPopupSkill>().gameObject.activeSelf);
        play.Run(0.1f);
        play.Get<PopupHeroInfo>().OnBtnTab(1);
        Assert.Equal("Lv.3", play.Text("_TxtHeroLv"));
        Assert.Equal("19", play.Text("_TxtHeroAttrStr"));   // 10 + 2*2 + skill 1 + artifact 2*2
        Assert.Equal("22", play.Text("_TxtHeroAttrInt"));   // 15 + 2*3 + 1
        Assert.Equal("11", play.Text("_TxtHeroAttrAgt"));   // 8 + 2*1 + 1
        Assert.Equal("55", play.Text("_TxtHeroAttack"));    // INT * 2.5
        Assert.Equal("430", play.Text("_TxtHeroAttrMP"));   // base 21 * 10, then the re-sum's 22 * 10
        play.Get<PopupHeroWeapon>().OnBtnHeroAttrInfo();
        Assert.True(play.Get<PopupHeroAttrInfo>().gameObject.activeSelf);

        play.Get<PopupHeroInfo>().OnBtnClose();
        var badge = Object.FindObjectsOfType<HeroVilligeMN>().Single(h => h._HeroType == 1).GetComponentInChildren<SpriteHeroProfile>();
        Assert.Equal("Lv.3", badge._TxtLevel.text);
        Assert.Equal("55", badge._TxtAtk.text);
        play.NoErrors();
    }

    [Fact]
    public void EquipAndReleaseMoveTheItemAndItsStatsAndAFullInventoryKeepsItOn()
    {
        using var play = Info(1, "W_M_01_1012", "W_M_01_1005");
        var info = Open(play, 1);
        Assert.True(info._BtnEquip.gameObject.activeSelf);
        info.OnBtnEquip();
        Assert.Equal("W_M_01_1012", MG.GetHeroItemSlot(1, 6).ItemInfo.ItemId);
        Assert.Equal(0, MG.GetInvenItemSlot(1).SlotNo);
        Assert.Equal("220", play.Text("_TxtHeroAttack"));   // (16 + 24) * 2.5 + 120
        Open(play, 2).OnBtnEquip();
        Assert.Equal(("W_M_01_1005", "W_M_01_1012"), (MG.GetHeroItemSlot(1, 6).ItemInfo.ItemId, MG.GetInvenItemSlot(2).ItemInfo.ItemId));

        for (int i = 0; i < 60; i++) AddItem(play, "W_S_01_1001");
        play.Get<PopupHeroWeapon>()._ArrHeroSlot[5].OnBtnClick();
        info.OnBtnRelease();
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_INVEN_FULL"), play.Dialog);
        Assert.Equal("W_M_01_1005", MG.GetHeroItemSlot(1, 6).ItemInfo.ItemId);

        MG.SetInvenItemSlot(7, null);
        play.Get<PopupHeroWeapon>()._ArrHeroSlot[5].OnBtnClick();
        info.OnBtnRelease();
        Assert.Equal(0, MG.GetHeroItemSlot(1, 6).SlotNo);
        Assert.Equal("W_M_01_1005", MG.GetInvenItemSlot(7).ItemInfo.ItemId);
        Assert.Equal("40", play.Text("_TxtHeroAttack"));
    }

    [Fact]
    public void SortCloseGapsAndTabsFilterWeaponsAndArmour()
    {
        using var play = new Play().Start();
        foreach (var id in new[] { "W_S_01_1001", "D_C_02_1001", "W_S_01_1002" }) AddItem(play, id);
        MG.SetInvenItemSlot(1, null);
        play.Get<SceneMainUI>().OnBtnHeroInfo(1);
        var weapon = play.Get<PopupHeroWeapon>();
        weapon.OnInvenAlign();
        Assert.Equal("D_C_02_1001", MG.GetInvenItemSlot(1).ItemInfo.ItemId);
        Assert.Equal("W_S_01_1002", MG.GetInvenItemSlot(2).ItemInfo.ItemId);
        Assert.Equal(0, MG.GetInvenItemSlot(3).SlotNo);

        weapon.ChangeTabInven(3);
        Assert.Equal(new[] { true, false, false }, new[] { 1, 2, 3 }.Select(n => Slot(play, n).gameObject.activeSelf));
        weapon.ChangeTabInven(2);
        Assert.Equal(new[] { false, true, false }, new[] { 1, 2, 3 }.Select(n => Slot(play, n).gameObject.activeSelf));

        // the war tutorial's larger inventory: its slots past 60 are sorted and shown too
        MG.SetMaxWarInvenCnt(65);
        for (int i = 0; i < 58; i++) AddItem(play, "W_S_01_1001");
        MG.SetInvenItemSlot(63, MG.GetInvenItemSlot(1));
        play.Get<PopupHeroInfo>().OnBtnClose();
        play.Run(0.1f);
        play.Get<SceneMainUI>().OnBtnHeroInfo(1);
        weapon.OnInvenAlign();
        Assert.Equal((61, 0), (Slot(play, 61)._InvenSlot.SlotNo, Slot(play, 63)._InvenSlot.SlotNo));
        play.NoErrors();
    }

    [Fact]
    public void DismantlePaysTheMetalItsDialogNamesAndBulkTakesOneRarity()
    {
        using var play = Info(1, "W_S_01_1002", "W_S_01_1003", "W_S_01_1008", "D_C_01_1001");
        Open(play, 1).OnBtnDismantle();
        Assert.Equal("Dismantle this item for 2 metal?", play.Dialog);
        play.Tap("_BtnYes");
        play.Run(0.1f);
        Assert.Equal(1002, MG.GetMetalCnt());
        Assert.Equal(0, MG.GetInvenItemSlot(1).SlotNo);

        play.Get<PopupHeroWeapon>().OnBtnDismantle(1);
        Assert.Equal("Dismantled. Metal +4", play.Dialog);
        Assert.Equal(1006, MG.GetMetalCnt());
        Assert.Equal("W_S_01_1008", MG.GetInvenItemSlot(3).ItemInfo.ItemId);
        Assert.Equal(0, MG.GetInvenItemSlot(4).SlotNo);
    }

    [Fact]
    public void EnchantPaysAfterTheAnimationOrAtOnceWhenSkipped()
    {
        using var play = Info(1, "D_C_02_1012");
        var enchant = Enchant(play, 1);
        enchant.OnBtnEnchant();
        play.Run(1f);
        Assert.Equal(0, MG.GetInvenItemSlot(1).EnchantLv);
        play.Run(2.5f);
        Assert.Equal(1, MG.GetInvenItemSlot(1).EnchantLv);
        Assert.Equal(98000, MG.GetGold());
        Assert.Equal(980, MG.GetMetalCnt());

        enchant.OnBtnAnimSkip();
        enchant.OnBtnEnchant();
        Assert.Equal(2, MG.GetInvenItemSlot(1).EnchantLv);
        Assert.Equal(95800, MG.GetGold());
        Assert.True(MG.GetIsEnchantAnimSkip());
        enchant.OnBtnClose();
        Assert.Equal("+2", play.Text("_TxtEnchantLv"));
        play.NoErrors();
    }

    [Fact]
    public void EnchantStopsOnMaxLevelOrTooLittleGoldOrMetal()
    {
        using var play = Info(1, "W_S_01_1001", "W_S_01_1002");
        SetSlot(1, 1, 10);
        play.Get<PopupHeroWeapon>().UpdateInventory();
        Enchant(play, 1).OnBtnEnchant();
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_ENCHANT_MAX_LEVEL"), play.Dialog);

        MG.SetGold(999);
        var enchant = Enchant(play, 2);
        enchant.OnBtnEnchant();
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_NOT_ENOUGH_GOLD"), play.Dialog);
        MG.SetGold(1000);
        MG.UseMetalCnt(991);
        enchant.OnBtnEnchant();
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_NOT_ENOUGH_METAL"), play.Dialog);
        Assert.Equal(0, MG.GetInvenItemSlot(2).EnchantLv);
        Assert.Equal(1000, MG.GetGold());
    }

    [Fact]
    public void EnchantCostIsTheRarityRowAtTheLevelWithRubyFromPlus21AndDismantleRefundsIt()
    {
        using var play = Info(1, "D_C_02_1012", "D_C_02_1012");
        SetSlot(2, 3, 21);
        play.Get<PopupHeroWeapon>().UpdateInventory();
        var enchant = Enchant(play, 1);   // +0: row 3 is 2000/20/2 plus 200/3/0 a level; no ruby to +20
        Assert.Equal(new[] { "2,000", "20", "0" }, new[] { enchant._TxtCostGold.text, enchant._TxtCostMetal.text, enchant._TxtCostRuby.text });
        enchant.OnBtnClose();
        play.Get<SubPopupItemInfo>().OnBtnClose();

        enchant = Enchant(play, 2);
        Assert.Equal(new[] { "6,200", "83", "2" }, new[] { enchant._TxtCostGold.text, enchant._TxtCostMetal.text, enchant._TxtCostRuby.text });
        enchant.OnBtnAnimSkip();
        enchant.OnBtnEnchant();
        Assert.Equal((100000 - 6200, 1000 - 83, 10000 - 2), (MG.GetGold(), MG.GetMetalCnt(), MG.GetRuby()));

        enchant.OnBtnClose();
        play.Get<SubPopupItemInfo>().OnBtnDismantle();
        play.Tap("_BtnYes");
        // levels 0..21: gold 22*2000 + 200*231, metal 22*20 + 3*231, ruby 22*2; plus 18 metal for 3 stars
        Assert.Equal((93800 + 90200, 917 + 1133 + 18, 9998 + 44), (MG.GetGold(), MG.GetMetalCnt(), MG.GetRuby()));
    }

    [Fact]
    public void EnchantGrowsAttributesWithinTheirRangeAndOnlyUpToTheItemsRarity()
    {
        using var play = Info(1, "D_C_02_1012", "W_M_01_1018");
        SetSlot(2, 5, 0);
        play.Get<PopupHeroWeapon>().UpdateInventory();
        MG.AddGold(10000000);
        MG.AddMetalCnt(100000);
        var enchant = Enchant(play, 1);
        enchant.OnBtnAnimSkip();
        for (int i = 0; i < 40; i++) enchant.OnBtnEnchant();
        var item = MG.GetInvenItemSlot(1).ItemInfo;   // 3 stars: ATTR_014 grows 1..3 each level, attributes 4 and 5 stay
        Assert.Equal(40, MG.GetInvenItemSlot(1).EnchantLv);
        Assert.InRange(item.AttrValue1, 72 + 40, 72 + 3 * 40);
        Assert.InRange(item.AttrValue2, 24, 24 + 2 * 40);
        Assert.Equal((120f, 12f), (item.AttrValue4, item.AttrValue5));
        enchant.OnBtnClose();

        enchant = Enchant(play, 2);
        for (int i = 0; i < 80; i++) enchant.OnBtnEnchant();
        item = MG.GetInvenItemSlot(2).ItemInfo;   // critical rate is capped at 15
        Assert.Equal(15f, item.AttrValue3);
        Assert.InRange(item.AttrValue4, 90, 90 + 4 * 80);
    }

    [Fact]
    public void EvolutionMakesA6StarFromTwo5StarsAt80AndA7StarFromTwo6StarsAt150()
    {
        using var play = Info(1, "W_M_01_1018", "W_M_01_1018", "W_M_01_1018");
        SetSlot(1, 5, 80);
        SetSlot(3, 5, 79);
        play.Get<PopupHeroWeapon>().UpdateInventory();
        Open(play, 3).OnBtnEvolution();
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_ITEM_5_STAR_EVOLUTION_MAX_LV"), play.Dialog);
        Open(play, 1).OnBtnEvolution();
        Assert.Equal(Play.Term("POPUP/POPUP_ITEM_EVOLUTION_ITEM_CHECK"), play.Dialog);

        SetSlot(2, 5, 80);
        play.Get<SubPopupItemInfo>().OnBtnEvolution();
        play.Get<SubPopupItemEvolution>().OnBtnEvolution();
        play.Tap("_BtnYes");
        play.Run(3.5f);
        var made = MG.GetInvenItemSlot(4);
        Assert.Equal(("W_M_01_6001", 6, 30), (made.ItemInfo.ItemId, made.RareLv, made.EnchantLv));
        Assert.Equal(0, MG.GetInvenItemSlot(1).SlotNo + MG.GetInvenItemSlot(2).SlotNo);
        Assert.StartsWith("Evolved to +30.", play.Dialog);

        MG.SetInvenItemSlot(1, MG.GetInvenItemSlot(4));
        SetSlot(1, 6, 150);
        SetSlot(4, 6, 150);
        play.Get<PopupHeroWeapon>().UpdateInventory();
        Open(play, 4).OnBtnEvolution();
        play.Get<SubPopupItemEvolution>().OnBtnEvolution();
        play.Tap("_BtnYes");
        play.Run(3.5f);
        made = MG.GetInvenItemSlot(2);
        Assert.Equal(("W_M_01_7001", 7, 30), (made.ItemInfo.ItemId, made.RareLv, made.EnchantLv));
        play.NoErrors();
    }

    [Fact]
    public void ArmourOptionChangeRewritesTheStatOf6StarArmour()
    {
        using var play = Info(1, "D_C_01_6001", "D_C_04_6001");
        SetSlot(1, 6, 0);
        SetSlot(2, 7, 0);
        play.Get<PopupHeroWeapon>().UpdateInventory();
        var info = Open(play, 1);
        Assert.True(info._BtnAttrChange.gameObject.activeSelf);
        info.OnBtnAttrIdChange();
        Assert.Equal("STR   44", play.Text("_TxtAttrinfo"));
        play.Get<SubPopupItemAttrChange>().OnBtnAttrChange(3);
        Assert.Equal("ATTR_003", MG.GetInvenItemSlot(1).ItemInfo.AttrId2);
        Assert.Equal("AGT", play.Text("_TxtTitleAttr2"));

        Open(play, 2).OnBtnAttrIdChange();
        play.Get<SubPopupItemAttrChange>().OnBtnAttrChange(2);
        Assert.Equal("ATTR_002", MG.GetInvenItemSlot(2).ItemInfo.AttrId1);
        play.NoErrors();
    }

    [Fact]
    public void AutoDestroyGradeIsSavedAndReadBackAndGrade5Warns()
    {
        using var play = Info();
        var info = play.Get<PopupHeroInfo>();
        info.OnBtnOpenPopupItemDestroyOption();
        var option = play.Get<PopupItemDestroyOption>();
        option.OnBtnOption(3);
        option.OnBtnClose();
        Assert.Equal(3, MG.GetItemDestroyOption());
        play.Run(0.1f);
        info.OnBtnOpenPopupItemDestroyOption();
        Assert.Equal(3f, option._SliderOption.value);
        option.OnBtnOption(5);
        option.OnBtnClose();
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_ITEM_DESTORY_5_STAR_INFO"), play.Dialog);
        Assert.Equal(5, MG.GetItemDestroyOption());
    }

    static TagHeroFace[] Faces(Play play, bool chosen)
    {
        var p = play.Get<PopupHeroStartWar>();
        var list = chosen ? p._GroupListHeroStartWar : p._GroupListHeroWait;
        return list.GetComponentsInChildren<TagHeroFace>().ToArray();
    }

    static int[] VillageHeroes() => SceneMainMN.instance._GroupHeroStartWar.GetComponentsInChildren<HeroVilligeMN>().Select(h => h._HeroType).ToArray();

    [Fact]
    public void LineupMovesFacesNeedsThreeAndSurvivesARestart()
    {
        using var play = new Play().Start();
        Assert.Equal(new[] { 2, 1, 3 }, VillageHeroes());
        play.Get<SceneMainUI>().OnBtnHeroStartWar();
        play.Run(0.1f);
        Faces(play, true)[0].OnBtnClick();
        play.Run(0.2f);
        Assert.Equal("2/3", play.Text("_TxtHeroStartWarCnt"));
        play.Get<PopupHeroStartWar>().OnBtnClose();
        Assert.True(play.Get<PopupHeroStartWar>().gameObject.activeSelf);
        Assert.Equal(2, MG.GetHeroStartWar(1));

        Faces(play, false).Single(f => f._HeroInfo._PlayerType == 2).OnBtnClick();
        play.Get<PopupHeroStartWar>().OnBtnClose();
        play.Run(0.1f);
        Assert.Equal(new[] { 1, 3, 2 }, VillageHeroes());
        play.Get<SceneMainUI>().OnBtnHeroStartWar();
        play.Run(0.2f);
        Assert.Equal("3/3", play.Text("_TxtHeroStartWarCnt"));
        play.Restart();
        Assert.Equal(new[] { 1, 3, 2 }, VillageHeroes());
    }

    [Fact]
    public void UnlockingHero4CostsRubyAndHero5NeedsEnoughOfIt()
    {
        using var play = new Play().Start();
        play.Get<SceneMainUI>().OnBtnHeroStartWar();
        play.Run(0.1f);
        Faces(play, false).Single(f => f._HeroInfo._PlayerType == 4).OnBtnClick();
        Assert.Equal("Unlock this hero for 1000 ruby?", play.Dialog);
        play.Tap("_BtnYes");
        Assert.Equal((1, 9000), (MG.GetHeroAddCheck(4), MG.GetRuby()));
        Assert.True(play.Get<SceneMainUI>()._ArrHeroFace[3].gameObject.activeSelf);

        MG.UseRuby(7500);
        play.Run(0.1f);
        Faces(play, false).Single(f => f._HeroInfo._PlayerType == 5).OnBtnClick();
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_NOT_ENOUGH_RUBY"), play.Dialog);
        Assert.Equal((2, 1500), (MG.GetHeroAddCheck(5), MG.GetRuby()));
    }

    [Fact]
    public void SkillLevelUpSpendsAPointAndTheResetGivesThemBack()
    {
        using var play = Info();
        play.Get<PopupHeroInfo>().OnBtnTab(2);
        var str = play.Get<SubPopupSkill>()._ArrTagHeroSkill[3];
        str.OnBtnLevelup();
        Assert.Equal(Play.Term("DIALOG/DLG_MSG_NOT_ENOUGH_SKILL_POINT"), play.Dialog);

        MG.AddHeroSkillPoint(1, 2);
        str.OnBtnLevelup();
        str.OnBtnLevelup();
        Assert.Equal((3, 0), (MG.GetSkillLevel(1, "ID_SKILL_ADD_STR"), MG.GetHeroSkillPoint(1)));
        Assert.Equal("STR +3", str._TxtInfo.text);

        play.Get<SubPopupSkill>().OnBtnSkillInit();
        play.Tap("_BtnYes");
        Assert.Equal((1, 2, 9970), (MG.GetSkillLevel(1, "ID_SKILL_ADD_STR"), MG.GetHeroSkillPoint(1), MG.GetRuby()));
        Assert.Equal("Skill points: 2", play.Text("_TxtSkillPoint"));
    }

    [Fact]
    public void ItemTablesReadTheirDottedDecimalsOnACommaDecimalDevice()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            using var play = new Play().Start();
            Assert.Equal(0.5f, play.Get<LibItemDB>().GetItemAttrInfo("W_S_01_1001").AttrValue3);
            play.NoErrors();
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }
}
