using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the bullets that are not flying, so towers reuse them; new ones come from the Resources
/// prefab "Bullet".
/// </summary>
public class BulletsPool
{
    private static BulletsPool _instance;

    private readonly Stack<BulletController> _freeBullets = new Stack<BulletController>();

    public static BulletsPool Instance()
    {
        if (_instance == null)
        {
            _instance = new BulletsPool();
        }
        return _instance;
    }

    /// <summary>
    /// Drops the bullets of an earlier scene.
    /// </summary>
    public void Reset()
    {
        _freeBullets.Clear();
    }

    public BulletController TakeBullet()
    {
        if (_freeBullets.Count == 0)
        {
            return Object.Instantiate(Resources.Load<GameObject>("Bullet")).GetComponent<BulletController>();
        }
        BulletController bullet = _freeBullets.Pop();
        bullet.gameObject.SetActive(true);
        return bullet;
    }

    public void GiveBack(BulletController bullet)
    {
        bullet.gameObject.SetActive(false);
        _freeBullets.Push(bullet);
    }
}
