using UnityEngine;

public static class LayerMaskExtensions {
  /// <summary>
  /// True when bit layer of the mask is set; layers outside 0..31 give false.
  /// </summary>
  public static bool ContainsLayer (this LayerMask mask, int layer) {
    if (layer < 0 || layer > 31) {
      return false;
    }

    return (mask.value & (1 << layer)) != 0;
  }
}
