using UnityEngine;

/// <summary>
/// Flies to its enemy and hits it with the tower's damage and slow, then goes back to the pool; it
/// goes back at once when the enemy is gone.
/// </summary>
public class BulletController : MonoBehaviour
{
    private const float Speed = 10.0f;

    private EnemyController _target;
    private float _damage;
    private float _slowRatio;

    public void Launch(Vector3 position, EnemyController target, float damage, float slowRatio)
    {
        transform.position = position;
        _target = target;
        _damage = damage;
        _slowRatio = slowRatio;
    }

    void Update()
    {
        if (_target == null || !_target.IsAlive())
        {
            BulletsPool.Instance().GiveBack(this);
            return;
        }
        transform.position = Vector3.MoveTowards(transform.position, _target.transform.position, Speed * Time.deltaTime);
        if (transform.position == _target.transform.position)
        {
            _target.Hit(_damage, _slowRatio);
            BulletsPool.Instance().GiveBack(this);
        }
    }
}
