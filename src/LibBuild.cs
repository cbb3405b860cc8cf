using System.Collections.Generic;
using UnityEngine;

public class LibBuild : MonoBehaviour
{
    public static LibBuild instance;

    // 연금 시설 에메랄드 기본확률
    public int BuildAlchemyBaseRuby = 1;
    public int BuildAlchemyAddRuby = 2;

    [Header("- CONFIG -")]
    public static long BuildMineStartCost = 20000;
    public static long BuildMineAddCost = 20000;
    public static long BuildMineBaseGold = 5000;
    public static long BuildMineAddGold = 2000;

    // - CONFIG -
    public static long BuildForgeStartCost = 20000;
    public static long BuildForgeAddCost = 20000;
    public static long BuildForgeBaseGold = 20;
    public static long BuildForgeAddGold = 5;

    // - CONFIG -
    public static int BuildAlchemyStartCost = 5;
    public static int BuildAlchemyAddCost = 2;

    // - Data -
    [HideInInspector]
    public Dictionary<string, DtoBuildWarehouse> _DataWarehouse = new Dictionary<string, DtoBuildWarehouse>();

    // - Awake() -
    void Awake()
    {
        instance = this;
    }

    // - Start() - 
    void Start()
    {
        List<Dictionary<string, object>> list;

        // 1. 창고
        list = CSVReader.Read("CSV/DB_BuildWarehouse");
        for (int i = 0; i < list.Count; i++)
        {
            DtoBuildWarehouse temp = new DtoBuildWarehouse();
            temp.LEVEL = int.Parse(list[i]["LEVEL"].ToString());
            temp.COST = int.Parse(list[i]["COST"].ToString());
            temp.SAVE_GOLD = long.Parse(list[i]["SAVE_GOLD"].ToString());
            temp.SAVE_METAL = long.Parse(list[i]["SAVE_METAL"].ToString());
            temp.SAVE_RUBY = int.Parse(list[i]["SAVE_RUBY"].ToString());

            _DataWarehouse.Add(temp.LEVEL.ToString(), temp);
        }
    }

    public DtoBuild GetBuildInfo(int type, int level)
    {
        DtoBuild temp = new DtoBuild();

        // 광산
        if (type == 1)
        {
            temp.LEVEL = level;
            temp.COST = BuildMineStartCost + (((level - 1) * BuildMineAddCost));
            temp.GET_VALUE = BuildMineBaseGold + ((level - 1) * BuildMineAddGold);
        }
        // 제작소
        else if (type == 2)
        {
            temp.LEVEL = level;
            temp.COST = BuildForgeStartCost + (((level - 1) * BuildForgeAddCost));
            temp.GET_VALUE = BuildForgeBaseGold + ((level - 1) * BuildForgeAddGold);
        }
        // 연금술
        else if (type == 3)
        {
            temp.LEVEL = level;
            temp.COST = BuildAlchemyStartCost + (((level - 1) * BuildAlchemyAddCost));
            temp.ADD_VALUE = 1;

            if (level == 0)
            {
                temp.GET_VALUE = BuildAlchemyBaseRuby;
                temp.ADD_PERCENT = 0;
            }
            else
            {
                // 기본 1개 + 10단계 당 1개
                // 1단계 : 1개
                // 10단계 : 2개
                // 20단계 : 3개
                // 30단계 : 4개
                // 40단계 : 5개
                // 50단계 : 6개
                temp.GET_VALUE = (level / 10) + 1;

                // 기본 0% + 1단계 당 10%
                // 1단계 : 10%
                // 2단계 : 20%
                // 3단계 : 30%
                // 4단계 : 40%
                // 5단계 : 50%
                // 6단계 : 60%
                // 7단계 : 70%
                // 8단계 : 80%
                // 9단계 : 90%
                // 10단계 : 0%
                // 11단계 : 10%
                temp.ADD_PERCENT = (level % 10) * 10;
            }
        }

        return temp;
    }

    public DtoBuildWarehouse GetBuildWarehouseInfo(int level)
    {
        if (_DataWarehouse.ContainsKey(level.ToString()))
        {
            return _DataWarehouse[level.ToString()];
        }

        return null;
    }
}
