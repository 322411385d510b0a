/*
 * The settings button opens the settings menu; pressing it again while the menu is open reloads
 * the first scene instead of hiding the menu.
 */
using UnityEngine;

public class IntroUI : MonoBehavclops {

  public Button settingsButton;
  public GameObject settingsMenu;

  public void Start() {
    settingsButton.OnDown += ToggleSettings;
  }

  private void ToggleSettings(Button button) {
    if(settingsMenu.activeSelf) {
      Application.LoadLevel(0);
    } else {
      settingsMenu.SetActive(true);
    }
  }

}
