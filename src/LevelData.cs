using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level file: the rows of cell codes and up to four routes, each a list of (row, column)
/// cells from the one after the start to the end.
/// </summary>
[Serializable]
public class LevelData
{
    [Serializable]
    public class CellsRow
    {
        public int[] cells;
    }

    public CellsRow[] field;
    public List<Vector2Int> path1 = new List<Vector2Int>();
    public List<Vector2Int> path2 = new List<Vector2Int>();
    public List<Vector2Int> path3 = new List<Vector2Int>();
    public List<Vector2Int> path4 = new List<Vector2Int>();
}
