/*
 * Sets a stage button's interactive state, showing the lock icon when it is disabled; the
 * current-stage marker appears only when ShowStageNow is called after Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class TagBtnStage : MonoBehaviour
{
    [Header("- UI -")]
    public Button _Btn;
    public Image _IconLock;
    public Image _IconNow;

    //// UI Immediately update
    public void Init(bool isEnable)
    {
        _Btn.enabled = isEnable;
        _IconLock.gameObject.SetActive(!isEnable);
        _IconNow.gameObject.SetActive(false);
    }

    //// UI Immediately update
    public void ShowStageNow()
    {
        _IconNow.gameObject.SetActive(true);
    }

}
