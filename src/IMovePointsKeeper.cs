using UnityEngine;

public interface IMovePointsKeeper
{
    /// <summary>
    /// Ids start at 1.
    /// </summary>
    Vector3 GetMovePoint(int id);
    int GetMovePointsCount();
}
