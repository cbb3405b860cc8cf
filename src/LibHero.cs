/*
 * Derives hero stats from two CSV tables loaded in Awake: base attributes and per-level growth for
 * each hero type, and an experience threshold for each level. Attribute points are turned into HP,
 * MP and attack by the inspector multipliers. After AddHeroAttr changes a DtoHero,
 * GetHeroAttrReSum reapplies those conversions. AddHeroExp reads and stores level and experience
 * through ManagerGame, and the static instance is set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LibHero : MonoBehaviour
{
    [Header("- HERO LIST -")]
    public DtoHeroList[] _ArrHeroList;

    private List<Dictionary<string, object>> _Data;
    private List<Dictionary<string, object>> _DataATTR;

    public static LibHero instance = null;

    // CONFIG
    [Header("- CONFIG -")]
    public int START_STR_POINT = 10;
    public int START_AGT_POINT = 10;
    public int START_INT_POINT = 10;

    public int ADD_STR_POINT = 3;
    public int ADD_AGT_POINT = 3;
    public int ADD_INT_POINT = 3;

    /// <summary>
    /// Multipliers that turn STR into HP and INT into MP in GetHeroAttr and GetHeroAttrReSum.
    /// </summary>
    public int ADD_HP_POINT = 25;
    public int ADD_MP_POINT = 10;

    public int START_CRT_PER_POITN = 10;
    public float ADD_CRT_PER_POINT = 0.1f;

    public int START_CRT_DMG_POINT = 100;
    public int ADD_CRT_DMG_POINT = 2;

    /// <summary>
    /// Attack gained per STR, AGT and INT point; the results are truncated to long.
    /// </summary>
    public float _ADD_NEAR_ATK = 2f;
    public float _ADD_FAR_ATK = 1.5f;
    public float _ADD_MAGIC_ATK = 2.5f;

    private void Awake()
    {
        instance = this;

        _Data = CSVReader.Read("CSV/HERO_EXP");
        _DataATTR = CSVReader.Read("CSV/HERO_ATTR");
    }

    /// <summary>
    /// type and level are one-based, and each attribute is its base plus (level - 1) growth steps.
    /// For example, base STR 10 with ADD_POINT_STR 3 at level 5 gives 10 + 4*3 = 22, and 22 times
    /// ADD_HP_POINT 25 gives 550 HP.
    /// </summary>
    public DtoHero GetHeroAttr(int type, int level)
    {
        DtoHero dto = new DtoHero();

        dto._PlayerType = type;
        int lv = level;
        dto._Level = lv;

        dto._STR = int.Parse(_DataATTR[type - 1]["STR"].ToString()) + ((lv - 1) * int.Parse(_DataATTR[type - 1]["ADD_POINT_STR"].ToString()));
        dto._AGT = int.Parse(_DataATTR[type - 1]["AGT"].ToString()) + ((lv - 1) * int.Parse(_DataATTR[type - 1]["ADD_POINT_AGT"].ToString()));
        dto._INT = int.Parse(_DataATTR[type - 1]["INT"].ToString()) + ((lv - 1) * int.Parse(_DataATTR[type - 1]["ADD_POINT_INT"].ToString()));

        dto._HP = dto._STR * ADD_HP_POINT;
        dto._MaxHP = dto._HP;
        dto._MP = dto._INT * ADD_MP_POINT;
        dto._MaxMP = dto._MP;

        dto._NearAtk = (long)(dto._STR * _ADD_NEAR_ATK);
        dto._FarAtk = (long)(dto._AGT * _ADD_FAR_ATK);
        dto._MagicAtk = (long)(dto._INT * _ADD_MAGIC_ATK);

        // Experience needed to leave this level, read from row level - 1.
        dto._MaxExp = ulong.Parse(_Data[lv - 1]["EXP"].ToString());

        // Set to the near attack for every type here; GetHeroAttrReSum later picks the value that
        // matches the type.
        dto._ATK = dto._NearAtk;

        return dto;
    }

    public DtoHeroList GetHeroInfo(int heroType)
    {
        return _ArrHeroList[heroType - 1];
    }

    /// <summary>
    /// HP and MP are raised by the attribute-derived amounts rather than replaced, so each call
    /// adds them again; attacks are recomputed outright.
    /// </summary>
    public void GetHeroAttrReSum(ref DtoHero hero)
    {
        hero._HP += hero._STR * ADD_HP_POINT;
        hero._MaxHP = hero._HP;
        hero._MP += hero._INT * ADD_MP_POINT;
        hero._MaxMP = hero._MP;
        hero._NearAtk = (long)(hero._STR * _ADD_NEAR_ATK);
        hero._FarAtk = (long)(hero._AGT * _ADD_FAR_ATK);
        hero._MagicAtk = (long)(hero._INT * _ADD_MAGIC_ATK);

        // Type 2 uses near attack, 1 magic and 3 far; any other type keeps its earlier _ATK, and
        // the weapon attack is then added to it.
        if (hero._PlayerType == 2)
            hero._ATK = hero._NearAtk;
        else if (hero._PlayerType == 1)
            hero._ATK = hero._MagicAtk;
        else if (hero._PlayerType == 3)
            hero._ATK = hero._FarAtk;

        hero._ATK += hero._WeaponAtk;
    }

    /// <summary>
    /// Returns true on a level gain; a hero already at MAX_HERO_LEVEL returns false and the
    /// experience is not stored.
    /// </summary>
    public bool AddHeroExp(int heroType, ulong exp)
    {
        bool isLvUp = false;

        ObscuredInt heroLv = ManagerGame.instance.GetHeroLevel(heroType);
        ObscuredULong heroExp = ManagerGame.instance.GetHeroExp(heroType);
        DtoHero dto = GetHeroAttr(heroType, (int)heroLv);

        if ((int)heroLv >= ManagerGame.instance.MAX_HERO_LEVEL)
            return isLvUp;


        heroExp += exp;

        // At most one level per call. With a threshold of 100, gaining 250 on 30 stored gives one
        // level and carries 180, which is checked against the next threshold only on a later call.
        if (heroExp >= dto._MaxExp)
        {
            heroLv++;
            heroExp -= dto._MaxExp;

            ManagerGame.instance.SetHeroLevel(heroType, heroLv);
            isLvUp = true;
        }

        ManagerGame.instance.SetHeroExp(heroType, heroExp);

        return isLvUp;
    }

    /// <summary>
    /// Unknown attrId values change nothing. Integer stats take value truncated toward zero, while
    /// LUK, critical rate and critical damage are capped at the ManagerGame maxima.
    /// </summary>
    public void AddHeroAttr(ref DtoHero hero, string attrId, float value)
    {
        if (attrId.Equals("ATTR_001"))
            hero._STR += (int)value;
        else if (attrId.Equals("ATTR_002"))
            hero._INT += (int)value;
        else if (attrId.Equals("ATTR_003"))
            hero._AGT += (int)value;
        else if (attrId.Equals("ATTR_004"))
            hero._HP += (long)value;
        else if (attrId.Equals("ATTR_005"))
            hero._MP += (long)value;
        else if (attrId.Equals("ATTR_006"))
        {
            if ((hero._LUK + value) > ManagerGame.instance.MAX_ATTR_LUCKY)
                hero._LUK = ManagerGame.instance.MAX_ATTR_LUCKY;
            else
                hero._LUK += value;
        }
        else if (attrId.Equals("ATTR_007"))
        {
            if ((hero._CriticalPercent + value) > ManagerGame.instance.MAX_ATTR_CRITICAL_RATE)
                hero._CriticalPercent = ManagerGame.instance.MAX_ATTR_CRITICAL_RATE;
            else
                hero._CriticalPercent += value;
        }
        else if (attrId.Equals("ATTR_008"))
        {
            if ((hero._CriticalDamage + value) > ManagerGame.instance.MAX_ATTR_CRITICAL_DAMAGE)
                hero._CriticalDamage = ManagerGame.instance.MAX_ATTR_CRITICAL_DAMAGE;
            else
                hero._CriticalDamage += (int)value;
        }
        else if (attrId.Equals("ATTR_013"))
        {
            hero._WeaponAtk += (long)value;
        }
        else if (attrId.Equals("ATTR_014"))
        {
            hero._DEF += (long)value;
        }
    }
}
