/*
 * Scene controller for the first test scene. It publishes itself as the static instance in Awake
 * so the hero can reach it, and points the main camera at the hero in Start. It also relays button
 * numbers to the hero, hands out HUD prefab clones and reloads the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Test01MN : MonoBehaviour
{
    public static Test01MN instance = null;

    //외부 설정
    public TstPlayer01 _Player;

    public GameObject _FP_HUD;

    void Awake()
    {
        // The last Test01MN to wake wins; other scripts should read instance only from Start
        // onward.
        instance = this;
    }

    void Start()
    {
        // Needs a CameraFollow on the main camera; the camera offset is taken from where the
        // camera and hero stand now.
        Camera.main.GetComponent<CameraFollow>().SetTarget(_Player.transform);
    }

    ///각버튼 이벤트
    ///1.IDLE
    ///2.MOVE
    ///3.ATTACK
    ///4.DIE
    public void OnBtnEvent(int no)
    {
        // Numbers outside 1 to 4 do nothing.
        switch (no)
        {
            case 1://IDLE
                _Player.ChangePlayerStatus(1);
                break;

            case 2://MOVE
                _Player.ChangePlayerStatus(2);
                break;

            case 3://Att
                _Player.ChangePlayerStatus(3);
                break;

            case 4://Die
                _Player.ChangePlayerStatus(4);
                break;
        }
    }


    /// <summary>
    /// HUD 가져오기
    /// </summary>
    /// <returns></returns>
    public GameObject Get_PF_HUD()
    {
        // Each call makes a new clone; the caller positions and parents it.
        return Instantiate<GameObject>(_FP_HUD);
    }


    /// <summary>
    /// 씬로드
    /// </summary>
    public void SceneLoad()
    {
        string sSceneName = "SceneTest01";

        // Reloads whatever scene is active, and Single mode replaces all loaded scenes.
        sSceneName = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(sSceneName, LoadSceneMode.Single);
    }
}
