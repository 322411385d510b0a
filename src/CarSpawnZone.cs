/*
 * Spawn area whose direction is handed to each car spawned inside it.
 */
using UnityEngine;

public class CarSpawnZone : Zone {
  public Car.Direction direction;
}
