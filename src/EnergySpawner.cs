/*
 * Spawns a fresh energy pickup, worth 4, whenever the player collects one.
 */
using UnityEngine;

public class EnergySpawner : SafeSpawner {
  
  public void Start() {
    Game.Instance.player.Cached<Energy>().DidCollect += Spawn;
  }
  
  protected override void ConfigureSpawn(GameObject spawn) {
    spawn.GetComponent<EnergyPickup>().amount = 4;
  }
}
