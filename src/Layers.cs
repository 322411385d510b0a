/*
 * Layer name strings passed to LayerMask.NameToLayer and GetMask, so each must match a layer
 * defined in the Unity project.
 */
using UnityEngine;


public static class Layers {
    public static string Player = "Player";
    public static string Follower = "Follower";
    public static string Environment = "Environment";
    public static string Collectable = "Collectable";

    public static string Car = "Car";
    public static string CarNonTrigger = "CarNonTrigger";

    public static string Road = "Road";
}
