/*
 * Swaps the tutorial maze's bottom edge from the two corner pieces to the single full piece, then
 * either fades the maze out or removes it at once.
 */
using UnityEngine;


public class TutMaze : MonoBehavclops {

    public GameObject bottom;
    public GameObject bottomLeft;
    public GameObject bottomRight;


    public void Hide() {
        SwapEdges();
        AlphaGroup alpha = GetComponent<AlphaGroup>();
        // Hide leaves the object active: after 0.1 s the AlphaGroup alpha tweens from 1 to 0 over
        // 1 s.
        Delay(0.1f, () => {
            Tween(1, delegate(float t) {
                alpha.Alpha = 1 - t;
            });
        });
    }

    public void Remove() {
        SwapEdges();
        GameObject.SetActive(false);
    }

    void SwapEdges() {
        bottomLeft.SetActive(false);
        bottomRight.SetActive(false);
        bottom.SetActive(true);
    }
}
