public interface ITower
{
    void SetSelected(bool selected);
    bool IsActivated();
    void Destroy();
    void Activate();
    TowerTypes GetTowerType();
    int GetLevel();
    /// <summary>
    /// 0 goes one level up; any other value sets that level.
    /// </summary>
    void Upgrade(int level);
    float GetAttackDamage();
    float GetAttackDelay();
    float GetSlowRatio();
    bool IsGameObjectActive();
}
