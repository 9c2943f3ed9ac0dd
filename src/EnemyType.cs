/// <summary>
/// Enemy kinds, whose order indexes EnemyController's speed table.
/// </summary>
public enum EnemyType
{
    Normal,
    Fast,
    Slow,
    Boss,
    NormalWhileStrong,
    Strong
}
