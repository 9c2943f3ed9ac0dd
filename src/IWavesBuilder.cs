/// <summary>
/// Builds numbered waves and reports the highest wave number.
/// </summary>
public interface IWavesBuilder
{
    Wave CreateWave(int waveNumber);
    int GetMaxWave();
}
