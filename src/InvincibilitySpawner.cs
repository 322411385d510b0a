/*
 * Spawns a new invincibility pickup whenever the player collects one.
 */
using UnityEngine;

public class InvincibilitySpawner : SafeSpawner {
  
  public void Start() {
    Game.Instance.player.Cached<Invincibility>().DidCollect += Spawn;
  }
}
