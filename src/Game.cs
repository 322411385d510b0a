/*
 * Runs one play session: intro, optional tutorial, spawning, death, one continue and game over.
 * Awake publishes the instance and wires touch input; Start places the player and plays an intro,
 * after which a touch calls StartGame. The first death offers a continue, and Continue revives the
 * player and records the pause so GameTime leaves it out. A second death, or GiveUp, runs
 * GameOver, which saves best scores and sends analytics. Retry reloads scene 0, and static fields
 * such as HasShownTut carry over to the next run.
 */
using System;
using UnityEngine;

public class Game : MonoBehavclops {

    public event Action PlayerDiedContinue;
    public event Action PlayerDiedGameOver;
    public event Action PlayerDiedGiveUp;

    static Game _instance;
    public static Game Instance {
        get { return _instance; }
    }
    
    /// <summary>
    /// Static, so it survives the scene reload in Retry and the tutorial runs only in the first
    /// game after launch.
    /// </summary>
    static bool HasShownTut = false;
    const float TutY = -98;
    static Vector3 TutStartPos = new Vector3(2.5f, TutY, 0);
    static Vector3 ParkStartPos = new Vector3(18, -54, 0);
    static Vector3 StreetStartPos = Vector3.zero;

    [Header("References")]
    public Player player;
    public AudioManager audio;

    [Header("UI References")]
    public HUD hud;
    public ContinueModal continueModal;
    public GameOverModal gameOverModal;
    public RatePromptModal ratePromptModal;
    public GameObject introUI;
    public TouchInput touchInput;
    public Instruction instruction;
    public GameCamera gameCamera;

    public bool isPaused;

    public Spawner carSpawner;
    public Spawner followerSpawner;
    public BuildingFireStarter fireStarter;

    [HideInInspector]
    public ComboListener comboListener;
    public ScoreManager scoreManager;

    public Tut tut;
    public TutMaze tutMaze;


    bool _gameStarted;

    float _introDuration = 4;
    bool _isIntroPlaying;

    int _continuesThisGame;

    float _startTime;
    float _endTime;

    float _continueStartTime;
    float _continueDuration;

    Animator _introUIAnimator;

    /// <summary>
    /// True only between StartGame and the player's death; Pause ignores requests outside that
    /// window.
    /// </summary>
    public bool IsActive {
        get { return player.isDead == false && _gameStarted; }
    }

    /// <summary>
    /// Elapsed play time minus the time spent on the continue screen; while the player is dead, it
    /// freezes at the death time. Example: start at 10 s, death at 70 s, earlier continue 5 s,
    /// gives 55.
    /// </summary>
    public float GameTime {
        get {
            if (player.isDead)
                return _endTime - _startTime - _continueDuration;
            return Time.time - _startTime - _continueDuration;
        }
    }

    public bool debugWithoutAds;
    

    public void Awake() {
        _instance = this;

        touchInput.OnDown += OnTouchDown;

        comboListener = GetComponent<ComboListener>();
        scoreManager = new ScoreManager();

        _introUIAnimator = introUI.GetComponent<Animator>();
    }


    public void Start() {
        PositionPlayer();
        player.DidDie += PlayerDidDie;

        introUI.SetActive(true);

        ShowIntro();
    }

    void PositionPlayer() {
        // After the tutorial, a coin flip picks the park or the street start; the first game
        // starts at the tutorial spot.
        if (HasShownTut)
            player.Position = UnityEngine.Random.value > 0.5f ? ParkStartPos : StreetStartPos;
        else
            player.Position = TutStartPos;
    }

    void OnTouchDown() {
        // Touches are ignored while the launch intro plays and once a game has begun.
        if (_isIntroPlaying == false && _gameStarted == false) {
            StartGame();
        }
    }




    void ShowIntro() {
        if (AppController.hasSeenIntro) {
            PlayRestartIntro();
        } else {
            PlayLaunchIntro();
        }
    }

    /// <summary>
    /// Blocks touch input for _introDuration seconds; the restart intro sets no such flag, so a
    /// replay can start on the next touch.
    /// </summary>
    void PlayLaunchIntro() {
        AppController.hasSeenIntro = true;

        _isIntroPlaying = true;
        _introUIAnimator.SetInteger("intro", 1);

        gameCamera.PlayLaunchIntro();

        Delay(_introDuration, delegate {
            _isIntroPlaying = false;
        });
    }

    void PlayRestartIntro() {
        _introUIAnimator.SetInteger("intro", 2);
        gameCamera.PlayRestartIntro();
    }




    void StartGame() {
        SetupGame();

        // In later games the tutorial maze fades out and play begins now; in the first,
        // StartPlaying waits for the tutorial's DidComplete.
        if (HasShownTut) {
            StartPlaying();
            tutMaze.Hide();
        } else {
            HasShownTut = true;

            tut.StartTut();
            tut.DidComplete += StartPlaying;
        }
    }

    void SetupGame() {
        gameCamera.StartGame();

        introUI.SetActive(false);

        Analytics.Instance.TrackEvent(AnalyticsKey.Play);

        _continuesThisGame = 0;
        _continueDuration = 0;

        fireStarter.SetBuildingsOnFire();

        _gameStarted = true;
    }

    /// <summary>
    /// Unsubscribing stops a later tutorial completion from starting play again; _startTime is set
    /// here, so tutorial time is not counted in GameTime.
    /// </summary>
    public void StartPlaying() {
        hud.GameObject.SetActive(true);
        tut.DidComplete -= StartPlaying;
        _startTime = Time.time;

        carSpawner.StartSpawning();
        followerSpawner.StartSpawning();
    }




    public void Pause() {
        if (isPaused)
            return;

        if (IsActive == false)
            return;
        
        isPaused = true;
        // A timeScale of 0 halts scaled time, WaitForSeconds and physics, and AudioListener.pause
        // silences audio until Resume.
        Time.timeScale = 0;
        AudioListener.pause = true;
    }

    public void Resume() {
        if (isPaused == false)
            return;
        
        isPaused = false;
        Time.timeScale = 1;
        AudioListener.pause = false;
    }

	

    void PlayerDidDie(Player p) {
        _endTime = Time.time;

        gameCamera.StartDeathTween();

        hud.UpdateTime();
        
        // Only the first death offers a continue; Continue increments the counter, so any later
        // death goes straight to game over.
        if (_continuesThisGame == 0) {
            if (PlayerDiedContinue != null)
                PlayerDiedContinue();

            _continueStartTime = Time.time;
        } else {
            if (PlayerDiedGameOver != null)
                PlayerDiedGameOver();

            GameOver();
        }

        // The modal appears after a one second delay while the death camera tween runs; the
        // counter is read again when the callback runs.
        Delay(1, delegate {
            if (_continuesThisGame == 0)
                continueModal.Show();
            else
                gameOverModal.Show();
        });
    }

    public void Continue() {
        gameCamera.StopDeathTween();

        continueModal.Hide();

        Analytics.Instance.TrackEvent(AnalyticsKey.Continue);

        _continuesThisGame++;

        // debugWithoutAds skips the video and revives at once.
        if (debugWithoutAds) {
            CompletedRewardedVideo();
        } else {
            ShowRewardedVideo();
        }
    }

    void ShowRewardedVideo() {
        Analytics.Instance.TrackEvent(AnalyticsKey.AdStart);
    }

    public void GiveUp() {
        if (PlayerDiedGiveUp != null)
            PlayerDiedGiveUp();

        continueModal.Hide();

        GameOver();

        Analytics.Instance.TrackEvent(AnalyticsKey.GiveUp);

        Delay(0.2f, delegate {
            gameOverModal.Show();
        });
    }

    void GameOver() {
        scoreManager.CheckForBestScores();

        Analytics.Instance.TrackEvent(AnalyticsKey.Died, GameTime);

        Analytics.Instance.TrackEvent(AnalyticsKey.Kills, scoreManager.kills);
    }

    public void Retry() {
        continueModal.Hide();

        _gameStarted = false;
        Instance.scoreManager.Reset();

        Analytics.Instance.TrackEvent(AnalyticsKey.Retry);
        Application.LoadLevel(0);
    }

    void CompletedRewardedVideo() {
        UnsubscribeToRewardedVideoEvents();

        Analytics.Instance.TrackEvent(AnalyticsKey.AdComplete);

        player.Revive();

        // Measures the whole pause from death to revive; it is assigned rather than added, which
        // fits the single continue allowed per game.
        _continueDuration = Time.time - _continueStartTime;
    }

    void SkippedRewardedVideo() {
        Analytics.Instance.TrackEvent(AnalyticsKey.AdFailed);
        UnsubscribeToRewardedVideoEvents();
    }

    void UnsubscribeToRewardedVideoEvents() {
        
    }
}
