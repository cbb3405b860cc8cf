/*
 * Runs a test battle scene: it points the camera at the player, steps through a simple game-status
 * sequence and keeps enemy waves coming. Start chains Game_Init, Game_Start and Game_Play;
 * Game_Start raises KEY_ENEMY_GENERATE, which EnemyGen03MN answers by spawning under GROUP_ENEMY,
 * and starts a once-per-second check that raises it again whenever _IsWar is set and that group
 * has no children. Enemy deaths reported on KEY_ENEMY_DIE_CHECK add each enemy's gold to _Gold,
 * and EnemyGen03MN reads _Stage and _LibEnemy from the static instance to choose what to spawn.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneTest03MN : MonoBehaviour {
    public static SceneTest03MN instance = null;
    public enum GAME_STATUS
    {
        INIT = 00,
        START = 01,
        PLAY = 02,
        PAUSE = 03,
        RESUME = 04,
        END = 05
    }
    [Header("- Common -")]
    public long _Gold = 0;
    public int _ChestCnt = 0;
    [Header("- Cameara Follow Player -")]
    public TestPlayer03 _Player = null;
    [Header("- Prefab -")]
    public GameObject _FP_HUD = null;
    [Header("- Stage -")]
    public LibEnemy _LibEnemy = null;
    /// <summary>
    /// Read by EnemyGen03MN for act, chapter, level, their maximums and difficulty.
    /// </summary>
    public DtoStage _Stage = new DtoStage();

    [HideInInspector]
    public GAME_STATUS _GAME_STATUS;
    /// <summary>
    /// Nothing in this class sets it true; the war check clears it when it asks for a new wave.
    /// </summary>
    public bool _IsWar = false;
    private Coroutine _LoopWarCheck = null;
    private GameObject _GroupEnemy = null;

    void Awake()
    {
        instance = this;
        _GroupEnemy = GameObject.Find("GROUP_ENEMY");
        EventManager.StartListeningPm1(EventManager.KEY_ENEMY_DIE_CHECK, OnEventCheckEnemyKill);
    }
    void OnDestroy()
    {
        try { EventManager.StopListeningPm1(EventManager.KEY_ENEMY_DIE_CHECK, OnEventCheckEnemyKill); } catch { }
    }

    void Start()
    {
        // Requires the main camera to carry a CameraFollow component.
        Camera.main.GetComponent<CameraFollow>().SetTarget(_Player.transform);
        Game_Init();
    }
    private void Game_Init()
    {
        _GAME_STATUS = GAME_STATUS.INIT;
        Game_Start();
    }
    private void Game_Start()
    {
        _GAME_STATUS = GAME_STATUS.START;
        EventManager.TriggerEvent(EventManager.KEY_ENEMY_GENERATE);
        StartLoopWarCheck();
        Game_Play();
    }
    private void Game_Play()
    {
        _GAME_STATUS = GAME_STATUS.PLAY;
    }
    public void Game_Pause()
    {
        _GAME_STATUS = GAME_STATUS.PAUSE;
    }
    public void Game_Resume()
    {
        // RESUME passes straight through to PLAY.
        _GAME_STATUS = GAME_STATUS.RESUME;
        Game_Play();
    }
    private void Game_End()
    {
        _GAME_STATUS = GAME_STATUS.END;
    }


    private void StartLoopWarCheck()
    {
        StopLoopWarCheck();
        _LoopWarCheck = StartCoroutine(LoopWarCheck());
    }
    private void StopLoopWarCheck()
    {
        if (_LoopWarCheck != null) StopCoroutine(_LoopWarCheck);
        _LoopWarCheck = null;
    }
    private IEnumerator LoopWarCheck()
    {
        while (true)
        {
            // Both conditions must hold, so an empty group alone triggers no wave; clearing _IsWar
            // means one new wave per time the flag is set.
            if (_IsWar && _GroupEnemy.transform.childCount == 0)
            {
                _IsWar = false;
                EventManager.TriggerEvent(EventManager.KEY_ENEMY_GENERATE);
            }
            // Runs on scaled time, so a changed timeScale changes how often the check runs.
            yield return new WaitForSeconds(1f);
        }
    }
    public void OnBtnEvent(int no)
    {
        // Values 1 to 4 map to the same player status; any other value does nothing.
        switch (no)
        {
            case 1:
                _Player.ChangePlayerStatus(1);
                break;
            case 2:
                _Player.ChangePlayerStatus(2);
                break;
            case 3:
                _Player.ChangePlayerStatus(3);
                break;
            case 4:
                _Player.ChangePlayerStatus(4);
                break;
        }
    }

    public GameObject Get_PF_HUD()
    {
        // Each call creates a new HUD instance and hands it to the caller.
        return Instantiate(_FP_HUD);
    }

    public void SceneLoad()
    {
        var sceneName = "SceneTest01";
        // Overwrites the default name, so the currently active scene is the one reloaded.
        sceneName = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
    }


    public void OnEventCheckEnemyKill(object param)
    {
        DtoEnemy enemy = (DtoEnemy)param;
        // Gold accumulates for the life of the scene; nothing here resets it.
        _Gold += enemy._EnemyGold;

    }
}
