/*
 * Full-inventory popup: opening it starts a ten-second countdown, refreshed once a second in real
 * time, that ends by loading the main scene; pressing the main button stops the countdown first so
 * only one load happens.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PopupInvenFull : MonoBehaviour
{
    [Header("- UI -")]
    public Text _TxtWaitCnt;

    private Coroutine _LoopSceneLoad;

    public void Init()
    {
        _LoopSceneLoad = StartCoroutine(LoopSceneLoad());
    }

    private IEnumerator LoopSceneLoad()
    {
        int maxSec = 10;
        int nowSec = 0;

        // The text counts 10 down to 1, and the load comes one second after the last value.
        while (nowSec < maxSec)
        {
            _TxtWaitCnt.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INVEN_FULL_SEC"), maxSec - nowSec);
            nowSec++;
            yield return new WaitForSecondsRealtime(1.0f);
        }

        OnBtnMain();
    }

    public void OpenPopup()
    {
        gameObject.SetActive(true);
        Init();
    }
    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }

    public void OnBtnMain()
    {
        if (_LoopSceneLoad != null)
        {
            StopCoroutine(_LoopSceneLoad);
        }

        ManagerGame.instance.SceneLoad(ManagerGame.SCENE_MAIN);
    }
}
