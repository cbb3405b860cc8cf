/*
 * Lets the player step a difficulty from 1 up to ManagerGame.MAX_DIFF_LV and shows a lock icon on
 * levels above the highest one reached. Closing saves the level only when it is not locked, then
 * calls Init on the parent PopupStageSelect so that it redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubPopupDiffLv : MonoBehaviour
{
    #region CONFIG

    [Header("- CONFIG -")]
    public int _NowDiffLv = 0;

    #endregion

    #region UI

    [Header("- UI -")]
    public Text _TxtDiffLv;
    public GameObject _IconLock;

    #endregion

    #region INIT

    public void Init()
    {
        _NowDiffLv = ManagerGame.instance.GetNowPlayDiffLevel();
        UiUpdateDiffLv();
    }

    private void UiUpdateDiffLv()
    {
        _IconLock.SetActive(false);

        int maxDiffLv = ManagerGame.instance.GetMaxPlayDiffLevel();
        // Locked levels can be browsed, but OnBtnClose does not save them.
        if (_NowDiffLv > maxDiffLv)
        {
            _IconLock.SetActive(true);
        }

        _TxtDiffLv.text = _NowDiffLv.ToString();
    }

    #endregion

    #region BTN ON CLICK

    public void OnBtnPrevDiffLv()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        // Stops at 1; the upper limit is checked in OnBtnNextDiffLv.
        if (_NowDiffLv > 1)
        {
            _NowDiffLv--;
            UiUpdateDiffLv();
        }
    }
    public void OnBtnNextDiffLv()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        if (_NowDiffLv < ManagerGame.instance.MAX_DIFF_LV)
        {
            _NowDiffLv++;
            UiUpdateDiffLv();
        }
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

    #region 

    public void OnBtnClose()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        int maxDiffLv = ManagerGame.instance.GetMaxPlayDiffLevel();
        if (_NowDiffLv <= maxDiffLv)
        {
            ManagerGame.instance.SetNowPlayDiffLevel(_NowDiffLv);
        }
        // This popup must sit under a PopupStageSelect. The refresh runs even if nothing was
        // saved.
        GetComponentInParent<PopupStageSelect>().Init();

        ClosePopup();
    }

    #endregion
}
