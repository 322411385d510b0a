/*
 * Holds one static flag, isTesting, which starts false.
 */
using UnityEngine;

public class GlobalAds {
    public static bool isTesting = false;
}
