/*
 * Reports kills for anything touching this object, on collision enter, on every frame of collision
 * stay, and on trigger enter. Each time, the other object is tested against every killableLayers
 * entry. Each entry whose mask contains the object's layer calls Kill on its Killable, if it has
 * one.
 */
using System;
using UnityEngine;

public class KillOnContact : MonoBehavclops {

    [Serializable]
    public class KillableLayer {
        public LayerMask layerMask = new LayerMask();
        public GameObject deathAnimation;
        public GameObject stain;
    }

    public KillType killType = new KillType();
    
    public KillableLayer[] killableLayers;
    
    public void OnCollisionEnter2D(Collision2D coll) {

        HandleCollisionEnter(coll.collider);

    }
    
    public void OnCollisionStay2D(Collision2D coll) {
        HandleCollisionEnter(coll.collider);
    }

    public void OnTriggerEnter2D(Collider2D coll) {

        HandleCollisionEnter(coll);

    }

    private void HandleCollisionEnter(Collider2D coll) {

        // An object matching several entries receives Kill once per matching entry, each with that
        // entry's layer data.
        foreach (var layer in killableLayers) {
            KillObject(coll.gameObject, layer);
        }

    }
    
    protected virtual void KillObject (GameObject obj, KillableLayer layer) {
        
        
        if (!layer.layerMask.ContainsLayer(obj.layer)) return;

        var killable = obj.GetComponent<Killable>();

        if (killable == null) return;
            
        killable.Kill(this, layer);
    }
}
