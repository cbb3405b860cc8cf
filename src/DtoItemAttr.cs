/*
 * Row of CSV/ITEM_ATTR: an attribute id and the range a random roll of it falls in. LibItemAttr hands
 * out copies made with the copy constructor.
 */
public class DtoItemAttr
{
    public string AttrId;
    public float MinValue;
    public float MaxValue;

    public DtoItemAttr()
    {
    }

    public DtoItemAttr(DtoItemAttr src)
    {
        this.AttrId = src.AttrId;
        this.MinValue = src.MinValue;
        this.MaxValue = src.MaxValue;
    }
}
