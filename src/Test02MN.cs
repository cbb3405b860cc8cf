/*
 * Scene controller for the second test scene, laid out like Test01MN. It sets the static instance
 * in Awake and hooks the camera to the hero in Start. It also passes button numbers 1 to 4 on to
 * the hero, clones the HUD prefab on request and reloads the active scene. It also carries a game
 * status field.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Test02MN : MonoBehaviour
{
    //미사용
    //게임 진행상태
    public enum GAME_STATUS
    {
        INIT,
        START,
        PLAY,
        PAUSE,
        RESUME,
        END
    }

    /// <summary>
    /// Assigned in Awake, so TstPlayer02 can use it from its FixedUpdate onward; a later Test02MN
    /// replaces it.
    /// </summary>
    public static Test02MN instance = null;

    //외부 설정
    public TstPlayer02 _Player;

    public GameObject _FP_HUD;

    //상태
    [HideInInspector]
    public GAME_STATUS _GAME_STATUS;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The main camera must carry a CameraFollow, which keeps its current distance to the hero
        // as the offset.
        Camera.main.GetComponent<CameraFollow>().SetTarget(_Player.transform);
    }

    ///각버튼 이벤트
    ///1.IDLE
    ///2.MOVE
    ///3.ATTACK
    ///4.DIE
    public void OnBtnEvent(int no)
    {
        // Any number other than 1 to 4 is ignored.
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
        // Returns a fresh clone per call, owned by the caller.
        return Instantiate<GameObject>(_FP_HUD);
    }


    /// <summary>
    /// 씬로드
    /// </summary>
    public void SceneLoad()
    {
        string sSceneName = "SceneTest01";

        // The active scene's name is what gets loaded, so this restarts the current scene.
        sSceneName = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(sSceneName, LoadSceneMode.Single);
    }
}
