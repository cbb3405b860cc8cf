/*
 * Level data of a village building (mine, forge, alchemy) as LibBuild.GetBuildInfo computes it: the
 * upgrade cost, the amount it yields and, for alchemy, the extra amount and its chance in percent.
 */
public class DtoBuild
{
    public int LEVEL;
    public long COST;           // 업그레이드 비용
    public long GET_VALUE;      // 획득량
    public int ADD_VALUE;       // 추가 획득량 (연금술)
    public int ADD_PERCENT;     // 추가 획득 확률 % (연금술)
}
