/*
 * Row of CSV/DB_BuildWarehouse: the warehouse level, its upgrade cost in rubies and how much gold,
 * metal and ruby it can store.
 */
public class DtoBuildWarehouse
{
    public int LEVEL;
    public int COST;            // 업그레이드 비용 (루비)
    public long SAVE_GOLD;      // 최대 저장 골드
    public long SAVE_METAL;     // 최대 저장 메탈
    public int SAVE_RUBY;       // 최대 저장 루비
}
