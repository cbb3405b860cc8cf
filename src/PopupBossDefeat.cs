/*
 * Runs the boss-defeat popup: it lays out the buttons for whichever scene opened the boss fight
 * and, after a ten-second countdown, sends the player back there. OpenPopup activates the object
 * before calling Init, because a coroutine can only start on an active object. Init stores the
 * calling scene in _CallScene, which the countdown and the buttons later read, and keeps the
 * coroutine handle so OnBtnMain can stop it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupBossDefeat : MonoBehaviour
{
    [Header("- UI -")]
    public Text _TxtTitle;
    public Text _TxtWaitCnt;
    public RectTransform _RectBtnMain;
    public GameObject _BtnBattle;

    Coroutine _LoopSceneLoad;

    string _CallScene = string.Empty;
    
    public void Init()
    {
        _CallScene = ManagerGame.instance.GetBossCallScene();

        Debug.Log("1:" + _RectBtnMain.localPosition);

        // From main, only the main button shows, centred at x 0; from any other scene the battle
        // button shows and the main button moves to x -100 beside it.
        if (_CallScene.Equals(ManagerGame.SCENE_MAIN))
        {
            _BtnBattle.SetActive(false);
            _RectBtnMain.localPosition = new Vector3(0f, -105f, 0f);

        }
        else
        {
            _BtnBattle.SetActive(true);
            _RectBtnMain.localPosition = new Vector3(-100f, -105f, 0f);
        }

        Debug.Log("2:" + _RectBtnMain.localPosition);

        _LoopSceneLoad = StartCoroutine(LoopSceneLoad());
    }

    IEnumerator LoopSceneLoad()
    {
        int maxSec = 10;    // 최대 대기 시간
        int nowSec = 0;     // 현재 대기 시간
        string secInfo = I2.Loc.LocalizationManager.GetTermTranslation("POPUP/POPUP_BOSS_DEFEAT_MAIN_MOVE");
        if (_CallScene.Equals(ManagerGame.SCENE_BATTLE))
            secInfo = I2.Loc.LocalizationManager.GetTermTranslation("POPUP/POPUP_BOSS_DEFEAT_BATTLE_MOVE");

        // Shows 10 down to 1, each for one real second, so the countdown keeps running even at
        // time scale 0; the loop ends once nowSec reaches 10.
        while (nowSec < maxSec)
        {
            _TxtWaitCnt.text = string.Format(secInfo, maxSec - nowSec);
            nowSec++;
            yield return new WaitForSecondsRealtime(1f);
        }

        if (_CallScene.Equals(ManagerGame.SCENE_MAIN))
        {
            OnBtnMain();
        }
        else
        {
            OnBtnSceneBattle();
        }
    }

    public void OpenPopup()
    {
        this.gameObject.SetActive(true);
        Init();
    }

    public void ClosePopup()
    {
        this.gameObject.SetActive(false);
    }

    public void OnBtnMain()
    {
        if (_LoopSceneLoad != null)
            StopCoroutine(_LoopSceneLoad);

        ManagerGame.instance.SceneLoad(ManagerGame.SCENE_MAIN);
    }

    public void OnBtnSceneBattle()
    {
        StageBossMN.instance.SceneBattle();
    }
}
