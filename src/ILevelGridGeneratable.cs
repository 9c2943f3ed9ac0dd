/*
 * Receives a map's size first, then each cell's code.
 */
using UnityEngine;

public interface ILevelGridGeneratable
{
    void GenerateGrid(Vector2Int size);
    void FillCell(Vector2Int rowColumn, int cellCode);
}
