/*
 * In-game overlay: the pause button toggles Game between paused and resumed and shows or hides a
 * fade overlay. A coroutine refreshes the clock text once per second.
 */
using System.Collections;
using UnityEngine;

public class HUD : MonoBehavclops {

  public Button pauseButton;

  public Tally killTally;

  public TextMesh timeText;

  public GameObject fade;

  public void Start() {
    pauseButton.OnDown += Pause;
    StartCoroutine(UpdateTimePeriodically());
  }

  private void Pause(Button button) {
    // Presses are ignored unless a run is active.
    if(!Game.Instance.IsActive) {
      return;
    }

    if(Game.Instance.isPaused) {
      Game.Instance.Resume();
      fade.SetActive(false);
    } else {
      Game.Instance.Pause();
      fade.SetActive(true);
    }
  }

  private IEnumerator UpdateTimePeriodically() {
    while(true) {
      // While no run is active the clock keeps its last value.
      if(Game.Instance.IsActive) {
        UpdateTime();
      }

      yield return new WaitForSeconds(1);  
    }
  }

  public void UpdateTime() {
    // Example: 125.6 seconds shows as "2:05".
    int minutes = (int) (Game.Instance.GameTime / 60);
    int seconds = (int) (Game.Instance.GameTime % 60);

    timeText.text = string.Format("{0}:{1:00}", minutes, seconds);
  }

}
