/*
 * Holds a value clamped between 0 and maxValue that drops by depleteBy every depleteRate seconds
 * while the game is active. It rises when this object's trigger touches a Collectable-layer object
 * carrying an EnergyPickup; that object is then destroyed and DidCollect is raised.
 */
using System;
using UnityEngine;

public class Energy : MonoBehavclops {
    
    public event Action DidCollect;
    
    public float depleteBy;
    public float depleteRate;
    public float maxValue;

    private float _timer;
    private float _value;

    public float Value {
        get { return _value; }
        set { _value = Mathf.Clamp(value, 0.0f, maxValue); }
    }

    public void Start() {
        Value = maxValue;
    }

    public void Update() {
        
        if (!Game.Instance.IsActive) return;
        
        _timer += Time.deltaTime;

        if (_timer >= depleteRate) {
            // The timer resets to zero instead of subtracting depleteRate, so time past the
            // threshold is lost; for example, a 1 s rate reached at 1.02 s discards 0.02 s.
            _timer = 0.0f;
            Value -= depleteBy;
        }
        
    }

    private void Collect(float amount) {
        
        _timer = 0.0f;           //We reset the Timer when we get Energy to make sure they get sizable pauses
        Value += amount;

        if (DidCollect != null)
            DidCollect();
    }

    public void OnTriggerEnter2D(Collider2D coll) {
        if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.Collectable)) {

            var energy = coll.GetComponent<EnergyPickup>();

            if (energy == null) return;
            
            Collect(energy.amount);
            Destroy(coll.gameObject);
        }
        
    }
    
}
