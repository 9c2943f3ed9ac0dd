using UnityEngine;

/// <summary>
/// Walks its route's move points at its type's speed, is hit and slowed by bullets, and tells its
/// delegate when it sets off, is killed or reaches the end; then it leaves the scene.
/// </summary>
public class EnemyController : MonoBehaviour
{
    // Cells per second, by EnemyType.
    private static readonly float[] Speeds = { 1.0f, 1.8f, 0.6f, 0.5f, 1.0f, 0.7f };
    private const float SlowDuration = 2.0f;

    private EnemyType _type;
    private float _health;
    private IMovePointsKeeper _movePointsKeeper;
    private IEnemyDelegate _enemyDelegate;
    private int _nextMovePoint = 1;
    private float _slowRatio;
    private float _slowTimeLeft;

    public void Setup(EnemyType type, int health, IMovePointsKeeper movePointsKeeper, IEnemyDelegate enemyDelegate)
    {
        _type = type;
        _health = health;
        _movePointsKeeper = movePointsKeeper;
        _enemyDelegate = enemyDelegate;
    }

    void Start()
    {
        _enemyDelegate.EnemyStart();
    }

    void Update()
    {
        if (!IsAlive())
            return;

        float speed = Speeds[(int)_type];
        if (_slowTimeLeft > 0)
        {
            speed *= 1 - _slowRatio;
            _slowTimeLeft -= Time.deltaTime;
        }
        Vector3 target = _movePointsKeeper.GetMovePoint(_nextMovePoint);
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        if (transform.position == target && ++_nextMovePoint > _movePointsKeeper.GetMovePointsCount())
        {
            _health = 0;
            _enemyDelegate.EnemyGone();
            Destroy(gameObject);
        }
    }

    public bool IsAlive()
    {
        return _health > 0;
    }

    /// <summary>
    /// A slow ratio above 0 slows the enemy by that part of its speed for a while.
    /// </summary>
    public void Hit(float damage, float slowRatio)
    {
        if (!IsAlive())
            return;

        _health -= damage;
        if (slowRatio > 0)
        {
            _slowRatio = slowRatio;
            _slowTimeLeft = SlowDuration;
        }
        if (!IsAlive())
        {
            _enemyDelegate.EnemyDead();
            Destroy(gameObject);
        }
    }
}
