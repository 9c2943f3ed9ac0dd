/// <summary>
/// Kinds of wave, which WavesBuilder walks through in its own cycle.
/// </summary>
public enum WaveType
{
    Normal,
    Fast,
    Slow,
    Boss,
    NormalAndFast,
    NormalAndStrong
}
