/*
 * Shows the mission list. The TagMission entries under it refresh themselves when they are
 * enabled, so Init is empty and open and close only toggle the object.
 */
using UnityEngine;
using UnityEngine.UI;

//===============================================================
// PopupMission
//===============================================================
public class PopupMission : MonoBehaviour {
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
