/*
 * Spawns cars only while the game is active. Each try picks a random child CarSpawnZone, a random
 * point in it, and that zone's direction. A point is kept only if it lies in the allowed distance
 * band from the player, is not on the side its direction rules out, and has no collider from
 * layersToNotSpawnOn within radius 2. _currentDirection is shared by GetSpawnPosition, IsValidPos
 * and ConfigureSpawn, so for one spawn they must run in that order.
 */
using UnityEngine;

public class CarSpawner : Spawner {

  public float minDistanceFromPlayer;
  public float maxDistanceFromPlayer;

  public float minDistanceFromPlayerAtStart;
  public float maxDistanceFromPlayerAtStart;

  public LayerMask layersToNotSpawnOn;

  private CarSpawnZone[] _carSpawnZones;
  private Car.Direction _currentDirection;

  public void Awake() {
    _carSpawnZones = GetComponentsInChildren<CarSpawnZone>();
  }

  protected override bool CanSpawn() {
    return Game.Instance.IsActive;
  }

  protected override Vector3? GetSpawnPosition() {
    Vector3 spawnPos = Vector3.zero;
    int tries = 0;

    do {
      var zone = GetRandomSpawnZone();

      spawnPos = zone.GetRandomPoint();
      _currentDirection = zone.direction;

      // At most 100 candidates are checked; on the 101st pass null is returned before validation.
      if(tries++ >= 100) {
        return null;
      }

    } while(!IsValidPos(spawnPos));

    return spawnPos;
  }

  private CarSpawnZone GetRandomSpawnZone() {
    return _carSpawnZones[UnityEngine.Random.Range(0, _carSpawnZones.Length)];
  }

  private bool IsValidPos(Vector3 pos) {
    var delta = new VectorDelta(Game.Instance.player.Position, pos);

    // The inherited _hasSpawnedStart flag selects the start-of-game distance band until it is set.
    if(delta.magnitude < (_hasSpawnedStart ? minDistanceFromPlayer : minDistanceFromPlayerAtStart)) {
      return false;
    }

    if(delta.magnitude > (_hasSpawnedStart ? maxDistanceFromPlayer : maxDistanceFromPlayerAtStart)) {
      return false;
    }

    if(delta.direction.y > 0 && _currentDirection == Car.Direction.North) {
      return false;
    }

    if(delta.direction.y < 0 && _currentDirection == Car.Direction.South) {
      return false;
    }

    if(delta.direction.x > 0 && _currentDirection == Car.Direction.East) {
      return false;
    }

    if(delta.direction.x < 0 && _currentDirection == Car.Direction.West) {
      return false;
    }

    var collider = Physics2D.OverlapCircle(pos.ToVector2(), 2, layersToNotSpawnOn);

    return collider == null;
  }

  protected override void ConfigureSpawn(GameObject spawn) {
    var car = spawn.GetComponent<Car>();

    if(car == null) {
      return;
    }

    car.direction = _currentDirection;
    car.Reset();
  }

  public void OnDrawGizmosSelected() {
    Gizmos.color = Color.blue;
    Gizmos.DrawWireSphere(Position, minDistanceFromPlayer * 2);
    Gizmos.DrawWireSphere(Position, maxDistanceFromPlayer * 2);
  }
}
