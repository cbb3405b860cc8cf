/*
 * Runs the boss-result popup, which works like the defeat popup: Init picks the title text and
 * button layout from the scene that opened the boss fight, then starts a ten-second countdown that
 * returns the player there. The stored coroutine handle lets OnBtnMain stop the countdown before
 * leaving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupBossResult : MonoBehaviour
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

        // From main, the title uses the RESULT_INFO term and the main button sits alone, centred;
        // otherwise the title uses RESULT_INFO_2, the battle button shows, and the main button
        // moves to x -100.
        if (_CallScene.Equals(ManagerGame.SCENE_MAIN))
        {
            _TxtTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("POPUP/POPUP_BOSS_RESULT_INFO");
            _BtnBattle.SetActive(false);
            _RectBtnMain.localPosition = new Vector3(0f, -105f, 0f);
        }
        else
        {
            _TxtTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("POPUP/POPUP_BOSS_RESULT_INFO_2");
            _BtnBattle.SetActive(true);
            _RectBtnMain.localPosition = new Vector3(-100f, -105f, 0f);
        }

        _LoopSceneLoad = StartCoroutine(LoopSceneLoad());
    }

    IEnumerator LoopSceneLoad()
    {
        int maxSec = 10;    // 최대 대기 시간
        int nowSec = 0;     // 현재 대기 시간
        // The countdown text reuses the defeat popup's move terms and is filled with the seconds
        // left, 10 down to 1.
        string secInfo = I2.Loc.LocalizationManager.GetTermTranslation("POPUP/POPUP_BOSS_DEFEAT_MAIN_MOVE");
        if (_CallScene.Equals(ManagerGame.SCENE_BATTLE))
            secInfo = I2.Loc.LocalizationManager.GetTermTranslation("POPUP/POPUP_BOSS_DEFEAT_BATTLE_MOVE");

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

        // Main is recorded as the next scene, and the loading scene is loaded instead of main
        // itself.
        ManagerGame.instance.SetNextSceneName(ManagerGame.SCENE_MAIN);
        ManagerGame.instance.SceneLoad(ManagerGame.SCENE_LOADING);
    }

    public void OnBtnSceneBattle()
    {
        StageBossMN.instance.SceneBattle();
    }
}
