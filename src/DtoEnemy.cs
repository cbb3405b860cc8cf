/*
 * Stats component on every enemy prefab. _EnemyLv (a 0-based row of Csv/MonsterLevelConfig) and
 * _EnemyType (2 archer, 3 large, 5 boss) come from the prefab; LibEnemy writes HP, attack, gold and exp
 * into the prefab before it is instantiated, so they are public serialized fields that the clone copies.
 */
using UnityEngine;

public class DtoEnemy : MonoBehaviour
{
    public int _EnemyLv;
    public int _EnemyType;
    public long _HP;
    public long _MaxHP;
    public long _ATK;
    public long _EnemyGold;
    public ulong _EnemyExp;
}
