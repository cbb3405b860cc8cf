/*
 * Fills a scroll list with one tag for each item in SceneMainMN's item library, except items whose
 * id contains _60. OpenPopup activates the object and calls Init, which clears old tags, pins the
 * content rect to its parent's bottom edge and restarts the LoopGenTag coroutine. ClosePopup stops
 * it and clears the handle.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupItemList : MonoBehaviour {
    [Header("- CONFIG -")]
    public GameObject _Contents;

    [Header("- PREFAB -")]
    public GameObject _PF_TAG;

    private Coroutine _LoopGenTag = null;

    public void Init() {
        if(_Contents.transform.childCount > 0) {
            // Children are destroyed from last to first. Destroy takes effect at the end of the
            // frame, so the old tags still exist when the first new tag is created this frame.
            for (int i = _Contents.transform.childCount - 1; i >= 0; i--) {
                Destroy(_Contents.transform.GetChild(i).gameObject);
            }
        }

        RectTransform contentTransform = _Contents.GetComponent<RectTransform>();
        // Re-anchors the content to the parent's bottom edge with zero inset, keeping its current
        // height.
        contentTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, contentTransform.rect.height);

        StartLoopGenTag();
    }
    private void StartLoopGenTag() {
        // Stopping first keeps a reopen from running two generators at once.
        StopLoopGenTag();
        _LoopGenTag = StartCoroutine(LoopGenTag());
    }

    private void StopLoopGenTag() {
        if (_LoopGenTag != null) {
            StopCoroutine(_LoopGenTag);
        }

        _LoopGenTag = null;
    }

    IEnumerator LoopGenTag() {
        Dictionary<string, DtoItem> itemData = SceneMainMN.instance._LibItem._Data;

        foreach (KeyValuePair<string, DtoItem> kv in itemData) {
            // Items whose ItemId contains _60 get no tag, but the loop still waits after them.
            if(kv.Value.ItemId.IndexOf("_60") > -1) {
                // 복수형 아이템은 보여주지 않음
            }
            else {
                GameObject objTag = Instantiate(_PF_TAG);
                objTag.transform.SetParent(_Contents.transform);
                objTag.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                objTag.transform.localPosition = new Vector3(0.0f, 0.0f,0.0f);
                // SendMessage invokes Init with the item id on the tag's components.
                objTag.SendMessage("Init", kv.Value.ItemId);
            }

            // A 0.001 second realtime wait yields at least one frame, so tags appear about one per
            // frame regardless of Time.timeScale.
            yield return new WaitForSecondsRealtime(0.001f);
        }
    }

    public void OpenPopup() {
        this.gameObject.SetActive(true);
        Init();
    }

    public void ClosePopup() {
        StopLoopGenTag();
        this.gameObject.SetActive(false);
    }

    public void OnBtnClose() {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);
        ClosePopup();
    }
}
