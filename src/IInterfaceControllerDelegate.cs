public interface IInterfaceControllerDelegate
{
    /// <summary>
    /// Returns the new speed level.
    /// </summary>
    int ChangeSpeed();
    int GetGold();
    void UpgradeTower();
    void SellTower();
    void DiselectTower();
    void PauseGame(bool pause);
    void MainMenuClicked();
    void NextLevelClicked();
    void RestartGame();
    /// <summary>
    /// Returns true when the previewed tower was bought.
    /// </summary>
    bool PreviewTower(int type);
}
