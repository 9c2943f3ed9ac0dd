/// <summary>
/// Plain data for one wave, as filled in by WavesBuilder.CreateWave.
/// </summary>
public class Wave
{
    public int enemyHealth;
    public int defaultEnemiesCount;
    public WaveType type;
    public int enemiesCount;
    public int enemyPrice;
    public int enemyDamage;
}
