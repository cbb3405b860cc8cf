/*
 * Hero-defeat popup: Init starts a ten-second countdown and computes a fallback stage one chapter
 * back at level 1, naming it in the message. When the countdown ends or the battle button is
 * pressed, that stage is stored and the active scene reloads; the main button loads the main scene
 * instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PopupHeroDead : MonoBehaviour
{
    [Header("- UI -")]
    public Text _TxtInfoStage;
    public Text _TxtWaitCnt;

    private Coroutine _LoopSceneLoad;

    private string _MoveStage = string.Empty;

    public void Init()
    {
        // The countdown reads _MoveStage only when it ends, so starting it before _MoveStage is
        // set below still works.
        _LoopSceneLoad = StartCoroutine(LoopSceneLoad());

        string nowStage = ManagerGame.instance.GetNowStageLevel();

        DtoStage dtoStage = new DtoStage(nowStage);
        // Chapter 3 becomes chapter 2 level 1; chapter 1 drops to 0 and is clamped back to 1.
        dtoStage.NowChapter--;
        dtoStage.NowLevel = 1;
        if (dtoStage.NowChapter <= 0)
        {
            dtoStage.NowChapter = 1;
        }

        _MoveStage = dtoStage.GetStage();

        _TxtInfoStage.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("POPUP/POPUP_BATTLE_HERO_DEAD"), _MoveStage);
    }

    private IEnumerator LoopSceneLoad()
    {
        int maxSec = 10;
        int nowSec = 0;

        while (nowSec < maxSec)
        {
            _TxtWaitCnt.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("POPUP/POPUP_BATTLE_HERO_DEAD_SEC"), maxSec - nowSec);
            nowSec++;
            yield return new WaitForSecondsRealtime(1.0f);
        }

        OnBtnBattle();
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

    public void OnBtnBattle()
    {
        if (_LoopSceneLoad != null)
        {
            StopCoroutine(_LoopSceneLoad);
        }
        ManagerGame.instance.SetNowStageLevel(_MoveStage);
        // Reloading the active scene by name in Single mode restarts the battle with the stage
        // just stored.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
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
