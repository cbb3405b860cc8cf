/*
 * Shows a busy message under an animated row of dots. OpenPopup activates the object and starts
 * LoopMsg through Init, and ClosePopup stops the loop before hiding.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupProgress : MonoBehaviour {
    public Text _TxtMsg;

    private Coroutine _LoopMsg = null;

    void Init() {
        StartLoopMsg();
    }

    private void StartLoopMsg() {
        StopLoopMsg();
        _LoopMsg = StartCoroutine(LoopMsg());
    }

    private void StopLoopMsg() {
        if (_LoopMsg != null) {
            StopCoroutine(_LoopMsg);
        }

        _LoopMsg = null;
    }

    IEnumerator LoopMsg() {
        int cnt = 0;
        // The localized message is read once, when the loop starts.
        string msg = LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_API_PROGRESS");
        string temp = string.Empty;

        while (true) {
            // The dots grow from 1 to 7, one every 0.5 seconds. When cnt passes 6 the row resets
            // to one dot, so each cycle lasts 3.5 seconds.
            if (cnt > 6) {
                cnt = 0;
                temp = string.Empty;
            }

            temp += ".";
            cnt++;
            _TxtMsg.text = temp + "\n" + msg;
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void OpenPopup() {
        this.gameObject.SetActive(true);
        Init();
    }

    public void ClosePopup() {
        StopLoopMsg();
        this.gameObject.SetActive(false);
    }

    public void OnBtnClose() {
        // Closes without the click sound the other popups trigger.
        ClosePopup();
    }
}
