/*
 * Tests of the Game scene that drive play only through the typed commands of GameTest: StartLevel
 * loads a level, GrassTaps picks grass cells, and Run and Build send taps, clicks, waits and keys.
 * Results are read back from UI objects by name, such as the Gold, Wave and Lives texts, and from
 * saved GameData values. The base constructor clears saved values and resets time before each
 * test, so no test relies on another's progress.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests : GameTest
{
    [Fact]
    public void Level1TutorialBuildsAndStartsTheWaves()
    {
        StartLevel(1);
        Assert.True(Shown("Hint1"));
        // Grass cells beside the road, with the cells that have the most road around them first.
        string[] taps = GrassTaps(1, true).ToArray();
        Run(taps[0]);
        Assert.True(Shown("Hint2") && Shown("TowersPanel") && !Shown("Sniper"));
        // The first click only shows an inactive preview, with gold at 115. The second click on
        // the same type activates it for 50, leaving 65.
        Run("click Simple");
        Assert.False(Towers.Single().IsActivated());
        Assert.Equal(115, Gold);
        Run("click Simple");
        Assert.True(Towers.Single().IsActivated());
        Assert.Equal(65, Gold);
        Assert.False(Shown("StartHint") || Shown("Hint2") || Shown("TowersPanel"));

        // Tapping the preview buys it; the first wave starts once, half a second after.
        Run(taps[1], "click Simple", taps[1]);
        // A second Simple tower costs another 50, so 65 becomes 15.
        Assert.Equal(15, Gold);
        Assert.True(Towers.All(t => t.IsActivated()));
        Run("wait 0.4");
        Assert.Equal("0/8", Text("Wave"));
        Run("wait 0.2");
        Assert.Equal("1/8", Text("Wave"));
        // Tapping the tower and then a point far off the field closes the tower panel again.
        Run(taps[0], "tap 20 20");
        Assert.False(Shown("TowerPanel"));
    }

    [Fact]
    public void ChoosingATypeElsewhereKeepsTheSelectedTower()
    {
        // Level 10 gives 250 gold, so one Simple tower leaves 200.
        StartLevel(10);
        string[] taps = GrassTaps(10, true).ToArray();
        Build(taps[0], "Simple");
        // With the first tower selected, tapping another cell and choosing Sniper only places a
        // preview, so gold stays at 200. The next click buys it for 80.
        Run(taps[0], taps[1], "click Sniper");
        Assert.Equal(200, Gold);
        Run("click Sniper");
        Assert.Equal(120, Gold);
        Assert.Equal(2, Towers.Count(t => t.IsActivated()));
        // A preview left on another cell is removed, not bought.
        Run(taps[2], "click Simple", taps[3], "click Simple");
        Assert.Equal(120, Gold);
        // Two bought towers and the preview on taps[3]; the preview on taps[2] is gone.
        Assert.Equal(3, Towers.Length);
        Run("click Simple");
        Assert.Equal(70, Gold);
        Assert.Equal(3, Towers.Count(t => t.IsActivated()));
    }

    [Fact]
    public void Level2TowerMustBeUpgradedToStart()
    {
        StartLevel(2);
        Assert.True(Shown("Hint3"));
        // Level 2 already has one tower, so tapping grass does not open the build panel.
        Run(GrassTaps(2, true)[0]);
        Assert.False(Shown("TowersPanel"));
        TowerController tower = Towers.Single();
        Vector3 position = tower.transform.position;
        Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", position.x, position.y));
        Assert.True(Shown("Hint4"));
        // The sell step of this tutorial does nothing: the tower stays in the scene.
        Run("click Sell");
        Assert.True(tower.IsGameObjectActive());
        // The upgrade to level 2 takes 75 of the 130 gold, and wave 1 starts within a second.
        Run("click Upgrade", "wait 1");
        Assert.Equal(2, tower.GetLevel());
        Assert.Equal(130 - 75, Gold);
        Assert.Equal("1/8", Text("Wave"));
    }

    [Fact]
    public void WinningSavesTheStars()
    {
        StartLevel(1);
        string[] taps = GrassTaps(1, true).ToArray();
        Build(taps[0], "Simple");
        Build(taps[1], "Simple");
        Run("click Speed");
        int built = 2;
        // Up to 300 simulated seconds in 5 second steps, buying another Simple tower whenever 50
        // gold is there and untried cells remain.
        for (int second = 0; second < 300 && !Shown("WinScreen"); second += 5)
        {
            if (Gold >= 50 && built < taps.Length)
                Build(taps[built++], "Simple");
            Run("wait 5");
        }
        Assert.True(Shown("WinScreen") && int.Parse(Text("Lives")) >= 19);
        Assert.Equal(new[] { "FullStar", "FullStar", "FullStar" },
                     Enumerable.Range(1, 3).Select(i => GameObject.Find("Star" + i).GetComponent<Image>().sprite.name));
        Assert.Equal(1, GameData.GetData(DataKey.LevelFinished));
        Assert.Equal(3, GameData.GetData(DataKey.LevelStars, 1));
        // Speed had set the time scale to 4, and winning puts it back to 1.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LosingStopsTimeAndShowsAnAdFromLevel3()
    {
        // Console output is captured so that the ad message can be found.
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        StartLevel(3);
        // The only tower stands on a cell with no road next to it, and the test expects every life
        // to be lost within 120 seconds.
        Build(GrassTaps(3, false)[0], "Simple");
        Assert.True(WaitFor("Lives", "0", 120));
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("LoseScreen"));
        Assert.Contains("Ad: interstitial shown", output.ToString());
    }

    [Fact]
    public void UpgradeAndSellChangeTheGold()
    {
        StartLevel(10);
        string tap = GrassTaps(10, true)[0];
        Build(tap, "Simple");
        Run(tap);
        Assert.Equal("75", Text("Upgrade"));
        Run("click Upgrade");
        // 250 to start, minus 50 for the tower and 75 for its upgrade, leaves 125.
        Assert.Equal(250 - 50 - 75, Gold);
        Assert.Equal("Damage 15, delay 0.57, slow 0", Text("Stats"));
        Assert.Equal("62", Text("Sell"));
        Run("click Sell");
        Assert.Equal(250 - 50 - 75 + 62, Gold);
        Assert.Empty(Towers);
        Assert.False(Shown("TowerPanel"));

        // Past level 5 there is no price, so no upgrade.
        Build(tap, "Frost");
        // Five upgrades are made directly. The tap at 9 9 clears any selection before the tower is
        // tapped again.
        Towers.Single().Upgrade(5);
        Run("tap 9 9", tap);
        Assert.False(Shown("Upgrade"));
        Assert.Equal("Damage 12, delay 0.64, slow 0.8", Text("Stats"));
    }

    [Fact]
    public void SpeedAndPause()
    {
        StartLevel(1);
        Run("click Speed");
        Assert.Equal("Speed 2", Text("Speed"));
        // The "Speed 2" label goes with a time scale of 4. Pause sets it to 0, Resume returns to
        // 4, and a second Speed click goes back to 1.
        Assert.Equal(4, Time.timeScale);
        Run("click Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("PausePanel"));
        Run("click Resume");
        Assert.Equal(4, Time.timeScale);
        Run("click Speed");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void NextLevelNeedsItsStars()
    {
        GameController game = StartLevel(1);
        // One star on level 1 is enough to go on: the scene stays Game with level 2 selected.
        GameData.SetData(DataKey.LevelStars, 1, 1);
        game.NextLevelClicked();
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(2, GameController.SelectedLevel);

        game = StartLevel(2);
        // No stars are saved for level 2, so the game returns to the main menu with level select
        // open once the load has run.
        game.NextLevelClicked();
        Run("wait 0");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(Shown("LevelSelectPanel"));
    }

    [Fact]
    public void DeveloperScreensShowOnce()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        // With 10 levels finished, level 5 shows the rate screen once; Escape closes it and it
        // does not show again.
        GameData.SetData(DataKey.LevelFinished, 10);
        StartLevel(5);
        Assert.True(Shown("RateUsScreen"));
        Run("key Escape");
        Assert.True(!Shown("RateUsScreen") && Shown("Gold"));
        StartLevel(5);
        Assert.False(Shown("RateUsScreen"));

        GameData.SetData(DataKey.LevelFinished, 30);
        StartLevel(5);
        Assert.False(Shown("CommunityScreen"));
        // At 30 levels finished the community screen shows only under the ru-RU culture, which is
        // then set back.
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        StartLevel(5);
        CultureInfo.CurrentUICulture = culture;
        Assert.True(Shown("CommunityScreen"));
    }
}
