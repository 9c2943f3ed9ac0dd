// Stand-in for the analytics service: each event is only printed with its values.
using UnityEngine;

public static class AnalyticsHelper
{
    public static void LevelStart(int level)
    {
        Debug.Log("Analytics: LevelStart level " + level);
    }

    public static void LevelComplete(int level, int lives, int gold)
    {
        Debug.Log("Analytics: LevelComplete level " + level + ", lives " + lives + ", gold " + gold);
    }

    public static void LevelFail(int level, int wave, int lives)
    {
        Debug.Log("Analytics: LevelFail level " + level + ", wave " + wave + ", lives " + lives);
    }
}
