/*
 * Rating request: the three buttons stay hidden until the modal has faded in, then fade in 0.3 s
 * apart. Rate opens the rating flow and hides the modal after 0.2 s. Later and cancel share one
 * handler that records a reminder, hides the modal and starts a new run.
 */
using UnityEngine;

public class RatePromptModal : ModalClops {

  public Button rateButton;
  public Button laterButton;
  public Button cancelButton;

  public void Start() {
    rateButton.OnDown += Rate;
    laterButton.OnDown += Later;
    cancelButton.OnDown += Later;
  }

  public override void Show() {
    rateButton.GameObject.SetActive(false);
    laterButton.GameObject.SetActive(false);
    cancelButton.GameObject.SetActive(false);

    base.Show();
  }

  protected override void AnimateInComplete() {
    AnimateButtons();
  }

  private void AnimateButtons() {
    AnimateButton(rateButton, 0);
    AnimateButton(laterButton, 0.3f);
    AnimateButton(cancelButton, 0.6f);
  }

  private void AnimateButton(Button button, float delay) {
    button.GameObject.SetActive(true);
    button.respondsToEvents = true;
    button.Cached<AlphaGroup>().Alpha = 0;

    Go.to(button.Cached<AlphaGroup>(), 0.3f, new GoTweenConfig().floatProp("Alpha", 1).setDelay(delay));
  }

  private void Rate(Button button) {
    // Only the pressed button is disabled; the others still respond during the 0.2 s delay.
    button.respondsToEvents = false;
    RatePrompt.Rate();

    Delay(0.2f, () => {
      Hide();
    });
  }

  private void Later(Button button) {
    button.respondsToEvents = false;
    RatePrompt.RemindMeLater();

    Delay(0.2f, () => {
      Hide();
      Game.Instance.Retry();
    });
  }
}
