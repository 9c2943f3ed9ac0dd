/*
 * Reads and writes saved player progress in PlayerPrefs, keyed by DataKey. Most writes only ever
 * raise a stored value. TotalStars is the sum of the stars of levels 1 to 54, cached in a static
 * field that a rise in any level's stars clears. TowerOpened and UpgradeOpened are derived from
 * LevelFinished and TotalStars using Constants thresholds. Calling the overload that does not fit
 * a key throws.
 */
using System;
using UnityEngine;

public class GameData {

    /// <summary>
    /// -1 marks the cache as empty; any other value is the last computed sum.
    /// </summary>
    private static int TotalStarsSavedValue = -1;

    private static int CalculateTotalStars()
    {
        int stars = 0;
        for (int levelIndex = 1; levelIndex <= 54; ++levelIndex)
        {
            stars += GetData(DataKey.LevelStars, levelIndex);
        }
        TotalStarsSavedValue = stars;

        return stars;
    }
    public static int GetData(DataKey key)
    {
        switch (key)
        {
            case DataKey.LevelFinished:
                return PlayerPrefs.GetInt("LevelFinished", 0);
            case DataKey.TotalStars:
                if (TotalStarsSavedValue != -1)
                    return TotalStarsSavedValue;
                return CalculateTotalStars();
            case DataKey.TowerOpened:
                int nextLevel = GetData(DataKey.LevelFinished) + 1;
                int towerType = 4;
                // Counts down from 4 until a tower's required level is at most nextLevel. E.g. if
                // tower 4 needs level 12 and tower 3 needs level 8, LevelFinished 9 gives
                // nextLevel 10 and result 3.
                while (nextLevel < Constants.GetLevelNeededForTower(towerType))
                {
                    towerType--;
                }
                return towerType;
            case DataKey.UpgradeOpened:
                int stars = GetData(DataKey.TotalStars);
                int upgradeType = 5;
                // Same pattern as TowerOpened: the highest upgrade type from 5 down whose star
                // requirement is met.
                while (stars < Constants.GetStarsNeededForTowerUpgrade(upgradeType))
                {
                    upgradeType--;
                }
                return upgradeType;
            case DataKey.DeveloperRateUsShowed:
                return PlayerPrefs.GetInt("DeveloperRateUsShowed", 0);
            case DataKey.DeveloperCommunityJoinShowed:
                return PlayerPrefs.GetInt("DeveloperCommunityJoinShowed", 0);
            case DataKey.NoAd:
                return PlayerPrefs.GetInt("NoAd", 0);
            case DataKey.SoundOn:
                return PlayerPrefs.GetInt("SoundOn", 1);
        }
        // Keys that need a level number, such as LevelStars, fall through to here.
        throw new System.Exception("Need additionalData. Try GetData(DataKey key, int additionalData) method");
    }

    public static int GetData(DataKey key, int additionalData)
    {
        switch (key)
        {
            case DataKey.LevelStars:
                // Each level has its own key, e.g. level 7 reads "LevelStars7".
                return PlayerPrefs.GetInt("LevelStars" + additionalData, 0);
        }
        throw new System.Exception("Try GetData(DataKey key) method");
    }

    public static void SetData(DataKey key, int value)
    {
        switch (key)
        {
            case DataKey.LevelFinished:
                // Only raises the value; a smaller or equal value is ignored.
                if (GetData(key) < value)
                {
                    PlayerPrefs.SetInt("LevelFinished", value);
                }
                break;
            case DataKey.DeveloperRateUsShowed:
                if (GetData(key) < value)
                {
                    PlayerPrefs.SetInt("DeveloperRateUsShowed", value);
                }
                break;
            case DataKey.DeveloperCommunityJoinShowed:
                if (GetData(key) < value)
                {
                    PlayerPrefs.SetInt("DeveloperCommunityJoinShowed", value);
                }
                break;
            case DataKey.NoAd:
                if (GetData(key) < value)
                {
                    PlayerPrefs.SetInt("NoAd", value);
                }
                break;
            case DataKey.SoundOn:
                // Written unconditionally, unlike the others, so sound can be turned back off.
                PlayerPrefs.SetInt("SoundOn", value);
                break;
            case DataKey.TotalStars:
            case DataKey.TowerOpened:
            case DataKey.UpgradeOpened:
                throw new System.Exception("This property is read only");
            default:
                throw new System.Exception("Need additionalData. Try GetData(DataKey key, int additionalData) method");
        }
    }

    public static void SetData(DataKey key, int additionalData, int value)
    {
        switch (key)
        {
            case DataKey.LevelStars:
                if (GetData(key, additionalData) < value)
                {
                    PlayerPrefs.SetInt("LevelStars" + additionalData, value);
                    // Clears the cached total so the next TotalStars read recomputes it.
                    TotalStarsSavedValue = -1;
                }
                break;
            default:
                throw new System.Exception("Try GetData(DataKey key) method");
        }
    }
}
