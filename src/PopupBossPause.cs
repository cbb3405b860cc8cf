/*
 * Pause popup for the boss fight: Init sizes the background and shows the battle button only when
 * the fight was not opened from the main scene, and every other button hands off to StageBossMN.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupBossPause : MonoBehaviour
{
    [Header("- BUTTON =")]
    public RectTransform _BgRectTransform;
    public GameObject _BtnBattle;

    public void Init()
    {
        string curScn = ManagerGame.instance.GetBossCallScene();

        // From main, the background is 300 by 200 with the battle button hidden; otherwise it
        // grows to 300 by 300 to fit that button.
        if (curScn.Equals(ManagerGame.SCENE_MAIN))
        {
            _BgRectTransform.sizeDelta = new Vector2(300f, 200f);
            _BtnBattle.SetActive(false);
        }
        else
        {
            _BgRectTransform.sizeDelta = new Vector2(300f, 300f);
            _BtnBattle.SetActive(true);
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

    public void OnBtnClose()
    {
        ClosePopup();
    }

    public void OnBtnResume()
    {
        ClosePopup();
        StageBossMN.instance.Game_Resume();
    }

    public void OnBtnSceneMain()
    {
        StageBossMN.instance.SceneMain();
    }

    public void OnBtnSceneBattle()
    {
        StageBossMN.instance.SceneBattle();
    }
}
