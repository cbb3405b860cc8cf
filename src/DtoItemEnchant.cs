/*
 * Row of CSV/ITEM_ENCHANT for one item grade: the enchant level cap and, per currency, the cost at +0
 * (Base) and the cost added by each level already reached (Add). LibItemDB hands out copies made with
 * the copy constructor.
 */
public class DtoItemEnchant
{
    public int MaxLv;
    public long BaseGold;
    public long BaseMetal;
    public long BaseRuby;
    public long AddGold;
    public long AddMetal;
    public long AddRuby;

    public DtoItemEnchant()
    {
    }

    public DtoItemEnchant(DtoItemEnchant src)
    {
        this.MaxLv = src.MaxLv;
        this.BaseGold = src.BaseGold;
        this.BaseMetal = src.BaseMetal;
        this.BaseRuby = src.BaseRuby;
        this.AddGold = src.AddGold;
        this.AddMetal = src.AddMetal;
        this.AddRuby = src.AddRuby;
    }

    // 강화 비용 - type 1:골드, 2:메탈, 3:루비 / enchantLv: 현재 강화 레벨
    public long Cost(int type, int enchantLv)
    {
        if (type == 1) return BaseGold + AddGold * enchantLv;
        if (type == 2) return BaseMetal + AddMetal * enchantLv;
        if (type == 3) return BaseRuby + AddRuby * enchantLv;
        return 0;
    }
}
