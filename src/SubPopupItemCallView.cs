/*
 * Reveals one newly drawn item. Opening hides the slot and spawns the effect prefab. After one
 * second, it shows the slot bound to inventory type 1 and the given slot number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SubPopupItemCallView : MonoBehaviour
{
    #region PREFAB

    [Header("- PREFAB -")]
    public TagInvenSlot _InvenSlot;
    public GameObject _PF_EFFECT;

    #endregion

    private int _SlotNo;

    public void Init()
    {
        _InvenSlot.gameObject.SetActive(false);
        // Spawned without a parent.
        Instantiate(_PF_EFFECT);
        StartCoroutine(LoopShowDetail());
    }

    private IEnumerator LoopShowDetail()
    {
        // Scaled-time wait, so the reveal is delayed while Time.timeScale is 0.
        yield return new WaitForSeconds(1.0f);
        _InvenSlot.gameObject.SetActive(true);
        _InvenSlot.Init(1, _SlotNo);
    }

    #region POPUP

    public void OpenPopup(int slotNo)
    {
        // Stored before Init because the delayed reveal reads it.
        _SlotNo = slotNo;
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

    #endregion
}
