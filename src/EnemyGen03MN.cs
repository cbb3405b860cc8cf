/*
 * Spawns enemies for a test battle scene ahead of the main camera. Awake registers
 * StartLoopEnemyGen on KEY_ENEMY_GENERATE, which SceneTest03MN raises from its Start and again
 * from its war check once the enemy group is empty. Each trigger restarts LoopEnemyGen, which
 * reads the current stage from SceneTest03MN.instance, picks an enemy range for it from LibEnemy
 * and places a random batch under the GROUP_ENEMY object. The three public boss methods place a
 * single boss the same way, differing only in the index they pass to GetObjectBossStage.
 */
using LitJson;
using System.Collections;
using UnityEngine;

public class EnemyGen03MN : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach this spawner; if several exist, the last one to wake
    /// is kept.
    /// </summary>
    public static EnemyGen03MN instance = null;
    private Coroutine _LoopEnemyGen = null;
    /// <summary>
    /// Parent of every spawned enemy; SceneTest03MN counts this same object's children to decide
    /// when to spawn again.
    /// </summary>
    private GameObject _GroupEnemy = null;
    void Awake()
    {
        instance = this;
        _GroupEnemy = GameObject.Find("GROUP_ENEMY");
        // Registering in Awake means the listener already exists when SceneTest03MN raises the
        // event from its Start.
        EventManager.StartListening(EventManager.KEY_ENEMY_GENERATE, StartLoopEnemyGen);
    }
    void OnDestroy()
    {
        // Any exception from unregistering is swallowed so teardown continues.
        try { EventManager.StopListening(EventManager.KEY_ENEMY_GENERATE, StartLoopEnemyGen); } catch { }
    }

    // Use this for initialization
    void Start()
    {
    }

    private void StartLoopEnemyGen()
    {
        // Stopping first keeps at most one spawn coroutine tracked at a time.
        StopLoopEnemyGen();
        _LoopEnemyGen = StartCoroutine(LoopEnemyGen());
    }
    private void StopLoopEnemyGen()
    {
        if (_LoopEnemyGen != null) StopCoroutine(_LoopEnemyGen);
        _LoopEnemyGen = null;
    }
    private IEnumerator LoopEnemyGen()
    {
        Vector3 cameraPos = Camera.main.transform.position;
        int act = SceneTest03MN.instance._Stage.NowAct;
        int chapter = SceneTest03MN.instance._Stage.NowChapter;
        int stage = SceneTest03MN.instance._Stage.NowLevel;
        // Turns act, chapter and level into one running wave number, e.g. act 2, chapter 3, level
        // 4 with MaxChapter 5 and MaxLevel 10 gives 1*5*10 + 2*10 + 4 = 74.
        int waveLevel = (act - 1) * SceneTest03MN.instance._Stage.MaxChapter * SceneTest03MN.instance._Stage.MaxLevel
                       + (chapter - 1) * SceneTest03MN.instance._Stage.MaxLevel + stage;
        DtoStageEnemy stageEnemy = SceneTest03MN.instance._LibEnemy.GetStageEnemyInfo(waveLevel);

        // Integer Random.Range excludes its upper bound, so a batch holds 2 to 9 enemies.
        int rndCnt = UnityEngine.Random.Range(2, 10);
        // Three lane depths; each enemy takes one at random.
        float[] posZ = new float[] { -0.6f, 0.5f, 1.2f };
        for (int i = 0; i < rndCnt; i++)
        {
            // The +1 makes MaxEnemyNo reachable, since integer Range excludes its upper bound.
            int enemyNo = UnityEngine.Random.Range(stageEnemy.MinEnemyNo, stageEnemy.MaxEnemyNo + 1);
            GameObject go = SceneTest03MN.instance._LibEnemy.GetObjectEnemyNo(SceneTest03MN.instance._Stage.Difficult, enemyNo);
            // Read before Instantiate because the clone's name gets a "(Clone)" suffix; the battle
            // UI later fetches the enemy icon by this stored name.
            string enemyName = go.name;
            GameObject item = Instantiate(go);
            item.GetComponent<EnemyBase>()._EnemyName = enemyName;
            item.transform.SetParent(_GroupEnemy.transform);
            int rndPos = UnityEngine.Random.Range(0, posZ.Length);
            var addPos = UnityEngine.Random.Range(0.5f, 2f);
            // Places the enemy 30.5 to 32 units past the camera's x, e.g. camera x 10 with addPos
            // 1.2 gives x 41.2, at ground height 0.
            item.transform.localPosition = new Vector3(cameraPos.x + 30f + addPos, 0f, posZ[rndPos]);
            // With an unrotated parent, a -90 degree yaw turns the enemy's forward axis toward
            // lower x, where the camera is.
            item.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
        }

        // The coroutine ends after this wait; further batches come only from new
        // KEY_ENEMY_GENERATE triggers.
        yield return new WaitForSeconds(3f);
    }

    /// <summary>
    /// - 보스 소환사 보스 소환 시 -
    /// </summary>
    /// --------------------------------------------
    public void OnBossCallByStage()
    {
        // Same placement as a wave enemy, but a single boss taken from GetObjectBossStage with
        // index 0 for the current difficulty.
        float[] posZ = new float[] { -0.6f, 0.5f, 1.2f };
        var cameraPos = Camera.main.transform.position;

        GameObject go = SceneTest03MN.instance._LibEnemy.GetObjectBossStage(SceneTest03MN.instance._Stage.Difficult, 0);
        string enemyName = go.name;
        GameObject item = Instantiate(go);
        item.GetComponent<EnemyBase>()._EnemyName = enemyName;
        item.transform.SetParent(_GroupEnemy.transform);
        int rndPos = UnityEngine.Random.Range(0, posZ.Length);
        var addPos = UnityEngine.Random.Range(0.5f, 2f);
        item.transform.localPosition = new Vector3(cameraPos.x + 30f + addPos, 0f, posZ[rndPos]);
        item.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);

    }
    /// <summary>
    /// Same as OnBossCallByStage except that boss index 5 is requested.
    /// </summary>
    public void OnBossCallByChapter()
    {
        float[] posZ = new float[] { -0.6f, 0.5f, 1.2f };
        var cameraPos = Camera.main.transform.position;

        GameObject go = SceneTest03MN.instance._LibEnemy.GetObjectBossStage(SceneTest03MN.instance._Stage.Difficult, 5);
        string enemyName = go.name;
        GameObject item = Instantiate(go);
        item.GetComponent<EnemyBase>()._EnemyName = enemyName;
        item.transform.SetParent(_GroupEnemy.transform);
        int rndPos = UnityEngine.Random.Range(0, posZ.Length);
        var addPos = UnityEngine.Random.Range(0.5f, 2f);
        item.transform.localPosition = new Vector3(cameraPos.x + 30f + addPos, 0f, posZ[rndPos]);
        item.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);

    }
    /// <summary>
    /// Same as OnBossCallByStage except that boss index 11 is requested.
    /// </summary>
    public void OnBossCallByAct()
    {
        float[] posZ = new float[] { -0.6f, 0.5f, 1.2f };
        var cameraPos = Camera.main.transform.position;

        GameObject go = SceneTest03MN.instance._LibEnemy.GetObjectBossStage(SceneTest03MN.instance._Stage.Difficult, 11);
        string enemyName = go.name;
        GameObject item = Instantiate(go);
        item.GetComponent<EnemyBase>()._EnemyName = enemyName;
        item.transform.SetParent(_GroupEnemy.transform);
        int rndPos = UnityEngine.Random.Range(0, posZ.Length);
        var addPos = UnityEngine.Random.Range(0.5f, 2f);
        item.transform.localPosition = new Vector3(cameraPos.x + 30f + addPos, 0f, posZ[rndPos]);
        item.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);

    }

}
