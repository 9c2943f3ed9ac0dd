using UnityEngine;

/// <summary>
/// Makes enemies from the Resources prefab "Enemy" at the spawner, walking its route.
/// </summary>
public class EnemyBuilder : IEnemyBuilder
{
    private readonly IMovePointsKeeper _movePointsKeeper;
    private readonly Vector3 _startPosition;

    public EnemyBuilder(IMovePointsKeeper movePointsKeeper, Vector3 startPosition)
    {
        _movePointsKeeper = movePointsKeeper;
        _startPosition = startPosition;
    }

    public void CreateEnemy(EnemyType type, int health, bool flag, IEnemyDelegate enemyDelegate)
    {
        GameObject enemy = Object.Instantiate(Resources.Load<GameObject>("Enemy"), _startPosition, Quaternion.identity);
        enemy.GetComponent<EnemyController>().Setup(type, health, _movePointsKeeper, enemyDelegate);
    }
}
