/*
 * Lists the boss-summon tags. Opening the popup calls Init on every entry of _ArrTagBossCall.
 * Closing through the button first calls StopLoopCooltime on each entry, so their cooldown loops
 * end before the object is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//===============================================================
// PopupBossCall
//===============================================================
public class PopupBossCall : MonoBehaviour {
    // TAG : manager variable
    // ----------------------------------------
    [Header("- TAG -")]
    public TagBossCall[] _ArrTagBossCall = null;
    
    //===============================================================
    public void Init() {
        int max = _ArrTagBossCall.Length;
        for (int i = 0; i < max; i++) {
            _ArrTagBossCall[i].Init();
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
    /// <summary>
    /// Calling ClosePopup directly skips StopLoopCooltime; only this button path stops the tags'
    /// cooldown loops.
    /// </summary>
    public void OnBtnClose() {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);
        
        int max = _ArrTagBossCall.Length;
        for (int i = 0; i < max; i++) {
            // e/p
            // ----------------------------------------
            _ArrTagBossCall[i].StopLoopCooltime();
        }

        ClosePopup();
    }
}
