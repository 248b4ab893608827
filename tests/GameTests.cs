/*
 * Drives the game end to end by passing text commands to Program.Run and reading the screen back
 * as lines from Program.Show, then asserting on those lines, on the captured log or on scene
 * objects. Each test instance points PlayerPrefs at its own temporary file through an environment
 * variable, clears the microphone variable, captures console output and restarts the game before
 * the test body runs. Tests that need saved state seed PlayerPrefs and call Restart so the game
 * reads it at start. Dispose quits the engine, deletes the prefs file and fails the test if the
 * log mentions an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NAudio.Wave;
using Telsafen.Runner.Gameplay;
using Telsafen.Runner.Map;
using Telsafen.Runner.Player;
using Telsafen.Runner.Storage;
using TelsaFen.Trappist.Client.Util;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the host joins it, with PlayerPrefs of its own, frames as fast as they go and
/// the log kept: no test may log an exception.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test gets a fresh file and no coins or skins
    /// carry over.
    /// </summary>
    readonly string prefs = Path.GetTempFileName();
    /// <summary>
    /// Everything written to Console after the constructor redirects it lands here; tests search it
    /// for network, countdown and ad messages.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // Set before Restart so the started program uses this file for PlayerPrefs.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        // Environment variables outlive the test instance, so the value the voice test sets must
        // not reach the next test.
        Environment.SetEnvironmentVariable("MICROPHONE_WAV", null);
        Console.SetOut(log);
        Restart();
    }

    public void Dispose()
    {
        // Cleanup runs before the log assertion, so the engine stops and the file is deleted even
        // when that assertion throws.
        Engine.Quit();
        File.Delete(prefs);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    void Restart()
    {
        // Quitting first makes Start begin from a fresh program that reloads whatever PlayerPrefs
        // were seeded.
        Engine.Quit();
        Program.Start();
        Run("wait 0.1");
    }

    static void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            Program.Run(command);
        }
    }

    static string[] Screen()
    {
        return Program.Show().Split('\n');
    }

    static void Until(Func<bool> done)
    {
        // Polls in 0.05 steps for at most 1000 tries, about 50 seconds of game time, then asserts,
        // so a condition that never holds fails the test instead of hanging it.
        for (int i = 0; i < 1000 && !done(); i++)
        {
            Run("wait 0.05");
        }
        Assert.True(done());
    }

    static void StartRace()
    {
        Run("click Play");
        Until(() => GameController.Instance != null && GameController.Instance.IsRunning);
    }

    static PlayerController[] Runners()
    {
        // Sorted by x so index 0 is the leftmost runner; the race tests expect the host's runner
        // there and the bots after it.
        return Object.FindObjectsOfType<PlayerController>().OrderBy(p => p.transform.position.x).ToArray();
    }

    [Fact]
    public void MenuShowsTheBalanceAndTheSavedCharacterWithItsPrice()
    {
        // Seeded before Restart because the menu is expected to show these values right after the
        // game starts.
        PlayerPrefs.SetInt("PlayerCoins", 70);
        PlayerPrefs.SetInt("SkinId", 2);
        Restart();
        var screen = Screen();
        Assert.Contains("Coins: 70", screen);
        Assert.Contains("CharacterName: Jumper", screen);
        Assert.Contains("Price: 100", screen);
        // 70 coins against a price of 100 leaves the character locked, so no Play button is shown.
        Assert.DoesNotContain("Play: [button]", screen);
    }

    [Fact]
    public void CarouselStepsAndSnapsWithinItsCharacters()
    {
        Run("click Prev", "wait 1");
        Assert.Contains("CharacterName: Runner", Screen());
        // The drag steps once more like Next, and the shown character's index is expected in
        // SkinId at once, without buying.
        Run("click Next", "wait 1", "drag -400", "wait 1");
        Assert.Contains("CharacterName: Shouter", Screen());
        Assert.Equal(3, UserStorage.SkinId);
        Run("click Next", "wait 1", "click Next", "wait 1", "click Next", "wait 1");
        Assert.Contains("CharacterName: Champion", Screen());
    }

    [Fact]
    public void ShortBalanceOpensTheShopInsteadAndItClosesAgain()
    {
        // With no coins Buy opens the shop panel, the balance stays 0 and Next is hidden while the
        // panel is open.
        Run("click Next", "click Buy", "wait 1");
        var screen = Screen();
        Assert.Contains("IAPPanel IsOpen: True", screen);
        Assert.Contains("Coins: 0", screen);
        Assert.DoesNotContain("Next: [button]", screen);
        Run("click Close", "wait 1");
        Assert.Contains("IAPPanel IsOpen: False", Screen());
        Assert.Contains("Next: [button]", Screen());
    }

    [Fact]
    public void BuyingChargesThePriceAndUnlocksTheCharacter()
    {
        PlayerPrefs.SetInt("PlayerCoins", 60);
        Restart();
        // 60 coins dropping to 10 means this character costs 50; the unlock is stored as
        // Character1 = 1.
        Run("click Next", "click Buy", "wait 1");
        Assert.Contains("Coins: 10", Screen());
        Assert.Contains("Play: [button]", Screen());
        Assert.Equal(1, PlayerPrefs.GetInt("Character1"));
    }

    [Fact]
    public void FullTimerVideoGivesTwentyCoinsAndRestartsTheTimer()
    {
        Application.targetFrameRate = 120;
        Run("click Video", "wait 1");
        var screen = Screen();
        Assert.Contains("Coins: 20", screen);
        Assert.Contains("Video: [button, not interactable]", screen);
        // After the reward the timer restarts at 30 seconds, so the button is disabled.
        Assert.Contains("Timer: AVAILABLE IN 0:00:30", screen);
    }

    [Fact]
    public void RefillTimerCountsTheTimeSinceItsLastCheck()
    {
        // Last checked 15 seconds ago against a 30-second timer leaves about 15 seconds, so only
        // the prefix 0:00:1 is matched to allow for elapsed time.
        PlayerPrefs.SetFloat("IsCoinsFreeNow", 0);
        PlayerPrefs.SetString("LastTimeCheckedFreeCoins", DateTime.Now.AddSeconds(-15).ToString());
        Restart();
        Assert.Contains(Screen(), line => line.StartsWith("Timer: AVAILABLE IN 0:00:1"));
        Assert.Contains("Video: [button, not interactable]", Screen());
        PlayerPrefs.SetFloat("IsCoinsFreeNow", 0);
        // 40 seconds back is past the 30-second timer, so after one second the video button is
        // enabled and coins show as free.
        PlayerPrefs.SetString("LastTimeCheckedFreeCoins", DateTime.Now.AddSeconds(-40).ToString());
        Restart();
        Run("wait 1");
        Assert.Contains("Video: [button]", Screen());
        Assert.Contains("Free: FREE", Screen());
    }

    [Fact]
    public void TypedNicknameIsThereAgainAfterARestart()
    {
        Run("type Ann");
        Restart();
        Assert.Contains("Nickname: Ann", Screen());
    }

    [Fact]
    public void PlayCreatesARoomFillsItWithBotsAndCountsDown()
    {
        StartRace();
        Assert.Contains("Countdown: AAAAA!!!", Screen());
        // at moves past each match, so the messages must appear in exactly this order in the log,
        // not just anywhere.
        int at = 0;
        foreach (var line in new[] { "OnJoinedLobby", "OnPhotonRandomJoinFailed", "OnCreatedRoom", "OnJoinedRoom",
                     "random seed is synchronized", "PLAY : 3", "PLAY : 2", "PLAY : 1", "START!" })
        {
            at = log.ToString().IndexOf(line, at, StringComparison.Ordinal);
            Assert.True(at >= 0, line);
        }
        Assert.False(PhotonNetwork.room.IsOpen);
        Assert.Equal(new[] { "AAAAAAA", "BOT 2", "BOT 3", "BOT 4" }, Runners().Select(p => p.Nickname));
        Assert.Equal("AAAAAAA", UserStorage.Name);
    }

    [Fact]
    public void VoiceStepsAboveTheStepThresholdAndJumpsOncePerShoutAsKeysDo()
    {
        string wav = Path.GetTempFileName();
        // Three seconds of silence, then a second each of murmur, talk and a held shout, then silence.
        var sound = new[] { 0f, 0f, 0f, 0.05f, 0.3f, 0.8f }.SelectMany(volume =>
            Enumerable.Range(0, 8000).Select(i => volume * (float) Math.Sin(i * 0.2))).ToArray();
        using (var writer = new WaveFileWriter(wav, new WaveFormat(8000, 16, 1)))
        {
            writer.WriteSamples(sound, 0, sound.Length);
        }
        // Set before Play so the voice input made for the race can pick up this file.
        Environment.SetEnvironmentVariable("MICROPHONE_WAV", wav);
        Run("click Play");
        Until(() => Object.FindObjectsOfType<VoiceInput>().Any());
        int steps = 0, jumps = 0;
        // Later checks follow the recording's timeline from here: silence until 3 s, murmur 3 to
        // 4, talk 4 to 5, shout 5 to 6.
        float start = Time.time;
        var voice = Object.FindObjectsOfType<VoiceInput>()[0];
        voice.StepRecognized += () => steps++;
        voice.JumpRecognized += () => jumps++;
        // Keys raise the same events: return gives one step and one jump, and space held half a
        // second gives 10 to 20 steps.
        Run("key return 0.5");
        Assert.Equal((1, 1), (steps, jumps));
        Run("key space 0.5");
        Assert.InRange(steps, 10, 20);
        // Reset so the counts below come only from the recording.
        steps = 0;
        Until(() => Time.time > start + 3.5);
        // By 3.5 s the murmur gives no steps, and the single jump is still the one from the return
        // key.
        Assert.Equal((0, 1), (steps, jumps));
        Until(() => Time.time > start + 4.5);
        // Talk passes the step threshold but is not loud enough for a jump.
        Assert.True(steps > 5 && jumps == 1);
        Until(() => Time.time > start + 5.9);
        // The held shout adds exactly one jump, not one per frame.
        Assert.Equal(2, jumps);
        Until(() => Time.time > start + 6.2);
        steps = 0;
        // Silence after the recording ends must give no steps.
        Until(() => Time.time > start + 6.9);
        Assert.Equal(0, steps);
        File.Delete(wav);
    }

    [Fact]
    public void FinishCreditsTheRaceCoinsTimesThePlacingDoubledByAVideo()
    {
        StartRace();
        // Removing the borders at x 0, the leftmost lane, lets the held space key run the host to
        // the finish.
        foreach (var border in Object.FindObjectsOfType<Collider>().Where(c => c.tag == "Border" && c.transform.position.x == 0))
        {
            Object.Destroy(border.gameObject);
        }
        Run("key space 30");
        var screen = Screen();
        Assert.Contains("Name1: AAAAAAA", screen);
        // First of four multiplies 10 race coins by 4, giving 40: the 10 plus a bonus of 30.
        Assert.Contains("RaceCoins: 10", screen);
        Assert.Contains("Bonus: 30", screen);
        Assert.Contains("Total: 40", screen);
        Assert.True(LaneProperty.HasLaneProperty("WinTime", 0));
        // The video ad doubles 40 to 80, and Back credits that amount to the menu balance.
        Run("click Ads", "wait 1");
        Assert.Contains("Total: 80", Screen());
        Run("click Back", "wait 2");
        Assert.Contains("Coins: 80", Screen());
        Assert.Contains("Ad shown: video", log.ToString());
    }

    [Fact]
    public void ObstacleEndsTheRunAndBotsJumpAtIt()
    {
        StartRace();
        // 2.8 seconds of running reaches the first obstacle between z 8 and 9, matching slot 8 of
        // part 0 in the map test.
        Run("key space 2.8");
        Assert.Contains(Screen(), line => line.StartsWith("Distance: 8."));
        foreach (var runner in Runners())
        {
            Assert.True(runner.IsDead);
            Assert.True(runner.transform.position.z > 8 && runner.transform.position.z < 9);
        }
        Assert.True(LaneProperty.HasLaneProperty("LoseTime", 0));
        // Every runner but the leftmost must have its jump flag set at the obstacle.
        Assert.All(Runners().Skip(1), bot => Assert.True(bot.GetComponentInChildren<Animator>().GetBool(PlayerController.JumpTriggerKey)));
        Run("wait 1.1");
        Assert.Contains("Back: [button]", Screen());
    }

    [Fact]
    public void MapHasOneObstacleAPartAtItsSlotsAndCoinsOffThem()
    {
        // Loading the game scene alone gives a map generator without starting a race.
        SceneManager.LoadSceneAsync("Game", LoadSceneMode.Additive);
        Run("wait 0.1");
        var map = Object.FindObjectsOfType<MapGenerator>()[0];
        for (int run = 0; run < 30; run++)
        {
            // Children that existed before this call are skipped so each run checks only the tiles
            // it adds.
            int made = map.transform.childCount;
            map.RoadsGenerator();
            var parts = Enumerable.Range(made, map.transform.childCount - made).Select(i => map.transform.GetChild(i))
                .GroupBy(t => ((int) t.position.x, ((int) t.position.z - 1) / 10)).ToArray();
            Assert.Equal(40, parts.Length);
            foreach (var tiles in parts)
            {
                int part = tiles.Key.Item2;
                // Single requires exactly one border and one coin per part; the slot is the z
                // offset inside the part, 0 to 9.
                int border = tiles.Where(t => t.tag == "Border").Select(t => ((int) t.position.z - 1) % 10).Single();
                int coin = tiles.Where(t => t.tag == "Coin").Select(t => ((int) t.position.z - 1) % 10).Single();
                Assert.Contains(border, part == 0 ? new[] { 8 } : part == 1 ? new[] { 4, 6 } : part == 9 ? new[] { 6 } : new[] { 2, 4, 6 });
                Assert.Contains(coin, part == 9 ? new[] { 1, 3, 5, 7 } : new[] { 1, 3, 5, 7, 9 });
            }
        }
    }

    [Fact]
    public void LeaderboardPutsWinnersFromTheTopAndLosersFromTheBottomAndBonusFollowsThePlace()
    {
        Run("click Play");
        Until(() => Runners().Length == 4);
        var gameover = GameController.Instance.GameoverUi;
        // The game over panel is shown by hand so coins and lane times can be set directly,
        // without a finished race.
        gameover.gameObject.SetActive(true);
        gameover.SetCoins(5);
        Assert.Contains("Total: 5", Screen());
        LaneProperty.SetLaneProperty("WinTime", 0, 30.0);
        LaneProperty.SetLaneProperty("WinTime", 2, 20.0);
        LaneProperty.SetLaneProperty("LoseTime", 1, 10.0);
        LaneProperty.SetLaneProperty("LoseTime", 3, 5.0);
        LaneProperty.SetLaneProperty("WinTime", 3, 1.0);
        Run("wait 0.1");
        var screen = Screen();
        // With lanes in the runners' left-to-right order, the earlier win at 20 ranks above 30,
        // the earlier loss at 5 sinks below 10, and lane 3's WinTime of 1 does not lift it.
        Assert.Equal(new[] { "Name1: BOT 3", "Name2: AAAAAAA", "Name3: BOT 2", "Name4: BOT 4" }, screen.Where(l => l.StartsWith("Name")));
        // Second of four multiplies 5 race coins by 3 for a total of 15, so the bonus is 10.
        Assert.Contains("Bonus: 10", screen);
        Assert.Contains("Total: 15", screen);
    }

    [Fact]
    public void WaitingDotsPulse()
    {
        Run("click Play");
        // Screen is an array here, so this needs a line reading exactly "Dots: " with no dots.
        Until(() => Screen().Contains("Dots: "));
        var shown = new List<string> { "Dots: " };
        for (int frame = 0; frame < 40; frame++)
        {
            Run("wait 0.03");
            string dots = Screen().Single(l => l.StartsWith("Dots: "));
            // Only changes are kept, so the list records the cycle order however many frames each
            // state lasts.
            if (dots != shown.Last())
            {
                shown.Add(dots);
            }
        }
        Assert.Equal(new[] { "Dots: ", "Dots: ...", "Dots: ", "Dots: .", "Dots: .." }, shown.Take(5));
    }

    [Fact]
    public void RichUnityKnowsThePlatformAndPrintsTheCaller()
    {
        Assert.False(RichUnity.IsAnyEditor() || RichUnity.IsAndroid() || RichUnity.IsApple());
        RichUnity.PrintCaller("checked");
        // The printed line names the calling class and method, then the message.
        Assert.Contains("GameTests.RichUnityKnowsThePlatformAndPrintsTheCaller: checked", log.ToString());
    }
}
