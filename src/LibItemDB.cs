/*
 * Loads item stat rows and enchant-cost rows from CSV into dictionaries during Awake, indexes the
 * inspector-assigned icon sprites by name, and serves lookups, drop rolls and stat adjustments
 * from those tables. Drop rolls pick a rarity from the five-entry _ItemRareRate array, adjusted by
 * the current act, luck or difficulty. Item ids carry a level suffix that GetItemIdRareLevel and
 * GetItemNumberColor map back to that rarity. Inventory helpers look up base stats, zero the
 * attribute values a rarity does not unlock and hand the slot to ManagerGame. The dictionary
 * lookups depend on Awake having run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LibItemDB : MonoBehaviour
{

    [Header("- Icon -")]
    public Sprite[]     _ArrIcon;
    public Sprite[]     _ArrrIconCover;
    public Sprite       _IconStar;


    /// <summary>
    /// -- CONFIG -------------
    /// </summary>
    [Header("- CONFIG -")]
    public float[]      _ItemRareRate;
    public int[]        _ArrMaxEnchantLv;
    /// <summary>
    /// Indexed by the item-type index that GetItemRandom maps to a type code (0 to 7); each value
    /// is the highest level id a rarity 5 roll can reach for that type.
    /// </summary>
    public int[]        _ArrMaxItemCnt;




    /// <summary>
    /// Base stats per ItemId from ITEM_DB; the getters return new objects built from these entries,
    /// not the entries themselves.
    /// </summary>
    [HideInInspector] public Dictionary<string, DtoItem> _Data = new Dictionary<string, DtoItem>();
    /// <summary>
    /// Enchant cost rows keyed from 1 in CSV row order, so row n serves rarity n in
    /// GetItemEnchantRes.
    /// </summary>
    [HideInInspector] public Dictionary<int, DtoItemEnchant> _DataItemEnchant = new Dictionary<int, DtoItemEnchant>();
    [HideInInspector] public Dictionary<string, Sprite> _Icons = new Dictionary<string, Sprite>();

    /// <summary>
    /// Attribute ids GetItemAttrInfo2 picks from when it rerolls an armour attribute.
    /// </summary>
    string[] ARR_ATTR_ID = new string[] { "ATTR_001", "ATTR_002", "ATTR_003", "ATTR_004", "ATTR_005" };


    void Awake()
    {
        /// 아이템 데이터
        List<Dictionary<string, object>> data = CSVReader.Read("CSV/ITEM_DB");
        for (int index = 0; index < data.Count; index++) {
            DtoItem dto = new DtoItem();
            dto.ItemId      = data[index]["ItemId"].ToString();
            dto.SellCost     = int.Parse(data[index]["SellCost"].ToString());
            dto.AttrId1      = data[index]["AttrId1"].ToString();
            // Floats parse with the invariant culture so a decimal point reads the same under any
            // device locale; the int and long fields use the default parse.
            dto.AttrValue1   = float.Parse(data[index]["AttrValue1"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            dto.AttrId2      = data[index]["AttrId2"].ToString();
            dto.AttrValue2   = float.Parse(data[index]["AttrValue2"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            dto.AttrId3      = data[index]["AttrId3"].ToString();
            dto.AttrValue3   = float.Parse(data[index]["AttrValue3"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            dto.AttrId4      = data[index]["AttrId4"].ToString();
            dto.AttrValue4   = float.Parse(data[index]["AttrValue4"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            dto.AttrId5      = data[index]["AttrId5"].ToString();
            dto.AttrValue5   = float.Parse(data[index]["AttrValue5"].ToString(), System.Globalization.CultureInfo.InvariantCulture);

            // Dictionary.Add throws on a repeated ItemId, so every row needs a unique id.
            _Data.Add(dto.ItemId, dto);
        }

        /// 아이콘 딕 만들기
        for (int index = 0; index < _ArrIcon.Length; index++) {
            // Two sprites with the same name would make Add throw.
            _Icons.Add(_ArrIcon[index].name, _ArrIcon[index]);
        }

        /// 아이템 강화 데이타
        data = CSVReader.Read("CSV/ITEM_ENCHANT");
        for (int index = 0; index < data.Count; index++) {
            DtoItemEnchant dto = new DtoItemEnchant();
            dto.MaxLv    = int.Parse(data[index]["MaxLv"].ToString());
            dto.BaseGold  = long.Parse(data[index]["BaseGold"].ToString());
            dto.BaseMetal = long.Parse(data[index]["BaseMetal"].ToString());
            dto.BaseRuby  = long.Parse(data[index]["BaseRuby"].ToString());
            dto.AddGold  = long.Parse(data[index]["AddGold"].ToString());
            dto.AddMetal = long.Parse(data[index]["AddMetal"].ToString());
            dto.AddRuby  = long.Parse(data[index]["AddRuby"].ToString());

            _DataItemEnchant.Add(index + 1, dto);
        }

    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public DtoItem GetItemAttrInfo(string itemId)
    {
        if(_Data.ContainsKey(itemId) == true) {
            return new DtoItem(_Data[itemId]);
        }

        return null;
    }


    /// <summary>
    /// Returns null for an unknown id. Otherwise rerolls one attribute id for some armour codes,
    /// then zeroes the values the rarity does not unlock: rarity 1 keeps only value 1, 2 keeps
    /// values 1 and 2, 3 keeps 1 to 3, and 4, 5 or any other number keeps all five.
    /// </summary>
    public DtoItem GetItemAttrInfo2(int rareLv, string itemId)
    {
        if(_Data.ContainsKey(itemId) == true) {
            DtoItem dto = new DtoItem(_Data[itemId]);


            // IndexOf matches the code anywhere in the id. Integer Random.Range excludes its
            // maximum, so this branch puts ATTR_001 to ATTR_003 into the second slot, while the
            // branch below puts any of the five into the first slot.
            if (itemId.IndexOf("D_C_01") > -1 || itemId.IndexOf("D_C_02") > -1 || itemId.IndexOf("D_C_03") > -1) {
                int addAttrIndex = Random.Range(0, 3);
                dto.AttrId2 = ARR_ATTR_ID[addAttrIndex];
            }
            else
            if (itemId.IndexOf("D_C_04") > -1 || itemId.IndexOf("D_C_05") > -1) {
                int addAttrIndex = Random.Range(0, 5);
                dto.AttrId1 = ARR_ATTR_ID[addAttrIndex];
            }

            if(rareLv == 1) {
                dto.AttrValue2 = 0;
                dto.AttrValue3 = 0;
                dto.AttrValue4 = 0;
                dto.AttrValue5 = 0;
            }
            else if(rareLv == 2) {
                dto.AttrValue3 = 0;
                dto.AttrValue4 = 0;
                dto.AttrValue5 = 0;
            }
            else if(rareLv == 3) {
                dto.AttrValue4 = 0;
                dto.AttrValue5 = 0;
            }

            return dto;
        }

        return null;
    }


    /// <summary>
    /// Finds only ids equal to an icon sprite name; anything else gives null.
    /// </summary>
    public Sprite GetItemIcon(string itemId)
    {
        if(_Icons.ContainsKey(itemId) == true)
            return _Icons[itemId];

        return null;
    }

    /// <summary>
    /// Stores base stats in the slot ManagerGame chooses, with no rarity trimming and no RareLv on
    /// the slot; a returned slot number of 0 means no slot was free and is only logged.
    /// </summary>
    public void AddInvenItem(string itemId)
    {
        DtoItem itemAttr    = GetItemAttrInfo(itemId);
        DtoInvenSlot slot   = new DtoInvenSlot();
        slot.ItemInfo.SetItem(itemAttr);
        int slotNo          = ManagerGame.instance.AddInvenSlot(slot);

        if(slotNo == 0) {
            Debug.Log("인벤토리 꽉참");
        }
    }

    /// <summary>
    /// Same as above, but writes to the given slot number.
    /// </summary>
    public void AddInvenItem(int slotNo, string itemId)
    {
        DtoItem itemAttr = GetItemAttrInfo(itemId);
        DtoInvenSlot slot = new DtoInvenSlot();
        slot.ItemInfo.SetItem(itemAttr);

        ManagerGame.instance.SetInvenItemSlot(slotNo, slot);
    }

    /// <summary>
    /// Rebuilds the item from the table by ItemId, so only the ItemId and RareLv of itemInfo are
    /// used. Applies the same value trimming as GetItemAttrInfo2, without the attribute reroll, and
    /// records the rarity on the slot. ItemId must exist in the table, since the trimming reads the
    /// lookup result.
    /// </summary>
    public void AddInvenItem(int slotNo, DtoItem itemInfo)
    {
        DtoItem itemAttr    = GetItemAttrInfo(itemInfo.ItemId);
        if (itemInfo.RareLv == 1) {
            itemAttr.AttrValue2 = 0;
            itemAttr.AttrValue3 = 0;
            itemAttr.AttrValue4 = 0;
            itemAttr.AttrValue5 = 0;
        } else
        if (itemInfo.RareLv == 2) {
            itemAttr.AttrValue3 = 0;
            itemAttr.AttrValue4 = 0;
            itemAttr.AttrValue5 = 0;
        } else
        if (itemInfo.RareLv == 3) {
            itemAttr.AttrValue4 = 0;
            itemAttr.AttrValue5 = 0;
        }


        DtoInvenSlot slot   = new DtoInvenSlot();
        slot.RareLv         = itemInfo.RareLv;
        slot.ItemInfo.SetItem(itemAttr);
        ManagerGame.instance.SetInvenItemSlot(slotNo, slot);
    }


    /// <summary>
    /// Returns a random icon sprite name, which serves as an item id; _ArrIcon must not be empty.
    /// </summary>
    public string GetRandomItem()
    {
        int rnd = Random.Range(0, _ArrIcon.Length);
        return _ArrIcon[rnd].name;
    }


    /// <summary>
    /// Returns 0 for no drop, or a rarity of 1 to 5. _ItemRareRate[0] is the percent chance of any
    /// drop; indexes 1 to 4 are the percent widths of the rarity 2 to 5 bands, counted down from
    /// 100. Acts past the first add 2 to the drop chance, and acts 2 to 5 widen progressively
    /// higher bands.
    /// </summary>
    public int GetItemRareRate(int attrLuk)
    {
        DtoStage stage = new DtoStage( ManagerGame.instance.GetNowStageLevel() );

        // Integer Range excludes the maximum, so lot is a whole number from 1 to 100.
        float lot = UnityEngine.Random.Range(1, 101);
        
        float f_04 = _ItemRareRate[0];
        float f_15 = _ItemRareRate[4];
        float f_14 = _ItemRareRate[3];
        float f_13 = _ItemRareRate[2];
        float f_12 = _ItemRareRate[1];

        if(stage.NowAct > 1) {
            f_04 += 2;
            
            if(stage.NowAct == 2) {
                f_12 += 1;
            } else
            if(stage.NowAct == 3) {
                f_12 += 2;
                f_13 += 1;
            } else
            if(stage.NowAct == 4) {
                f_12 += 2;
                f_13 += 1;
                f_14 += 1;
            } else
            if(stage.NowAct == 5) {
                f_12 += 2;
                f_13 += 1;
                f_14 += 1;
                f_15 += 1;
            }
        }

        // attrLuk / 100 is integer division done before the float conversion, so 250 gives 2 and
        // anything below 100 gives no bonus. The halving and fifth below are float divisions, so a
        // bonus of 2 adds 1 and 0.4.
        float modifyLuk = attrLuk / 100;
        if (modifyLuk > 0) {
            f_04 += modifyLuk;
            f_12 += modifyLuk;
            f_13 += modifyLuk;
            f_14 += modifyLuk / 2;
            f_15 += modifyLuk / 5;
        }

        int rareLv = 0;
        // Failing this gate leaves rareLv at 0; on success a fresh lot picks the band. With f_15
        // 1, f_14 2, f_13 5 and f_12 10: 100 gives 5, 98 to 99 give 4, 92 to 97 give 3, 82 to 91
        // give 2, and 1 to 81 give 1.
        if (lot <= f_04) {

            lot = UnityEngine.Random.Range(1, 101);
            rareLv = 1;
            if (lot > 100-f_15) {
                rareLv = 5;
            } else
            if (lot > 100-f_14-f_15)
            {
                rareLv = 4;
            } else
            if (lot >= 100-f_13-f_14-f_15) 
            {
                rareLv = 3;
            }
            else 
            if (lot >= 100-f_12-f_13-f_14-f_15) 
            {
                rareLv = 2;
            }
        }

        return rareLv;
    }

    /// <summary>
    /// 필드 스테이지 기준
    /// </summary>
    public int GetItemRareRate2()
    {
        // Uses the highest cleared stage instead of the current one and has no drop gate or luck
        // bonus, so it always returns a rarity from 1 to 5, using the same act adjustments and
        // bands as GetItemRareRate.
        DtoStage stage = new DtoStage(ManagerGame.instance.GetMaxClearStage());

        int lot = UnityEngine.Random.Range(1, 101);

        float f_04 = _ItemRareRate[0];
        float f_15 = _ItemRareRate[4];
        float f_14 = _ItemRareRate[3];
        float f_13 = _ItemRareRate[2];
        float f_12 = _ItemRareRate[1];

        if (stage.NowAct > 1) {
            f_04 += 2;
            if (stage.NowAct == 2) {
                f_12 += 1;
            }
            else if (stage.NowAct == 3) {
                f_12 += 2;
                f_13 += 1;
            }
            else if (stage.NowAct == 4) {
                f_12 += 2;
                f_13 += 1;
                f_14 += 1;
            }
            else if (stage.NowAct == 5) {
                f_12 += 2;
                f_13 += 1;
                f_14 += 1;
                f_15 += 1;
            }
        }

        int rareLv = 0;

        lot = UnityEngine.Random.Range(1, 101);
        rareLv = 1;
        if (lot > 100 - f_15) {
            rareLv = 5;
        }
        else
        if (lot > 100 - f_14 - f_15) {
            rareLv = 4;
        }
        else
        if (lot >= 100 - f_13 - f_14 - f_15) {
            rareLv = 3;
        }
        else
        if (lot >= 100 - f_12 - f_13 - f_14 - f_15) {
            rareLv = 2;
        }

        return rareLv;
    }

    /// <summary>
    /// 조각이벤트
    /// </summary>
    public string GetItemRandom(bool isRuby = false, int lucky = 0, int diffLv = 1)
    {
        // Rolls a piece item id: picks a random item type, a rarity from the capped band rates,
        // and a level id inside that rarity's range, then formats them. Ruby rolls never fall
        // below rarity 3 and feed a pity counter stored in ManagerGame.
        DtoStage stage = new DtoStage(ManagerGame.instance.GetNowStageLevel());

        int itemIndex   = Random.Range(0, _ArrMaxItemCnt.Length);
        int addLucky = 0;
        if (lucky > 0) {
            // Integer division, so 250 luck gives 2.
            addLucky = lucky / 100;
        }

        float addFloor = 0;
        if(diffLv > 1) {
            // Each difficulty level past 1 adds half a percent to every band, so diffLv 3 adds 1.
            addFloor = (diffLv - 1) * 0.5f;
        }
        

        // The float overload includes both ends, so lot spans 0.1 to 101, and a value above 100
        // lands in rarity 5 whenever f_15 is not negative.
        float lot = UnityEngine.Random.Range(0.1f, 101);

        int maxLevel    = _ArrMaxItemCnt[itemIndex];
        int levelId     = 0;

        float f_04 = _ItemRareRate[0];
        float f_15 = _ItemRareRate[4];
        float f_14 = _ItemRareRate[3];
        float f_13 = _ItemRareRate[2];
        float f_12 = _ItemRareRate[1];


        /// 럭키 적용
        if(addLucky > 0) {
            f_04 += addLucky;
            f_12 += addLucky;
            f_13 += addLucky;
            // addLucky is an int, so these divisions truncate: 3 adds 1 to f_14 and nothing to
            // f_15.
            f_14 += addLucky / 2;
            f_15 += addLucky / 5;
        }

        /// 난이도 적용
        if (addFloor > 0) {
            f_04 += addFloor;
            f_12 += addFloor;
            f_13 += addFloor;
            f_14 += addFloor;
            f_15 += addFloor;
        }

        // These caps keep the bands for rarities 5, 4, 3 and 2 at most 10, 15, 20 and 25 percent
        // wide.
        if (f_15 > 10.0f)
            f_15 = 10.0f;
        if (f_14 > 15.0f)
            f_14 = 15.0f;
        if (f_13 > 20.0f )
            f_13 = 20.0f;
        if (f_12 > 25.0f )
            f_12 = 25.0f;
        if (f_04 > 30.0f )
            f_04 = 30.0f;


        // Same bands as GetItemRareRate, but lot is a float and there is no drop gate, so the
        // result starts at 1.
        int rareLv = 1;
        if (lot > 100-f_15) {
            rareLv = 5;
        } else
        if (lot > 100-f_14-f_15)
        {
            rareLv = 4;
        } else
        if (lot >= 100-f_13-f_14-f_15) 
        {
            rareLv = 3;
        }
        else 
        if (lot >= 100-f_12-f_13-f_14-f_15) 
        {
            rareLv = 2;
        }

        if(isRuby) {
            if (rareLv < 3)
                rareLv = 3;
        }

        // Pity counter: each ruby roll below rarity 5 adds one and stores the count, and the roll
        // that brings it to 10 is forced to 5 and stores 0. A roll that is already 5 skips this
        // block and leaves the stored count unchanged.
        if (isRuby) {
            int bonusCnt    = ManagerGame.instance.GetRubyItemBonusCnt();
            if(rareLv < 5) {
                bonusCnt++;
                if (bonusCnt >= 10) {
                    rareLv = 5;
                }

                if (rareLv == 5) {
                    bonusCnt = 0;
                }

                ManagerGame.instance.SetRubyItemBonusCnt(bonusCnt);
            }
        }

        // Integer Range excludes its maximum. Rarity 5 gives 18 (W_M_01) or 19 up to maxLevel; 4
        // gives 16 to 17 for W_M_01 and 16 to 18 otherwise; 3 gives 11 to 15, 2 gives 7 to 10 and
        // 1 gives 1 to 6. These match the thresholds in GetItemIdRareLevel.
        if (rareLv == 5) {
            int levelMin = 18;
            if (itemIndex != 1)
                levelMin = 19;
            levelId = UnityEngine.Random.Range(levelMin, maxLevel + 1);
        }
        else
        if (rareLv == 4) {
            int levelMin = 16;
            int levelMax = 18;
            if (itemIndex != 1)
                levelMax = 19;
            levelId = UnityEngine.Random.Range(levelMin, levelMax);
        }
        else
        if (rareLv == 3){
            int levelMin = 11;
            int levelMax = 16;
            levelId = UnityEngine.Random.Range(levelMin, levelMax);
        }
        else 
        if (rareLv == 2) {
            int levelMin = 7;
            int levelMax = 11;
            levelId = UnityEngine.Random.Range(levelMin, levelMax);
        }
        else {
            int levelMin = 1;
            int levelMax = 7;
            levelId = UnityEngine.Random.Range(levelMin, levelMax);
        }

        string itemTypeCode = string.Empty;
        // An itemIndex above 7 leaves the type code empty.
        switch (itemIndex) {
            case 0:     // 무기 소형 검
                itemTypeCode = "W_S_01";
                break;

            case 1:     // 무기 중형 검
                itemTypeCode = "W_M_01";
                break;

            case 2:     // 무기 배틀 엑스
                itemTypeCode = "W_A_01";
                break;

            case 3:     // 방어구 암갑
                itemTypeCode = "D_C_01";
                break;

            case 4:     // 방어구 흉갑
                itemTypeCode = "D_C_02";
                break;

            case 5:     // 방어구 정강이
                itemTypeCode = "D_C_03";
                break;

            case 6:     // 방어구 방패
                itemTypeCode = "D_C_04";
                break;

            case 7:     // 방어구 간이 호신구
                itemTypeCode = "D_C_05";
                break;

        }

        // The custom format 1000 writes a literal 1 followed by the level padded to three digits,
        // so type W_S_01 at level 7 gives W_S_01_1007.
        return string.Format("{0}_{1:1000}", itemTypeCode, levelId);
    }


    /// <summary>
    /// A per-rarity base (1 to 4, then 10, 30 and 50, and 50 for any other value including 0 or
    /// negatives) is doubled and multiplied by starCnt. Rarity 5 with 3 stars gives 10 × 2 × 3 =
    /// 60.
    /// </summary>
    public int GetDismantleMetalCnt(int rareLv, int starCnt)
    {
        int baseMetalCnt = 0;

        switch(rareLv) {
            case 1:
                baseMetalCnt = 1;
                break;
            case 2:
                baseMetalCnt = 2;
                break;
            case 3:
                baseMetalCnt = 3;
                break;
            case 4:
                baseMetalCnt = 4;
                break;
            case 5:  // 영웅
                baseMetalCnt = 10;
                break;

            case 6:
                baseMetalCnt = 30;
                break;
            case 7:
                baseMetalCnt = 50;
                break;
            
            default:
                baseMetalCnt = 50;
                break;
        }

        baseMetalCnt *= 2;

        return baseMetalCnt * starCnt;
    }


    /// <summary>
    /// rareLv is the ITEM_ENCHANT row number counted from 1; a rarity with no row throws
    /// KeyNotFoundException.
    /// </summary>
    public DtoItemEnchant GetItemEnchantRes(int rareLv)
    {
        return new DtoItemEnchant(_DataItemEnchant[rareLv]);
    }


    /// <summary>
    /// Takes the level from the last two characters of the fourth element returned by
    /// Utils.GetStringSplit, so 1018 gives 18. Maps it with the same thresholds as
    /// GetItemIdRareLevel: magenta for rarity 5, then blue, yellow and green, with white for 1.
    /// </summary>
    public Color GetItemNumberColor(string itemId)
    {
        string[] splits = Utils.GetStringSplit(itemId);
        int levelId     = int.Parse(splits[3].Substring(splits[3].Length - 2));

        Color color = Color.white;
        // Medium weapons (second element M) reach the top colour at 18, where GetItemRandom starts
        // their rarity 5 range; other types need 19.
        if((splits[1].Equals("M") == true && levelId >= 18) || levelId > 18) {
            color = Color.magenta;
        }
        else if (levelId >= 16) {
            color = Color.blue;
        }
        else if (levelId >= 11) {
            color = Color.yellow;
        }
        else if (levelId >= 7) {
            color = Color.green;
        }

        return color;
    }


    /// <summary>
    /// Same thresholds as GetItemNumberColor, but returns 1 to 5 instead of a colour; a level below
    /// 7 gives 1.
    /// </summary>
    public int GetItemIdRareLevel(string itemId)
    {
        int colorLv = 1;
        string[] splits = Utils.GetStringSplit(itemId);
        int levelId     = int.Parse(splits[3].Substring(splits[3].Length - 2));

        if ((splits[1].Equals("M") == true && levelId >= 18) || levelId > 18) {
            colorLv = 5;                                            // 초월
        }
        else if (levelId >= 16) {
            colorLv = 4;                                            // 진보한
        }
        else if (levelId >= 11) {
            colorLv = 3;                                            // 다듬어진
        }
        else if (levelId >= 7) {
            colorLv = 2;                                            // 제작된
        }

        return colorLv;
    }

    /// <summary>
    /// Adds the star bonus for the item's RareLv to each attribute value above zero and leaves
    /// rarity 1 items and zeroed values untouched. Each call adds again, so it must run only once
    /// per item. For example, RareLv 3 with ATTR_004 at 50 becomes 90.
    /// </summary>
    public void ResumeItemAttr(ref DtoItem item)
    {
        if (item.RareLv == 1)
            return;

        if (item.AttrValue1 > 0) {
            item.AttrValue1 += GetStarCntAddItemAttr(item.AttrId1, item.RareLv);
        }
        if(item.AttrValue2 > 0) {
            item.AttrValue2 += GetStarCntAddItemAttr(item.AttrId2, item.RareLv);
        }
        if (item.AttrValue3 > 0) {
            item.AttrValue3 += GetStarCntAddItemAttr(item.AttrId3, item.RareLv);
        }
        if (item.AttrValue4 > 0) {
            item.AttrValue4 += GetStarCntAddItemAttr(item.AttrId4, item.RareLv);
        }
        if (item.AttrValue5 > 0) {
            item.AttrValue5 += GetStarCntAddItemAttr(item.AttrId5, item.RareLv);
        }
    }

    /// <summary>
    /// 추가 스텟 계산
    /// </summary>
    public int GetStarCntAddItemAttr(string attrId, int starCnt)
    {
        // The bonus grows with starCnt - 1, so one star adds nothing. ATTR_006 counts only from
        // three stars: 3 gives 1 and 5 gives 3. Ids not listed give 0.
        int addValue = 0;
        if (attrId.Equals("ATTR_001") || attrId.Equals("ATTR_002") || attrId.Equals("ATTR_003")) {
            addValue = 2 * (starCnt-1);
        } else
        if (attrId.Equals("ATTR_004") || attrId.Equals("ATTR_005")) {
            addValue = 20 * (starCnt-1);
        } else
        if (attrId.Equals("ATTR_006") && starCnt >= 3) {
            addValue = (starCnt - 2) * 1;
        } else
        if (attrId.Equals("ATTR_007")) {
            addValue = 1 * (starCnt-1);
        } else
        if (attrId.Equals("ATTR_008")) {
            addValue = 5 * (starCnt-1);
        } else
        if (attrId.Equals("ATTR_009")) {
            addValue = 2 * (starCnt-1);
        } else
        if (attrId.Equals("ATTR_010")) {
            addValue = 5 * (starCnt-1);
        } else
        if (attrId.Equals("ATTR_011") || attrId.Equals("ATTR_012")) {
            addValue = 1 * (starCnt-1);
        } else
        if (attrId.Equals("ATTR_013") || attrId.Equals("ATTR_014")) {
            addValue = 10 * (starCnt-1);
        }

        return addValue;
    }


    /// <summary>
    /// Caps a total at its attribute's limit: 100 for ATTR_006 and ATTR_009, 15 for ATTR_007, and
    /// 20 for ATTR_011 and ATTR_012. Other ids, and values within the limit, pass through, so
    /// ATTR_007 at 22 returns 15.
    /// </summary>
    public float GetMaxAttrPoint(string attrId, float point)
    {
        float maxPoint = point;
        if (attrId.Equals("ATTR_006") && point > 100) {
            maxPoint = 100;
        }
        else if (attrId.Equals("ATTR_007") && point > 15) {
            maxPoint = 15;
        }
        else if (attrId.Equals("ATTR_009") && point > 100) {
            maxPoint = 100;
        }
        else if (attrId.Equals("ATTR_011") && point > 20) {
            maxPoint = 20;
        }
        else if (attrId.Equals("ATTR_012") && point > 20) {
            maxPoint = 20;
        }

        return maxPoint;
    }
}
