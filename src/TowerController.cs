/*
 * Runs one tower: once activated, each frame past its cooldown it checks every enemy, fires a
 * pooled bullet at the first living one in range and restarts the cooldown. Damage, delay, range
 * and frost slow come from tables indexed by TowerTypes and scale with the level. The static shot
 * counter is shared by all towers and only ever counts up here.
 */
using UnityEngine;

/// <summary>
/// A tower of one type, levels 1 to 5; once activated it shoots one bullet per attack delay at an
/// enemy in its range.
/// </summary>
public class TowerController : MonoBehaviour, ITower
{
    /// <summary>
    /// Shots that played a sound since the last wave started; past the cap shots are silent.
    /// </summary>
    public static int sShotsWithSoundWhileLastMoment;
    private const int MaxShotsWithSound = 20;

    // By tower type at level 1, None first.
    private static readonly float[] AttackDamages = { 0, 10.0f, 35.0f, 4.0f, 30.0f };
    private static readonly float[] AttackDelays = { 0, 0.6f, 1.6f, 0.8f, 1.2f };
    private static readonly float[] AttackRanges = { 0, 1.6f, 3.0f, 1.6f, 2.0f };

    [SerializeField] private TowerTypes _towerType;
    [SerializeField] private GameObject _selection;

    private int _level = 1;
    private bool _activated;
    private float _nextShotTime;
    private SoundController _soundController;

    void Start()
    {
        _soundController = FindObjectOfType(typeof(SoundController)) as SoundController;
    }

    void Update()
    {
        // _nextShotTime starts at 0, so a tower can fire on the first frame after it is activated.
        if (!_activated || Time.time < _nextShotTime)
            return;

        // Range grows by 0.1 per level above 1: a Sniper at level 3 reaches 3.0 + 0.2 = 3.2.
        float range = AttackRanges[(int)_towerType] + 0.1f * (_level - 1);
        foreach (EnemyController enemy in FindObjectsOfType<EnemyController>())
        {
            if (enemy.IsAlive() && Vector3.Distance(enemy.transform.position, transform.position) <= range)
            {
                BulletsPool.Instance().TakeBullet().Launch(transform.position, enemy, GetAttackDamage(), GetSlowRatio());
                _nextShotTime = Time.time + GetAttackDelay();
                // When no SoundController was found at Start, the shot is silent and is not
                // counted.
                if (sShotsWithSoundWhileLastMoment < MaxShotsWithSound && _soundController != null)
                {
                    sShotsWithSoundWhileLastMoment++;
                    _soundController.PlayShot();
                }
                // At most one shot per cooldown, and the target is the first qualifying enemy in
                // FindObjectsOfType order, not the nearest.
                return;
            }
        }
    }

    #region ITower methods
    public void SetSelected(bool selected)
    {
        _selection.SetActive(selected);
    }

    public bool IsActivated()
    {
        return _activated;
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    public void Activate()
    {
        _activated = true;
    }

    public TowerTypes GetTowerType()
    {
        return _towerType;
    }

    public int GetLevel()
    {
        return _level;
    }

    public void Upgrade(int level)
    {
        // 0 means one level up; any other value becomes the level as given.
        _level = level == 0 ? _level + 1 : level;
    }

    public float GetAttackDamage()
    {
        // Damage grows by half the base per level: a Simple tower at level 3 does 10 × 2 = 20.
        return AttackDamages[(int)_towerType] * (1 + 0.5f * (_level - 1));
    }

    public float GetAttackDelay()
    {
        // Delay shrinks by 5% of the base per level: a Sniper at level 5 waits 1.6 × 0.8 = 1.28 s.
        return AttackDelays[(int)_towerType] * (1 - 0.05f * (_level - 1));
    }

    public float GetSlowRatio()
    {
        // Only Frost slows: 0.4 at level 1, 0.6 at level 3.
        return _towerType == TowerTypes.Frost ? 0.3f + 0.1f * _level : 0;
    }

    public bool IsGameObjectActive()
    {
        // this != null goes through the engine's overloaded equality, so a destroyed tower gives
        // false instead of reaching gameObject.
        return this != null && gameObject.activeSelf;
    }
    #endregion
}
