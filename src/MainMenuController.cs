using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The main menu: Play opens the level select, the sound button turns sound on or off, and the
/// level select's buttons start their levels.
/// </summary>
public class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// Opens the level select at the next start of the main menu.
    /// </summary>
    public static bool s_ShouldOpenLevelSelect;
    private const int LevelsCount = 54;

    [SerializeField] private GameObject _mainMenuPanel;
    [SerializeField] private GameObject _levelSelectPanel;
    [SerializeField] private LevelButtonController[] _levelButtons;
    [SerializeField] private Text _soundText;

    void Start()
    {
        ShowSoundState();
        if (s_ShouldOpenLevelSelect)
        {
            s_ShouldOpenLevelSelect = false;
            PlayButton();
        }
    }

    public void PlayButton()
    {
        _mainMenuPanel.SetActive(false);
        _levelSelectPanel.SetActive(true);

        int totalStars = GameData.GetData(DataKey.TotalStars);
        int levelFinished = GameData.GetData(DataKey.LevelFinished);
        for (int index = 0; index < _levelButtons.Length; index++)
        {
            int level = index + 1;
            LevelButtonController button = _levelButtons[index];
            if (level > LevelsCount)
            {
                button.SetSoon();
                continue;
            }
            int starsNeeded = Constants.GetStarsNeededForLevel(level);
            if (totalStars >= starsNeeded && levelFinished >= level - 1)
            {
                button.Unlock(level, GameData.GetData(DataKey.LevelStars, level));
            }
            else
            {
                // With the stars reached only the previous level is missing: a bare lock.
                button.Lock(level, totalStars >= starsNeeded ? 0 : starsNeeded);
            }
            // Levels above 50 send each wave down one path in turn.
            button.UpdateColor(level > 50);
        }
    }

    public void SoundButton()
    {
        GameData.SetData(DataKey.SoundOn, 1 - GameData.GetData(DataKey.SoundOn));
        ShowSoundState();
    }

    public void LevelButton(int level)
    {
        GameController.SelectedLevel = level;
        SceneManager.LoadScene("Game");
    }

    private void ShowSoundState()
    {
        _soundText.text = GameData.GetData(DataKey.SoundOn) == 1 ? "Sound: on" : "Sound: off";
    }
}
