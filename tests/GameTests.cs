/*
 * Plays the example's scenes frame by frame through Game.Command and Engine. The tests check the
 * clock, tower and walker spawns, hits and hearts, the heal charge, boss waves, bullets, the
 * result and ad flow, and the menu. The constructor gives each test a fresh game: it reopens the
 * menu, clears saved values, resets the ad outcome, captures Engine.Log into the log list and
 * presses play. Helpers find active objects by name prefix and run frames until a condition holds,
 * tapping chosen enemy tags down along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static Game;

// The engine stand-in is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's own scenes through the stand-in's frame loop, as the start command does.
public class GameTests
{
    /// <summary>
    /// Holds every line logged after the constructor sets Engine.Log, so a test can read the last
    /// sound or music played.
    /// </summary>
    readonly List<string> log = new();

    public GameTests()
    {
        Game.Open();
        // Open runs a last frame of the scene before: what it writes or logs belongs to the test before.
        PlayerPrefs.DeleteAll();
        // Advertisement.Next is static and an earlier test may have changed it.
        Advertisement.Next = ShowResult.Finished;
        Engine.Log = log.Add;
        // Runs the play button's method plus one frame. Each test therefore begins in scene 1, as
        // the first test checks.
        Do("press UIManager.Clickplay");
    }

    static void Do(params string[] commands)
    {
        // A command the game can't read fails the test, with the command as the message.
        foreach (var command in commands) Assert.True(Game.Command(command), command);
    }

    static List<GameObject> All(string name) => Engine.Objects.Where(o => o.activeInHierarchy && o.name.StartsWith(name)).ToList();
    static string Text(string name) => Find(name).GetComponent<Text>().text;
    static bool Flag(string name, string flag) => Find(name).GetComponent<Animator>().flags.GetValueOrDefault(flag);
    static GameManager Manager => UnityEngine.Object.FindObjectOfType<GameManager>();
    static SpawnEnemy Spawner => UnityEngine.Object.FindObjectOfType<SpawnEnemy>();
    /// <summary>
    /// The first walker whose hp is above 0, active or not. Templates are out of Engine.Objects, so
    /// only spawned walkers count.
    /// </summary>
    static GameObject LiveWalker => Engine.Objects.FirstOrDefault(o => o.GetComponent<HumanStat>()?.hp > 0);

    // Runs frames until done; with tags, taps those enemies down every fifth frame.
    static void Until(Func<bool> done, params string[] tags)
    {
        // 20000 frames is 400 s of game clock. The wait also fails if the game ends first.
        for (int frames = 0; !done(); frames++)
        {
            Assert.True(frames < 20000 && !Manager.endGame, "waited too long");
            // Taps on frames 0, 5, 10 and so on. Each tap also sets Fire1 for the next frame.
            if (frames % 5 == 0)
                foreach (var enemy in Engine.Objects.Where(o => o.activeInHierarchy && tags.Contains(o.tag)).ToList()) Engine.Tap(enemy);
            Engine.Frame();
        }
    }

    static void Defend(Func<bool> done) => Until(done, "Enemy", "Enemy2", "Enemy3");

    static Slider BossWave()
    {
        // First waits out any boss still on screen, so the boss found next belongs to a new wave.
        Defend(() => Find("Boss") == null);
        Defend(() => Find("Boss") != null);
        // A short wait lets the new boss's scripts start before its HP slider is read.
        Do("wait 0.1");
        return Find("BossHP").GetComponent<Slider>();
    }

    /// <summary>
    /// Each pass is one tap and one frame, until the slider's value is at or below left.
    /// </summary>
    static void TapBossTo(Slider hp, int left)
    {
        while (hp.value > left) Do("tap Boss");
    }

    [Fact]
    public void PlayRunsTheClockAndKeepsTheBestWhenBeaten()
    {
        Assert.Equal(1, Engine.Scene);
        // A best of 3 s stays while the clock is near 2 s, and is replaced by the running time
        // once the clock passes it.
        PlayerPrefs.SetFloat("high", 3);
        Do("wait 2");
        // The format .00 gives two decimals, as in Time:2.04.
        Assert.Equal("Time:" + Manager.time.ToString(".00"), Text("Time"));
        Assert.Equal(3, PlayerPrefs.GetFloat("high"));
        Do("wait 2");
        Assert.Equal(Manager.time, PlayerPrefs.GetFloat("high"));
    }

    [Fact]
    public void TowersRollInFromTheRightAtOneInterval()
    {
        var spawned = new List<(GameObject tower, float time)>();
        Until(() =>
        {
            // Records the clock when each tower first appears. The prefix Tower matches the
            // clones' names, as in Tower1(Clone).
            foreach (var tower in All("Tower").Where(t => spawned.All(s => s.tower != t))) spawned.Add((tower, Manager.time));
            return spawned.Count == 3;
        });
        // One more frame moves the third tower once. At about 214 px/s for a tower spawned near 14
        // s, one 0.02 s step is about 4.3 px, inside the 10 px allowed.
        Engine.Frame();
        Assert.InRange(spawned[0].time, 1.98, 2.05);
        var interval = spawned[1].time - spawned[0].time;
        Assert.InRange(interval, 4.98, 7.05);
        Assert.InRange(spawned[2].time - spawned[1].time, interval - 0.03, interval + 0.03);
        var (last, at) = spawned[2];
        Assert.InRange(last.GetComponent<EnemyStats>().enemynum, 0, 2);
        // 2880 is 1.5 × 1920, the screen width.
        Assert.InRange(last.transform.position.x, 2880 - 10, 2880);
        // Speed grows with the spawn time: a tower spawned at 12 s moves left at about 212 px/s.
        Assert.InRange(-last.GetComponent<Rigidbody2D>().velocity.x, 200 + at - 0.05, 200 + at + 0.05);
    }

    [Fact]
    public void TappedTowerBreaksAtItsThresholdAndCountsOnce()
    {
        Do("wait 2.1");
        var tower = Find("Tower");
        var stats = tower.GetComponent<EnemyStats>();
        var image = tower.GetComponent<Image>();
        var type = stats.enemynum;
        Assert.Equal("Tower" + type, image.sprite.name);
        Do("tap Tower");
        Assert.Equal("sound 3", log.Last());
        Assert.Equal($"Tower{type} damaged", image.sprite.name);
        Assert.NotNull(Find("Hit"));
        // 0.1 s is five frames, plus the one each command runs.
        Do("wait 0.1");
        Assert.Null(Find("Hit"));
        while (stats.enemyHP > 0) Do("tap Tower");
        Assert.Equal($"Tower{type} destroyed", image.sprite.name);
        // The extra tap on the broken tower must not count a second tower. It stays in the scene
        // list for 0.1 s more.
        Do("tap Tower", "wait 0.4");
        Assert.Equal("Destroyed:1", Text("Destroyed"));
        Assert.Contains(tower, Engine.Objects);
        Do("wait 0.1");
        Assert.DoesNotContain(tower, Engine.Objects);
    }

    [Fact]
    public void FiveWalkersFillTheHealCharge()
    {
        var charge = Find("Charge").GetComponent<Slider>();
        var spawned = new List<float>();
        for (int killed = 1; killed <= 5; killed++)
        {
            // Only towers are tapped, so each walker lives until it is tapped here.
            Until(() => LiveWalker != null, "Enemy");
            spawned.Add(Manager.time);
            var walker = LiveWalker;
            Engine.Tap(walker);
            Do("wait 0.1");
            Assert.True(walker.GetComponent<Animator>().flags["die"]);
            // Each kill adds 0.2, so after five kills the charge is 1.0 and the charge flag is on.
            Assert.Equal(0.2f * killed, charge.value, 0.001f);
            Assert.Equal(killed == 5, Flag("Player", "charge"));
        }
        // Tapping the Player at full hearts keeps the full charge.
        Engine.Tap(Find("Player"));
        Assert.Equal(5, Manager.playerHP);
        Assert.Equal(1, Manager.hpcharge, 0.001f);
        Assert.InRange(spawned[0], 0, 0.05);
        Assert.InRange(spawned[1] - spawned[0], 2.98, 6.05);
    }

    [Fact]
    public void HealNeedsAFullChargeAndAMissingHeart()
    {
        // Walkers are tapped until the charge passes 0.7, that is 0.8 after four kills. Then
        // nothing is tapped until a heart is lost.
        Until(() => Manager.hpcharge > 0.7f, "Enemy", "Enemy2");
        Until(() => Manager.playerHP < 5);
        var player = Find("Player");
        var hearts = Manager.playerHP;
        Engine.Tap(player);
        // A charge of 0.8 heals nothing and is kept.
        Assert.Equal(hearts, Manager.playerHP);
        Assert.Equal(0.8f, Manager.hpcharge, 0.001f);
        Defend(() => Manager.hpcharge >= 1);
        hearts = Manager.playerHP;
        Engine.Tap(player);
        Assert.Equal("sound 4", log.Last());
        Assert.Equal(hearts + 1, Manager.playerHP);
        Assert.Equal(0, Manager.hpcharge);
        // The charge flag is read one frame after the heal.
        Engine.Frame();
        Assert.False(Flag("Player", "charge"));
        // One HP object shows per heart.
        Assert.Equal(Manager.playerHP, All("HP").Count);
    }

    [Fact]
    public void WhatReachesThePlayerCostsAHeartUntilGameOver()
    {
        Engine.Frame();
        var walker = LiveWalker;
        // With no taps, the walker reaches the Player.
        Until(() => Manager.playerHP < 5);
        Assert.True(Flag("Player", "takeda"));
        Assert.Equal(4, All("HP").Count);
        Do("wait 0.2");
        Assert.False(Flag("Player", "takeda"));
        // The walker is still in the scene 0.2 s after the hit, and gone within 0.8 s more.
        Assert.Contains(walker, Engine.Objects);
        Do("wait 0.8");
        Assert.DoesNotContain(walker, Engine.Objects);
        Assert.Null(Find("Result"));

        while (!Manager.endGame) Engine.Frame();
        var end = Manager.time;
        var enemies = All("Tower").Concat(All("Human")).ToList();
        // For 8 s after the end, the clock and the set of enemies stay as they were.
        Do("wait 8");
        Assert.Equal(end, Manager.time);
        Assert.All(All("Tower").Concat(All("Human")), e => Assert.Contains(e, enemies));
        Assert.Empty(All("HP"));
        Assert.Equal(end.ToString(".00"), Text("Result time"));
        // Saved values were cleared, so the final time is also the best.
        Assert.Equal(end.ToString(".00"), Text("Result best"));
    }

    [Fact]
    public void DeadTowerReachingThePlayerCostsNothing()
    {
        Until(() => Find("Tower") != null);
        var tower = Find("Tower");
        // The Player's box ends at x 250, and a tower's half width is 75, so they meet when the
        // tower's x drops below 325. Breaking it left of 360 lets it roll in dead. Walkers are
        // tapped so only the tower can reach.
        Until(() => tower.transform.position.x < 360, "Enemy2");
        while (tower.GetComponent<EnemyStats>().enemyHP > 0) Engine.Tap(tower);
        Until(() => !Engine.Objects.Contains(tower), "Enemy2");
        Assert.Equal(5, Manager.playerHP);
    }

    // An older enemy of the same kind is on screen; the one that hits or fires decides, dead or alive.
    [Fact]
    public void EachEnemyHitsAndFiresByItsOwnHP()
    {
        Do("wait 2.1");
        // At (150, 300) the copy already overlaps the Player's box: x is shared, and |300 − 540| ·
        // 2 = 480 < 4200. It is tapped to zero HP before any frame runs.
        var dead = UnityEngine.Object.Instantiate(Spawner.enemy[0], new Vector2(150, 300), Quaternion.identity, Spawner.transform);
        while (dead.GetComponent<EnemyStats>().enemyHP > 0) Engine.Tap(dead.gameObject);
        Engine.Frame();
        Assert.Equal(5, Manager.playerHP);
        // Taps down the walker spawned at the start, so the older walker is dead when the new one
        // arrives.
        Engine.Tap(Find("Human"));
        Spawner.bosstimes = 1;
        UnityEngine.Object.Instantiate(Spawner.human, new Vector2(150, 300), Quaternion.identity, Spawner.transform);
        Engine.Frame();
        // The new walker, alive, costs a heart, and with bosstimes at 1 it also fires.
        Assert.Equal(4, Manager.playerHP);
        Do("wait 0.1");
        Assert.NotNull(Find("Bullet"));
    }

    [Fact]
    public void BossWaveSummonsMinionsAndFallsAtZeroHP()
    {
        Defend(() => Spawner.bosstimes == 1);
        // The first boss wave begins at 46 s, with spawning stopped and music 5.
        Assert.InRange(Manager.time, 46, 46.05);
        Assert.False(Spawner.spawne);
        Assert.Equal("music 5", log.Last());
        var hp = BossWave();
        Assert.InRange(Manager.time, 50, 50.2);
        Assert.Empty(All("Tower").Concat(All("Human")));
        // The first boss has 60 HP, with no towers or walkers left on screen.
        Assert.Equal(60, hp.maxValue);

        Until(() => Find("Minion") != null);
        var minion = Find("Minion");
        var hearts = Manager.playerHP;
        Until(() => Manager.playerHP < hearts);
        Assert.Equal(hearts - 1, Manager.playerHP);
        Assert.Contains(minion, Engine.Objects);
        // The minion that cost a heart stays, next to a second one.
        Assert.Equal(2, All("Minion").Count);

        TapBossTo(hp, 51);
        Assert.False(Flag("Boss", "50"));
        TapBossTo(hp, 50);
        Assert.True(Flag("Boss", "50"));
        TapBossTo(hp, 30);
        Assert.True(Flag("Boss", "30"));
        TapBossTo(hp, 0);
        Assert.True(Flag("Boss", "0"));
        Assert.Contains("sound 2", log);
        Assert.Equal("music 6", log.Last(l => l.StartsWith("music")));
        Do("wait 0.5");
        // Half a second more adds no second death sound or music.
        Assert.Single(log, "sound 2");
        Assert.Single(log, "music 6");
        Assert.Null(Find("Boss"));
        Assert.Null(Find("Minion"));
        Until(() => LiveWalker != null);
    }

    [Fact]
    public void WalkersFireAfterTheFirstBoss()
    {
        // Stops at the first bullet or the first boss, whichever comes first. bosstimes at 1 shows
        // that no bullet came before.
        Defend(() => Find("Bullet") != null || Spawner.bosstimes == 1);
        Assert.Equal(1, Spawner.bosstimes);
        TapBossTo(BossWave(), 0);
        Until(() => Find("Bullet") != null);
        var bullet = Find("Bullet");
        Assert.Single(All("Bullet"));
        Engine.Frame();
        var flight = bullet.GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(-260, flight.x, 0.01f);
        Assert.InRange(flight.y, 40, 180);
        var heard = log.Count;
        // A tapped bullet plays sound 3 and leaves the scene.
        Do("tap Bullet");
        Assert.Contains("sound 3", log.Skip(heard));
        Assert.DoesNotContain(bullet, Engine.Objects);

        // Walkers keep pace with their bullets: they and the towers are tapped down.
        Until(() => Find("Bullet") != null);
        bullet = Find("Bullet");
        var hearts = Manager.playerHP;
        Until(() => Manager.playerHP < hearts, "Enemy", "Enemy2");
        // A bullet's half width of 15 plus the Player's 100 makes 115, so they meet below x 265.
        // At 260 px/s a bullet moves 5.2 px per frame, so it is between 150 and 270 when the heart
        // goes.
        Assert.InRange(bullet.transform.position.x, 150, 270);
        Assert.Contains(bullet, Engine.Objects);
    }

    [Fact]
    public void SecondBossHasTenMoreHPAndWalkersFireTwoBullets()
    {
        TapBossTo(BossWave(), 0);
        var hp = BossWave();
        // The second boss has 70 HP, ten more than the first.
        Assert.Equal(70, hp.maxValue);
        TapBossTo(hp, 0);
        Until(() => Find("Bullet") != null);
        Assert.Equal(2, All("Bullet").Count);
    }

    [Fact]
    public void RestartAddsTheRoundsTowersToTheMenuTotal()
    {
        // A saved total of 4 plus the one tower from this round gives 5 on the menu.
        PlayerPrefs.SetInt("des", 4);
        Do("wait 2.1");
        while (Manager.towerDestroyed == 0) Do("tap Tower");
        // Restart, then the reward of a finished ad, loads the menu.
        Do("press UIManager.Restart", "press ShowAdsOnStart.OnReward", "wait 0.1");
        Assert.Equal(0, Engine.Scene);
        Assert.Equal("Total Destroyed : 5", Text("Total"));
    }

    [Fact]
    public void RewardAdLoadsTheMenuUnlessItFails()
    {
        Do("ad failed", "press ShowAdsOnStart.OnReward");
        Assert.Equal(1, Engine.Scene);
        // A failed ad logs an error and stays in scene 1.
        Assert.Equal("error: Video failed to show.", log.Last());
        Do("ad skipped", "press ShowAdsOnStart.OnReward");
        Assert.Equal(0, Engine.Scene);
        Assert.Equal("warning: Video was skipped.", log.Last());
        Do("press UIManager.Clickplay", "ad finished", "press ShowAdsOnStart.OnReward");
        Assert.Equal(0, Engine.Scene);
        Assert.Equal("ad: default placement, Finished", log.Last());
    }

    [Fact]
    public void HowToPanelAndGuide()
    {
        // howto.Show is pressed on the inactive panel, which Press still finds.
        Do("ad finished", "press ShowAdsOnStart.OnReward", "press howto.Show true", "wait 0.5");
        Assert.NotNull(Find("HowTo"));
        Do("tap Total");
        Assert.Null(Find("HowTo"));

        var guide = Find("Guide");
        var page = guide.GetComponent<Image>();
        Do("tap Guide");
        Assert.Equal("guide page 2", page.sprite.name);
        // Turning the guide off and on keeps its page.
        guide.SetActive(false);
        guide.SetActive(true);
        Do("tap Guide");
        Assert.Equal("guide page 2", page.sprite.name);
        Do("tap Guide");
        Assert.Equal("guide page 1", page.sprite.name);
        // Tapping past the last page hides the guide.
        Assert.False(guide.activeInHierarchy);
    }

    [Fact]
    public void SoundAndMusic()
    {
        var source = Find("Audio").GetComponent<AudioSource>();
        Do("press AudioManager.Playsound 3");
        Assert.Equal("sound 3", log.Last());
        Do("press AudioManager.PlayBgm");
        Assert.Equal("music bgm", log.Last());
        Do("press AudioManager.SwapSound 5");
        Assert.Equal("music 5", log.Last());
        // SwapSound puts clip 5 on the AudioSource and plays it as music.
        Assert.Equal("5", source.clip.name);
    }
}
