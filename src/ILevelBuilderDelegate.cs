/*
 * Told when a level is built and for each tower placed.
 */
using UnityEngine;

public interface ILevelBuilderDelegate
{
    void LevelBuildingFinished();
    void TowerWasBuilt(ITower tower, Vector2Int gridPosition);
}
