/*
 * One gift-box entry from the server list: its sequence number, title term code, event type, the
 * bonus string (split by Utils.GetStringSplit into "R" or "G" and a count) and its state (1 claimable,
 * 2 taken).
 */
public class DtoGiftBox
{
    public int SeqNo;
    public string TitleCode;
    public int EventType;
    public string GiftBonus;
    public int IsGet;

    public DtoGiftBox(int seqNo, string titleCode, int eventType, string bonusType, int isGet)
    {
        this.SeqNo = seqNo;
        this.TitleCode = titleCode;
        this.EventType = eventType;
        this.GiftBonus = bonusType;
        this.IsGet = isGet;
    }
}
