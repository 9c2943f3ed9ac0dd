/// <summary>
/// The values that GameData saves or derives.
/// </summary>
public enum DataKey
{
    LevelFinished,
    TotalStars,
    TowerOpened,
    UpgradeOpened,
    DeveloperRateUsShowed,
    DeveloperCommunityJoinShowed,
    NoAd,
    SoundOn,
    LevelStars
}
