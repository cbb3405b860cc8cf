/*
 * Marks the normal enemy action scripts (EnemyChildHumanoidNormal, PvpBossMN). Nothing calls
 * through it, so it has no members.
 */
public interface IEnemyAcNormal {
}
