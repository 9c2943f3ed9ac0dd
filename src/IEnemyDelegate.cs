/// <summary>
/// Callbacks an enemy sends when it sets off, dies or reaches the end.
/// </summary>
public interface IEnemyDelegate
{
    void EnemyGone();
    void EnemyDead();
    void EnemyStart();
}
