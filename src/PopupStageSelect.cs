/*
 * Runs the stage selection popup: it shows the chosen difficulty, unlocks act tabs and opens stage
 * buttons up to the player's progress. Init reads the maximum and current difficulty and the
 * highest cleared stage (parsed by DtoStage) from ManagerGame. It then unlocks tabs, and
 * InitChapterStage opens buttons for the act in _ActNo. Choosing a stage checks inventory room,
 * turns the button number into an act_level_stage string, stores it with the difficulty and loads
 * the loading scene headed for battle. SubPopupDiffLv saves a new difficulty and calls Init again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupStageSelect : MonoBehaviour
{
    #region CONFIG

    [Header("- CONFIG -")]
    public int _NowDiffLv = 1;
    public int _ActNo = 1;

    #endregion

    #region UI

    [Header("- UI -")]
    public Text         _TxtDiffLv;
    public Button[]     _ArrTabAct;

    #endregion

    #region CONTENT

    [Header("- CONTENT -")]
    public RectTransform _RectContent;

    #endregion

    #region SUB POPUP

    [Header("- SUB POPUP -")]
    public SubPopupDiffLv   _SubPopupDiffLv;

    #endregion

    #region INIT

    public void Init()
    {
        int maxDifficult = ManagerGame.instance.GetMaxPlayDiffLevel();
        int nowDifficult = ManagerGame.instance.GetNowPlayDiffLevel();

        _NowDiffLv = nowDifficult;
        _TxtDiffLv.text = _NowDiffLv.ToString();

        // TAB INIT
        for (int i = 0; i < _ArrTabAct.Length; i++)
        {
            // Every tab is first locked and greyed, then the branches below reopen some of them.
            _ArrTabAct[i].enabled = false;
            _ArrTabAct[i].GetComponent<Image>().color = Color.gray;
        }

        // Below the highest difficulty, every act is open. At the highest difficulty, only acts up
        // to the cleared progress open.
        if (nowDifficult < maxDifficult)
        {
            for (int i = 0; i < _ArrTabAct.Length; i++)
            {
                _ArrTabAct[i].enabled = true;
                _ArrTabAct[i].GetComponent<Image>().color = Color.white;
            }
        }
        else
        {
            string stageLv = ManagerGame.instance.GetMaxClearStage();
            DtoStage dtoStage = new DtoStage();
            dtoStage.SetStageFull(stageLv);

            if(maxDifficult == dtoStage.Difficult)
            {
                // Opens NowAct tabs; for example, NowAct 3 opens the first three tabs and selects
                // act 3. SelectTabAct indexes actNo - 1, so NowAct must be from 1 to the tab
                // count.
                for (int i = 0; i < dtoStage.NowAct; i++)
                {
                    _ArrTabAct[i].enabled = true;
                    _ArrTabAct[i].GetComponent<Image>().color = Color.white;
                }
                SelectTabAct(dtoStage.NowAct);
            }
            else
            {
                // The cleared stage belongs to another difficulty, so only the first tab opens,
                // and it is the one selected.
                for (int i = 0; i < 1; i++)
                {
                    _ArrTabAct[i].enabled = true;
                    _ArrTabAct[i].GetComponent<Image>().color = Color.white;
                }
                SelectTabAct(1);
            }
        }

        // SelectTabAct already calls this; on the below-maximum path this is the only refresh, and
        // _ActNo keeps its earlier value.
        InitChapterStage();
    }

    private void SelectTabAct(int actNo)
    {
        for (int i = 0; i < _ArrTabAct.Length; i++)
        {
            RectTransform txt = _ArrTabAct[i].GetComponentInChildren<Text>().rectTransform;
            // Resets every tab label's bottom offset to 0 so only the selected tab below is raised
            // by 20.
            txt.offsetMin = new Vector2(txt.offsetMin.x, 0);
        }

        RectTransform txt2 = _ArrTabAct[actNo - 1].GetComponentInChildren<Text>().rectTransform;
        txt2.offsetMin = new Vector2(txt2.offsetMin.x, 20);

        _ActNo = actNo;

        InitChapterStage();
    }

    private void InitChapterStage()
    {
        // 가장 높은 클리어 스테이지
        string maxClearStage = ManagerGame.instance.GetMaxClearStage();
        DtoStage maxDtoStage = new DtoStage();
        maxDtoStage.SetStageFull(maxClearStage);

        // 이전에 플레이한 스테이지
        string clearStage = ManagerGame.instance.GetClearStageLevel();
        DtoStage dtoStage = new DtoStage();
        dtoStage.SetStageFull(clearStage);

        // 난이도
        int maxDiffLv = ManagerGame.instance.GetMaxPlayDiffLevel();
        int nowDiffLv = ManagerGame.instance.GetNowPlayDiffLevel();

        // The maximum difficulty is above the difficulty of the cleared stage, so that progress is
        // reset with SetStage(1, 1, 0) before buttons are opened.
        if (maxDiffLv > maxDtoStage.Difficult)
        {
            maxDtoStage.SetStage(1, 1, 0);
        }

        TagBtnStage[] arrTagBtnStage = transform.GetComponentsInChildren<TagBtnStage>();
        for (int i = 0; i < arrTagBtnStage.Length; i++)
        {
            // All buttons are locked first; only the branches below reopen them, so acts beyond
            // the current one stay fully locked.
            arrTagBtnStage[i].Init(false);
        }

        int stageNo = -1;
        if (dtoStage.NowLevel > 0 && nowDiffLv == dtoStage.Difficult)
        {
            // Flat index of the last played stage, used to mark it. Example: chapter 2, level 3,
            // MaxLevel 10 gives 13, and button index 13 is marked. It is kept only when the stage
            // was played on the current difficulty.
            stageNo = (dtoStage.NowChapter - 1) * dtoStage.MaxLevel + dtoStage.NowLevel;
        }

        // Earlier acts, or any act on a lower difficulty, open every button.
        if (_ActNo < maxDtoStage.NowAct || nowDiffLv < maxDiffLv)
        {
            for (int i = 0; i < arrTagBtnStage.Length; i++)
            {
                arrTagBtnStage[i].Init(true);
                if (i == stageNo)
                {
                    arrTagBtnStage[i].ShowStageNow();
                }
            }
        }
        else if (_ActNo == maxDtoStage.NowAct)
        {
            // On the current act, buttons 0 to stageNo2 open, capped at stageMax. Example: chapter
            // 2, level 3, MaxLevel 10 gives 13, so indices 0 to 13 open.
            int stageNo2 = (maxDtoStage.NowChapter - 1) * maxDtoStage.MaxLevel + maxDtoStage.NowLevel;
            int stageMax = maxDtoStage.MaxChapter * maxDtoStage.MaxLevel;
            for (int i = 0; i < stageNo2 + 1; i++)
            {
                if (i == stageMax) break;
                arrTagBtnStage[i].Init(true);
                if (i == stageNo)
                {
                    arrTagBtnStage[i].ShowStageNow();
                }
            }
        }
    }

    #endregion

    #region POPUP

    public void OpenPopup()
    {
        gameObject.SetActive(true);

        Init();
    }

    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }
    #endregion

    #region BTN ON CLICK

    public void OnBtnClose()
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);
        ClosePopup();
    }
    public void OnBtnAct(int act)
    {
        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);
        _ActNo = act;
        // The scroll content returns to the top when the act changes.
        Vector3 rectPosition = _RectContent.localPosition;
        rectPosition.y = 0;
        _RectContent.localPosition = rectPosition;
        SelectTabAct(_ActNo);
    }

    public void OnBtnSelectStage(int stage)
    {
        int maxInvenCnt = ManagerGame.instance.GetMaxInvenCnt();
        int maxWarInvenCnt = ManagerGame.instance.GetMaxWarInvenCnt();
        //인벤과 전쟁 인벤 중 큰것을 사용함. 
        if (maxWarInvenCnt > maxInvenCnt)
            maxInvenCnt = maxWarInvenCnt;
        int nowInvenCnt = 0;
        // Counts occupied slots (SlotNo above 0) over the larger capacity, but entry is refused
        // once the count reaches the normal inventory capacity.
        for (int i = 1; i <= maxInvenCnt; i++)
        {
            if (ManagerGame.instance.GetInvenItemSlot(i).SlotNo > 0)
            {
                nowInvenCnt++;
            }
        }
        if (nowInvenCnt >= ManagerGame.instance.GetMaxInvenCnt())
        {
            ManageDialog.instance.DialogOk(I2.Loc.LocalizationManager.GetTermTranslation("DIALOG/DLG_MSG_INVEN_FULL"));
            return;
        }

        // Splits the 1-based button number into level and stage, with ten stages per level. For
        // example, 13 becomes level 2, stage 3, and 20 becomes level 2, stage 10.
        int level = stage / 10;
        int levelStage = stage % 10;
        if (levelStage > 0)
        {
            level++;
        }
        else
            levelStage = 10;

        EventManager.TriggerEvent(EventManager.KEY_SOUND_BTN_CLICK);

        // Example: act 1, button 13 gives "01_02_03".
        string strLevel = string.Format("{0:00}_{1:00}_{2:00}", _ActNo, level, (levelStage));
        ManagerGame.instance.SetLastPlayTime();
        ManagerGame.instance.SetNowPlayDiffLevel(_NowDiffLv);
        ManagerGame.instance.SetNowStageLevel(strLevel);
        ManagerGame.instance.SetNextSceneName(ManagerGame.SCENE_BATTLE);
        // The next scene name is set first, so the loading scene knows to continue to battle.
        ManagerGame.instance.SceneLoad(ManagerGame.SCENE_LOADING);
    }

    public void OnBtnOpenPopupDiffLv()
    {
        _SubPopupDiffLv.OpenPopup();
    }

    #endregion
}
