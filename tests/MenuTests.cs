/*
 * Tests of the main menu and of GameData's saving rules. The menu test reads the screen through
 * the "show" command and joins its trimmed lines with "|", so that a run of lines can be matched
 * as one string. The GameData test checks which keys only rise, which keys are derived and cannot
 * be set, and when the cached star total is counted again.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void LevelSelectShowsSavedProgress()
    {
        SceneManager.LoadScene("MainMenu");
        Assert.Contains("Play [button]", Run("wait 0", "show"));
        GameData.SetData(DataKey.LevelFinished, 1);
        GameData.SetData(DataKey.LevelStars, 1, 3);
        string screen = string.Join("|", Run("click Play", "show").Split('\n').Select(line => line.Trim()));
        Assert.Contains("Level1 [button]|StarIcon1 <FullStar>|StarIcon2 <FullStar>|StarIcon3 <FullStar>|Number: 1", screen);
        Assert.Contains("Level2 [button]|StarIcon1 <EmptyStar>", screen);
        // With one level finished, level 2 is open and level 3 is locked.
        Assert.Contains("Level3 [locked]|Number: 3", screen);
        Assert.Contains("Level4 [locked]|Text: 4|LockedStarIcon <FullStar>|Number: 4", screen);
        // Level 55 shows "Soon" with an empty number and comes just before Level56.
        Assert.Contains("Level55 [locked]|Soon: Soon|Number:|Level56", screen);
        Assert.Equal(0.918f, GameObject.Find("Level51").GetComponent<Image>().color.r);
        Assert.Equal(0.27f, GameObject.Find("Level50").GetComponent<Image>().color.r);

        Run("key Escape");
        Assert.False(Shown("LevelSelectPanel"));
        Run("click Sound");
        Assert.Equal("Sound: off", Text("Sound"));
        // Turning the sound off is saved as 0.
        Assert.Equal(0, GameData.GetData(DataKey.SoundOn));

        Run("click Play", "click Level2");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(2, GameController.SelectedLevel);
    }

    [Fact]
    public void GameDataRules()
    {
        GameData.SetData(DataKey.LevelFinished, 4);
        // LevelFinished only rises, so 2 after 4 keeps 4.
        GameData.SetData(DataKey.LevelFinished, 2);
        Assert.Equal(4, GameData.GetData(DataKey.LevelFinished));
        // TowerOpened is derived: 3 with four levels finished, 4 with nine.
        Assert.Equal(3, GameData.GetData(DataKey.TowerOpened));
        GameData.SetData(DataKey.LevelFinished, 9);
        Assert.Equal(4, GameData.GetData(DataKey.TowerOpened));

        GameData.SetData(DataKey.SoundOn, 0);
        Assert.Equal(0, GameData.GetData(DataKey.SoundOn));
        // Derived keys cannot be set, and LevelStars needs a level number.
        Assert.Throws<Exception>(() => GameData.SetData(DataKey.TotalStars, 1));
        Assert.Throws<Exception>(() => GameData.SetData(DataKey.TowerOpened, 1));
        Assert.Throws<Exception>(() => GameData.GetData(DataKey.LevelStars));

        Assert.Equal(1, GameData.GetData(DataKey.UpgradeOpened));
        GameData.SetData(DataKey.LevelStars, 1, 2);
        GameData.SetData(DataKey.LevelStars, 2, 3);
        // 2 + 3 = 5. Lowering level 2 to one star still gives 5, and UpgradeOpened goes from 1 to
        // 2.
        Assert.Equal(5, GameData.GetData(DataKey.TotalStars));
        GameData.SetData(DataKey.LevelStars, 2, 1);
        Assert.Equal(5, GameData.GetData(DataKey.TotalStars));
        Assert.Equal(2, GameData.GetData(DataKey.UpgradeOpened));
        // The total is cached: a value saved behind GameData's back is not seen until stars rise.
        PlayerPrefs.SetInt("LevelStars3", 3);
        Assert.Equal(5, GameData.GetData(DataKey.TotalStars));
        GameData.SetData(DataKey.LevelStars, 1, 3);
        // A higher score for level 1 counts the total again: 3 + 3 + 3 = 9, now including the
        // level 3 value saved directly.
        Assert.Equal(9, GameData.GetData(DataKey.TotalStars));
    }
}
