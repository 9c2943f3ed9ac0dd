/// <summary>
/// Builds a level's waves: the wave types come in a fixed cycle, so every type occurs, and health
/// grows with the wave number and the level.
/// </summary>
public class WavesBuilder : IWavesBuilder
{
    private const int DefaultEnemiesCount = 10;
    private const int BossesCount = 2;
    private static readonly WaveType[] WaveTypesCycle = {
        WaveType.Normal, WaveType.Fast, WaveType.NormalAndFast, WaveType.Slow, WaveType.NormalAndStrong, WaveType.Boss
    };

    private readonly int _level;

    public WavesBuilder(int level)
    {
        _level = level;
    }

    public int GetMaxWave()
    {
        return 8 + _level / 6;
    }

    public Wave CreateWave(int waveNumber)
    {
        Wave wave = new Wave();
        wave.type = WaveTypesCycle[(waveNumber - 1) % WaveTypesCycle.Length];
        wave.defaultEnemiesCount = DefaultEnemiesCount;
        wave.enemiesCount = wave.type == WaveType.Boss ? BossesCount : DefaultEnemiesCount;
        wave.enemyHealth = 8 + 3 * (waveNumber - 1) + _level;
        wave.enemyPrice = 3 + _level / 5;
        wave.enemyDamage = wave.type == WaveType.Boss ? 2 : 1;
        return wave;
    }
}
