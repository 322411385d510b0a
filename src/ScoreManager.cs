/*
 * Tracks the current run's kills and followers in ObscuredInt fields and keeps best kills and best
 * time in ObscuredPrefs, defaulting to 0. Game calls CheckForBestScores at game over, which
 * compares against the stored bests and sets the isNewBest flags. Reset clears run values and
 * flags but leaves the stored bests.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class ScoreManager {

    public ObscuredInt kills;
    
    public ObscuredInt totalFollowers;
    public ObscuredInt maxFollowers;

    public bool isNewBestKills;
    public bool isNewBestTime;

    string BestKillsKey = "BestKills";
    string BestTimeKey = "BestTime";



    public ObscuredInt BestKills {
        get { return ObscuredPrefs.GetInt(BestKillsKey, 0); }
        set {
            ObscuredPrefs.SetInt(BestKillsKey, value);
        }
    }

    public ObscuredFloat BestTime {
        get { return ObscuredPrefs.GetFloat(BestTimeKey, 0); }
        set {
            ObscuredPrefs.SetFloat(BestTimeKey, value);
        }
    }


    /// <summary>
    /// Followers still alive; for example, 12 gained and 5 killed gives 7.
    /// </summary>
    public ObscuredInt CurrentNumberOfFollowers {
        get {
            return totalFollowers - kills;
        }
    }
    

    public void AddFollowers(int amount) {
        totalFollowers += amount;
        SetMaxFollowers();
    }

    public void AddKills(int amount) {
        kills += amount;
        Game.Instance.hud.killTally.Count = kills;
    }

    /// <summary>
    /// Only AddFollowers updates the peak, so maxFollowers is the largest live count seen right
    /// after a gain.
    /// </summary>
    void SetMaxFollowers() {
        if (maxFollowers < CurrentNumberOfFollowers)
            maxFollowers = CurrentNumberOfFollowers;
    }

    public void CheckForBestScores() {
        CheckForBestTime();
        CheckForBestKills();
    }

    void CheckForBestTime() {
        // Relies on GameTime being frozen at the death time when this runs.
        if (Game.Instance.GameTime > BestTime) {
            BestTime = Game.Instance.GameTime;
            isNewBestTime = true;
        }
    }
    void CheckForBestKills() {
        if (kills > BestKills) {
            BestKills = kills;
            isNewBestKills = true;
        }
    }

    public void Reset() {
        kills = 0;
        totalFollowers = 0;
        maxFollowers = 0;

        isNewBestTime = false;
        isNewBestKills = false;
    }
}
