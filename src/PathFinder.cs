using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one route's move points in walking order; the last one is added after the map is built.
/// </summary>
public class PathFinder : IMovePointsKeeper
{
    private readonly List<Vector3> _movePoints = new List<Vector3>();

    public void AddMovePoint(Vector3 position, int id)
    {
        _movePoints.Insert(id - 1, position);
    }

    public void AddLastMovePoint(Vector3 position)
    {
        _movePoints.Add(position);
    }

    public Vector3 GetMovePoint(int id)
    {
        return _movePoints[id - 1];
    }

    public Vector3 GetLastMovePoint()
    {
        return _movePoints[_movePoints.Count - 1];
    }

    public Vector3 GetPreLastMovePoint()
    {
        return _movePoints[_movePoints.Count - 2];
    }

    public int GetMovePointsCount()
    {
        return _movePoints.Count;
    }
}
