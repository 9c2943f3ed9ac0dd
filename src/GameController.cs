/*
 * Runs a playable level. Start builds the grid and the level, and the builder's
 * LevelBuildingFinished callback runs StartGame, which connects the interface, the spawners and
 * the wave builder. The first bought or upgraded tower schedules StartFirstWave. Waves then chain
 * through EnemyDead or EnemyGone, DecreaseEnemiesCount, WaveEnded and StartNextWave until the last
 * wave, which stores stars and shows the win screen. _selectedTower holds either an unbought
 * preview or an activated tower whose panel is open, and placed towers are kept in
 * _gameObjectsGrid by grid cell.
 */
using System;
using UnityEngine;

public class GameController : MonoBehaviour, ILevelBuilderDelegate, IEnemyDelegate, IInterfaceControllerDelegate, ILevelGridDelegate, LevelBlockDelegate {

    [SerializeField] private GameObject _levelGridPrefab;
    [SerializeField] private TowersHelper  _towersHelper;
    [SerializeField] private GameObject _levelBuilderPrefab;
    [SerializeField] private GameObject _developerRateUsScreen;
    [SerializeField] private GameObject _developerCommunityJoinScreen;     // Shown for Russian language only

    // Enums
    private TowerTypes _towerTypeToBuild;

    // Values
    private int _gold;
    /// <summary>
    /// Starts at 20 in ResetValues; the star rating is computed from what remains.
    /// </summary>
    private int _lives;
    private int _currentWave;
    private int _maxWave;
    private int _gameSpeedLevel = 1;
    /// <summary>
    /// Lives lost per enemy that reaches the end, replaced from each wave in StartNextWave.
    /// </summary>
    private  int _enemyDamage = 1;

    // Game Objects
    private ITower        _selectedTower;
    /// <summary>
    /// Cell remembered by GridClicked on an empty cell, where PreviewTower later places the
    /// preview.
    /// </summary>
    private Vector2Int    _selectedGridCellPosition;    

    // All enemy spawners on level
    private EnemySpawner[] _enemySpawners;

    // Some game helper components
    private InterfaceController _interfaceController;
    private IWavesBuilder       _waveBuilder;
    private SoundController     _soundController;
    private AdMobHelper         _admobHelper;

    // Grids and builders
    EditorGrid        _gridController;
    LevelBuilder2d     _builder;

    // To prevent magic persistent array size data
    private ITower[,] _gameObjectsGrid;

    // State
    private bool _gameStarted;
    private int _enemyPrice;
    /// <summary>
    /// Counts down as enemies die or leave; reaching zero schedules the next wave.
    /// </summary>
    private int _waveEnemiesLeft;
    private int _totalStars;
    private int _spawnPointsCount;
    /// <summary>
    /// True for levels above 50: each wave uses a single spawner, chosen in rotation.
    /// </summary>
    private bool _onePathPerWaveMode;
    /// <summary>
    /// Index of the spawner that gets the next wave in one-path mode; wraps to 0 after the last
    /// spawner.
    /// </summary>
    private int _currentPathNumber;
    private int _tutorialState; // 1: level 1 first tap; 2: level 2 tower panel
    /// <summary>
    /// Limits the pause interstitial to once per scene load.
    /// </summary>
    private bool _pauseAdWasShowed;
    #region MonoBehaviour Methods
    /// <summary>
    /// Static so it survives scene reloads; NextLevelClicked changes it before reloading the scene.
    /// </summary>
    public static int SelectedLevel = 53;
    /// <summary>
    /// Speed levels cycle 1, 2, 1 in ChangeSpeed.
    /// </summary>
    private static int MAX_SPEED_LEVEL = 2;

    // Use this for initialization
    void Start () {
        BulletsPool.Instance().Reset();

        Vector2Int gridSize = new Vector2Int(11, 7);
        // The array is [gridSize.y, gridSize.x], i.e. 7 by 11; RemoveTowerFromTowersArray reads
        // its bounds with GetLength.
        _gameObjectsGrid = new ITower[gridSize.y, gridSize.x];

        // Restores time scale after a scene reached through a loss, win or pause.
        Time.timeScale = 1.0f;

        GameObject gridGameObject = Instantiate(_levelGridPrefab);
        _gridController = gridGameObject.GetComponent<EditorGrid>();
        _gridController.SetDelegate(this);

        GameObject builderGameObject = Instantiate(_levelBuilderPrefab);
        _builder = builderGameObject.GetComponent<LevelBuilder2d>();
        _builder.Delegate = this;
        _builder.BuildTowersHelper = _towersHelper;
        _builder.LevelGrid = _gridController;
        // StartGame only runs once the builder calls LevelBuildingFinished; prebuilt towers arrive
        // through TowerWasBuilt.
        _builder.SetLevelData(LevelReader.GetLevelData(SelectedLevel));

        // With no-ad bought, _admobHelper stays null, and every ad call checks for null.
        if (GameData.GetData(DataKey.NoAd) != 1)
            _admobHelper = GameObject.Find("AdMobHelper").GetComponent<AdMobHelper>();

        //
        // Rate us & Join community screens
        //
        int levelFinished = GameData.GetData(DataKey.LevelFinished);
        // The rate screen needs 10 finished levels and is shown once; the community screen needs
        // 30 and a Russian system language, and it is only considered on a Start where the rate
        // screen is not shown.
        bool rateScreenLevelCheck = levelFinished >= 10;

        bool rateScreenNotShowed = GameData.GetData(DataKey.DeveloperRateUsShowed) == 0;
        if (rateScreenLevelCheck)
        {
            if (rateScreenNotShowed)
            {
                _developerRateUsScreen.SetActive(true);
                GameData.SetData(DataKey.DeveloperRateUsShowed, 1);
            }
            else if (Application.systemLanguage == SystemLanguage.Russian)
            {
                bool communityScreenShowConditions = levelFinished >= 30;
                bool communityScreenNotShowed = GameData.GetData(DataKey.DeveloperCommunityJoinShowed) == 0;
                if (communityScreenShowConditions && communityScreenNotShowed)
                {
                    _developerCommunityJoinScreen.SetActive(true);
                    GameData.SetData(DataKey.DeveloperCommunityJoinShowed, 1);
                }
            }
        }
    }

    public void StartGame()
    {
        // Add sound controller
        _soundController = FindObjectOfType(typeof(SoundController)) as SoundController;

        // Add Interface Controller
        _interfaceController = FindObjectOfType(typeof(InterfaceController)) as InterfaceController;
        _interfaceController.SetDelegate(this);

        // E.g. level 51 uses one path per wave, level 50 sends each wave from all spawners.
        _onePathPerWaveMode = SelectedLevel > 50;

        // Set Tower Opened
        int towerOpened = 4;
        if (SelectedLevel <= 2)
        {
            towerOpened = 1;
        }
        else if (SelectedLevel <= 4)
        {
            towerOpened = 2;
        }
        else if (SelectedLevel < 10)
        {
            towerOpened = 3;
        }
        _interfaceController.SetTowerOpened(towerOpened);

        // Hints
        if (SelectedLevel == 1) // Level 1
        {
            _tutorialState = 1;
            _interfaceController.ShowHintNumber(1);
        }
        else if (SelectedLevel == 2) // Level 2
        {
            _tutorialState = 2;
            _interfaceController.ShowHintNumber(3);
        }
        else
        {
            _interfaceController.ShowHintNumber(0);
        }

        // Build some stuff
        _waveBuilder = new WavesBuilder(SelectedLevel);
        // Must follow the wave builder and interface setup above, since ResetValues reads the max
        // wave and writes gold and lives to the interface.
        ResetValues();

        // Get all enemies spawners
        _enemySpawners = FindObjectsOfType<EnemySpawner>();
        _spawnPointsCount = _enemySpawners.Length;
        int index = 0;
        foreach (EnemySpawner spawner in _enemySpawners)
        {
            spawner.SetEnemyDelegate(this);
            // In one-path mode only the first spawner keeps its arrow, since it receives the first
            // wave.
            if (_onePathPerWaveMode && index >= 1)
            {
                spawner.ForceRemoveArrow();
            }
            ++index;
        }
        SetupInterfaceWavesPanel();

        AnalyticsHelper.LevelStart(SelectedLevel);
    }
    #endregion

    private void ResetValues()
    {
        _totalStars = GameData.GetData(DataKey.TotalStars);
        _lives = 20;
        _gold = Constants.GetStartGold(SelectedLevel);
        _currentWave = 0;
        _maxWave = _waveBuilder.GetMaxWave();
        _gameStarted = false;
        _interfaceController.SetGold(_gold);
        _interfaceController.SetLives(_lives);
    }

    public void SetTower(int type)
    {
        // During the level 2 tutorial the chosen build type cannot change.
        if (_tutorialState == 2)
        {
            return;
        }

        // Reset tower
        if (_towerTypeToBuild == (TowerTypes)type)
        {
            _towerTypeToBuild = TowerTypes.None;
            if (_tutorialState == 1)
            {
                _interfaceController.ShowHintNumber(1); // Tap on grass for create tower
            }
        }
        else
        {
            _towerTypeToBuild = (TowerTypes)type;
        }
    }

    void SelectTower(ITower tower)
    {
        tower.SetSelected(true);
        _selectedTower = tower;
        if (_tutorialState == 2)
        {
            _interfaceController.ShowHintNumber(4); // Tap on upgrade for upgrade
        }
    }

    // Update is called once per frame
    void Update () {
        // Keyboard shortcuts that pick the build type directly.
        if (Input.GetKeyDown(KeyCode.Q))
            _towerTypeToBuild = TowerTypes.Simple;
        if (Input.GetKey(KeyCode.W))
            _towerTypeToBuild = TowerTypes.Sniper;
        if (Input.GetKey(KeyCode.E))
            _towerTypeToBuild = TowerTypes.Frost;
        if (Input.GetKey(KeyCode.R))
            _towerTypeToBuild = TowerTypes.Rocket;
    }

    void StartFirstWave()
    {
        // A second tower bought before the first wave starts has invoked this again.
        if (_gameStarted)
        {
            return;
        }
        // Only spawner 0's arrow is faded in one-path mode, because _currentPathNumber starts at 0
        // and spawner 0 gets the first wave.
        if (_onePathPerWaveMode)
        {
            _enemySpawners[0].RemoveArrow();
        }
        else
        {
            foreach (EnemySpawner spawner in _enemySpawners)
            {
                spawner.RemoveArrow();
            }
        }

        // Set before StartNextWave so later BuyTower or UpgradeTower calls do not schedule another
        // start.
        _gameStarted = true;
        if (_tutorialState != 0)
        {
            _tutorialState = 0;
        }
        StartNextWave();
    }

    #region LevelBlockDelegate methods
    public GameObject LevelBlockClicked()
    {
        // Clicks are ignored while paused or after a loss, both of which set the time scale to 0.
        if (Time.timeScale <= 0.0f)
            return null;

        // With nothing selected, a tower of the current build type is made only if its price is
        // positive and affordable; otherwise null.
        if (_selectedTower == null)
        {
            int towerPrice = TowersHelper.GetPrice(_towerTypeToBuild, 1);
            if (towerPrice > 0 && _gold >= towerPrice)
            {
                return Instantiate(_towersHelper.GetTowerPrefab(_towerTypeToBuild));
            }
            return null;
        }

        // A click while an activated tower is selected only closes that selection.
        if (_selectedTower.IsActivated())
        {
            DiselectTower();
            return null;
        }

        // An unbought preview is discarded, and the recursive call then takes the no-selection
        // branch above.
        _selectedTower.Destroy();
        _selectedTower = null;
        return LevelBlockClicked();
    }

    public void CancelModeLevelBlockClicked()
    {
        if (_selectedTower != null && _selectedTower.IsActivated())
        {
            DiselectTower();
        }
    }
    #endregion

    #region ILevelBuilderDelegate methods
    /// <summary>
    /// Returns true when this tap buys the preview (same type tapped twice). Otherwise it replaces
    /// any preview with a new one of this type at _selectedGridCellPosition and returns false.
    /// </summary>
    public bool PreviewTower(int type)
    {
        if (_selectedTower != null)
        {
            if (_towerTypeToBuild == (TowerTypes)type)
            {
                BuyTower();
                return true;
            }
            // The old preview is destroyed here; its grid cell is overwritten by the new preview
            // below.
            _selectedTower.Destroy();
        }
        _towerTypeToBuild = (TowerTypes)type;

        _selectedTower = _builder.AddTower(_towerTypeToBuild, 1, _selectedGridCellPosition, false);
        _selectedTower.SetSelected(true);

        Debug.Log(_selectedGridCellPosition);
        // Indexed [x, y], the same order as GridClicked, TowerWasBuilt and the other
        // _gameObjectsGrid reads and writes.
        _gameObjectsGrid[_selectedGridCellPosition.x, _selectedGridCellPosition.y] = _selectedTower;

        _interfaceController.HighlightTowerButton(type);
        return false;
    }

    public void BuyTower()
    {
        // The level 1 price of the current build type is deducted.
        ChangeGold(-TowersHelper.GetPrice(_towerTypeToBuild, 1));
        if (_selectedTower != null)
        {
            _selectedTower.Activate();
            _selectedTower.SetSelected(false);
            _selectedTower = null;

            // The first purchase schedules the first wave half a second later; StartFirstWave
            // ignores repeat calls once the game has started.
            if (!_gameStarted)
            {
                _interfaceController.RemoveHintAboutStartGame();
                Invoke("StartFirstWave", 0.5f);
            }

            _soundController.PlayTowerBuild();
        }
        // SetTower(0) switches the build type to (TowerTypes)0, or to None if it already was that;
        // in tutorial state 2 it changes nothing.
        SetTower(0);
    }
    #endregion

    private void ChangeGold(int value)
    {
        _gold += value;
        _interfaceController.SetGold(_gold);
    }

    #region IEnemyDelegate methods
    /// <summary>
    /// An enemy reaching the end costs _enemyDamage lives. On a loss the enemy count is not
    /// decreased, so no further wave is scheduled.
    /// </summary>
    public void EnemyGone()
    {
        _soundController.PlayEnemyEnd();
        _lives -= _enemyDamage;
        _interfaceController.SetLives(_lives);
        if (_lives <= 0)
        {
            // Freezing time stops spawning and makes LevelBlockClicked ignore clicks.
            Time.timeScale = 0.0f;
            _interfaceController.ShowLooseScreen(SelectedLevel);
            if (_admobHelper != null && SelectedLevel >= 3)
            {
                _admobHelper.ShowInterstitial();
            }
        }
        else
        {
            DecreaseEnemiesCount();
        }
    }

    public void EnemyDead()
    {
        // Each kill pays the current wave's enemy price.
        ChangeGold(_enemyPrice);

        DecreaseEnemiesCount();
    }

    public void EnemyStart()
    {
    }
    #endregion

    private void DecreaseEnemiesCount()
    {
        // The check uses <= 0, so an extra decrement after zero still triggers WaveEnded.
        _waveEnemiesLeft--;
        if (_waveEnemiesLeft <= 0)
        {
            WaveEnded();
        }
    }

    public void WaveEnded()
    {
        // The next wave starts 1 s of game time after the last enemy of this one.
        Invoke("StartNextWave", 1.0f);
    }

    private void SetupInterfaceWavesPanel()
    {
        // Shows only the wave count before the first wave.
        _interfaceController.SetWave(0, _maxWave, 0, EnemyType.Normal, 0, EnemyType.Normal);
    }

    /// <summary>
    /// Advances the wave counter. While it is within the maximum it sends the wave and updates the
    /// panel; past the last wave it ends the level as a win.
    /// </summary>
    private void StartNextWave()
    {
        TowerController.sShotsWithSoundWhileLastMoment = 0;

        _currentWave++;
        if (_currentWave <= _maxWave)
        {
            Wave wave = _waveBuilder.CreateWave(_currentWave);
            _enemyPrice = wave.enemyPrice;
            _enemyDamage = wave.enemyDamage;
            // Expected kills: in one-path mode one spawner's count, otherwise count times
            // spawners, e.g. 10 enemies and 3 spawners gives 30.
            int enemyNumber = wave.enemiesCount;
            if (_onePathPerWaveMode)
            {
                // With 3 spawners, waves go to spawners 0, 1, 2, 0, 1 and so on.
                _enemySpawners[_currentPathNumber].SetWave(wave, 1.0f);
                ++_currentPathNumber;
                if (_currentPathNumber >= _spawnPointsCount)
                {
                    _currentPathNumber = 0;
                }
            }
            else
            {
                enemyNumber *= _spawnPointsCount;
                foreach (EnemySpawner spawner in _enemySpawners)
                {
                    spawner.SetWave(wave, 1.0f);
                }
            }
            _waveEnemiesLeft = enemyNumber;

            // Health shown in the wave panel for up to two enemy types. E.g. NormalAndFast keeps
            // Normal as the first part and Fast as the second, while single-type waves leave the
            // second part's health at 0.
            int enemyHealth = wave.enemyHealth;
            int normalPartHealth = 0;
            int strongPartHealth = 0;
            EnemyType normalPartType = EnemyType.Normal;
            EnemyType strongPartType = EnemyType.Normal;
            switch(wave.type)
            {
                case WaveType.Fast: normalPartType = EnemyType.Fast; break;
                case WaveType.Slow: normalPartType = EnemyType.Slow; break;
                case WaveType.NormalAndFast: strongPartType = EnemyType.Fast; break;
                case WaveType.NormalAndStrong:
                    normalPartType = EnemyType.NormalWhileStrong;
                    strongPartType = EnemyType.Strong;
                    break;
                case WaveType.Boss: normalPartType = EnemyType.Boss; break;
            }
            normalPartHealth = (int)(enemyHealth * Constants.GetEnemyHealthMultipler(normalPartType, wave.defaultEnemiesCount));
            if (strongPartType != EnemyType.Normal)
            {
                strongPartHealth = (int)(enemyHealth * Constants.GetEnemyHealthMultipler(strongPartType, wave.defaultEnemiesCount));
            }
            _interfaceController.SetWave(_currentWave, _maxWave, normalPartHealth, normalPartType, strongPartHealth, strongPartType);
        }
        else
        {
            // Stars: 19 or 20 lives left give 3, 10 to 18 give 2, and fewer give 1.
            Time.timeScale = 1.0f;
            int stars = 1;
            if (_lives >= 19)
            {
                stars = 3;
            }
            else if (_lives >= 10)
            {
                stars = 2;
            }
            AnalyticsHelper.LevelComplete(SelectedLevel, _lives, _gold);
            // GameData only stores these when they raise the saved values, so replaying a level
            // never lowers them.
            GameData.SetData(DataKey.LevelFinished, SelectedLevel);
            GameData.SetData(DataKey.LevelStars, SelectedLevel, stars);
            _interfaceController.ShowWinScreen(stars, SelectedLevel);
            if (_admobHelper != null && SelectedLevel >= 3)
            {
                _admobHelper.ShowInterstitial();
            }
        }
    }

    #region IInterfaceControllerDelegate methods
    /// <summary>
    /// Level 1 gives 1 % 2 + 1 = 2 and time scale 1 + 3 = 4; level 2 gives 2 % 2 + 1 = 1 and time
    /// scale 1.
    /// </summary>
    public int ChangeSpeed()
    {
        _gameSpeedLevel = (_gameSpeedLevel % MAX_SPEED_LEVEL + 1);
        Time.timeScale = 1.0f + (3.0f * (_gameSpeedLevel - 1));
        return _gameSpeedLevel;
    }

    public int GetGold()
    {
        return _gold;
    }

    public void UpgradeTower()
    {
        if (_selectedTower == null)
            return;

        // A next-level price of 0 blocks the upgrade, as does too little gold.
        int towerPrice = TowersHelper.GetPrice(_selectedTower.GetTowerType(), _selectedTower.GetLevel() + 1);
        if (towerPrice != 0 && towerPrice <= _gold)
        {
            ChangeGold(-towerPrice);
            _selectedTower.SetSelected(false);
            _selectedTower.Upgrade(0);
            _selectedTower.SetSelected(true);

            // The panel now shows the price of the level after the new one, and the sell price at
            // the new level.
            int nextLevel = _selectedTower.GetLevel() + 1;
            float attackDamage = _selectedTower.GetAttackDamage();
            float attackDelay = _selectedTower.GetAttackDelay();
            float slowRatio = _selectedTower.GetSlowRatio();
            int sellPrice = TowersHelper.GetSellPrice(_selectedTower.GetTowerType(), _selectedTower.GetLevel());
            towerPrice = TowersHelper.GetPrice(_selectedTower.GetTowerType(), nextLevel);

            _interfaceController.ShowCurrentTowerPanelWithUpgradePrice(towerPrice, sellPrice,
                                                                       attackDamage, attackDelay, slowRatio);
            if (_tutorialState == 2)
            {
                _tutorialState = 0;
            }
            // An upgrade before the first wave also starts the game.
            if (!_gameStarted)
            {
                _interfaceController.RemoveHintAboutStartGame();
                Invoke("StartFirstWave", 0.5f);
            }
        }
    }

    /// <summary>
    /// Refunds the sell price at the tower's current level, then clears its grid cell before
    /// destroying it.
    /// </summary>
    public void SellTower()
    {
        if (_tutorialState == 2)
        {
            return;
        }
        ChangeGold(TowersHelper.GetSellPrice(_selectedTower.GetTowerType(), _selectedTower.GetLevel()));
        RemoveTowerFromTowersArray(_selectedTower);
        _selectedTower.Destroy();
        _selectedTower = null;

        SetTower(0);
    }

    /// <summary>
    /// An activated tower is only unselected and kept, while an unbought preview is removed from
    /// the grid and destroyed.
    /// </summary>
    public void DiselectTower()
    {
        if (_selectedTower != null)
        {
            if (_selectedTower.IsActivated())
            {
                _selectedTower.SetSelected(false);
                if (_tutorialState == 2)
                { 
                    _interfaceController.ShowHintNumber(3); // Tap on tower for upgrade
                }
            }
            else
            {
                RemoveTowerFromTowersArray(_selectedTower);
                _selectedTower.Destroy();
                if (_tutorialState == 1)
                {
                    _interfaceController.ShowHintNumber(1); // Tap on grass for create tower
                }
            }
            _selectedTower = null;
        }

        SetTower(0);
    }

    private void RemoveTowerFromTowersArray(ITower towerToRemove)
    {
        // Scans by reference and clears only the first matching cell.
        int rows = _gameObjectsGrid.GetLength(0);
        int columns = _gameObjectsGrid.GetLength(1);

        for (int r = 0; r < rows; r++)
        {
            for (int c = 0; c < columns; c++)
            {
                ITower arrayTower = _gameObjectsGrid[r, c];
                if (towerToRemove == arrayTower)
                {
                    _gameObjectsGrid[r, c] = null;
                    return;
                }
            }
        }
    }

    private void CheckPauseAdToShow()
    {
        // Shows an interstitial on pause at most once per scene, only after at least one life is
        // lost and only from level 3 on.
        if (!_pauseAdWasShowed && _lives < 20) // Only if the player has lost lives
        {
            _pauseAdWasShowed = true;
            if (_admobHelper != null && SelectedLevel >= 3)
            {
                _admobHelper.ShowInterstitial();
            }
        }
    }

    public void PauseGame(bool pause)
    {
        if (pause)
        {
            Time.timeScale = 0.0f;
            CheckPauseAdToShow();
        }
        else
        {
            // Uses the same formula as ChangeSpeed, so resuming keeps the chosen speed.
            Time.timeScale = 1.0f + (3.0f * (_gameSpeedLevel - 1));
        }
    }

    public void MainMenuClicked()
    {
        AnalyticsHelper.LevelFail(SelectedLevel, _currentWave, _lives);
        GoMainMenu();
    }

    public void NextLevelClicked()
    {
        int nextLevel = SelectedLevel + 1;
        // Past level 54, the player goes to the main menu with level select open.
        if (nextLevel > 54)
        {
            MainMenuController.s_ShouldOpenLevelSelect = true;
            GoMainMenu();
        }
        else
        {
            bool gotStars = Constants.GetStarsNeededForLevel(nextLevel) <= GameData.GetData(DataKey.TotalStars);
            if (gotStars)
            {
                SelectedLevel = nextLevel;
                // Reloading the active scene runs Start again with the new static SelectedLevel.
                UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            }
            else // Level not opened yet -> go to main menu in select level mode
            {
                MainMenuController.s_ShouldOpenLevelSelect = true;
                GoMainMenu();
            }
        }
    }

    private void GoMainMenu()
    {
        // Loads the scene at build index 0.
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    public void RestartGame()
    {
        AnalyticsHelper.LevelFail(SelectedLevel, _currentWave, _lives);
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
    #endregion
    #region ILevelGridDelegate methods
    public void GridClicked(Vector3 position, Vector2Int gridPosition, BlockType type)
    {
        // Towers can be placed only on empty cells and the FirstTower to LastTower block range.
        if (type == BlockType.None || (type >= BlockType.FirstTower && type <= BlockType.LastTower))
        {
            ITower tower = _gameObjectsGrid[gridPosition.x, gridPosition.y];
            if (tower != null && tower.IsGameObjectActive())// in building mode GameObject always is active
            {
                if (tower.IsActivated())
                {
                    // Tapping a different activated tower opens its upgrade panel and selects it;
                    // tapping the selected one again only cancels the build button.
                    if (tower != _selectedTower)
                    {
                        _interfaceController.CancelBuildButton();
                        _interfaceController.ShowCurrentTowerPanelWithUpgradePrice(position,
                                                                                   TowersHelper.GetPrice(tower.GetTowerType(), tower.GetLevel() + 1),
                                                                                   TowersHelper.GetSellPrice(tower.GetTowerType(), tower.GetLevel()),
                                                                                   tower.GetAttackDamage(),
                                                                                   tower.GetAttackDelay(),
                                                                                   tower.GetSlowRatio());
                        SelectTower(_gameObjectsGrid[gridPosition.x, gridPosition.y]);
                    }
                    else
                    {
                        _interfaceController.CancelBuildButton();
                    }
                }
                else
                {
                    // The preview's own type matches _towerTypeToBuild, so PreviewTower buys it
                    // and returns true.
                    bool cancelBuildClicked = PreviewTower((int)tower.GetTowerType());
                    if (cancelBuildClicked)
                    {
                        _interfaceController.CancelBuildButton();
                    }
                }
            }
            else
            {
                // An empty cell drops any selection and opens the tower panel, except during
                // tutorial state 2, and remembers the cell for PreviewTower.
                DiselectTower();
                _interfaceController.CancelBuildButton();
                if (_tutorialState != 2)
                {
                    _interfaceController.ShowTowersPanel(position);
                    _selectedGridCellPosition = gridPosition;
                    if (_tutorialState == 1)
                    {
                        _interfaceController.ShowHintNumber(2); // Tap on Tower type for sum tower
                    }
                }
            }
        }
        else
        {
            _interfaceController.CancelBuildButton();
        }
    }

    public void GridClickedOutside()
    {
        DiselectTower();
        _interfaceController.CancelBuildButton();
    }
    #endregion
    #region ILevelBuilderDelegate methods
    public void TowerWasBuilt(ITower tower, Vector2Int gridPosition)
    {
        // Records towers placed by the level builder so they can be selected and upgraded like
        // bought ones.
        _gameObjectsGrid[gridPosition.x, gridPosition.y] = tower;
    }

    public void LevelBuildingFinished()
    {
        StartGame();
    }
    #endregion
}
