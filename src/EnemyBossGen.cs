/*
 * Spawns the boss for a given stage number under the GROUP_ENEMY object, placing it 30 to 32 units
 * past the main camera's x in one of three z lanes and rotating it to face negative x.
 */
using UnityEngine;

public class EnemyBossGen : MonoBehaviour
{

    public static EnemyBossGen instance = null;
    GameObject _GroupEnemy;


    private void Awake()
    {
        instance = this;        
        
        _GroupEnemy = GameObject.Find("GROUP_ENEMY");
    }
    
    public void OnBossCallByStage(int no)
    {
        float [] posZ = { -0.6f, 0.5f, 1.2f};

        Vector3 cameraPos = Camera.main.transform.position;
        // 레벨에 맞춰서 몬스터를 로드한다.
        GameObject EnemyObj = StageBossMN.instance._LibEnemy.GetObjectBossWar(no);
        string EnemyName = EnemyObj.name;
        GameObject clone = Instantiate(EnemyObj);
        clone.GetComponent<EnemyBase>()._EnemyName = EnemyName;
        clone.transform.SetParent(_GroupEnemy.transform);

        // The int overload excludes its maximum, so the index is 0 to 2; the float overload
        // includes both ends.
        int randomPosZ = Random.Range(0, posZ.Length);
        float randomPosX = Random.Range(0.5f, 2.0f);
        // Example: camera x 10 and random x 1.2 give a local x of 41.2.
        clone.transform.localPosition = new Vector3(cameraPos.x + 30.0f + randomPosX, 0.0f, posZ[randomPosZ]);
        clone.transform.localRotation = Quaternion.Euler(0, -90f, 0);        
    }    
}
