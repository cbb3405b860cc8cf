/*
 * An item: a row of CSV/ITEM_DB (id, sell cost, five attribute id/value pairs) plus its grade. Saved as
 * JSON inside DtoInvenSlot, so every field is a plain public one and strings start empty. ItemLv is the
 * level number at the end of the id ("W_M_01_1005" is level 5).
 */
public class DtoItem
{
    public string ItemId = string.Empty;
    public int RareLv;
    public int SellCost;

    public string AttrId1 = string.Empty;
    public float AttrValue1;
    public string AttrId2 = string.Empty;
    public float AttrValue2;
    public string AttrId3 = string.Empty;
    public float AttrValue3;
    public string AttrId4 = string.Empty;
    public float AttrValue4;
    public string AttrId5 = string.Empty;
    public float AttrValue5;

    // 아이템 레벨 - 아이디 4번째 값의 마지막 두 자리
    public int ItemLv
    {
        get
        {
            if (ItemId == null) return 0;
            string[] splits = Utils.GetStringSplit(ItemId);
            if (splits.Length < 4 || splits[3].Length < 2) return 0;

            int lv = 0;
            int.TryParse(splits[3].Substring(splits[3].Length - 2), out lv);
            return lv;
        }
    }

    public DtoItem()
    {
    }

    public DtoItem(DtoItem src)
    {
        SetItem(src);
    }

    // src 의 모든 값을 복사
    public void SetItem(DtoItem src)
    {
        this.ItemId = src.ItemId;
        this.RareLv = src.RareLv;
        this.SellCost = src.SellCost;

        this.AttrId1 = src.AttrId1;
        this.AttrValue1 = src.AttrValue1;
        this.AttrId2 = src.AttrId2;
        this.AttrValue2 = src.AttrValue2;
        this.AttrId3 = src.AttrId3;
        this.AttrValue3 = src.AttrValue3;
        this.AttrId4 = src.AttrId4;
        this.AttrValue4 = src.AttrValue4;
        this.AttrId5 = src.AttrId5;
        this.AttrValue5 = src.AttrValue5;
    }
}
