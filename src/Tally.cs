/*
 * Counter shown on an optional TextMesh; while active is false, writes to Count are ignored.
 */
using UnityEngine;

public class Tally : MonoBehavclops {
  private int _count;

  public bool active = true;

  public int Count {
    get {
      return _count;
    }

    set {
      if(!active) {
        return;
      }

      _count = value;

      if(Cached<TextMesh>() == null) {
        return;
      }

      Cached<TextMesh>().text = _count.ToString();
    }
  }
}
