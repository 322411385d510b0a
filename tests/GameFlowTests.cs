/*
 * Drives the game's scene end to end through text commands run by Do, such as tap, drag, wait,
 * press, background and foreground, and checks the shared Game, Runner and Camera after each one.
 * Each test starts from a fresh scene whose launch counter already reads one. Some checks read the
 * status line that Do returns, which names sounds, open modals, buttons and field texts. Play,
 * Drown and Relaunch move the flow into play, end the run by drowning and add a launch. Bests and
 * the launch count are kept in ObscuredPrefs, so they survive Relaunch.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>
/// Launch, start, steering, HUD, death, game over, rate prompt and settings, played through the
/// example's commands on the example's scene.
/// </summary>
public class GameFlowTests : SceneTest
{
    /// <summary>
    /// The ObscuredPrefs key where the rate prompt counts launches. The scene's own start sets it
    /// to 1, and Later on the rate prompt resets it to 0.
    /// </summary>
    const string LaunchesKey = "RatePrompt._launchesSinceUpdateOrLastPrompt";

    static GameObject Find(string name) { return GameObject.Find(name); }

    [Fact]
    public void LaunchCountsOnceIntroPlaysAndResumeFetchesConfig()
    {
        // In a fresh start the intro animator's "intro" value is 1. After Retry or a settings
        // reload it is 2.
        Assert.Equal(1, ObscuredPrefs.GetInt(LaunchesKey, 0));
        Assert.Equal(1, Game.introUI.GetComponent<Animator>().GetInteger("intro"));
        // The camera opens zoomed in at size 4 and turned by 180 degrees. Three seconds of intro
        // zoom it out to 18 and bring it upright. DeltaAngle is used because upright can read as 0
        // or as nearly 360.
        Assert.Equal(4, Camera.main.orthographicSize);
        Assert.Equal(180, Camera.main.transform.localEulerAngles.z, 1);
        Do("wait 3");
        Assert.Equal(18, Camera.main.orthographicSize, 1);
        Assert.Equal(0, Mathf.DeltaAngle(0, Camera.main.transform.localEulerAngles.z), 1);

        // Points RemoteConfig at a local URL, so the fetch that foreground starts never reaches a
        // real server. Only IsFetching is checked.
        SetStatic(typeof(RemoteConfig), "URL", "http://127.0.0.1:9/");
        // Going to the background starts no fetch, but coming back does. This short pause does not
        // count another launch.
        Do("background");
        Assert.False(RemoteConfig.Instance.IsFetching);
        Do("foreground");
        Assert.True(RemoteConfig.Instance.IsFetching);
        Assert.Equal(1, ObscuredPrefs.GetInt(LaunchesKey, 0));
    }

    [Fact]
    public void FirstRunPlaysTutorialAtHalfSpeedThenStartsPlay()
    {
        // The first tap only plays the intro. The tutorial appears on the tap given after the
        // intro has run for 4.5 s.
        Do("tap");
        Assert.False(Game.tut.gameObject.activeSelf);
        Do("wait 4.5");
        Do("tap");
        Assert.True(Game.tut.gameObject.activeSelf);
        // During the tutorial the runner moves at 3, half the 6 it gets after completion. At least
        // one fire-starter building carries KillOnContact.
        Assert.Equal(3, Runner.normalSpeed);
        Assert.Contains(Game.fireStarter.GetComponentsInChildren<Building>(), b => b.GetComponent<KillOnContact>() != null);
        Do("wait 3.5");
        Assert.True(Game.tut.swipe.activeSelf);
        // A right drag and then an upward drag steer through the tutorial. The HUD stays hidden
        // until DidComplete fires, and the counter shows that it fires exactly once.
        Do("drag 300 0 0.5");
        Do("wait 3");
        Do("drag 0 300 0.5");
        Assert.False(Game.hud.gameObject.activeSelf);
        var completions = 0;
        Game.tut.DidComplete += () => completions++;
        Do("wait 4");
        Assert.Equal(1, completions);
        Assert.True(Game.hud.gameObject.activeSelf);
        Assert.False(Game.tut.gameObject.activeSelf);
        Assert.Equal(6, Runner.normalSpeed);
        // After completion the maze's bottom piece stays, followers are in play and the camera is
        // back at size 18.
        Assert.True(Game.tutMaze.bottom.activeSelf);
        Assert.True(Object.FindObjectsOfType<Follower>().Length > 0);
        Assert.Equal(18, Camera.main.orthographicSize, 1);
    }

    [Fact]
    public void LaterRunsStartAtOnceAtParkOrStreet()
    {
        // Later runs skip the tutorial, so the HUD shows at once and the tutorial maze's
        // bottom-left piece is absent.
        Play();
        Assert.True(Game.hud.gameObject.activeSelf);
        Assert.False(Game.tut.gameObject.activeSelf);
        Assert.False(Game.tutMaze.bottomLeft.activeSelf);
        // Drown, wait for the continue modal, give up, then wait out the game over. Retry then
        // reloads with intro value 2.
        Drown();
        Do("wait 1.5");
        Do("press GiveUp");
        Do("wait 4");
        Do("press Retry");
        Assert.Equal(2, Game.introUI.GetComponent<Animator>().GetInteger("intro"));
        // The start point can be either of two positions, so the check accepts both.
        Assert.Contains(Runner.Position, new[] { new Vector3(18, -54, 0), Vector3.zero });
        Do("tap");
        Assert.True(Game.hud.gameObject.activeSelf);
    }

    [Fact]
    public void DragTurnsTheRunnerAndWallsTurnItAway()
    {
        Play();
        Do("wait 0.5");
        // Half a second in, the speed is 6. A right drag turns Direction almost fully to +x, and
        // the sprite's up axis follows it.
        Assert.Equal(6, Runner.Cached<Rigidbody2D>().velocity.magnitude, 2);
        Do("drag 300 0 0.5");
        Assert.True(Runner.Direction.x > 0.9f);
        Assert.Equal(Runner.Direction.x, Runner.transform.up.x, 2);

        // Heading left into the maze's left wall, the runner turns away from it.
        Runner.Position = new Vector3(-1.2f, -90, 0);
        Runner.Direction = -Vector2.right;
        // Within six frames the wall check bends Direction more than about 45 degrees away from
        // straight left, which is what a dot product below 0.7 means.
        Frames(6);
        Assert.True(Vector2.Dot(Runner.Direction, -Vector2.right) < 0.7f);
    }

    [Fact]
    public void HudShowsTimeAndPausesOnlyWhilePlaying()
    {
        // Pausing before play starts does nothing.
        Game.Pause();
        Assert.False(Game.isPaused);
        Play();
        // Invincibility keeps the runner alive for the whole 65.5 s. The HUD shows the 65 whole
        // seconds as m:ss, so 1:05.
        Runner.IsInvincible = true;
        Do("wait 65.5");
        Assert.Equal("1:05", Game.hud.timeText.text);
        Do("press Pause");
        Assert.True(Game.isPaused);
        Assert.True(Game.hud.fade.activeSelf);
        // While paused the fade overlay shows and the runner does not move. Unpausing restores a
        // timeScale of 1.
        var position = Runner.Position;
        Do("wait 2");
        Assert.Equal(position, Runner.Position);
        Do("press Pause");
        Assert.False(Game.isPaused);
        Assert.Equal(1, Time.timeScale);
        Runner.IsInvincible = false;
        // Once the runner is dead, Pause no longer pauses.
        Drown();
        Do("press Pause");
        Assert.False(Game.isPaused);
    }

    [Fact]
    public void DeathOffersOneContinueThenGameOver()
    {
        Play();
        Do("wait 5");
        Drown();
        Assert.True(Runner.isDead);
        // Do returns the status line at the end of its wait. 1.5 s after the death it names the
        // drowning sound and the continue modal.
        var line = Do("wait 1.5");
        Assert.Contains("PlayerDeathByDrowning", line);
        Assert.Contains("modals: ContinueModal", line);
        // Game time stays frozen while the continue modal is open.
        var time = Game.GameTime;
        Do("wait 3");
        Assert.Equal(time, Game.GameTime);

        // A follower beside the runner is cleared on revive; the runner blinks invincible.
        var follower = TrashMan.spawn(Game.followerSpawner.prefab, Runner.Position + new Vector3(3, 0, 0), Quaternion.identity);
        Do("press Continue");
        Assert.False(Runner.isDead);
        Assert.True(Runner.IsInvincible);
        Assert.False(follower.activeSelf);
        // Continue resumes from the frozen time. While the runner blinks, Drown does not kill it.
        // After 3 s at the origin the invincibility ends, and game time has advanced by those 3 s.
        Assert.InRange(Game.GameTime, time, time + 0.1f);
        Drown();
        Assert.False(Runner.isDead);
        Runner.Position = Vector3.zero;
        Do("wait 3");
        Assert.False(Runner.IsInvincible);
        Assert.InRange(Game.GameTime, time + 3, time + 3.1f);

        // With no crowd reaction for a short run, the boo still follows half a second later.
        var library = Game.audio.soundLibrary;
        // Removing the Aww library leaves the short run's game over without that sound. The second
        // death still opens GameOverModal, and the boo still plays.
        library.libraries = library.libraries.Where(l => l.type != SoundType.AudienceGameOverAww).ToArray();
        Drown();
        line = Do("wait 1.5");
        Assert.Contains("modals: GameOverModal", line);
        Assert.Contains("AudienceGameOverBoo", line);
    }

    [Fact]
    public void GameOverCountsUpFieldsAndKeepsBestsAcrossLaunches()
    {
        Play();
        Do("wait 10");
        // Two kills in a 10 s run set both first bests.
        Game.scoreManager.AddKills(2);
        Drown();
        Do("wait 1.5");
        Do("press GiveUp");
        Do("wait 0.45");
        // 0.45 s into game over the time field still reads 0:00, because the fields count up.
        // Three seconds later they show the final values with NEW BEST marks.
        Assert.Equal("0:00", Find("TimeValue").GetComponent<TextMesh>().text);
        var line = Do("wait 3");
        Assert.Contains("TimeValue=0:10 TimeNewBest=NEW BEST! BestTimeLabel=BEST TIME BestTimeValue=0:10", line);
        Assert.Contains("KillsValue=2 KillsNewBest=NEW BEST! BestKillsLabel=BEST KILLS BestKillsValue=2", line);

        // A new launch keeps the bests; a shorter run with fewer kills beats neither.
        Relaunch();
        Play();
        Do("wait 5");
        Game.scoreManager.AddKills(1);
        Drown();
        Do("wait 1.5");
        Do("press GiveUp");
        line = Do("wait 4");
        Assert.Contains("TimeValue=0:05 BestTimeLabel=BEST TIME BestTimeValue=0:10", line);
        Assert.Contains("KillsValue=1 BestKillsLabel=BEST KILLS BestKillsValue=2", line);
        Assert.DoesNotContain("NEW BEST", line);
        // Retry builds a new Game instance, and the intro offers the Settings button again.
        var oldGame = Game;
        Do("press Retry");
        Assert.NotSame(oldGame, Game);
        Assert.Contains("buttons: Settings", Do("wait 0.1"));
    }

    [Fact]
    public void RatePromptOpensAtGameOverWhenDueAndKillsReachTheMark()
    {
        // Two relaunches on top of the scene's own launch bring the counter to 3, which makes the
        // prompt due.
        Relaunch();
        Relaunch();
        Assert.Equal(3, ObscuredPrefs.GetInt(LaunchesKey, 0));
        Play();
        // One kill short of scoreToShowRatePrompt keeps the prompt closed even though it is due.
        // Reaching the mark opens it, with Rate, Later and Cancel beside Retry.
        Game.scoreManager.AddKills(Game.gameOverModal.scoreToShowRatePrompt - 1);
        Drown();
        Do("wait 1.5");
        Do("press GiveUp");
        Assert.DoesNotContain("RatePromptModal", Do("wait 4"));

        Do("press Retry");
        Play();
        Game.scoreManager.AddKills(Game.gameOverModal.scoreToShowRatePrompt);
        Drown();
        Do("wait 1.5");
        Do("press GiveUp");
        Assert.Contains("Retry, Rate, Later, Cancel", Do("wait 4"));
        Do("press Rate");
        Assert.DoesNotContain("RatePromptModal", Do("wait 0.5"));
        // Rate closes the prompt and records the rating for this version.
        Assert.Equal(1, ObscuredPrefs.GetInt("RatePrompt._hasRatedThisVersion", 0));
    }

    [Fact]
    public void RatePromptLaterRestartsCountersAndTheGame()
    {
        Play();
        // Shows the prompt directly. Later reloads the game and sets the launch counter to 0.
        Game.ratePromptModal.Show();
        Do("wait 1");
        var oldGame = Game;
        Do("press Later");
        Do("wait 0.3");
        Assert.NotSame(oldGame, Game);
        Assert.Equal(0, ObscuredPrefs.GetInt(LaunchesKey, 0));
    }

    [Fact]
    public void SettingsOpensMenuThenReloads()
    {
        // The first press opens the settings menu. The second reloads the game, which comes back
        // with the menu closed and intro value 2.
        Do("press Settings");
        Assert.True(Game.introUI.GetComponent<IntroUI>().settingsMenu.activeSelf);
        var oldGame = Game;
        Do("press Settings");
        Assert.NotSame(oldGame, Game);
        Assert.False(Game.introUI.GetComponent<IntroUI>().settingsMenu.activeSelf);
        Assert.Equal(2, Game.introUI.GetComponent<Animator>().GetInteger("intro"));
    }
}
