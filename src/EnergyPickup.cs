/*
 * Holds a pickup's energy amount as data only, with no behaviour.
 */
using UnityEngine;

public class EnergyPickup : MonoBehavclops {

    public float amount;
}
