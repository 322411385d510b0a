/*
 * A component holding a speed field; its Update method does nothing.
 */
using UnityEngine;

public class RunAnim : MonoBehavclops {

    public float speed;

    void Update () {
    }
}
