/*
 * End-of-run results screen: Show hides every stat and the retry button, fills the stats from Game
 * and its score manager, and fades the modal in. When the fade ends, the four fields animate
 * strictly one after another: time, best time, kills, best kills. Each starts from the previous
 * field's AnimationDidComplete, and the retry button fades in last.
 */
using UnityEngine;

public class GameOverModal : ModalClops {

  public int scoreToShowRatePrompt;

  public Button retryButton;

  public AnimatedField timeField;
  public AnimatedField bestTimeField;
  public AnimatedField killsField;
  public AnimatedField bestKillsField;

  public void Start() {
    retryButton.OnDown += Retry;
  }

  public override void Show() {
    HideAll();
    SetFields();

    base.Show();
  }

  private void HideAll() {
    timeField.Hide();
    bestTimeField.Hide();
    killsField.Hide();
    bestKillsField.Hide();

    retryButton.GameObject.SetActive(false);
  }

  private void SetFields() {
    // The cast truncates seconds, so 59.9 is stored as 59.
    timeField.fieldValue = (int) Game.Instance.GameTime;
    timeField.isNewBest = Game.Instance.scoreManager.isNewBestTime;

    bestTimeField.fieldValue = (int) Game.Instance.scoreManager.BestTime;

    killsField.fieldValue = Game.Instance.scoreManager.kills;
    killsField.isNewBest = Game.Instance.scoreManager.isNewBestKills;

    bestKillsField.fieldValue = Game.Instance.scoreManager.BestKills;
  }

  protected override void AnimateInComplete() {
    AnimateStats();
  }

  private void AnimateStats() {
    AnimateField(timeField);
  }

  private void AnimateField(AnimatedField field) {
    // Subscribing per run and unsubscribing in the handler keeps a reopened modal from running the
    // chain twice.
    field.AnimationDidComplete += FieldAnimationDidComplete;
    field.AnimateIn();
  }

  private void FieldAnimationDidComplete(AnimatedField field) {
    field.AnimationDidComplete -= FieldAnimationDidComplete;

    if(field == timeField) {
      AnimateField(bestTimeField);
    } else if(field == bestTimeField) {
      AnimateField(killsField);
    } else if(field == killsField) {
      AnimateField(bestKillsField);
    } else if(field == bestKillsField) {
      AnimateButtons();
    }
  }

  private void AnimateButtons() {
    retryButton.GameObject.SetActive(true);

    retryButton.respondsToEvents = true;

    retryButton.Cached<AlphaGroup>().Alpha = 0;

    Go.to(retryButton.Cached<AlphaGroup>(), 0.3f, new GoTweenConfig().floatProp("Alpha", 1).setDelay(0.2f));

    // The rate prompt is offered only once kills reach the threshold, after the retry button
    // starts appearing.
    if(Game.Instance.scoreManager.kills >= scoreToShowRatePrompt) {
      RatePrompt.PromptIfNeeded();
    }
  }

  

  private void Retry(Button button) {
    // Disabled at once, so further presses do nothing.
    button.respondsToEvents = false;
    Game.Instance.Retry();
  }
}
