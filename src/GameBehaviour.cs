/*
 * Runs one parking level as a finite-state machine and holds the flags and UI views that the
 * machine reads. GameBehaviour builds six State subclasses, and each one reaches back into it
 * through GetComponent. Every frame, Update applies pause, then calls the current state's Reason,
 * which may switch states through SetTransition, then calls Act on whatever state is current
 * afterwards. The wired path runs from loading to countdown to play, then to failure or
 * completion, then to a final state with no exits. States talk only through flags such as
 * startLoadEnd and through TimeManager.time, which each phase resets and counts.
 */
using game_core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the value of one on-screen pedal while it is pressed, and ackMotorBehaviour reads it
/// through speed. With negative set, the value lies in -1..0 instead of 0..1.
/// </summary>
public class throttleBehaviour : MonoBehaviour
{
    public bool negative = false;

    private float _speed;

    public void OnClickDown()
    {
        // Mathf.Lerp clamps its third argument to 0..1, so after the first second of play this
        // adds 1 and the clamp holds it at 1. Pressing from 0 at Time.time 0.4 gives 0.4, or -0.4
        // when negative is set.
        speed += Mathf.Lerp(0f, 1f, Time.time);
        speed = Mathf.Clamp(speed, 0f, 1f);
        if (negative) speed *= -1f;
    }

    public void OnClickUp()
    {
        speed = 0f;
    }

    public float speed
    {
        get { return _speed; }
        set { _speed = value; }
    }
}


/// <summary>
/// Each state stores the GameBehaviour found on the given object: Reason checks one flag to request
/// a transition, and Act forwards to a per-frame method. gameIsLoading sets startLoadEnd on the
/// first Act, so the next frame's Reason moves on and loading lasts one frame.
/// </summary>
public class LoadGame : State<ParkingTransition, ParkingStateID>
{
    protected GameBehaviour gBehaviour;

    public LoadGame(GameObject gc)
    {
        gBehaviour = gc.GetComponent<GameBehaviour>();
        stateID = ParkingStateID.loadGame;
    }

    public override void Reason()
    {
        if (gBehaviour.startLoadEnd)
            gBehaviour.SetTransition(ParkingTransition.startGame);
    }

    public override void Act()
    {
        gBehaviour.gameIsLoading();
    }
}


public class StartGame : State<ParkingTransition, ParkingStateID>
{
    protected GameBehaviour gBehaviour;

    public StartGame(GameObject gc)
    {
        gBehaviour = gc.GetComponent<GameBehaviour>();
        stateID = ParkingStateID.startGame;
    }

    public override void Reason()
    {
        // startLoadEnd is reused: entering this state clears it, and gameIsStarting sets it again
        // only after countDownDuration seconds.
        if (gBehaviour.startLoadEnd)
            gBehaviour.SetTransition(ParkingTransition.game);
    }

    public override void Act()
    {
        gBehaviour.gameIsStarting();
    }

    public override void DoBeforeEntering()
    {
        gBehaviour.gameIsStartingEnter();
    }

    public override void DoBeforeLeaving()
    {
        gBehaviour.gameIsStartingExit();
    }
}


public class GameState : State<ParkingTransition, ParkingStateID>
{
    protected GameBehaviour gBehaviour;

    public GameState(GameObject gc)
    {
        gBehaviour = gc.GetComponent<GameBehaviour>();
        stateID = ParkingStateID.game;
    }

    public override void Reason()
    {
        // Failure is checked first, so a crash in the same frame as completion leads to the
        // failure state.
        if (gBehaviour.levelFailed)
            gBehaviour.SetTransition(ParkingTransition.levelFailed);
        else
        if (gBehaviour.levelCompleted)
            gBehaviour.SetTransition(ParkingTransition.levelCompleted);
    }

    public override void Act()
    {
        gBehaviour.gameIsRunning();
    }

    public override void DoBeforeEntering()
    {
        gBehaviour.gameIsRunningEnter();
    }

    public override void DoBeforeLeaving()
    {
        gBehaviour.gameIsRunningExit();
    }
}


public class levelFailed : State<ParkingTransition, ParkingStateID>
{
    protected GameBehaviour gBehaviour;

    public levelFailed(GameObject gc)
    {
        gBehaviour = gc.GetComponent<GameBehaviour>();
        stateID = ParkingStateID.levelFailed;
    }

    public override void Reason()
    {
        if (gBehaviour.gameOver)
            gBehaviour.SetTransition(ParkingTransition.gameOver);
    }

    public override void Act()
    {
        gBehaviour.gameLevelIsFailed();
    }

    public override void DoBeforeEntering()
    {
        gBehaviour.gameLevelIsFailedEnter();
    }
}


public class LevelCompleted : State<ParkingTransition, ParkingStateID>
{
    protected GameBehaviour gBehaviour;

    public LevelCompleted(GameObject gc)
    {
        gBehaviour = gc.GetComponent<GameBehaviour>();
        stateID = ParkingStateID.levelCompleted;
    }

    public override void Reason()
    {
        if (gBehaviour.levelCompletedEnd)
            gBehaviour.SetTransition(ParkingTransition.gameOver);
    }

    public override void Act()
    {
        gBehaviour.gameLevelIsCompleted();
    }

    public override void DoBeforeEntering()
    {
        gBehaviour.gameLevelIsCompletedEnter();
    }

    public override void DoBeforeLeaving()
    {
        gBehaviour.gameLevelIsCompletedExit();
    }
}


public class GameOver : State<ParkingTransition, ParkingStateID>
{
    protected GameBehaviour gBehaviour;

    public GameOver(GameObject gc)
    {
        gBehaviour = gc.GetComponent<GameBehaviour>();
        stateID = ParkingStateID.gameOver;
    }

    /// <summary>
    /// Reason never requests a transition and none are added for this state; its only work is in
    /// DoBeforeEntering.
    /// </summary>
    public override void Reason()
    {

    }
    public override void Act()
    {

    }
    public override void DoBeforeEntering()
    {
        gBehaviour.gameIsOver();
    }
}


public class GameBehaviour : MonoBehaviour
{
    /// <summary>
    /// Seconds of the pre-game countdown, the starting value of the play timer, and the wait on the
    /// completed screen.
    /// </summary>
    public float countDownDuration = 2f;
    public float gameDuration = 60f;
    public float levelEndDuration = 2f;

    /// <summary>
    /// starValue is the number of achievement points per star; the two dividers turn points into
    /// coins for a first clear and for a replay.
    /// </summary>
    public int starValue = 1000;
    public int pointsDivider = 10;
    public int levelCompletedDivider = 100;

    /// <summary>
    /// When true, the level is timed: the timer text shows, parking time is counted, and finishing
    /// within gameDuration earns a star's worth of bonus points.
    /// </summary>
    public bool activeTime = false;

    private bool _gameOver;
    private bool _levelCompleted;
    private bool _levelFailed;
    /// <summary>
    /// Seconds spent in timed play; compared with gameDuration for the bonus and saved as the best
    /// time.
    /// </summary>
    private float _parkingTime = 0f;

    private PanelView _pauseMenu;
    private PanelView _gameOverMenu;
    private PanelView _levelCompletedMenu;
    private ButtonView _throttle;
    private ButtonView _break;
    private ButtonView _gearBox;
    private GameObject _player;
    private StarView _star1;
    private StarView _star2;
    private StarView _star3;
    private TextView _timer;



    private FSMSys<ParkingTransition, ParkingStateID> fsm;

    private bool _startLoadEnd;
    private bool _levelCompletedEnd;

    private float _achievementPoints;

    void OnEnable()
    {
        init();
    }

    /// <summary>
    /// Runs on every enable, so the views and state machine are rebuilt each time. The scene needs
    /// the named UI objects and an object tagged Player with a Rigidbody2D and a carBehaviour.
    /// </summary>
    void init()
    {
        gameOver = false;
        levelCompleted = false;
        _pauseMenu = new PanelView("pauseMenu");
        _gameOverMenu = new PanelView("gameOverMenu");
        _levelCompletedMenu = new PanelView("levelCompletedMenu");
        _throttle = new ButtonView("throttle");
        _break = new ButtonView("brake");
        _gearBox = new ButtonView("gearbox");
        _star1 = new StarView("star_1");
        _star2 = new StarView("star_2");
        _star3 = new StarView("star_3");
        _timer = new TextView("timer");
        _player = GameObject.FindGameObjectWithTag("Player");
        pauseMenuActive = false;
        gameOverActive = false;
        levelCompletedActive = false;
        _timer.active = activeTime;
        buildBehaviour();
    }

    public void gameIsLoading()
    {
        _gearBox.active = false;
        _throttle.active = false;
        _break.active = false;
        // Freezes the car against physics until the countdown ends; gameIsStartingExit releases
        // it.
        _player.GetComponent<Rigidbody2D>().isKinematic = true;
        startLoadEnd = true;
    }

    public void gameIsStartingEnter()
    {
        TimeManager.time = 0f;
        startLoadEnd = false;
    }

    public void gameIsStarting()
    {
        TimeManager.time += TimeManager.deltaTime;
        if (TimeManager.time >= countDownDuration)
            startLoadEnd = true;
    }

    public void gameIsStartingExit()
    {
        _gearBox.active = true;
        _throttle.active = true;
        _break.active = true;
        _player.GetComponent<Rigidbody2D>().isKinematic = false;
    }

    public void gameIsRunningEnter()
    {
        // The play timer counts down from gameDuration; gameIsRunningExit resets it to 0 for the
        // next phase.
        TimeManager.time = gameDuration;
    }

    public void gameIsRunning()
    {
        if (activeTime == true)
        {
            _parkingTime += TimeManager.deltaTime;
            // Decrementing stops once the timer is at or below 0.001, and the text keeps its last
            // value. For example, 7.46 shows as 07.5s.
            if (TimeManager.time > 0.001f)
            {
                TimeManager.time -= TimeManager.deltaTime;
                _timer.text = TimeManager.time.ToString("00.0s");
            }

        }
        levelFailed = _player.GetComponent<carBehaviour>().isCrashed;

        // Completion needs an accomplished achievement while the car moves at most 0.01 units per
        // second. Update calls Reason before Act, so the frame after levelCompleted is set
        // requests the transition before this loop runs again.
        achievement_system.achievement[] achievements = FindObjectsOfType<achievement_system.achievement>();
        foreach (achievement_system.achievement achievement in achievements)
        {
            if (achievement.isAccomplished)
            {
                if (_player.GetComponent<Rigidbody2D>().velocity.magnitude <= 0.01f)
                {
                    _achievementPoints += achievement.weight;
                    levelCompleted = true;
                }
            }
        }
    }

    public void gameIsRunningExit()
    {
        TimeManager.time = 0f;

    }

    public void gameLevelIsFailedEnter()
    {
        gameOverActive = true;
    }

    public void gameLevelIsFailed()
    {
        gameOver = true;
    }

    public void gameLevelIsFailedExit()
    {
    }

    public void gameIsOver()
    {
        // Freezes the car and restores time scale 1, and the gameIsPaused call then stores 1 as
        // the scale to return to.
        _player.GetComponent<Rigidbody2D>().isKinematic = true;
        TimeManager.timeScale = 1f;
        gameIsPaused(false);
    }

    public void gameLevelIsCompletedEnter()
    {
        TimeManager.time = 0f;
        levelCompletedEnd = false;
        if (activeTime == true && _parkingTime <= gameDuration)
            _achievementPoints += starValue;

        // The cast applies before dividing, so this is integer division. With starValue 1000, 2500
        // points give 2 stars, 999 give 0, and 4200 give 4, which the default branch shows as
        // three stars.
        int points = (int) _achievementPoints / starValue;
        switch (points)
        {
            case 1:
            {
                _star1.activeStar = true;
                _star2.activeStar = false;
                _star3.activeStar = false;
                break;
            }
            case 2:
            {
                _star1.activeStar = true;
                _star2.activeStar = true;
                _star3.activeStar = false;
                break;
            }
            case 3:
            {
                _star1.activeStar = true;
                _star2.activeStar = true;
                _star3.activeStar = true;
                break;
            }
            default:
            {
                if (points > 3)
                {
                    _star1.activeStar = true;
                    _star2.activeStar = true;
                    _star3.activeStar = true;
                }
                else
                {
                    _star1.activeStar = false;
                    _star2.activeStar = false;
                    _star3.activeStar = false;
                }
                break;
            }
        }

        saveStats();
    }

    public void gameLevelIsCompleted()
    {
        // Waits levelEndDuration seconds of Time.deltaTime before LevelCompleted's Reason may move
        // to the final state.
        TimeManager.time += Time.deltaTime;
        if (TimeManager.time >= levelEndDuration)
            levelCompletedEnd = true;
    }

    public void gameLevelIsCompletedExit()
    {
        // Once gameOver is set, the pause menu stays hidden.
        gameOver = true;
        levelCompletedActive = true;
    }

    public void gameIsPaused(bool flag)
    {
        // The previous scale is saved only while time runs, so repeated pauses keep the last
        // nonzero value. At scale 1, pausing stores 1 and sets 0; unpausing skips the save and
        // restores 1.
        if (TimeManager.timeScale > 0f)
            TimeManager.previousTimeScale = TimeManager.timeScale;
        TimeManager.timeScale = (flag ? 0f : TimeManager.previousTimeScale);

        pauseMenuActive = (TimeManager.isPaused && !gameOver);
    }

    void Update()
    {
        gameIsPaused(TimeManager.isPaused);
        // CurrentState is read again after Reason, so Act runs on the new state when Reason
        // changed it.
        fsm.CurrentState.Reason();
        fsm.CurrentState.Act();
    }


    public bool pauseMenuActive
    {
        set { _pauseMenu.active = value; }
    }

    public bool levelCompletedActive
    {
        set { _levelCompletedMenu.active = value; }
    }

    public bool gameOverActive
    {
        set { _gameOverMenu.active = value; }
    }

    public bool gameOver
    {
        get { return _gameOver; }
        set { _gameOver = value; }
    }

    public bool levelCompleted
    {
        get { return _levelCompleted; }
        set { _levelCompleted = value; }
    }

    public bool levelFailed
    {
        get { return _levelFailed; }
        set { _levelFailed = value; }
    }

    public bool startLoadEnd
    {
        get { return _startLoadEnd; }
        set { _startLoadEnd = value; }
    }

    public bool levelCompletedEnd
    {
        get { return _levelCompletedEnd; }
        set { _levelCompletedEnd = value; }
    }

    public void SetTransition(ParkingTransition t)
    {
        fsm.PerformTransition(t);
    }

    public void saveStats()
    {
        // Records are stored per scene name with _stars and _time suffixes. GetInt and GetFloat
        // return 0 for unsaved keys, so a first clear always reaches the record.
        int record = PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "_stars");
        int points = (int) _achievementPoints / starValue;
        float timeRecord = PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name + "_time");
        float levelNumber = 0;

        // A tie also rewrites the stars. The time is replaced when it is shorter, or when none was
        // stored yet (0.001 or less).
        if (record <= points)
        {
            PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "_stars", points);
            if (activeTime == true && (timeRecord > _parkingTime || timeRecord <= 0.001f))
                PlayerPrefs.SetFloat(SceneManager.GetActiveScene().name + "_time", _parkingTime);
        }

        // Untimed levels store a time of 0, which the level-select button shows as --/--.
        if (activeTime == false)
            PlayerPrefs.SetFloat(SceneManager.GetActiveScene().name + "_time", 0f);


        StatsController.score += (int) _achievementPoints;

        // Removes every character that does not start a number, so "level_3" parses as 3. If
        // parsing fails, levelNumber is 0.
        float.TryParse(
            System.Text.RegularExpressions.Regex.Replace(SceneManager.GetActiveScene().name, @"(?:(?!([-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?)).)", string.Empty),
            System.Globalization.NumberStyles.Any, null, out levelNumber);
        
        
        // Clearing the highest unlocked level or a later one pays points divided by pointsDivider
        // and raises the unlocked level by one; a replay pays points divided by
        // levelCompletedDivider. With the defaults, 2500 points pay 250 coins, or 25 on a replay.
        if (StatsController.level <= levelNumber)
        {
            StatsController.coins += ((int) _achievementPoints) / pointsDivider;
            StatsController.level++;
        }
        else
            StatsController.coins += ((int) _achievementPoints) / levelCompletedDivider;
    }

    void buildBehaviour()
    {
        // Each state is given this object, so its GetComponent call finds this GameBehaviour.
        // Transitions run loading to countdown, countdown to play, play to failed or completed,
        // and both of those to the final state.
        LoadGame loadGame = new LoadGame(gameObject);
        loadGame.AddTransition(ParkingTransition.startGame, ParkingStateID.startGame);

        StartGame startGame = new StartGame(gameObject);
        startGame.AddTransition(ParkingTransition.game, ParkingStateID.game);

        GameState gameState = new GameState(gameObject);
        gameState.AddTransition(ParkingTransition.levelCompleted, ParkingStateID.levelCompleted);
        gameState.AddTransition(ParkingTransition.levelFailed, ParkingStateID.levelFailed);

        levelFailed lFailed = new levelFailed(gameObject);
        lFailed.AddTransition(ParkingTransition.gameOver, ParkingStateID.gameOver);

        LevelCompleted lCompleted = new LevelCompleted(gameObject);
        lCompleted.AddTransition(ParkingTransition.gameOver, ParkingStateID.gameOver);


        GameOver gameOver = new GameOver(gameObject);

        fsm = new FSMSys<ParkingTransition, ParkingStateID>();
        fsm.AddState(loadGame);
        fsm.AddState(startGame);
        fsm.AddState(gameState);
        fsm.AddState(lFailed);
        fsm.AddState(lCompleted);
        fsm.AddState(gameOver);
    }

}
