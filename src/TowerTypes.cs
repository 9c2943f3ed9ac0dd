/// <summary>
/// Tower kinds, whose numbers index the per-type stat and price tables.
/// </summary>
public enum TowerTypes
{
    None,
    Simple,
    Sniper,
    Frost,
    Rocket
}
