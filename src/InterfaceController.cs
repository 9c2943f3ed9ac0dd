using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene's HUD: gold, lives, waves, hints, the towers and tower panels and the end
/// screens. Its buttons call the handlers in the Buttons region, which pass on to the delegate.
/// </summary>
public class InterfaceController : MonoBehaviour
{
    [SerializeField] private Text _goldText;
    [SerializeField] private Text _livesText;
    [SerializeField] private Text _waveText;
    [SerializeField] private Text _enemiesText;
    [SerializeField] private Text _speedText;
    // Hints 1 to 4.
    [SerializeField] private GameObject[] _hints;
    [SerializeField] private GameObject _startGameHint;
    [SerializeField] private GameObject _towersPanel;
    // By tower type, Simple first; each has the children "Price" and "Selected".
    [SerializeField] private Button[] _towerButtons;
    [SerializeField] private GameObject _towerPanel;
    [SerializeField] private Button _upgradeButton;
    [SerializeField] private Text _upgradePriceText;
    [SerializeField] private Text _sellPriceText;
    [SerializeField] private Text _towerStatsText;
    [SerializeField] private GameObject _pausePanel;
    [SerializeField] private GameObject _winScreen;
    [SerializeField] private Image[] _winStars;
    [SerializeField] private Sprite _fullStar;
    [SerializeField] private Sprite _emptyStar;
    [SerializeField] private GameObject _looseScreen;

    private IInterfaceControllerDelegate _delegate;
    private int _towerOpened;

    public void SetDelegate(IInterfaceControllerDelegate interfaceDelegate)
    {
        _delegate = interfaceDelegate;
    }

    public void SetTowerOpened(int towerOpened)
    {
        _towerOpened = towerOpened;
    }

    /// <summary>
    /// Shows hint 1 to 4 alone; 0 hides them all.
    /// </summary>
    public void ShowHintNumber(int number)
    {
        for (int index = 0; index < _hints.Length; index++)
        {
            _hints[index].SetActive(index + 1 == number);
        }
    }

    public void RemoveHintAboutStartGame()
    {
        ShowHintNumber(0);
        _startGameHint.SetActive(false);
    }

    public void SetGold(int gold)
    {
        _goldText.text = gold.ToString();
    }

    public void SetLives(int lives)
    {
        _livesText.text = lives.ToString();
    }

    /// <summary>
    /// A health of 0 is not shown: before the first wave, or a wave with one kind of enemy.
    /// </summary>
    public void SetWave(int wave, int maxWave, int normalPartHealth, EnemyType normalPartType, int strongPartHealth, EnemyType strongPartType)
    {
        _waveText.text = wave + "/" + maxWave;
        _enemiesText.text = normalPartHealth == 0 ? "" : normalPartType + " " + normalPartHealth;
        if (strongPartHealth != 0)
        {
            _enemiesText.text += ", " + strongPartType + " " + strongPartHealth;
        }
    }

    /// <summary>
    /// 0 highlights no button.
    /// </summary>
    public void HighlightTowerButton(int type)
    {
        for (int index = 0; index < _towerButtons.Length; index++)
        {
            _towerButtons[index].transform.Find("Selected").gameObject.SetActive(index + 1 == type);
        }
    }

    public void ShowLooseScreen(int level)
    {
        _looseScreen.SetActive(true);
    }

    public void ShowWinScreen(int stars, int level)
    {
        _winScreen.SetActive(true);
        for (int index = 0; index < _winStars.Length; index++)
        {
            _winStars[index].sprite = index < stars ? _fullStar : _emptyStar;
        }
    }

    public void ShowCurrentTowerPanelWithUpgradePrice(Vector3 position, int upgradePrice, int sellPrice,
                                                      float attackDamage, float attackDelay, float slowRatio)
    {
        _towerPanel.transform.position = position;
        ShowCurrentTowerPanelWithUpgradePrice(upgradePrice, sellPrice, attackDamage, attackDelay, slowRatio);
    }

    /// <summary>
    /// An upgrade price of 0 means the tower has no next level, so there is no upgrade button.
    /// </summary>
    public void ShowCurrentTowerPanelWithUpgradePrice(int upgradePrice, int sellPrice,
                                                      float attackDamage, float attackDelay, float slowRatio)
    {
        _towerPanel.SetActive(true);
        _upgradeButton.gameObject.SetActive(upgradePrice != 0);
        _upgradePriceText.text = upgradePrice.ToString();
        _sellPriceText.text = sellPrice.ToString();
        _towerStatsText.text = "Damage " + attackDamage.ToString("0.##") + ", delay " + attackDelay.ToString("0.##")
                               + ", slow " + slowRatio.ToString("0.##");
    }

    /// <summary>
    /// Hides the towers and tower panels.
    /// </summary>
    public void CancelBuildButton()
    {
        _towersPanel.SetActive(false);
        _towerPanel.SetActive(false);
        HighlightTowerButton(0);
    }

    /// <summary>
    /// Shows the opened tower types at the tapped cell; a type dearer than the gold can't be chosen.
    /// </summary>
    public void ShowTowersPanel(Vector3 position)
    {
        _towersPanel.transform.position = position;
        _towersPanel.SetActive(true);
        for (int index = 0; index < _towerButtons.Length; index++)
        {
            int price = TowersHelper.GetPrice((TowerTypes)(index + 1), 1);
            Button button = _towerButtons[index];
            button.gameObject.SetActive(index < _towerOpened);
            button.interactable = price <= _delegate.GetGold();
            button.transform.Find("Price").GetComponent<Text>().text = price.ToString();
        }
    }

    #region Buttons
    public void TowerButton(int type)
    {
        if (_delegate.PreviewTower(type))
        {
            CancelBuildButton();
        }
    }

    public void UpgradeButton()
    {
        _delegate.UpgradeTower();
    }

    /// <summary>
    /// The panel closes once the tower is sold; a sale that is refused leaves it open.
    /// </summary>
    public void SellButton()
    {
        int gold = _delegate.GetGold();
        _delegate.SellTower();
        if (_delegate.GetGold() != gold)
        {
            CancelBuildButton();
        }
    }

    public void SpeedButton()
    {
        _speedText.text = "Speed " + _delegate.ChangeSpeed();
    }

    public void PauseButton()
    {
        _delegate.PauseGame(true);
        _pausePanel.SetActive(true);
    }

    public void ResumeButton()
    {
        _pausePanel.SetActive(false);
        _delegate.PauseGame(false);
    }

    public void MainMenuButton()
    {
        _delegate.MainMenuClicked();
    }

    public void NextLevelButton()
    {
        _delegate.NextLevelClicked();
    }

    public void RestartButton()
    {
        _delegate.RestartGame();
    }
    #endregion
}
