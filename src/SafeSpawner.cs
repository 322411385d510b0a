/*
 * Places pickups near the player, biased toward the player's heading. Up to 30 random points are
 * tried, each within the distance band and at an angle off the heading. The first point inside
 * spawnRect with no collider of any layer within radius 1 is used. Spawning happens only while the
 * game is active, and this class's ConfigureSpawn gives each spawn a random z rotation.
 */
using UnityEngine;

public class SafeSpawner : Spawner {

  public Rect spawnRect;
  
  public float minDistanceFromPlayer;
  public float maxDistanceFromPlayer;
  
  public float minDistanceFromPlayerAtStart;
  public float maxDistanceFromPlayerAtStart;
  
  protected override bool CanSpawn() {
    return Game.Instance.IsActive;
  }

  protected override Vector3? GetSpawnPosition() {
    Vector3 pos;
    int tries = 0;

    do {
      pos = GetRandomPos();
      tries++;

      if(tries > 30) {
        return null;
      }
    } while(!IsValidPos(pos));

    return pos;
  }
  
  protected override void ConfigureSpawn(GameObject spawn) {
    spawn.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0f, 359f));
  }
  
  private Vector3 GetRandomPos() {
    float a = UnityEngine.Random.value;
    // Cubing biases the offset toward the heading: a = 0.5 gives 0.125 pi, about 22.5 degrees, and
    // the sign is then chosen at random.
    float angle = a * a * a * Mathf.PI;

    if(UnityEngine.Random.value > 0.5f) {
      angle *= -1;
    }

    angle += Mathf.Atan2(Game.Instance.player.Direction.y, Game.Instance.player.Direction.x);
    
    float distance = UnityEngine.Random.Range(_hasSpawnedStart ? minDistanceFromPlayer : minDistanceFromPlayerAtStart, _hasSpawnedStart ? maxDistanceFromPlayer : maxDistanceFromPlayerAtStart);
    
    return Game.Instance.player.Position + new Vector3(Mathf.Cos(angle) * distance, Mathf.Sin(angle) * distance, 0);
  }

  private bool IsValidPos(Vector3 pos) {
    if(!spawnRect.Contains(pos)) {
      return false;
    }

    var collider = Physics2D.OverlapCircle(pos.ToVector2(), 1);

    return collider == null;
  }
  
  public void OnDrawGizmosSelected() {
    Gizmos.color = Color.blue;
    Gizmos.DrawWireCube(spawnRect.center, spawnRect.size);
    Gizmos.DrawWireSphere(Position, minDistanceFromPlayer);
    Gizmos.DrawWireSphere(Position, maxDistanceFromPlayer);
  }
}
