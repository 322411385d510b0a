/*
 * Kills as KillOnContact does, but only while this object's own Rigidbody2D moves at 1 unit per
 * second or faster.
 */
using UnityEngine;

public class KillOnContactIfMoving : KillOnContact {

    protected override void KillObject(GameObject obj, KillableLayer layer) {
        
        if (Cached<Rigidbody2D>().velocity.magnitude < 1.0f) return;
        
        base.KillObject(obj, layer);

    }
}
