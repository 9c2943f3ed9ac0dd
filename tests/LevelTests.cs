/*
 * Tests of how level files become scenes. Level data from LevelReader is turned into the world
 * positions the game uses, and the test checks spawners, end points and a prebuilt tower against
 * it. It also checks the editor grid's mapping of taps to cells, the markers in every level file,
 * wave sending in the Editor scene, and the pieces LevelBuilder2d.BuildCell makes from a cell
 * code.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests : GameTest
{
    /// <summary>
    /// Keeps the last grid callback as text, so a test can compare it with one string.
    /// </summary>
    class GridRecorder : ILevelGridDelegate
    {
        public string LastCall;
        public void GridClicked(Vector3 position, Vector2Int gridPosition, BlockType type) => LastCall = $"{position} {gridPosition} {(int)type}";
        public void GridClickedOutside() => LastCall = "outside";
    }

    /// <summary>
    /// Column goes to x and row to y, with row 0 at the top. In a 7 by 11 field, cell (0, 0) is at
    /// x = 0 - 5.5 + 0.5 = -5 and y = 3.5 - 0 - 0.5 = 3, the same formula GrassTaps uses.
    /// </summary>
    static Vector3 CellCentre(LevelData data, int row, int column) =>
        new Vector3(column - data.field[0].cells.Length / 2f + 0.5f, data.field.Length / 2f - row - 0.5f, 0);

    [Fact]
    public void BuildsTheLevelFromItsFile()
    {
        // Level 51 has two routes, and level 2 has one.
        foreach (int level in new[] { 2, 51 })
        {
            StartLevel(level);
            LevelData data = LevelReader.GetLevelData(level);
            EnemySpawner[] spawners = Object.FindObjectsOfType<EnemySpawner>();
            Assert.Equal(level > 50 ? 2 : 1, spawners.Length);
            Assert.Equal(spawners.Length, Object.FindObjectsOfType<EndPoint>().Length);
            for (int route = 0; route < spawners.Length; route++)
            {
                // Route r starts at the cell holding the code 10 + r.
                int row = Array.FindIndex(data.field, r => r.cells.Contains(10 + route));
                Vector3 start = CellCentre(data, row, Array.IndexOf(data.field[row].cells, 10 + route));
                EnemySpawner spawner = spawners.Single(s => s.transform.position == start);
                // The marker faces its road: 0 degrees down, 90 right, 180 up, 270 left.
                Vector2Int first = (route == 0 ? data.path1 : data.path2)[0];
                Vector3 toFirst = CellCentre(data, first.x, first.y) - start;
                // Atan2(x, -y) gives 0 for a road straight down (0, -1) and 90 for one to the
                // right (1, 0). Adding 360 and taking the remainder keeps the angle in 0 to 360,
                // the range of eulerAngles. The comparison is to three decimal places.
                Assert.Equal((Math.Atan2(toFirst.x, -toFirst.y) * 180 / Math.PI + 360) % 360, spawner.transform.rotation.eulerAngles.z, 3);
            }
        }
        StartLevel(2);
        TowerController tower = Assert.Single(Towers);
        // Level 2's one tower stands at row 0, column 9 and is already active.
        Assert.Equal(CellCentre(LevelReader.GetLevelData(2), 0, 9), tower.transform.position);
        Assert.True(tower.IsActivated());
    }

    [Fact]
    public void EditorGridTurnsTapsIntoCells()
    {
        SceneManager.LoadScene("Editor");
        EditorGrid grid = new GameObject("Grid").AddComponent<EditorGrid>();
        // Three columns and two rows, centred at x -1, 0, 1 and y 0.5, -0.5. Grid positions are
        // given as (row, column), so (1, 2) is the bottom right cell.
        grid.GenerateGrid(new Vector2Int(3, 2));
        grid.FillCell(new Vector2Int(1, 2), 1);
        // A tap before any delegate is set must not fail the test.
        Run("tap 1 -0.5");
        GridRecorder recorder = new GridRecorder();
        grid.SetDelegate(recorder);
        Run("tap 1 -0.5");
        Assert.Equal("(1, -0.5, 0) (1, 2) 1", recorder.LastCall);
        Run("tap -1.2 0.9");
        // A tap at (-1.2, 0.9) snaps to the centre of the top left cell (0, 0), which is empty.
        Assert.Equal("(-1, 0.5, 0) (0, 0) 0", recorder.LastCall);
        // x = 1.6 is past the right edge at 1.5.
        Run("tap 1.6 0");
        Assert.Equal("outside", recorder.LastCall);
    }

    [Fact]
    public void EveryLevelFileHasItsRoutesMarkers()
    {
        // Levels 1 to 54 and the editor's level 99.
        foreach (int level in Enumerable.Range(1, 54).Append(99))
        {
            LevelData data = LevelReader.GetLevelData(level);
            int[] cells = data.field.SelectMany(r => r.cells).ToArray();
            Assert.True(data.field.Length <= 7 && data.field[0].cells.Length <= 11);
            var paths = new[] { data.path1, data.path2 }.Where(p => p.Count > 0).ToArray();
            Assert.Equal(level >= 51 && level <= 54 ? 2 : 1, paths.Length);
            for (int route = 0; route < paths.Length; route++)
            {
                // Each route has one start cell, 10 + route, and its path ends on the cell 20 +
                // route.
                Assert.Single(cells, 10 + route);
                Vector2Int end = paths[route].Last();
                Assert.Equal(20 + route, data.field[end.x].cells[end.y]);
            }
            // The code 111 appears in level 2 and in no other file.
            Assert.Equal(level == 2, cells.Contains(111));
        }
    }

    [Fact]
    public void EditorSceneSendsWavesFromEverySpawner()
    {
        SceneManager.LoadScene("Editor");
        Run("wait 2");
        // Level 99 with four filler cells on every side, each a block or a road.
        LevelData data = LevelReader.GetLevelData(99);
        // Level 99 has four filler cells on every side, so a 7 by 11 field would give 15 × 19 =
        // 285 block or road objects.
        Assert.Equal((data.field.Length + 8) * (data.field[0].cells.Length + 8),
                     Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == "block" || t.gameObject.name == "road"));
        Assert.False(Shown("arrow"));
        EnemySpawner[] spawners = Object.FindObjectsOfType<EnemySpawner>();
        Func<bool> enemyAtEverySpawner = () => spawners.All(s => Object.FindObjectsOfType<EnemyController>()
            .Any(e => Vector3.Distance(e.transform.position, s.transform.position) < 1.5f));
        Assert.True(enemyAtEverySpawner());
        // Spawners are expected to be idle 15 seconds later, with enemies near every spawner again
        // 2 seconds after that.
        Run("wait 15");
        Assert.False(enemyAtEverySpawner());
        Run("wait 2");
        Assert.True(enemyAtEverySpawner());
    }

    [Fact]
    public void BuildCellBuildsOneCellUnderANewParent()
    {
        SceneManager.LoadScene("Editor");
        Run("wait 0");
        LevelBuilder2d builder = (LevelBuilder2d)Object.FindObjectOfType(typeof(LevelBuilder2d));
        // Code 2 at cell (0, 0) gives a block with a rock child, at the same centre that cell has
        // in level 99.
        GameObject rockCell = builder.BuildCell(2, new Vector2Int(0, 0));
        Transform block = rockCell.transform.Find("block");
        Assert.NotNull(block.Find("rock"));
        Assert.Equal(CellCentre(LevelReader.GetLevelData(99), 0, 0), block.position);
        // Code 123 gives an active level 3 Sniper tower. Code 10 gives a spawner and code 21 an
        // end point, as with the route markers.
        TowerController tower = builder.BuildCell(123, new Vector2Int(1, 1)).transform.GetComponentInChildren<TowerController>();
        Assert.True(tower.GetTowerType() == TowerTypes.Sniper && tower.GetLevel() == 3 && tower.IsActivated());
        Assert.NotNull(builder.BuildCell(10, new Vector2Int(2, 2)).transform.GetComponentInChildren<EnemySpawner>());
        Assert.NotNull(builder.BuildCell(21, new Vector2Int(3, 3)).transform.GetComponentInChildren<EndPoint>());
    }
}
