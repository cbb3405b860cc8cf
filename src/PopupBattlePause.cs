/*
 * Pause popup for battle: Resume hides it and calls Game_Resume on the battle manager, while the
 * main-screen button leaves through the manager without hiding the popup first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopupBattlePause : MonoBehaviour
{
    public void Init()
    {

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
    public void OnBtnClose()
    {
        ClosePopup();
    }
    public void OnBtnResume()
    {
        ClosePopup();

        // 일단다시  process 시작
        SceneStageBattleMN.instance.Game_Resume();
    }
    public void OnBtnSceneMain()
    {
        SceneStageBattleMN.instance.SceneMain();
    }

}
