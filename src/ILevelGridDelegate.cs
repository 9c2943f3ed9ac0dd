/*
 * Receives map taps, either inside the grid with cell and code, or outside it.
 */
using UnityEngine;

public interface ILevelGridDelegate
{
    void GridClicked(Vector3 position, Vector2Int gridPosition, BlockType type);
    void GridClickedOutside();
}
