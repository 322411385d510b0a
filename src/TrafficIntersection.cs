/*
 * Runs a traffic light that gives green to one approach at a time, in the order North, South,
 * East, West, with a yellow phase after each. Start picks a random first green and a green length,
 * and collects the road lanes under this intersection's collider. It then starts the cycling
 * coroutine, which raises DidChangeState after every change; the initial state raises nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class TrafficIntersection : MonoBehavclops {

    public event Action DidChangeState;

    public enum State {
        NorthGreen = 0,
        NorthYellow = 1,
        SouthGreen = 2,
        SouthYellow = 3,
        WestGreen = 4,
        WestYellow = 5,
        EastGreen = 6,
        EastYellow = 7
    }

    [Header("Available Exits")]
    public bool north;
    public bool south;
    public bool east;
    public bool west;
    
    public Dictionary<Car.Direction, CarSpawnZone> lanes;

    /// <summary>
    /// Yellow is fixed at 0.7 s; green is drawn once per intersection in Start and reused for every
    /// green phase.
    /// </summary>
    float _yellowDuration = 0.7f;
    float _greenDuration;
    
    State _state;
    public State state {
        get { return _state; }
        set {
            // Assigning the current value changes nothing.
            if (value == _state) return;
            _state = value;
        }
    }


    public void Start() {
        // Each condition uses a separate random draw, so North gets about 25%, South about 0.75 ×
        // 0.33 ≈ 25%, and West and East about 25% each.
        state = UnityEngine.Random.value > 0.75f ? State.NorthGreen : (UnityEngine.Random.value > 0.67f ? State.SouthGreen : (UnityEngine.Random.value > 0.5f ? State.WestGreen : State.EastGreen));
        // Float Range includes both ends, giving a green between 0.8 and 1.2 s.
        _greenDuration = UnityEngine.Random.Range(0.8f, 1.2f);

        InitLanes();

        StartCoroutine(CycleStates());
    }


    void InitLanes() {
        lanes = new Dictionary<Car.Direction, CarSpawnZone>(4);

        // Road colliders overlapping the box's world bounds are candidate lanes; those without a
        // CarSpawnZone are skipped.
        Bounds bounds = this.Cached<BoxCollider2D>().bounds;

        Vector2 min = bounds.min.ToVector2();
        Vector2 max = bounds.max.ToVector2();

        var zones = Physics2D.OverlapAreaAll(min, max, LayerMask.GetMask(Layers.Road));
        foreach (var zone in zones) {
            var sz = zone.GetComponent<CarSpawnZone>();
            if (sz == null) continue;

            // A lane is kept only if its exit flag is set, and when several zones share a
            // direction the last one found wins. Disabled exits get no key in lanes.
            if (north && sz.direction == Car.Direction.North)
                lanes[Car.Direction.North] = sz;
            if (south && sz.direction == Car.Direction.South)
                lanes[Car.Direction.South] = sz;
            if (east && sz.direction == Car.Direction.East)
                lanes[Car.Direction.East] = sz;
            if (west && sz.direction == Car.Direction.West)
                lanes[Car.Direction.West] = sz;
        }
    }


    IEnumerator CycleStates() {
        float duration = 0;
        // The random starting green runs its full green duration before the first switch.
        yield return new WaitForSeconds(_greenDuration);

        for (;;) {
            // Each green goes to its yellow, and each yellow hands green to the next approach,
            // wrapping from West back to North. With a 1.0 s green: NorthGreen 1.0 s, NorthYellow
            // 0.7 s, SouthGreen 1.0 s, and so on.
            if (state == State.NorthGreen) {
                state = State.NorthYellow;
                duration = _yellowDuration;
            } else if (state == State.NorthYellow) {
                state = State.SouthGreen;
                duration = _greenDuration;
            } else if (state == State.SouthGreen) {
                state = State.SouthYellow;
                duration = _yellowDuration;
            } else if (state == State.SouthYellow) {
                state = State.EastGreen;
                duration = _greenDuration;
            } else if (state == State.EastGreen) {
                state = State.EastYellow;
                duration = _yellowDuration;
            } else if (state == State.EastYellow) {
                state = State.WestGreen;
                duration = _greenDuration;
            } else if (state == State.WestGreen) {
                state = State.WestYellow;
                duration = _yellowDuration;
            } else if (state == State.WestYellow) {
                state = State.NorthGreen;
                duration = _greenDuration;
            }

            if (DidChangeState != null)
                DidChangeState();

            yield return new WaitForSeconds(duration);
        }
    }
}
