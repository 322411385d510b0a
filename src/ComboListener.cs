/*
 * Counts follower kills into a combo that ends when no kill arrives within comboCooldown seconds.
 * It shows the multiplier label from the third kill on and raises the AudioSource volume with the
 * combo size.
 */
using UnityEngine;
using System.Collections;


public class ComboListener : MonoBehavclops {

    public AudioClip comboClip;

    public float comboCooldown;

    public LabelWithShadow comboLabel;

    int _currentCombo;
    
    
    public void Start() {
        this.Cached<AudioSource>().volume = 0;
    }

    public void Update() {
        // Each frame, volume moves 20% of the way to a target that reaches full at 20 kills; a
        // combo of 10 aims for 0.5.
        this.Cached<AudioSource>().volume = Mathf.Lerp(this.Cached<AudioSource>().volume, Mathf.Clamp01(CurrentCombo / 20f), 0.2f);
    }

    int CurrentCombo {
        get { return _currentCombo; }
        set {
            if (value == _currentCombo)
                return;
            _currentCombo = value;

            if (_currentCombo > 2)
                ShowCombo();
        }
    }

    public void FollowerDidDie(KillOnContact killer) {
        ++CurrentCombo;
        // Each kill starts its own cooldown holding the combo value it produced; only the newest
        // one still matches when its wait ends.
        StartCoroutine(CooldownCombo(CurrentCombo));
    }

    IEnumerator CooldownCombo(int combo) {
        yield return new WaitForSeconds(comboCooldown);

        // Combos longer than 7 also cue the audience sound half a second after ending.
        if (CurrentCombo == combo) {
            // Combo end
            if (CurrentCombo > 7) {
                Delay(0.5f, delegate {
                    Game.Instance.audio.Play(SoundType.AudienceComboOver);
                });
            }
            CurrentCombo = 0;
            HideCombo();
        }
    }

    void ShowCombo() {
        comboLabel.GameObject.SetActive(true);
        comboLabel.Text = string.Format("x{0}!", CurrentCombo);
    }

    void HideCombo() {
        comboLabel.GameObject.SetActive(false);
    }
}
