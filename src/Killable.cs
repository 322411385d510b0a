/*
 * Forwards Kill calls to WasKilledBy subscribers unless isKillable is false; with no subscribers,
 * a kill does nothing.
 */
using System;
using UnityEngine;

public class Killable : MonoBehavclops {

    public event Action<KillOnContact, KillOnContact.KillableLayer> WasKilledBy;

    public bool isKillable = true;

    public void Kill(KillOnContact killer, KillOnContact.KillableLayer layer) {
        
        if (!isKillable) return;
        
        if (WasKilledBy != null)
            WasKilledBy(killer, layer);
        
    }
    
}
