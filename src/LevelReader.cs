/*
 * Loads level N from the Resources text asset Levels/N and parses its JSON into LevelData.
 */
using UnityEngine;

public static class LevelReader
{
    public static LevelData GetLevelData(int level)
    {
        TextAsset levelFile = Resources.Load<TextAsset>("Levels/" + level);
        return JsonUtility.FromJson<LevelData>(levelFile.text);
    }
}
