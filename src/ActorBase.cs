using UnityEngine;

/// <summary>
/// Shared by Player and Follower.
/// </summary>
public class ActorBase : MonoBehavclops {

    /// <summary>
    /// Spawns the layer's death animation and stain, where set, at the actor's position.
    /// </summary>
    protected void ShowDeathAnimations(KillOnContact.KillableLayer layer) {
        if (layer.deathAnimation != null)
            TrashMan.spawn(layer.deathAnimation, Position, Quaternion.identity);

        if (layer.stain != null)
            TrashMan.spawn(layer.stain, Position, Quaternion.identity);
    }
}
