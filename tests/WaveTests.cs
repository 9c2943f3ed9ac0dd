/*
 * Tests of enemies and waves. One test runs a real wave on level 1. Another walks single enemies
 * built by EnemyBuilder along a hand-made PathFinder route and records their IEnemyDelegate calls
 * in order. The others check how EnemySpawner mixes enemy types, read from its private list, and
 * how WavesBuilder makes waves for a level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WaveTests : GameTest
{
    class EnemyRecorder : IEnemyDelegate
    {
        /// <summary>
        /// Calls are added in the order they arrive, each followed by a space.
        /// </summary>
        public string Calls = "";
        public void EnemyGone() => Calls += "gone ";
        public void EnemyDead() => Calls += "dead ";
        public void EnemyStart() => Calls += "start ";
    }

    [Fact]
    public void AWaveWalksARealLevelAndTakesLives()
    {
        StartLevel(1);
        Build(GrassTaps(1, false)[0], "Simple");
        Run("wait 1.5");
        Assert.Equal("1/8", Text("Wave"));
        Assert.NotEmpty(Object.FindObjectsOfType<EnemyController>());
        // Wave 1 reaches the end while the tower is away from the road: 10 lives remain and gold
        // stays at 115 - 50 = 65.
        Assert.True(WaitFor("Wave", "2/8", 60));
        Assert.Equal("10", Text("Lives"));
        Assert.Equal(65, Gold);
    }

    [Fact]
    public void EnemiesWalkAreSlowedAndLeave()
    {
        StartLevel(1);
        PathFinder path = new PathFinder();
        // The route goes from the origin down to (0, -4), then right to (4, -4).
        path.AddMovePoint(new Vector3(0, -4, 0), 1);
        path.AddLastMovePoint(new Vector3(4, -4, 0));
        EnemyRecorder recorder = new EnemyRecorder();
        EnemyBuilder builder = new EnemyBuilder(path, new Vector3(0, 0, 0));
        builder.CreateEnemy(EnemyType.Normal, 30, false, recorder);
        EnemyController enemy = Object.FindObjectsOfType<EnemyController>().Single();
        Run("wait 1");
        // One unit a second at first: y is -1 after one second.
        Assert.Equal(-1, enemy.transform.position.y, 1);
        enemy.Hit(10, 0.5f);
        Run("wait 1");
        // A hit with 0.5 slow halves the speed, so the next second moves only 0.5, to -1.5.
        Assert.Equal(-1.5, enemy.transform.position.y, 1);
        Run("wait 10");
        // The enemy reaches the end and is destroyed, reporting "gone".
        Assert.True(enemy == null);

        builder.CreateEnemy(EnemyType.Fast, 10, false, recorder);
        enemy = Object.FindObjectsOfType<EnemyController>().Single();
        Run("wait 0");
        enemy.Hit(10, 0);
        // The first hit of 10 kills the Fast enemy with 10 health. Only one "dead" is expected, so
        // the second hit reports nothing more.
        enemy.Hit(10, 0);
        Run("wait 0");
        Assert.True(enemy == null);
        Assert.Equal("start gone start dead ", recorder.Calls);
    }

    [Fact]
    public void SpawnerMixesEnemyTypesByWaveType()
    {
        EnemySpawner spawner = new GameObject("Spawner").AddComponent<EnemySpawner>();
        // The spawner's planned types are read from its private list.
        FieldInfo list = typeof(EnemySpawner).GetField("_enemiesToSpawnList", BindingFlags.Instance | BindingFlags.NonPublic);
        Func<WaveType, int, string> mix = (type, count) =>
        {
            spawner.SetWave(new Wave { type = type, enemiesCount = count }, 1);
            return string.Join(" ", ((List<EnemyType>)list.GetValue(spawner)).GroupBy(t => t).OrderBy(g => g.Key).Select(g => g.Count() + " " + g.Key));
        };
        Assert.Equal("6 Normal 4 Fast", mix(WaveType.NormalAndFast, 10));
        // Ten NormalAndFast enemies give 6 and 4, and seven give 5 and 2.
        Assert.Equal("5 Normal 2 Fast", mix(WaveType.NormalAndFast, 7));
        Assert.Equal("6 NormalWhileStrong 4 Strong", mix(WaveType.NormalAndStrong, 10));
        Assert.Equal("2 Boss", mix(WaveType.Boss, 2));
    }

    [Fact]
    public void WavesBuilderUsesEveryTypeAndGrowsHealth()
    {
        foreach (int level in new[] { 0, 54 })
        {
            WavesBuilder builder = new WavesBuilder(level);
            Wave[] waves = Enumerable.Range(1, builder.GetMaxWave()).Select(builder.CreateWave).ToArray();
            // Each level's waves use six types, and health rises strictly from wave to wave.
            Assert.Equal(6, waves.Select(w => w.type).Distinct().Count());
            Assert.True(waves.Zip(waves.Skip(1)).All(pair => pair.First.enemyHealth < pair.Second.enemyHealth));
            // Wave 3 of the next level has more health than wave 3 of this one.
            Assert.True(new WavesBuilder(level + 1).CreateWave(3).enemyHealth > waves[2].enemyHealth);
            Wave boss = waves.First(w => w.type == WaveType.Boss);
            // A boss wave holds fewer enemies than its default count.
            Assert.True(boss.enemiesCount < boss.defaultEnemiesCount);
        }
    }
}
