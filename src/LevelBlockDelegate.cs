/*
 * Answers a tap on a level block and its cancel mode.
 */
using UnityEngine;

public interface LevelBlockDelegate
{
    GameObject LevelBlockClicked();
    void CancelModeLevelBlockClicked();
}
