/*
 * Runs a level that needs no player input. Start builds level 99 with four extra fake cells, and
 * when the builder reports it is finished, StartGame hooks up every spawner and sends wave 1 to
 * them. StartNextWave then reschedules itself, so the same wave is sent again every 18 seconds for
 * as long as the scene lives. The gold, tower, enemy and interface callbacks are empty or return
 * fixed values, so player actions and enemy outcomes change nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class FakeGameController : MonoBehaviour, ILevelBuilderDelegate, IEnemyDelegate, IInterfaceControllerDelegate, LevelBlockDelegate {

    [SerializeField] private TowersHelper _towersHelper;
    [SerializeField] private GameObject _levelGridPrefab;
    [SerializeField] private GameObject _levelBuilderPrefab;

    // All enemy spawners on level
    private EnemySpawner[] _enemySpawners;

    // Wave builder
    private IWavesBuilder _waveBuilder;

    #region MonoBehaviour Methods

    // Use this for initialization
    void Start()
    {
        // Time scale carries over between scenes, and GameController sets it to 0 on loss or
        // pause, so it is restored here.
        Time.timeScale = 1.0f;

        GameObject gridGameObject = Instantiate(_levelGridPrefab);
        EditorGrid gridController = gridGameObject.GetComponent<EditorGrid>();

        GameObject builderGameObject = Instantiate(_levelBuilderPrefab);
        LevelBuilder2d builder = builderGameObject.GetComponent<LevelBuilder2d>();
        builder.Delegate = this;
        builder.BuildTowersHelper = _towersHelper;
        builder.LevelGrid = gridController;
        builder.SetAdditionalFakeCellsCount(4);
        // The builder calls LevelBuildingFinished on this delegate, which is what starts the game.
        builder.SetLevelData(LevelReader.GetLevelData(99));
    }
    #endregion

    public void StartGame()
    {
        // Get all enemies spawners
        _enemySpawners = FindObjectsOfType<EnemySpawner>();
        foreach (EnemySpawner spawner in _enemySpawners)
        {
            spawner.SetEnemyDelegate(this);
            // Every spawner starts spawning at once, so each one's arrow is faded out.
            spawner.RemoveArrow();
        }

        _waveBuilder = new WavesBuilder(0);

        StartNextWave();
    }

    public void SetTower(int type)
    {
    }

    #region LevelBlockDelegate methods
    /// <summary>
    /// Returning null means a click on a level block never creates a tower here.
    /// </summary>
    public GameObject LevelBlockClicked()
    {
        return null;
    }

    public void CancelModeLevelBlockClicked()
    {
    }
    #endregion

    #region ILevelBuilderDelegate methods
    public void SelectTower(ITower tower, bool firstTime)
    {
    }

    public bool PreviewTower(int type)
    {
        return false;
    }

    public void BuyTower()
    {
    }
    #endregion

    private void ChangeGold(int value)
    {
    }

    #region IEnemyDelegate methods
    public void EnemyGone()
    {
    }

    public void EnemyDead()
    {
    }

    public void EnemyStart()
    {

    }
    #endregion

    void StartNextWave()
    {
        // Resets TowerController's shared static counter at each wave, matching
        // GameController.StartNextWave.
        TowerController.sShotsWithSoundWhileLastMoment = 0;
        if (_enemySpawners != null)
        {
            // Always wave 1, so every repeat sends identical enemies.
            Wave wave = _waveBuilder.CreateWave(1);
            foreach (EnemySpawner spawner in _enemySpawners)
            {
                spawner.SetWave(wave, 1.0f);
            }
            // Invoke follows the scaled time set in Start, so the 18 s gap is game time.
            Invoke("StartNextWave", 18.0f);
        }
    }

    #region IInterfaceControllerDelegate methods
    public int ChangeSpeed()
    {
        return 0;
    }

    public int GetGold()
    {
        return 0;
    }

    public void UpgradeTower()
    {
    }

    public void SellTower()
    {
    }

    public void DiselectTower()
    {
    }

    public void PauseGame(bool pause)
    {
    }

    public void MainMenuClicked()
    {
    }

    public void NextLevelClicked()
    {
    }

    public void RestartGame()
    {
    }
    #endregion

    #region ILevelBuilderDelegate methods

    public void LevelBuildingFinished()
    {
        StartGame();
    }

    public void TowerWasBuilt(ITower tower, Vector2Int gridPosition)
    {
    }
    #endregion
}
