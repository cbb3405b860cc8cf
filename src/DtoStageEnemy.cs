/*
 * Row of Csv/STAGE_ENEMY for one stage: the range of enemy numbers (indexes into LibEnemy._EnemyList)
 * a wave of that stage spawns from.
 */
public class DtoStageEnemy
{
    public int MinEnemyNo;
    public int MaxEnemyNo;
}
