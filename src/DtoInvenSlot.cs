/*
 * An inventory or hero-equipment slot, saved as JSON by ManagerGame: slot number (0 = empty), type
 * (1 inventory, 2 hero equipment), the item's grade and enchant level, and the item itself. A new slot
 * already holds an empty item.
 */
public class DtoInvenSlot
{
    public int SlotNo;
    public int InvenType;
    public int RareLv;
    public int EnchantLv;
    public DtoItem ItemInfo;

    public DtoInvenSlot()
    {
        this.ItemInfo = new DtoItem();
    }
}
