using System;
using UnityEngine;

/// <summary>
/// Keeps each map cell's code and turns a tap into GridClicked inside the map or
/// GridClickedOutside; cells are centred on the origin as LevelBuilder2d places them. With no
/// delegate a tap does nothing.
/// </summary>
public class EditorGrid : MonoBehaviour, ILevelGridGeneratable
{
    // By row, then column.
    private int[,] _cells;
    private ILevelGridDelegate _delegate;

    public void SetDelegate(ILevelGridDelegate gridDelegate)
    {
        _delegate = gridDelegate;
    }

    #region ILevelGridGeneratable methods
    public void GenerateGrid(Vector2Int size)
    {
        _cells = new int[size.y, size.x];
    }

    public void FillCell(Vector2Int rowColumn, int cellCode)
    {
        _cells[rowColumn.x, rowColumn.y] = cellCode;
    }
    #endregion

    void Update()
    {
        if (_delegate == null || !Input.GetMouseButtonDown(0))
            return;

        Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        int rows = _cells.GetLength(0);
        int columns = _cells.GetLength(1);
        int row = (int)Math.Floor(rows / 2f - point.y);
        int column = (int)Math.Floor(point.x + columns / 2f);
        if (row < 0 || column < 0 || row >= rows || column >= columns)
        {
            _delegate.GridClickedOutside();
            return;
        }
        Vector3 cellCentre = new Vector3(-columns / 2f + column + 0.5f, rows / 2f - row - 0.5f, 0);
        _delegate.GridClicked(cellCentre, new Vector2Int(row, column), (BlockType)_cells[row, column]);
    }
}
