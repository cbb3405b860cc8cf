/*
 * Shows one option of an item and lets the player replace its id with one of three fixed ids.
 * OpenPopup stores the armor type, option id and value, then shows the localized name with the
 * value. Choosing an option writes the new id into the slot held by _PopupItemInfo and saves the
 * slot, either to the inventory or to the current hero's equipment. It then refreshes the slot tag
 * and item info and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubPopupItemAttrChange : MonoBehaviour
{
    #region UI

    [Header("- UI -")]
    public Text _TxtAttrinfo;

    #endregion

    #region SUB POPUP

    public SubPopupItemInfo _PopupItemInfo;

    #endregion

    /// <summary>
    /// Picks the option field written: 1 writes AttrId2, 2 writes AttrId1, and any other value
    /// leaves the item unchanged but still saves it.
    /// </summary>
    private int _ArmorType = 1;
    private string _AttrId = string.Empty;
    private string _AttrValue = string.Empty;

    public void Init()
    {
        _TxtAttrinfo.text = I2.Loc.LocalizationManager.GetTermTranslation("ITEM_ATTR/" + _AttrId) + "   " + _AttrValue;
    }

    #region POPUP

    public void OpenPopup(int armorType, string attrId, string attrValue)
    {
        _ArmorType = armorType;
        _AttrId = attrId;
        _AttrValue = attrValue;

        gameObject.SetActive(true);

        Init();
    }

    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }
    #endregion

    #region BTN ON CLICK

    public void OnBtnClose()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);
        ClosePopup();
    }

    public void OnBtnAttrChange(int type)
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        string[] arrAttrId = new string[] { "ATTR_001", "ATTR_002", "ATTR_003" };
        // Button type 1 to 3 maps to the three ids; any other value throws
        // IndexOutOfRangeException. _AttrValue is left as it was.
        _AttrId = arrAttrId[type - 1];

        if (_ArmorType == 1)
        {
            _PopupItemInfo._InvenSlot.ItemInfo.AttrId2 = _AttrId;
        }
        else if (_ArmorType == 2)
        {
            _PopupItemInfo._InvenSlot.ItemInfo.AttrId1 = _AttrId;
        }

        // InvenType 1 is saved as an inventory slot. Any other type is saved as a hero slot, using
        // the hero type from the parent PopupHeroInfo's weapon popup.
        if (_PopupItemInfo._InvenSlot.InvenType == 1)
        {
            ManagerGame.instance.SetInvenItemSlot(_PopupItemInfo._InvenSlot.SlotNo, _PopupItemInfo._InvenSlot);
        }
        else
        {
            int heroType = transform.GetComponentInParent<PopupHeroInfo>()._PopupHeroWeapon._HeroType;
            ManagerGame.instance.SetHeroItemSlot(heroType, _PopupItemInfo._InvenSlot.SlotNo, _PopupItemInfo._InvenSlot);
        }

        _PopupItemInfo._TagSlot.Init(_PopupItemInfo._InvenSlot.InvenType, _PopupItemInfo._InvenSlot.SlotNo);
        _PopupItemInfo.Init();

        ClosePopup();
    }

    #endregion

}
