/*
 * Builds enemy and boss stat blocks from two CSV tables loaded in Awake. One table has HP, ATK,
 * GOLD and EXP for each level, and the other has enemy-number ranges for each wave. Every
 * GetObject method picks a GameObject from an inspector array and overwrites the stats on its
 * DtoEnemy component. The returned object therefore carries the values, and a later call on the
 * same array element replaces them. Stats start from the table row indexed by the component's own
 * _EnemyLv; a difficulty above 1 adds multiples of a bonus row, and boss methods scale the result
 * further.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class LibEnemy : MonoBehaviour
{
    [Header("- Enemy List -")]
    public GameObject[] _EnemyList;
    public GameObject[] _EnemyArcherList;
    public GameObject[] _EnemySkullWarriorList;

    [Header("- Enemy Boss List -")]
    public GameObject[] _EnemyChapterBossList;
    /// <summary>
    /// Indexed by act - 1, so act 1 selects element 0.
    /// </summary>
    public GameObject[] _EnemyActBossList;

    [Header("- STAGE BOSS -")]
    public GameObject[] _BOSS_WAR_LIST;

    [Header("- Enemy Icon -")]
    public Sprite[] _IconEnemyNormal;

    private List<Dictionary<string, object>> _EnemyData;
    private List<Dictionary<string, object>> _StageEnemyData;
    private Dictionary<string, Sprite> _IconNormalData;
    private int _MaxLevel;

    /// <summary>
    /// Level-table row indexes for war bosses; GetObjectBossWar reads entry no - 1, so no 1 uses
    /// row 10 and any no above 10 is out of range.
    /// </summary>
    private int[] BOSS_BASE_LV = { 10, 20, 30, 50, 80, 100, 120, 150, 180, 200 };

    private void Awake()
    {
        // Each row maps column names to values; cells are parsed only when a stat method reads
        // them, so a missing or non-numeric cell fails at lookup time, not here.
        _EnemyData = CSVReader.Read("Csv/MonsterLevelConfig");
        _StageEnemyData = CSVReader.Read("Csv/STAGE_ENEMY");

        _IconNormalData = new Dictionary<string, Sprite>();
        for (int i = 0; i < _IconEnemyNormal.Length; i++)
        {
            // Dictionary.Add throws on a second sprite with the same name, so icon names must be
            // unique.
            _IconNormalData.Add(_IconEnemyNormal[i].name, _IconEnemyNormal[i]);
        }

        _MaxLevel = _EnemyData.Count;
    }

    /// <summary>
    /// Returns a new DtoEnemy that is not attached to any GameObject, with stats from row level -
    /// 1, so level must run from 1 to the row count.
    /// </summary>
    public DtoEnemy GetEnemyInfo(int level, bool isBoss = false)
    {
        DtoEnemy enemy = new DtoEnemy();

        enemy._EnemyLv = level;

        enemy._HP = long.Parse(_EnemyData[level - 1]["HP"].ToString());
        enemy._MaxHP = enemy._HP;
        enemy._ATK = long.Parse(_EnemyData[level - 1]["ATK"].ToString());
        enemy._EnemyGold = long.Parse(_EnemyData[level - 1]["GOLD"].ToString());
        enemy._EnemyExp = ulong.Parse(_EnemyData[level - 1]["EXP"].ToString());

        return enemy;
    }

    /// <summary>
    /// Base stats come from the row at the component's _EnemyLv used as a zero-based index, so
    /// _EnemyLv 0 reads the first row; a diffLv of 1 or less keeps only that row.
    /// </summary>
    public GameObject GetObjectEnemyNo(int diffLv, int enemyNo)
    {
        GameObject obj = _EnemyList[enemyNo - 0];
        DtoEnemy enemy = obj.GetComponent<DtoEnemy>();

        enemy._HP = long.Parse(_EnemyData[enemy._EnemyLv]["HP"].ToString());
        enemy._MaxHP = enemy._HP;
        enemy._ATK = long.Parse(_EnemyData[enemy._EnemyLv]["ATK"].ToString());
        enemy._EnemyGold = long.Parse(_EnemyData[enemy._EnemyLv]["GOLD"].ToString());
        enemy._EnemyExp = ulong.Parse(_EnemyData[enemy._EnemyLv]["EXP"].ToString());

        if (diffLv > 1)
        {
            // This method adds the row at fixed index 108, where the other methods use the last
            // row, so the table needs at least 109 rows.
            int iLv = 109;

            // Each difficulty step beyond 1 adds one copy of the bonus row, so diffLv 4 adds three
            // times its HP, ATK, GOLD and EXP.
            enemy._HP += long.Parse(_EnemyData[iLv - 1]["HP"].ToString()) * (diffLv - 1);
            // _MaxHP is resynced after every HP change so the enemy starts at full health.
            enemy._MaxHP = enemy._HP;
            enemy._ATK += long.Parse(_EnemyData[iLv - 1]["ATK"].ToString()) * (diffLv - 1);
            enemy._EnemyGold += long.Parse(_EnemyData[iLv - 1]["GOLD"].ToString()) * (diffLv - 1);
            enemy._EnemyExp += ulong.Parse(_EnemyData[iLv - 1]["EXP"].ToString()) * (ulong)(diffLv - 1);
        }

        return obj;
    }

    public GameObject GetObjectEnemyArcher(int diffLv, int act)
    {
        // Unity's int Random.Range excludes the upper bound, so any element can be picked and none
        // past the end.
        int no = UnityEngine.Random.Range(0, _EnemyArcherList.Length);
        GameObject obj = _EnemyArcherList[no];
        DtoEnemy enemy = obj.GetComponent<DtoEnemy>();

        enemy._HP = long.Parse(_EnemyData[enemy._EnemyLv]["HP"].ToString());
        enemy._MaxHP = enemy._HP;
        enemy._ATK = long.Parse(_EnemyData[enemy._EnemyLv]["ATK"].ToString());
        enemy._EnemyGold = long.Parse(_EnemyData[enemy._EnemyLv]["GOLD"].ToString());
        enemy._EnemyExp = ulong.Parse(_EnemyData[enemy._EnemyLv]["EXP"].ToString());

        if (diffLv > 1)
        {
            // Here the bonus row is the table's last row.
            int maxLv = _EnemyData.Count;
            enemy._HP += long.Parse(_EnemyData[maxLv - 1]["HP"].ToString()) * (diffLv - 1);
            enemy._MaxHP = enemy._HP;
            enemy._ATK += long.Parse(_EnemyData[maxLv - 1]["ATK"].ToString()) * (diffLv - 1);
            enemy._EnemyGold += long.Parse(_EnemyData[maxLv - 1]["GOLD"].ToString()) * (diffLv - 1);
            enemy._EnemyExp += ulong.Parse(_EnemyData[maxLv - 1]["EXP"].ToString()) * (ulong)(diffLv - 1);

            // From difficulty 6, HP and ATK (not gold or exp) rise by a further 5% per act on top
            // of the bonused totals. With act 3, per is 0.15, so 2000 HP becomes 2300.
            if (diffLv >= 6)
            {
                float per = 0.05f;
                per *= act;

                // The float product is truncated toward zero by the cast to long.
                enemy._HP += (long)(enemy._HP * per);
                enemy._MaxHP = enemy._HP;
                enemy._ATK += (long)(enemy._ATK * per);
            }
        }

        return obj;
    }

    /// <summary>
    /// Same steps as GetObjectEnemyArcher, including the act boost from difficulty 6, drawn from
    /// the skull warrior array.
    /// </summary>
    public GameObject GetObjectEnemySkullWarrior(int diffLv, int act)
    {
        int no = UnityEngine.Random.Range(0, _EnemySkullWarriorList.Length);
        GameObject obj = _EnemySkullWarriorList[no];
        DtoEnemy enemy = obj.GetComponent<DtoEnemy>();

        enemy._HP = long.Parse(_EnemyData[enemy._EnemyLv]["HP"].ToString());
        enemy._MaxHP = enemy._HP;
        enemy._ATK = long.Parse(_EnemyData[enemy._EnemyLv]["ATK"].ToString());
        enemy._EnemyGold = long.Parse(_EnemyData[enemy._EnemyLv]["GOLD"].ToString());
        enemy._EnemyExp = ulong.Parse(_EnemyData[enemy._EnemyLv]["EXP"].ToString());

        if (diffLv > 1)
        {
            int maxLv = _EnemyData.Count;
            enemy._HP += long.Parse(_EnemyData[maxLv - 1]["HP"].ToString()) * (diffLv - 1);
            enemy._MaxHP = enemy._HP;
            enemy._ATK += long.Parse(_EnemyData[maxLv - 1]["ATK"].ToString()) * (diffLv - 1);
            enemy._EnemyGold += long.Parse(_EnemyData[maxLv - 1]["GOLD"].ToString()) * (diffLv - 1);
            enemy._EnemyExp += ulong.Parse(_EnemyData[maxLv - 1]["EXP"].ToString()) * (ulong)(diffLv - 1);

            if (diffLv >= 6)
            {
                float per = 0.05f;
                per *= act;

                enemy._HP += (long)(enemy._HP * per);
                enemy._MaxHP = enemy._HP;
                enemy._ATK += (long)(enemy._ATK * per);
            }
        }

        return obj;
    }

    /// <summary>
    /// waveLv is one-based and selects the row whose MIN_NO and MAX_NO are returned.
    /// </summary>
    public DtoStageEnemy GetStageEnemyInfo(int waveLv)
    {
        DtoStageEnemy dto = new DtoStageEnemy();

        dto.MinEnemyNo = int.Parse(_StageEnemyData[waveLv - 1]["MIN_NO"].ToString());
        dto.MaxEnemyNo = int.Parse(_StageEnemyData[waveLv - 1]["MAX_NO"].ToString());

        return dto;
    }

    /// <summary>
    /// Throws KeyNotFoundException when no icon sprite carries that name.
    /// </summary>
    public Sprite GetIconEnemy(string enemyName)
    {
        return _IconNormalData[enemyName];
    }

    /// <summary>
    /// Same base and difficulty steps as the other methods, with no extra boss multiplier.
    /// </summary>
    public GameObject GetObjectBossStage(int diffLv, int no)
    {
        GameObject obj = _EnemyChapterBossList[no];
        DtoEnemy enemy = obj.GetComponent<DtoEnemy>();

        enemy._HP = long.Parse(_EnemyData[enemy._EnemyLv]["HP"].ToString());
        enemy._MaxHP = enemy._HP;
        enemy._ATK = long.Parse(_EnemyData[enemy._EnemyLv]["ATK"].ToString());
        enemy._EnemyGold = long.Parse(_EnemyData[enemy._EnemyLv]["GOLD"].ToString());
        enemy._EnemyExp = ulong.Parse(_EnemyData[enemy._EnemyLv]["EXP"].ToString());

        if (diffLv > 1)
        {
            int lv = _EnemyData.Count;

            enemy._HP += long.Parse(_EnemyData[lv - 1]["HP"].ToString()) * (diffLv - 1);
            enemy._MaxHP = enemy._HP;
            enemy._ATK += long.Parse(_EnemyData[lv - 1]["ATK"].ToString()) * (diffLv - 1);
            enemy._EnemyGold += long.Parse(_EnemyData[lv - 1]["GOLD"].ToString()) * (diffLv - 1);
            enemy._EnemyExp += ulong.Parse(_EnemyData[lv - 1]["EXP"].ToString()) * (ulong)(diffLv - 1);
        }

        return obj;
    }

    public GameObject GetObjectBossChapter(int diffLv, int no)
    {
        GameObject obj = _EnemyChapterBossList[no - 1];
        DtoEnemy enemy = obj.GetComponent<DtoEnemy>();

        enemy._HP = long.Parse(_EnemyData[enemy._EnemyLv]["HP"].ToString());
        enemy._MaxHP = enemy._HP;
        enemy._ATK = long.Parse(_EnemyData[enemy._EnemyLv]["ATK"].ToString());
        enemy._EnemyGold = long.Parse(_EnemyData[enemy._EnemyLv]["GOLD"].ToString());
        enemy._EnemyExp = ulong.Parse(_EnemyData[enemy._EnemyLv]["EXP"].ToString());

        if (diffLv > 1)
        {
            int maxLv = _EnemyData.Count;

            enemy._HP += long.Parse(_EnemyData[maxLv - 1]["HP"].ToString()) * (diffLv - 1);
            enemy._MaxHP = enemy._HP;
            enemy._ATK += long.Parse(_EnemyData[maxLv - 1]["ATK"].ToString()) * (diffLv - 1);
            enemy._EnemyGold += long.Parse(_EnemyData[maxLv - 1]["GOLD"].ToString()) * (diffLv - 1);
            enemy._EnemyExp += ulong.Parse(_EnemyData[maxLv - 1]["EXP"].ToString()) * (ulong)(diffLv - 1);
        }

        // The multiplier is applied after the difficulty bonus, so it scales that too, while ATK,
        // gold and exp stay unscaled. For example, 1000 base HP plus a 500 bonus gives 1500, which
        // becomes 7500.
        enemy._HP = enemy._HP * 5;
        enemy._MaxHP = enemy._HP;

        return obj;
    }

    public GameObject GetObjectBossAct(int diffLv, int act)
    {
        GameObject obj = _EnemyActBossList[act - 1];
        DtoEnemy enemy = obj.GetComponent<DtoEnemy>();

        enemy._HP = long.Parse(_EnemyData[enemy._EnemyLv]["HP"].ToString());
        enemy._MaxHP = enemy._HP;
        enemy._ATK = long.Parse(_EnemyData[enemy._EnemyLv]["ATK"].ToString());
        enemy._EnemyGold = long.Parse(_EnemyData[enemy._EnemyLv]["GOLD"].ToString());
        enemy._EnemyExp = ulong.Parse(_EnemyData[enemy._EnemyLv]["EXP"].ToString());

        if (diffLv > 1)
        {
            int maxLv = _EnemyData.Count;

            enemy._HP += long.Parse(_EnemyData[maxLv - 1]["HP"].ToString()) * (diffLv - 1);
            enemy._MaxHP = enemy._HP;
            enemy._ATK += long.Parse(_EnemyData[maxLv - 1]["ATK"].ToString()) * (diffLv - 1);
            enemy._EnemyGold += long.Parse(_EnemyData[maxLv - 1]["GOLD"].ToString()) * (diffLv - 1);
            enemy._EnemyExp += ulong.Parse(_EnemyData[maxLv - 1]["EXP"].ToString()) * (ulong)(diffLv - 1);
        }

        // Act bosses get seven times the bonused HP, against five for chapter bosses.
        enemy._HP = enemy._HP * 7;
        enemy._MaxHP = enemy._HP;

        return obj;
    }

    public GameObject GetObjectBossWar(int no)
    {
        // The level comes from ManagerGame rather than a difficulty argument; no must fit both
        // _BOSS_WAR_LIST and BOSS_BASE_LV.
        int bossLevel = ManagerGame.instance.GetBossLevel(no);
        GameObject obj = _BOSS_WAR_LIST[no - 1];
        DtoEnemy enemy = obj.GetComponent<DtoEnemy>();

        // _EnemyLv holds the table row only while stats are read, and is then replaced with
        // bossLevel.
        enemy._EnemyLv = BOSS_BASE_LV[no - 1];
        enemy._HP = long.Parse(_EnemyData[enemy._EnemyLv]["HP"].ToString());
        enemy._MaxHP = enemy._HP;
        enemy._ATK = long.Parse(_EnemyData[enemy._EnemyLv]["ATK"].ToString());
        enemy._EnemyGold = long.Parse(_EnemyData[enemy._EnemyLv]["GOLD"].ToString());
        enemy._EnemyExp = ulong.Parse(_EnemyData[enemy._EnemyLv]["EXP"].ToString());

        // Each boss level above 1 adds half the base value: bossLevel 3 gives HP + HP*2*0.5, so
        // 400 becomes 800. The product is computed in float before the cast to long.
        enemy._HP += (long)((enemy._HP * (bossLevel - 1)) * 0.5f);
        enemy._MaxHP = enemy._HP;
        enemy._ATK += (long)((enemy._ATK * (bossLevel - 1)) * 0.5f);
        enemy._EnemyLv = bossLevel;

        return obj;
    }
}
