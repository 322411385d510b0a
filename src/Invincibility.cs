/*
 * Grants invincibility when the player's trigger touches a Collectable-layer object. The object is
 * always destroyed, but DidCollect fires only if the player was not already invincible.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Player))]
public class Invincibility : MonoBehavclops {

    public event Action DidCollect;


    void Collect() {
        if (this.Cached<Player>().IsInvincible)
            return;
        
        this.Cached<Player>().IsInvincible = true;

        if (DidCollect != null)
            DidCollect();
    }



    public void OnTriggerEnter2D(Collider2D coll) {
        if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.Collectable)) {
            Collect();
            Destroy(coll.gameObject);
        }
    }
}
