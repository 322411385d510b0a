/*
 * Continue prompt: Show hides both buttons and the base modal fades in. Once that finishes, the
 * buttons fade in one after the other. Pressing one disables it and hands the choice to Game.
 */
using UnityEngine;

public class ContinueModal : ModalClops {

  public Button continueButton;
  public Button giveUpButton;

  public void Start() {
    continueButton.OnDown += Continue;
    giveUpButton.OnDown += GiveUp;
  }

  public override void Show() {
    continueButton.GameObject.SetActive(false);
    giveUpButton.GameObject.SetActive(false);

    base.Show();
  }

  protected override void AnimateInComplete() {
    AnimateButtons();
  }

  private void AnimateButtons() {
    continueButton.GameObject.SetActive(true);
    giveUpButton.GameObject.SetActive(true);

    continueButton.respondsToEvents = true;
    giveUpButton.respondsToEvents = true;

    continueButton.Cached<AlphaGroup>().Alpha = 0;
    giveUpButton.Cached<AlphaGroup>().Alpha = 0;

    Go.to(continueButton.Cached<AlphaGroup>(), 0.3f, new GoTweenConfig().floatProp("Alpha", 1));
    // Give-up waits 0.3 s, so it appears after the continue button has finished fading in.
    Go.to(giveUpButton.Cached<AlphaGroup>(), 0.3f, new GoTweenConfig().floatProp("Alpha", 1).setDelay(0.3f));
  }

  private void Continue(Button button) {
    button.respondsToEvents = false;
    Game.Instance.Continue();
  }

  private void GiveUp(Button button) {
    button.respondsToEvents = false;
    Game.Instance.GiveUp();
  }
}
