/*
 * Spawns enemies ahead of the main camera under the GROUP_ENEMY object. When the enemy-generate
 * event fires, one coroutine places a random wave of regular enemies. It may also add archers, and
 * at high difficulty skull warriors, then waits three seconds and ends. Each of the three public
 * boss methods places one boss. Every spawn reads stage and difficulty from the battle manager
 * singleton, copies the prefab's name onto its EnemyBase and picks a random lane and distance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class EnemyGenMN : MonoBehaviour
{
    public static EnemyGenMN instance = null;

    /// <summary>
    /// Handle of the running wave coroutine, or null when none runs; kept so a new event can cancel
    /// the old wave first.
    /// </summary>
    private Coroutine _LoopEnemyGen;
    private GameObject _GroupEnemy = null;

    private void Awake()
    {
        instance = this;
        
        // Looked up once by name; every spawn is parented to it, so the scene needs an object
        // named GROUP_ENEMY when this Awake runs.
        _GroupEnemy = GameObject.Find("GROUP_ENEMY");
        EventManager.StartListening(EventManager.KEY_ENEMY_GENERATE, StartLoopEnemyGen);
    }

    private void OnDestroy()
    {
        // Any exception from unregistering is discarded so teardown carries on.
        try
        {
            EventManager.StopListening(EventManager.KEY_ENEMY_GENERATE, StartLoopEnemyGen);
        }
        catch (Exception e)
        {
        }
    }

    private void Start()
    {
    }

    private void StartLoopEnemyGen()
    {
        // Stopping first keeps at most one wave coroutine running, even if the event fires twice
        // in a row.
        StopLoopEnemyGen();
        _LoopEnemyGen = StartCoroutine(LoopEnemyGen());
    }

    private void StopLoopEnemyGen()
    {
        if (_LoopEnemyGen != null)
        {
            StopCoroutine(_LoopEnemyGen);
        }
        _LoopEnemyGen = null;
    }

    private IEnumerator LoopEnemyGen()
    {
        // Read once, so every enemy in this wave is placed relative to the same camera spot.
        Vector3 cameraPos = Camera.main.transform.position;

        int act = SceneStageBattleMN.instance._Stage.NowAct;
        int chapter = SceneStageBattleMN.instance._Stage.NowChapter;
        int stage = SceneStageBattleMN.instance._Stage.NowLevel;
        // Flattens act, chapter and level into one running index: with MaxChapter 4 and MaxLevel
        // 10, act 2 chapter 3 level 4 gives 1*4*10 + 2*10 + 4 = 64.
        int waveLevel = (act - 1) * SceneStageBattleMN.instance._Stage.MaxChapter *  SceneStageBattleMN.instance._Stage.MaxLevel +
                        (chapter - 1) * SceneStageBattleMN.instance._Stage.MaxLevel + stage;
        DtoStageEnemy stageEnemy = SceneStageBattleMN.instance._LibEnemy.GetStageEnemyInfo(waveLevel);
        // Integer Random.Range excludes its upper bound, so the wave has 2 to 9 regular enemies.
        int rndCnt = UnityEngine.Random.Range(2, 10);
        float[] posZ = new float[] {-0.6f, 0.5f, 1.2f};

        for (int i = 0; i < rndCnt; i++)
        {
            // The +1 makes MaxEnemyNo itself reachable, since the integer upper bound is
            // exclusive.
            int enemyNo = UnityEngine.Random.Range(stageEnemy.MinEnemyNo, stageEnemy.MaxEnemyNo+1);
            GameObject enemyPrefab = SceneStageBattleMN.instance._LibEnemy.GetObjectEnemyNo(SceneStageBattleMN.instance._Stage.Difficult, enemyNo);
            // The name is taken from the prefab before instantiating because the clone's name gets
            // a (Clone) suffix.
            string enemyName = enemyPrefab.gameObject.name;
            GameObject enemy = Instantiate(enemyPrefab);
            enemy.GetComponent<EnemyBase>()._EnemyName = enemyName;
            enemy.transform.SetParent(_GroupEnemy.transform);
            int rndPos = UnityEngine.Random.Range(0, posZ.Length);
            float addPos = UnityEngine.Random.Range(0.5f, 2f);
            // Float Random.Range includes both bounds, so enemies appear 30.5 to 32 units along x
            // past the camera, in one of three depth lanes.
            enemy.transform.localPosition = new Vector3(cameraPos.x + 30.0f + addPos, 0, posZ[rndPos]);
            // A -90 degree turn about y points them along negative x, back toward the camera side.
            enemy.transform.localRotation = Quaternion.Euler(0, -90, 0);
        }

        // 적 궁수 몇마리를 더 생성할지 결정.  궁수출현 확률 50%
        int rndArcher = UnityEngine.Random.Range(0, 2);
        // Difficulty above 1 also keeps the archer count range below from being empty.
        if (SceneStageBattleMN.instance._Stage.Difficult > 1 && rndArcher == 1) 
        {
            // Gives 1 to Difficult - 1 archers; at difficulty 4 that is 1 to 3.
            int rndArcherCnt = UnityEngine.Random.Range(1, SceneStageBattleMN.instance._Stage.Difficult);
            for (int i = 0; i < rndArcherCnt; i++)
            {
                GameObject enemyPrefab = SceneStageBattleMN.instance._LibEnemy.GetObjectEnemyArcher(SceneStageBattleMN.instance._Stage.Difficult, SceneStageBattleMN.instance._Stage.NowAct);
                string enemyName = enemyPrefab.gameObject.name;
                GameObject enemy = Instantiate(enemyPrefab);
                enemy.GetComponent<EnemyBase>()._EnemyName = enemyName;
                enemy.transform.SetParent(_GroupEnemy.transform);
                int rndPos = UnityEngine.Random.Range(0, posZ.Length);
                float addPos = UnityEngine.Random.Range(0.5f, 2f);
                enemy.transform.localPosition = new Vector3(cameraPos.x + 32.0f + addPos, 0, posZ[rndPos]);
                enemy.transform.localRotation = Quaternion.Euler(0, -90, 0);
            }
        }

        //해골 전사들 나타내기. 난이도 7 이상부터는 무조건 나옴.
        if (SceneStageBattleMN.instance._Stage.Difficult > 6)
        {
            // Range(1, NowAct) yields 1 to NowAct - 1, so with the +1, act 3 spawns 2 or 3 skull
            // warriors.
            int rndSkullWarrior = UnityEngine.Random.Range(1,SceneStageBattleMN.instance._Stage.NowAct) + 1;
            for (int i = 0; i < rndSkullWarrior; i++)
            {
                GameObject enemyPrefab = SceneStageBattleMN.instance._LibEnemy.GetObjectEnemySkullWarrior(SceneStageBattleMN.instance._Stage.Difficult, SceneStageBattleMN.instance._Stage.NowAct);
                string enemyName = enemyPrefab.gameObject.name;
                GameObject enemy = Instantiate(enemyPrefab);
                enemy.GetComponent<EnemyBase>()._EnemyName = enemyName;
                enemy.transform.SetParent(_GroupEnemy.transform);
                int rndPos = UnityEngine.Random.Range(0, posZ.Length);
                float addPos = UnityEngine.Random.Range(0.5f, 2f);
                enemy.transform.localPosition = new Vector3(cameraPos.x + 32.0f + addPos, 0, posZ[rndPos]);
                enemy.transform.localRotation = Quaternion.Euler(0, -90, 0);
            }
        }
        
        // The coroutine ends after this wait; another wave needs another event.
        yield return new WaitForSeconds(3f);
    }

    public void OnBossCallByStage()
    {
        float[] posZ = new float[] {-0.6f, 0.5f, 1.2f};
        Vector3 cameraPos = Camera.main.transform.position;
        
        GameObject enemyPrefab = SceneStageBattleMN.instance._LibEnemy.GetObjectBossStage(SceneStageBattleMN.instance._Stage.Difficult, 0);
        string enemyName = enemyPrefab.gameObject.name;
        GameObject enemy = Instantiate(enemyPrefab);
        enemy.GetComponent<EnemyBase>()._EnemyName = enemyName;
        enemy.transform.SetParent(_GroupEnemy.transform);
        int rndPos = UnityEngine.Random.Range(0, posZ.Length);
        float addPos = UnityEngine.Random.Range(0.5f, 2f);
        enemy.transform.localPosition = new Vector3(cameraPos.x + 30.0f + addPos, 0, posZ[rndPos]);
        enemy.transform.localRotation = Quaternion.Euler(0, -90, 0);
    }

    public void OnBossCallByChapter(DtoStage stage)
    {
        float[] posZ = new float[] {-0.6f, 0.5f, 1.2f};
        Vector3 cameraPos = Camera.main.transform.position;

        int startBossNo = 0;
        // Each act after the first shifts boss numbers by four; any act outside 2 to 5 starts at
        // 0.
        if (stage.NowAct == 2)      startBossNo = 4;
        else if (stage.NowAct == 3) startBossNo = 8;
        else if (stage.NowAct == 4) startBossNo = 12;
        else if (stage.NowAct == 5) startBossNo = 16;
        // Act 3 chapter 2 gives boss 8 + 2 = 10.
        int bossNo = startBossNo + stage.NowChapter;
        
        // Act and chapter come from the passed stage, but difficulty comes from the battle
        // manager's stage.
        GameObject enemyPrefab = SceneStageBattleMN.instance._LibEnemy.GetObjectBossChapter(SceneStageBattleMN.instance._Stage.Difficult, bossNo);
        string enemyName = enemyPrefab.gameObject.name;
        GameObject enemy = Instantiate(enemyPrefab);
        enemy.GetComponent<EnemyBase>()._EnemyName = enemyName;
        enemy.transform.SetParent(_GroupEnemy.transform);
        int rndPos = UnityEngine.Random.Range(0, posZ.Length);
        float addPos = UnityEngine.Random.Range(0.5f, 2f);
        enemy.transform.localPosition = new Vector3(cameraPos.x + 30.0f + addPos, 0, posZ[rndPos]);
        enemy.transform.localRotation = Quaternion.Euler(0, -90, 0);
    }
    
    public void OnBossCallByAct(int act)
    {
        float[] posZ = new float[] {-0.6f, 0.5f, 1.2f};
        Vector3 cameraPos = Camera.main.transform.position;
        
        
        GameObject enemyPrefab = SceneStageBattleMN.instance._LibEnemy.GetObjectBossAct(SceneStageBattleMN.instance._Stage.Difficult, act);
        string enemyName = enemyPrefab.gameObject.name;
        GameObject enemy = Instantiate(enemyPrefab);
        enemy.GetComponent<EnemyBase>()._EnemyName = enemyName;
        enemy.transform.SetParent(_GroupEnemy.transform);
        int rndPos = UnityEngine.Random.Range(0, posZ.Length);
        float addPos = UnityEngine.Random.Range(0.5f, 2f);
        enemy.transform.localPosition = new Vector3(cameraPos.x + 30.0f + addPos, 0, posZ[rndPos]);
        enemy.transform.localRotation = Quaternion.Euler(0, -90, 0);
    }
}
