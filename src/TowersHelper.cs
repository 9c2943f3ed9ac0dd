using UnityEngine;

/// <summary>
/// Holds the tower prefabs and the towers' prices.
/// </summary>
public class TowersHelper : MonoBehaviour
{
    private const int MaxTowerLevel = 5;

    // By tower type, None first.
    private static readonly int[] FirstLevelPrices = { 0, 50, 80, 70, 120 };

    // By tower type, Simple first.
    [SerializeField] private GameObject[] _towerPrefabs;

    public GameObject GetTowerPrefab(TowerTypes type)
    {
        return _towerPrefabs[(int)type - 1];
    }

    /// <summary>
    /// The price of building (level 1) or of upgrading to the level; 0 when there is none.
    /// </summary>
    public static int GetPrice(TowerTypes type, int level)
    {
        if (type == TowerTypes.None || level > MaxTowerLevel)
        {
            return 0;
        }
        return FirstLevelPrices[(int)type] * (level + 1) / 2;
    }

    /// <summary>
    /// Half of what the tower cost up to its level.
    /// </summary>
    public static int GetSellPrice(TowerTypes type, int level)
    {
        int spent = 0;
        for (int towerLevel = 1; towerLevel <= level; towerLevel++)
        {
            spent += GetPrice(type, towerLevel);
        }
        return spent / 2;
    }
}
