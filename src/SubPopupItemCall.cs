/*
 * Shows newly drawn items in a fixed set of slots and can break down the low-rarity ones into
 * metal. Init hides all slots and resets the fill counter, and each AddInvenSlot call fills the
 * next slot. ItemAutoDestroy converts the shown items whose rarity is at or below the saved
 * destroy option into metal, clears their inventory slots and reports the total.
 */
using UnityEngine;

public class SubPopupItemCall : MonoBehaviour
{
    #region CONFIG

    [Header("- CONFIG -")]
    public int _OrderNo = 0;

    #endregion

    #region TAG INVEN SLOT

    [Header("- TAG INVEN SLOT -")]
    public TagInvenSlot2[]   _ArrInvenSlot;

    #endregion

    #region INIT
    public void Init()
    {
        _OrderNo = 0;
        for (int i = 0; i < _ArrInvenSlot.Length; i++)
        {
            _ArrInvenSlot[i].gameObject.SetActive(false);
        }
    }

    public void AddInvenSlot(int slotNo)
    {
        // Items beyond the number of slots are not shown.
        if (_OrderNo >= _ArrInvenSlot.Length) return;

        _ArrInvenSlot[_OrderNo].gameObject.SetActive(true);
        _ArrInvenSlot[_OrderNo].Init(slotNo);
        _OrderNo++;
    }
    #endregion

    #region FUNCTION

    public void ItemAutoDestroy()
    {
        int cnt = 0;
        int itemDestroyOption = ManagerGame.instance.GetItemDestroyOption();
        for (int i = 0; i < _OrderNo; i++)
        {
            // Rarity at or below the option is broken down: its metal is added, the inventory slot
            // is set to null and the amount adds to the total in the dialog.
            if (_ArrInvenSlot[i]._InvenSlot.RareLv <= itemDestroyOption)
            {
                int metalCnt = SceneMainMN.instance._LibItem.GetDismantleMetalCnt(_ArrInvenSlot[i]._InvenSlot.RareLv, _ArrInvenSlot[i]._InvenSlot.RareLv);

                cnt += metalCnt;
                ManagerGame.instance.AddMetalCnt(metalCnt);
                ManagerGame.instance.SetInvenItemSlot(_ArrInvenSlot[i]._SlotNo, null);
            }
        }
        string msg = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_ITEM_DISMANTLE_COMPLETE_1"), cnt);
        ManageDialog.instance.DialogOk(msg);
    }

    #endregion

    #region POPUP

    public void OpenPopup()
    {
        gameObject.SetActive(true);
        Init();
    }

    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }

    #endregion
}
