using System.Collections;
using UnityEngine;

/// <summary>
/// Spawns countAtStart at once, then one every interval seconds while CanSpawn allows; an interval
/// of 0 or less spawns only the first batch.
/// </summary>
public class Spawner : MonoBehavclops {

  public GameObject prefab;
  public float interval;
  public int countAtStart;

  protected bool _hasSpawnedStart;

  public void StartSpawning() {
    // The first batch is spawned while _hasSpawnedStart is false, so subclasses use their AtStart
    // distances for it.
    for(int i = 0; i < countAtStart; i++) {
      Spawn();
    }

    _hasSpawnedStart = true;

    if(interval > 0) {
      StartCoroutine(SpawnAtInterval());
    }
  }

  /// <summary>
  /// Does nothing when GetSpawnPosition finds no position.
  /// </summary>
  public void Spawn() {
    var pos = GetSpawnPosition();

    if(pos == null) {
      return;
    }

    var spawn = TrashMan.spawn(prefab, pos.Value, Quaternion.identity);
    ConfigureSpawn(spawn);
  }

  protected virtual bool CanSpawn() {
    return true;
  }

  protected virtual Vector3? GetSpawnPosition() {
    return Position;
  }

  protected virtual void ConfigureSpawn(GameObject spawn) {
  }

  private IEnumerator SpawnAtInterval() {
    while(true) {
      yield return new WaitForSeconds(interval);

      if(CanSpawn()) {
        Spawn();
      }
    }
  }
}
