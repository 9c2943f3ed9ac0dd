/// <summary>
/// The game's tuning: enemy health and spawn rate by type, start gold, and what progress opens
/// levels, towers and upgrades.
/// </summary>
public static class Constants
{
    // By tower type, None first.
    private static readonly int[] LevelsNeededForTower = { 0, 1, 3, 5, 10 };

    public static float GetEnemyHealthMultipler(EnemyType enemyType, int defaultEnemiesCount)
    {
        switch (enemyType)
        {
            case EnemyType.Fast: return 0.6f;
            case EnemyType.Slow: return 1.8f;
            // A boss carries the health of many enemies of its wave.
            case EnemyType.Boss: return defaultEnemiesCount * 0.3f;
            case EnemyType.NormalWhileStrong: return 0.8f;
            case EnemyType.Strong: return 2.0f;
        }
        return 1.0f;
    }

    public static float GetWaveTypeSpeedMultipler(WaveType waveType)
    {
        switch (waveType)
        {
            case WaveType.Fast: return 1.5f;
            case WaveType.NormalAndFast: return 1.2f;
            case WaveType.Slow: return 0.7f;
            case WaveType.Boss: return 0.4f;
        }
        return 1.0f;
    }

    public static int GetStartGold(int level)
    {
        return 100 + 15 * level;
    }

    /// <summary>
    /// Three stars for every two earlier levels.
    /// </summary>
    public static int GetStarsNeededForLevel(int level)
    {
        return (level - 1) * 3 / 2;
    }

    public static int GetLevelNeededForTower(int towerType)
    {
        return LevelsNeededForTower[towerType];
    }

    public static int GetStarsNeededForTowerUpgrade(int upgradeLevel)
    {
        return (upgradeLevel - 1) * (upgradeLevel - 1) * 5;
    }
}
