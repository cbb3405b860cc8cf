/*
 * Holds serializable PvP records: the player's current and previous battle points, rank, win and
 * defeat counters, ticket count, previous-date and bonus fields and nickname, plus a ranking row
 * that keeps every value as text.
 */
using System;

// 내정보
[Serializable]
public class DtoPvpMyInfo
{
    public int NowBP = 0;
    public int NowRank = 0;
    public int NowTotWinCnt = 0;
    public int NowWinningCnt = 0;
    public int NowTotDefeatCnt = 0;

    public int PrevBP = 0;
    public int PrevRank = 0;
    public int PrevTotWinCnt = 0;
    public int PrevWinningCnt = 0;
    public int PrevTotDefeatCnt = 0;
    public int TicketCnt = 0;

    public string PrevDT = string.Empty;
    public string PrevBonusType = string.Empty;
    public string PrevBonusDT = string.Empty;

    public string Nickname = string.Empty;
}

// 랭킹
[Serializable]
public class DtoPvpRank
{
    public string RankNum = string.Empty;
    public string Nickname = string.Empty;
    public string BattlePoint = string.Empty;
}
