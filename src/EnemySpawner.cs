/*
 * Spawns the enemies of one wave at a time from a queue. SetWave fills the queue through
 * FillEnemiesArrayFromWave, cancels any earlier schedule and starts a repeating SpawnEnemy call.
 * Each SpawnEnemy call takes the front entry, scales the wave's health by that enemy type's
 * multiplier and hands the enemy to the builder. The builder is created in Start only if
 * SetMovePointsKeeper ran before it, and SetEnemyDelegate must also run first because its delegate
 * is passed to every enemy. Once the queue is empty, the repeating call keeps firing but does
 * nothing until the next SetWave.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemySpawner : MonoBehaviour
{
    IMovePointsKeeper _movePointsKeeper;
    Wave              _currentWave;
    IEnemyBuilder     _enemyBuilder;
    IEnemyDelegate    _enemyDelegate;

    /// <summary>
    /// Enemy types still to spawn in this wave, in spawn order; index 0 is spawned next.
    /// </summary>
    List<EnemyType> _enemiesToSpawnList = new List<EnemyType>();

    // Use this for initialization
    void Start()
    {
        // Without a move points keeper no builder is made, and SpawnEnemy would then fail on a
        // null _enemyBuilder.
        if (_movePointsKeeper != null)
            _enemyBuilder = new EnemyBuilder(_movePointsKeeper, new Vector3(transform.position.x, transform.position.y, 0.0f));
    }

    void Update()
    {
    }

    /// <summary>
    /// Pops the front of the queue. The Normal fallback is not reached from SpawnEnemy, which
    /// checks the count before calling.
    /// </summary>
    EnemyType GetNextEnemyType()
    {
        if (_enemiesToSpawnList.Count > 0)
        {
            EnemyType enemyType = _enemiesToSpawnList[0];
            _enemiesToSpawnList.RemoveAt(0);
            return enemyType;
        }
        return EnemyType.Normal;
    }

    void SpawnEnemy()
    {
        if (_enemiesToSpawnList.Count > 0)
        {
            EnemyType enemyType = GetNextEnemyType();
            // The cast truncates, e.g. enemyHealth 100 with a multiplier of 1.25 gives 125, and
            // with 1.333 gives 133.
            int enemyHealth = (int)(_currentWave.enemyHealth * Constants.GetEnemyHealthMultipler(enemyType, _currentWave.defaultEnemiesCount));
            _enemyBuilder.CreateEnemy(enemyType, enemyHealth, false, _enemyDelegate);
        }
    }

    void FillEnemiesArrayFromWave(Wave wave)
    {
        // Clearing first makes a new wave replace any enemies left unspawned from the previous
        // one.
        _enemiesToSpawnList.Clear();

        switch (wave.type)
        {
            case WaveType.Normal:
                for (int index = 0; index < wave.enemiesCount; index++)
                {
                    _enemiesToSpawnList.Add(EnemyType.Normal);
                }
                break;

            case WaveType.Fast:
                for (int index = 0; index < wave.enemiesCount; index++)
                {
                    _enemiesToSpawnList.Add(EnemyType.Fast);
                }
                break;

            case WaveType.Slow:
                for (int index = 0; index < wave.enemiesCount; index++)
                {
                    _enemiesToSpawnList.Add(EnemyType.Slow);
                }
                break;

            case WaveType.Boss:
                for (int index = 0; index < wave.enemiesCount; index++)
                {
                    _enemiesToSpawnList.Add(EnemyType.Boss);
                }
                break;

            // For 10 enemies, indices 0 to 5 pass index < 6, giving 6 Normal and 4 Fast; for 7
            // enemies the bound is 4.2, so indices 0 to 4 give 5 Normal and 2 Fast.
            case WaveType.NormalAndFast:
                for (int index = 0; index < wave.enemiesCount; index++)
                {
                    // 60% of normal enemies
                    if (index < 0.6 * wave.enemiesCount)
                    {
                        _enemiesToSpawnList.Add(EnemyType.Normal);
                    }
                    else
                    {
                        _enemiesToSpawnList.Add(EnemyType.Fast);
                    }
                }
                // Without the shuffle, all Normal enemies would spawn before any Fast ones.
                Shuffler.Shuffle(_enemiesToSpawnList);
                break;

            case WaveType.NormalAndStrong:
                for (int index = 0; index < wave.enemiesCount; index++)
                {
                    // 60% of normal enemies
                    if (index < 0.6 * wave.enemiesCount)
                    {
                        _enemiesToSpawnList.Add(EnemyType.NormalWhileStrong);
                    }
                    else
                    {
                        _enemiesToSpawnList.Add(EnemyType.Strong);
                    }
                }
                Shuffler.Shuffle(_enemiesToSpawnList);
                break;
        }
    }

    #region Public Functions

    /// <summary>
    /// The interval is 0.6 seconds divided by the wave type's speed multiplier, e.g. a multiplier
    /// of 2 gives one spawn every 0.3 s. The first spawn waits rate * delayRate.
    /// </summary>
    public void SetWave(Wave wave, float delayRate)
    {
        _currentWave = wave;
        FillEnemiesArrayFromWave(_currentWave);
        // Stops the previous wave's repeating SpawnEnemy so that two schedules never run on one
        // spawner.
        CancelInvoke();
        float rate = 0.6f;
        rate /= Constants.GetWaveTypeSpeedMultipler(wave.type);
        InvokeRepeating("SpawnEnemy", rate * delayRate, rate);
    }

    public void SetEnemyDelegate(IEnemyDelegate enemyDelegate)
    {
        _enemyDelegate = enemyDelegate;
    }

    public void SetMovePointsKeeper(IMovePointsKeeper movePointsKeeper)
    {
        _movePointsKeeper = movePointsKeeper;
    }

    /// <summary>
    /// Lets the arrow image fade out through SmoothDestroyingImage instead of vanishing at once;
    /// nothing happens if no such child exists.
    /// </summary>
    public void RemoveArrow()
    {
        SmoothDestroyingImage image = GetComponentInChildren<SmoothDestroyingImage>();
        if (image != null)
        {
            image.StartDestroying();
        }
    }

    public void ForceRemoveArrow()
    {
        // Removes the child named "arrow" immediately, with no fade.
        Destroy(transform.Find("arrow").gameObject);
    }

    #endregion
}
