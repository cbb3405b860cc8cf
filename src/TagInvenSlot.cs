using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TagInvenSlot : MonoBehaviour
{
    //==
    [Header("- Config -")]
    public int _SlotNo;//0부터(인벤기준)
    public DtoInvenSlot _InvenSlot;
    [Header("- Icon -")]
    public Image _Icon;
    public GameObject[] _RareLvStar;

    //== UI ==
    [Header("- UI -")]
    public Text _TxtEnchantLv;
    public Button _BtnAction;
    public GameObject[] _ArrGroupStar;//일반, 컬러, 히든

    //==
    public void Init(int invenType, int slotNo)
    {
        _SlotNo = slotNo;

        for (int i = 0; i < _RareLvStar.Length; i++)
        {
            _RareLvStar[i].SetActive(false);
        }
        _ArrGroupStar[0].SetActive(false);
        _ArrGroupStar[1].SetActive(false);
        _ArrGroupStar[2].SetActive(false);

        if (invenType == 1)
        {
            _InvenSlot = ManagerGame.instance.GetInvenItemSlot(_SlotNo);
        }
        else
        {
            int heroType = transform.GetComponentInParent<PopupHeroWeapon>()._HeroType;
            _InvenSlot = ManagerGame.instance.GetHeroItemSlot(heroType, slotNo);
        }

        _InvenSlot.InvenType = invenType;

        //Enchant 강화레벨
        if (_InvenSlot.EnchantLv > 0)
        {
            _TxtEnchantLv.gameObject.SetActive(true);
            _TxtEnchantLv.text = "+" + _InvenSlot.EnchantLv;
        }
        else
        {
            _TxtEnchantLv.gameObject.SetActive(false);
        }

        if (_InvenSlot.ItemInfo.ItemId.Length == 0)
        {
            _Icon.gameObject.SetActive(false);
            _BtnAction.enabled = false;
            return;
        }

        _BtnAction.enabled = true;
        _Icon.gameObject.SetActive(true);

        Sprite icon = SceneMainMN.instance._LibItem.GetItemIcon(_InvenSlot.ItemInfo.ItemId);
        if (icon != null)
        {
            _Icon.sprite = icon;
        }

        if (_InvenSlot.RareLv < 6) //일반(~6)
        {
            _ArrGroupStar[0].SetActive(true);

            for (int i = 0; i < _InvenSlot.RareLv; i++)
            {
                _RareLvStar[i].SetActive(true);
                _RareLvStar[i].GetComponent<Image>().color = SceneMainMN.instance._LibItem.GetItemNumberColor(_InvenSlot.ItemInfo.ItemId);
            }
        }
        else if (_InvenSlot.RareLv == 6) //Color
        {
            _ArrGroupStar[1].SetActive(true);
        }
        else if (_InvenSlot.RareLv == 7) //Hidden
        {
            _ArrGroupStar[2].SetActive(true);
        }
    }

    public void OnBtnClick()
    {
        ManagerGame.instance.AudioPlayOneShot(ManagerGame.instance._SoundEffects[0]);
        transform.gameObject.GetComponentInParent<PopupHeroWeapon>().ShowItemInfo(this);
    }
}
