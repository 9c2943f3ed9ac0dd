/// <summary>
/// Makes one enemy of a given type and health for a delegate.
/// </summary>
public interface IEnemyBuilder
{
    void CreateEnemy(EnemyType type, int health, bool flag, IEnemyDelegate enemyDelegate);
}
