/*
 * Steps through help pages, each one a GameObject in _ArrGroup. Init hides the groups, shows the
 * one for _PageNo and writes "page/total". OpenPopup sets the start page, and the prev and next
 * buttons move it within 1 to the array length before redrawing.
 */
using UnityEngine;
using UnityEngine.UI;

//===============================================================
// PopupHelp
//===============================================================
public class PopupHelp : MonoBehaviour {
    // UI : manager variable
    // ----------------------------------------
    [Header("- UI -")]
    public Text _TxtPage = null;

    public GameObject[] _ArrGroup = null;

    // config
    // ----------------------------------------
    [Header("- CONFIG -")]
    public int _PageNo = 1;

    //===============================================================
    public void Init() {
        // Opening the popup or turning a page records through ManagerGame that the help was
        // viewed.
        ManagerGame.instance.SetIsTutorialView(true);

        for (int i = 0; i < _ArrGroup.Length; i++) {
            _ArrGroup[i].SetActive(false);
        }

        // _PageNo is 1-based, so page 1 maps to index 0.
        _ArrGroup[_PageNo - 1].SetActive(true);

        // With three groups, page 2 shows "2/3".
        _TxtPage.text = _PageNo + "/" + _ArrGroup.Length;
    }

    //===============================================================
    // OPEN/CLOSE
    //===============================================================
    public void OpenPopup(int pageNo = 1) {
        _PageNo = pageNo;
        gameObject.SetActive(true);
        Init();
    }
    public void ClosePopup() {
        gameObject.SetActive(false);
    }
    public void OnBtnClose() {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);
        ClosePopup();
    }

    //===============================================================
    // BTN EVENT
    //===============================================================
    public void OnBtnPrevPage() {
        // On page 1, prev leaves the page unchanged, but Init still redraws it.
        if (_PageNo > 1) {
            _PageNo--;
        }
        Init();
    }
    public void OnBtnNextPage() {
        if (_PageNo < _ArrGroup.Length) {
            _PageNo++;
        }
        Init();
    }
}
