/*
 * Runs the intro scene. It sets the language from the system language and spawns random falling
 * items every 0.2 seconds. After 4 seconds it stops spawning and routes to the main scene through
 * the loading scene. On Android, Escape opens a yes/no quit dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class SceneIntroMN : MonoBehaviour
{
    [Header("- PF -")]
    public GameObject _PF_ITEM;

    [Header("- CONFIG -")]
    public Vector2 _PosItemGenYZ = new Vector2(0.0f, 0.0f);

    private Coroutine _LoopGenItem;

    // Use this for initialization
    void Start()
    {
        // Time scale is reset to 1 so the spawn waits and the delayed scene change run at normal
        // speed.
        Time.timeScale = 1.0f;
        LocalizationManager.CurrentLanguageCode = Utils.ToCountryCode(Application.systemLanguage);

        Start_LoopGenItem();
        // Stopping the item loop here keeps the coroutine from spawning into a scene that is being
        // unloaded.
        Invoke("SceneMoveMain", 4.0f);

    }

    // Update is called once per frame
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Each Escape press opens a new dialog. Only the Yes listener is wired, and it quits
            // the application.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                string msg_key = "DIALOG/DLG_MSG_QUIT";

                //확인 버튼
                Button.ButtonClickedEvent e1 = new Button.ButtonClickedEvent();
                e1.AddListener(() =>
                {
                    OnGameExitYes();
                });
                string r_msg = LocalizationManager.GetTermTranslation(msg_key);
                ManageDialog.instance.DialogYesNo(r_msg, e1);
            }
        }
    }



    // ##### Logic Start ##### //
    private void Start_LoopGenItem()
    {
        // Any running loop is stopped first, so at most one spawn coroutine exists and
        // _LoopGenItem always refers to it.
        Stop_LoopGenItem();
        _LoopGenItem = StartCoroutine(LoopGenItem());
    }

    private void Stop_LoopGenItem()
    {
        if (_LoopGenItem != null) StopCoroutine(_LoopGenItem);
        _LoopGenItem = null;
    }
    // ##### Logic End ##### //



    // ##### Coroutine Start ##### //
    IEnumerator LoopGenItem()
    {
        for (; ; )
        {
            GameObject objItem = GameObject.Instantiate(_PF_ITEM, Vector3.one, Quaternion.identity);
            // X is random in -15 to 7, and Y and Z come from _PosItemGenYZ.x and .y.
            objItem.transform.position = new Vector3(UnityEngine.Random.Range(-15.0f, 7.0f), _PosItemGenYZ.x, _PosItemGenYZ.y);
            objItem.SendMessage("Init", GetRandomItemId());

            yield return new WaitForSeconds(0.2f);
        }
    }
    // ##### Coroutine End ##### //


    // ##### Event Start ##### //
    void SceneMoveMain()
    {
        Stop_LoopGenItem();

        // The main scene is stored as the next scene before the loading scene is opened, because
        // the loading scene reads it back from ManagerGame.
        ManagerGame.instance.SetNextSceneName(ManagerGame.SCENE_MAIN);
        ManagerGame.instance.SceneLoad(ManagerGame.SCENE_LOADING);
    }

    // ##### Event Start ##### //
    string GetRandomItemId()
    {
        string itemTypeCode = string.Empty;

        // The integer Range excludes its maximum, so itemIndex is 0 to 7, and index 7 falls to the
        // default case.
        int itemIndex = UnityEngine.Random.Range(0, 8);
        
        int maxLevel = 20;
        if (itemIndex == 1)
        {
            // Index 1, the W_M_01 type, is capped at level 18; all other types allow levels 1 to
            // 20.
            maxLevel = 18;
        }
        int levelId = UnityEngine.Random.Range(1, maxLevel + 1);

        switch (itemIndex)
        {
            case 0: itemTypeCode = "W_S_01"; break;
            case 1: itemTypeCode = "W_M_01"; break;
            case 2: itemTypeCode = "W_A_01"; break;
            case 3: itemTypeCode = "D_C_01"; break;
            case 4: itemTypeCode = "D_C_02"; break;
            case 5: itemTypeCode = "D_C_03"; break;
            case 6: itemTypeCode = "D_C_04"; break;
            default: itemTypeCode = "D_C_05"; break;
        }

        // In the custom format "1000" the leading 1 is literal and the zeros pad to three digits,
        // so type W_S_01 at level 5 gives "W_S_01_1005".
        return string.Format("{0}_{1:1000}", itemTypeCode, levelId);
    }

    // ##### Call BackStart ##### //
    public void OnGameExitYes()
    {
        Application.Quit();
    }

}
