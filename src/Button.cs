/*
 * Turns a mouse press and release on its collider into OnDown and OnUp events. It also swaps
 * between the normal and pressed visuals when both are assigned.
 */
using UnityEngine;
using System;

public class Button : MonoBehavclops {

  public enum State { Normal, Pressed }

  public GameObject normal;
  public GameObject pressed;

  /// <summary>
  /// When false, presses and releases raise no events and leave the visuals unchanged.
  /// </summary>
  public bool respondsToEvents = true;

  public event Action<Button> OnDown;
  public event Action<Button> OnUp;

  public void OnMouseDown() {
    if(!respondsToEvents) {
      return;
    }
    
    if(OnDown != null) {
      OnDown(this);
    }

    // Subscribers run before the visual swap.
    LayoutForState(State.Pressed);
  }

  public void OnMouseUp() {
    if(!respondsToEvents) {
      return;
    }
    
    if(OnUp != null) {
      OnUp(this);
    }

    LayoutForState(State.Normal);
  }

  private bool HasPressedState() {
    return normal != null && pressed != null;
  }

  private void LayoutForState(State state) {
    if(!HasPressedState()) {
      return;
    }

    normal.SetActive(state == State.Normal);
    pressed.SetActive(state == State.Pressed);
  }
}
