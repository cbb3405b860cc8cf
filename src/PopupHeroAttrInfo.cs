/*
 * Shows hero attribute info; Init is empty, so open and close only toggle the object, and the
 * close button plays the click sound first.
 */
using UnityEngine;
using UnityEngine.UI;

//===============================================================
// PopupHeroAttrInfo
//===============================================================
public class PopupHeroAttrInfo : MonoBehaviour {
    //===============================================================
    public void Init() {
    }

    //===============================================================
    // OPEN/CLOSE
    //===============================================================
    public void OpenPopup() {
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
}
