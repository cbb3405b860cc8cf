/*
 * Victory popup: OpenPopup stores the difficulty level and runs Init, which grants ruby, gold and
 * metal bonuses scaled by that level and shows them. Unless the max difficulty is cleared, Init
 * stores stage 01_01_01 as next and counts down to reloading the battle. Otherwise it hides the
 * next-play button and counts down to the main screen. Both buttons stop the running countdown
 * before changing scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PopupGameResult : MonoBehaviour
{
    [Header("- UI -")]
    public Text _TxtTitleGameResult;
    public Text _TxtBonusRuby;
    public Text _TxtBonusGold;
    public Text _TxtBonusMetal;
    public Text _TxtWaitCnt;
    public Button _BtnNextPlay;

    private Coroutine _LoopSceneLoad;

    [Header("- Config -")]
    public int _AutoMoveSec = 15;
    public int _BonusRuby = 1000;
    public long _BonusGold = 3000000;
    public long _BonusMetal = 5000;

    /// <summary>
    /// Set by OpenPopup just before Init reads it; level 1 yields the base bonuses unchanged.
    /// </summary>
    public int _BonusDiffLv = 1;

    public void Init()
    {
        // Cleared first so the stage level stays empty when the max-difficulty branch below stores
        // no next stage.
        ManagerGame.instance.SetNowStageLevel(string.Empty);

        int playDiffLv = ManagerGame.instance.GetLastPlayDiffLv();
        int playChapter = ManagerGame.instance.GetLastStagePlayTime();
        bool isClear = ManagerGame.instance.GetLastPlayResult();

        string sTxtResult = string.Empty;



        sTxtResult = I2.Loc.LocalizationManager.GetTermTranslation("TITLE/TITLE_GAME_CLEAR_YES");


        _TxtTitleGameResult.text = sTxtResult;

        // Each bonus grows by half its base per level above 1: level 3 gives 1000 + (int)(2 * 0.5
        // * 1000) = 2000 ruby and 3000000 + 3000000 = 6000000 gold, while level 2 gives 1500 ruby.
        int bonusRuby = _BonusRuby + (int)((_BonusDiffLv - 1) * 0.5f * _BonusRuby);
        long bonusGold = _BonusGold + (int)((_BonusDiffLv - 1) * 0.5f * _BonusGold);
        long bonusMetal = _BonusMetal + (int)((_BonusDiffLv - 1) * 0.5f * _BonusMetal);
        ManagerGame.instance.AddRuby(bonusRuby);
        ManagerGame.instance.AddGold(bonusGold);
        ManagerGame.instance.AddMetalCnt(bonusMetal);

        // Clearing the term keeps the Localize component from replacing the composed
        // label-plus-amount text with its term's translation.
        _TxtBonusRuby.GetComponent<I2.Loc.Localize>().Term = string.Empty;
        _TxtBonusRuby.text = I2.Loc.LocalizationManager.GetTermTranslation("TITLE/TITLE_RUBY") + "  " + bonusRuby;

        _TxtBonusGold.GetComponent<I2.Loc.Localize>().Term = string.Empty;
        _TxtBonusGold.text = I2.Loc.LocalizationManager.GetTermTranslation("TITLE/TITLE_GOLD") + "  " + bonusGold;

        _TxtBonusMetal.GetComponent<I2.Loc.Localize>().Term = string.Empty;
        _TxtBonusMetal.text = I2.Loc.LocalizationManager.GetTermTranslation("TITLE/TITLE_METAL") + "  " + bonusMetal;

        if (!ManagerGame.instance.GetIsMaxDiffClear())
        {
            // Formats to 01_01_01, so the next play always starts from chapter 1, level 1.
            string sNextStage = string.Format("{0:00}_{1:00}_{2:00}", 1, 1, 1);

            ManagerGame.instance.SetNowStageLevel(sNextStage);
            _LoopSceneLoad = StartCoroutine(LoopSceneReload());
            _BtnNextPlay.gameObject.SetActive(true);
        }
        else
        {
            _BtnNextPlay.gameObject.SetActive(false);
            _LoopSceneLoad = StartCoroutine(LoopSceneLoad());
        }
    }

    private IEnumerator LoopSceneReload()
    {
        int maxSec = _AutoMoveSec;
        int nowSec = 0;

        // Shows maxSec down to 1, once a second in real time so Time.timeScale does not slow it;
        // with _AutoMoveSec at 0 the popup moves on at once.
        while (nowSec < maxSec)
        {
            _TxtWaitCnt.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_NEXT_STAGE_PLAY"), maxSec - nowSec);
            nowSec++;
            yield return new WaitForSecondsRealtime(1.0f);
        }

        OnBtnNexDiffLvPlay();
    }

    private IEnumerator LoopSceneLoad()
    {
        int maxSec = _AutoMoveSec;
        int nowSec = 0;

        while (nowSec < maxSec)
        {
            _TxtWaitCnt.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INVEN_FULL_SEC"), maxSec - nowSec);
            nowSec++;
            yield return new WaitForSecondsRealtime(1.0f);
        }

        OnBtnMain();
    }

    public void OpenPopup(int bonusDiffLv)
    {
        _BonusDiffLv = bonusDiffLv;
        gameObject.SetActive(true);
        Init();
    }
    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }

    public void OnBtnNexDiffLvPlay()
    {
        // Stopping the countdown keeps it from starting a second scene load after a button press.
        if (_LoopSceneLoad != null)
        {
            StopCoroutine(_LoopSceneLoad);
        }

        SceneStageBattleMN.instance.SceneLoad();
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
