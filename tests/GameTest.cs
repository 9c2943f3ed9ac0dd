using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine is static, so each test starts with no saved values, normal time and the host's
/// scenes registered once; tests drive the game with the host's typed commands.
/// </summary>
public abstract class GameTest
{
    static bool _scenesRegistered;

    protected GameTest()
    {
        if (!_scenesRegistered)
        {
            Scenes.Register();
            _scenesRegistered = true;
        }
        PlayerPrefs.DeleteAll();
        typeof(GameData).GetField("TotalStarsSavedValue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
        Time.timeScale = 1;
    }

    protected static string Run(params string[] commands) => string.Concat(commands.Select(Commands.Run));

    protected static GameController StartLevel(int level)
    {
        GameController.SelectedLevel = level;
        SceneManager.LoadScene("Game");
        Run("wait 0");
        return (GameController)Object.FindObjectOfType(typeof(GameController));
    }

    protected static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    protected static bool Shown(string name) => GameObject.Find(name) != null;

    protected static int Gold => int.Parse(Text("Gold"));

    protected static TowerController[] Towers => Object.FindObjectsOfType<TowerController>();

    /// <summary>
    /// Waits until the named text shows the value, at most the given seconds; returns whether it did.
    /// </summary>
    protected static bool WaitFor(string name, string value, int seconds)
    {
        for (int second = 0; second < seconds && Text(name) != value; second++)
            Run("wait 1");
        return Text(name) == value;
    }

    /// <summary>
    /// Tap commands for the level's grass cells beside the road, those covering the most road first,
    /// or for grass cells with no road next to them.
    /// </summary>
    protected static List<string> GrassTaps(int level, bool besideRoad)
    {
        int[][] cells = LevelReader.GetLevelData(level).field.Select(row => row.cells).ToArray();
        int rows = cells.Length, columns = cells[0].Length;
        Func<int, int, int> roadAround = (row, column) =>
            Enumerable.Range(row - 1, 3).Sum(r => Enumerable.Range(column - 1, 3).Count(c =>
                r >= 0 && c >= 0 && r < rows && c < columns && (cells[r][c] == 1 || cells[r][c] / 10 == 1 || cells[r][c] / 10 == 2)));
        return Enumerable.Range(0, rows * columns)
            .Where(i => cells[i / columns][i % columns] == 0 && (roadAround(i / columns, i % columns) > 0) == besideRoad)
            .OrderByDescending(i => roadAround(i / columns, i % columns))
            .Select(i => string.Format(CultureInfo.InvariantCulture, "tap {0} {1}",
                                       i % columns - columns / 2f + 0.5f, rows / 2f - i / columns - 0.5f))
            .ToList();
    }

    protected static string Build(string tap, string type) => Run(tap, "click " + type, "click " + type);
}
