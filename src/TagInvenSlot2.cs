using UnityEngine;
using UnityEngine.UI;

public class TagInvenSlot2 : MonoBehaviour
{
    //==
    [Header("- Config -")]
    public int _SlotNo;
    public DtoInvenSlot _InvenSlot;
    [Header("- Icon -")]
    public Image _Icon;
    public GameObject[] _RareLvStar;

    //==
    public void Init( int slotNo)
    {
        _SlotNo = slotNo;

        for (int i = 0; i < _RareLvStar.Length; i++)
        {
            _RareLvStar[i].SetActive(false);
        }

    
         _InvenSlot = ManagerGame.instance.GetInvenItemSlot(_SlotNo);

        Sprite icon = SceneMainMN.instance._LibItem.GetItemIcon(_InvenSlot.ItemInfo.ItemId);
        if (icon != null)
        {
            _Icon.sprite = icon;
        }

        for (int i = 0; i < _InvenSlot.RareLv; i++) //일반(~6)
        {
            _RareLvStar[i].SetActive(true);
            _RareLvStar[i].GetComponent<Image>().color = SceneMainMN.instance._LibItem.GetItemNumberColor(_InvenSlot.ItemInfo.ItemId);
        }

    }
}
