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
        Time.timeScale = 1.0f;
        LocalizationManager.CurrentLanguageCode = Utils.ToCountryCode(Application.systemLanguage);

        Start_LoopGenItem();
        Invoke("SceneMoveMain", 4.0f);

    }

    // Update is called once per frame
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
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

        ManagerGame.instance.SetNextSceneName(ManagerGame.SCENE_MAIN);
        ManagerGame.instance.SceneLoad(ManagerGame.SCENE_LOADING);
    }

    // ##### Event Start ##### //
    string GetRandomItemId()
    {
        string r_Id = string.Empty;
        string _Id = string.Empty;

        int random_item_type = UnityEngine.Random.Range(0, 8);
        
        int random_item_id_max = 20;
        if (random_item_type == 1)
        {
            random_item_id_max = 18;
        }
        int random_item_id = UnityEngine.Random.Range(1, random_item_id_max + 1);

        switch (random_item_type)
        {
            case 0: _Id = "W_S_01"; break;
            case 1: _Id = "W_M_01"; break;
            case 2: _Id = "W_A_01"; break;
            case 3: _Id = "D_C_01"; break;
            case 4: _Id = "D_C_02"; break;
            case 5: _Id = "D_C_03"; break;
            case 6: _Id = "D_C_04"; break;
            default: _Id = "D_C_05"; break;
        }

        r_Id = string.Format("{0}_{1:1000}", _Id, random_item_id);

        return r_Id;
    }

    // ##### Call BackStart ##### //
    public void OnGameExitYes()
    {
        Application.Quit();
    }

}
