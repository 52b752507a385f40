/*
 * Plays the game through text commands sent to Scenes and checks scene objects, PlayerPrefs and
 * the static StatsController fields. Run, Open, Park and Play build on one another. Each step
 * count is a number of commands' worth of waiting tuned to levels 1 and 2. Test parallelization is
 * disabled for the assembly, so tests run one at a time over this shared static state. The last
 * tests drive the state machine and engine pitch directly.
 */
using System.Collections.Generic;
using achievement_system;
using game_core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a new run on the select screen and plays it through the example's commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Clears the static pause flag and stored time scale before Scenes.Start, so each test begins
    /// unpaused.
    /// </summary>
    public GameTests()
    {
        TimeManager.isPaused = false;
        TimeManager.previousTimeScale = 1f;
        Scenes.Start();
    }

    /// <summary>
    /// Stops at the first command Scenes.Command rejects, and the failure message names that
    /// command.
    /// </summary>
    static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Assert.True(Scenes.Command(command), command);
    }

    /// <summary>
    /// Objects are looked up by name in Scenes.built, so tests fetch references again after
    /// reopening a level.
    /// </summary>
    static GameObject Get(string name)
    {
        return Scenes.built[name];
    }

    /// <summary>
    /// Unlocks and opens the level, then waits out its countdown.
    /// </summary>
    static void Open(int level)
    {
        // Only raises the unlocked level and never lowers progress already reached. Levels above
        // StatsController.level show as locked on the select screen.
        if (StatsController.level < level)
            StatsController.level = level;
        Run("select", "click " + level, "wait 125");
    }

    /// <summary>
    /// Drives into the spot and brakes to a stop on a gearbox level.
    /// </summary>
    static void Park()
    {
        // After 40 throttle steps and 30 coasting, the car still moves faster than 1, which is why
        // the 40 braking steps are needed.
        Run("throttle", "wait 40", "release", "wait 30", "brake", "wait 40", "release");
    }

    /// <summary>
    /// Weight and timing are set after the level opens and before parking. The 130-step wait covers
    /// the stop until the completed menu appears.
    /// </summary>
    static void Play(int level, int weight, bool timed)
    {
        Open(level);
        Get("spot").GetComponent<achievement>().weight = weight;
        Get("game").GetComponent<GameBehaviour>().activeTime = timed;
        Park();
        Run("wait 130");
    }

    [Fact]
    public void DriveWithPedalsGearAndAxis()
    {
        Open(1);
        Rigidbody2D car = Get("car").GetComponent<Rigidbody2D>();
        Run("throttle", "wait 20");
        Assert.True(car.velocity.x > 0f && Get("car").transform.position.x > 0f);
        Assert.NotEqual(1f, Get("audio_throttle").GetComponent<AudioSource>().pitch);
        // Holding brake raises drag above 1, and releasing it restores exactly 1.
        Run("release", "brake", "wait 10");
        Assert.True(car.drag > 1f);
        Run("release", "wait 1");
        Assert.Equal(1f, car.drag);
        // After the gear toggle, throttle drives the car backwards.
        Run("wait 300", "gear", "throttle", "wait 30");
        Assert.True(car.velocity.x < 0f);
        // Axis 1 moves the car forwards even with brake held, and drag stays at 1.
        Run("release", "gear", "brake", "axis 1", "wait 30");
        Assert.True(car.velocity.x > 0f && car.drag == 1f);

        Run("axis 0");
        Open(2);
        car = Get("car").GetComponent<Rigidbody2D>();
        // On level 2, brake alone moves the car backwards.
        Run("brake", "wait 30");
        Assert.True(car.velocity.x < 0f);

        // Without the engine audio object the car still drives.
        Run("release", "select", "click 2");
        Get("audio_throttle").SetActive(false);
        Run("wait 125", "brake", "wait 30");
        Assert.True(Get("car").GetComponent<Rigidbody2D>().velocity.x < 0f);
    }

    [Fact]
    public void ParkingAndStoppingCompletesTheLevel()
    {
        Open(1);
        Park();
        Run("wait 100");
        // At 100 steps after parking the level isn't finished. By 130 it has completed with three
        // stars.
        Assert.Contains("menus [] stars ---", Scenes.Show());
        Run("wait 30");
        Assert.Contains("menus [levelCompletedMenu] stars ***", Scenes.Show());
        Assert.Equal(3, PlayerPrefs.GetInt("level_1_stars"));
        Assert.InRange(PlayerPrefs.GetFloat("level_1_time"), 1f, 3f);
        // Three stars give 3000 score and 300 coins, and unlock level 2.
        Assert.Equal(3000, StatsController.score);
        Assert.Equal(300, StatsController.coins);
        Assert.Equal(2, StatsController.level);
    }

    [Fact]
    public void CrashingIntoTheWallEndsInGameOver()
    {
        Open(1);
        // Full throttle for 120 steps ends in game over, with no stars, no score and no unlock.
        Run("throttle", "wait 120");
        Assert.Contains("menus [gameOverMenu] stars ---", Scenes.Show());
        Assert.Equal(0, PlayerPrefs.GetInt("level_1_stars"));
        Assert.Equal(0, StatsController.score);
        Assert.Equal(1, StatsController.level);
    }

    [Fact]
    public void PauseStopsTimeUntilResumed()
    {
        Open(1);
        Run("throttle", "pause", "wait 1");
        string timer = Get("timer").GetComponent<Text>().text;
        float x = Get("car").transform.position.x;
        Run("wait 30");
        Assert.Equal(timer, Get("timer").GetComponent<Text>().text);
        Assert.Equal(x, Get("car").transform.position.x);
        Assert.Contains("menus [pauseMenu]", Scenes.Show());
        // While paused, the timer text and car position freeze with time scale 0.
        Assert.Equal(0f, Time.timeScale);
        Run("release", "resume", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("menus []", Scenes.Show());

        Park();
        Run("wait 130", "pause", "wait 1");
        Assert.Contains("menus [levelCompletedMenu]", Scenes.Show());
    }

    [Fact]
    public void CameraFollowsTheCarWithinItsLimits()
    {
        Open(1);
        Transform camera = Get("camera").transform;
        Run("throttle", "wait 30");
        Assert.InRange(camera.position.x, 0.5f, Get("car").transform.position.x);
        Run("wait 60");
        // The camera stops at x 12 and keeps z at -10.
        Assert.Equal(12f, camera.position.x);
        Assert.Equal(-10f, camera.position.z);
    }

    [Fact]
    public void LevelSelectShowsRecordsAndLocks()
    {
        Run("click 2");
        // Clicking locked level 2 leaves the select screen as it is. Each entry shows number,
        // state, best time and stars.
        Assert.Equal("select [1 open --/-- ---] [2 locked] [3 locked]", Scenes.Show());
        PlayerPrefs.SetFloat("level_1_time", 12.34f);
        PlayerPrefs.SetInt("level_1_stars", 2);
        StatsController.level = 2;
        Run("select");
        // A stored time of 12.34 displays as 12.3s, and 2 stars as two of three marks.
        Assert.Equal("select [1 open 12.3s **-] [2 open --/-- ---] [3 locked]", Scenes.Show());
        Run("click 2");
        Assert.Equal("level_2", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Weight 2500 untimed gives two stars, 5000 gives three and 0 gives none. With timing on,
    /// weight 1000 also gives two stars.
    /// </summary>
    [Theory]
    [InlineData(2500, false, "**-")]
    [InlineData(5000, false, "***")]
    [InlineData(0, false, "---")]
    [InlineData(1000, true, "**-")]
    public void StarsComeFromPointsPerStar(int weight, bool timed, string stars)
    {
        Play(1, weight, timed);
        Assert.EndsWith("stars " + stars, Scenes.Show());
    }

    [Fact]
    public void RecordsKeepTheBestResult()
    {
        Play(1, 2000, true);
        // Stores a slow 100-second time before a run that earns fewer stars.
        PlayerPrefs.SetFloat("level_1_time", 100f);
        Play(1, 1000, true);
        // The weaker run keeps the stored three stars and 100-second time. Coins still rise from
        // 300 to 320.
        Assert.Equal(3, PlayerPrefs.GetInt("level_1_stars"));
        Assert.Equal(100f, PlayerPrefs.GetFloat("level_1_time"));
        Assert.Equal(320, StatsController.coins);
        Assert.Equal(2, StatsController.level);
        Play(1, 2000, true);
        // A three-star run replaces the 100-second time with its own of about two seconds.
        Assert.InRange(PlayerPrefs.GetFloat("level_1_time"), 1f, 3f);
        Play(1, 2000, false);
        // An untimed run stores a time of 0.
        Assert.Equal(0f, PlayerPrefs.GetFloat("level_1_time"));
    }

    [Fact]
    public void ParkingCountsOnlyStoppedAndACrashWins()
    {
        Open(1);
        // Passing through the spot still moving marks it accomplished but doesn't complete the
        // level.
        Run("throttle", "wait 40", "release", "wait 30");
        Assert.True(Get("car").GetComponent<Rigidbody2D>().velocity.x > 1f);
        Assert.True(Get("spot").GetComponent<achievement>().isAccomplished);
        Assert.False(Get("game").GetComponent<GameBehaviour>().levelCompleted);

        Open(1);
        // Car and wall share x 10. Within 5 steps the game-over menu shows, with no score.
        Get("wall").transform.position = new Vector3(10f, 0f, 0f);
        Get("car").transform.position = new Vector3(10f, 0f, 0f);
        Run("wait 5");
        Assert.Contains("menus [gameOverMenu]", Scenes.Show());
        Assert.Equal(0, StatsController.score);
    }

    /// <summary>
    /// Logs enter and leave calls into a shared list to record the order the state machine calls
    /// them.
    /// </summary>
    class Probe : State<int, int>
    {
        private List<string> _log;

        public Probe(int id, List<string> log)
        {
            stateID = id;
            _log = log;
        }

        public override void Reason()
        {
        }

        public override void Act()
        {
        }

        public override void DoBeforeEntering()
        {
            _log.Add("enter " + stateID);
        }

        public override void DoBeforeLeaving()
        {
            _log.Add("leave " + stateID);
        }
    }

    [Fact]
    public void FsmTakesOnlyTableTransitionsLeavingFirst()
    {
        List<string> log = new List<string>();
        Probe first = new Probe(0, log);
        Probe second = new Probe(1, log);
        // Only input 5 leads from state 0 to state 1. Input 6 has no entry, so the machine stays
        // in first.
        first.AddTransition(5, 1);
        FSMSys<int, int> fsm = new FSMSys<int, int>();
        fsm.AddState(first);
        fsm.AddState(second);
        fsm.PerformTransition(6);
        Assert.Same(first, fsm.CurrentState);
        fsm.PerformTransition(5);
        Assert.Same(second, fsm.CurrentState);
        // Leave runs before enter, and adding the first state logs nothing.
        Assert.Equal(new[] { "leave 0", "enter 1" }, log);
    }

    [Fact]
    public void EnginePitchFollowsSpeedWithinTheGear()
    {
        Open(1);
        // Setting both ends of the range to 0.5 and the speed directly fixes the pitch one step
        // later to a single value, compared to three decimal places.
        Get("car").GetComponent<ackMotorBehaviour>().pitchThrottleRange = new Vector2(0.5f, 0.5f);
        Get("car").GetComponent<Rigidbody2D>().velocity = new Vector2(7f, 0f);
        Run("wait 1");
        Assert.Equal(1.55f, Get("audio_throttle").GetComponent<AudioSource>().pitch, 3);
    }
}
