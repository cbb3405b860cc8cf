/*
 * Shows the building list. On each open it finds every TagBuild under this object and calls Init
 * on it, so the entries refresh whenever the popup appears.
 */
using UnityEngine;
using UnityEngine.UI;

//===============================================================
// PopupBuild
//===============================================================
public class PopupBuild : MonoBehaviour {
    //===============================================================
    void Init() {
        // GetComponentsInChildren without an argument skips inactive children, so a deactivated
        // TagBuild is not refreshed here.
        TagBuild[] arrTagBuild = GetComponentsInChildren<TagBuild>();
        int max = arrTagBuild.Length;
        for (int i = 0; i < max; i++) {
            arrTagBuild[i].Init();
        }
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
