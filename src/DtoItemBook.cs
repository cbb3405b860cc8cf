/*
 * Item collection book entry, saved as JSON per item id: the highest grade obtained (0 = never) and
 * the ruby bonus not yet collected.
 */
public class DtoItemBook
{
    public string ItemId = string.Empty;
    public int RareLv;          // 획득한 최고 등급
    public int BonusCnt;        // 받지 않은 루비 보너스

    public DtoItemBook()
    {
    }
}
