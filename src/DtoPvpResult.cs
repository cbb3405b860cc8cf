#region PVP 결과 VO -----------------------
/// <summary>
/// PVP 결과 VO
/// </summary>
[System.Serializable]
public class DtoPvpResult
{
    public int BattlePoint;
    public int MyRank;
    public int TicketCnt;
    public int IsVictory = 1;

    public DtoPvpResult()
    {

    }
}
#endregion
