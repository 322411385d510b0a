/// <summary>
/// Lists six causes of death, from drowning and cars to a dog.
/// </summary>
public enum KillType {
    Drowning,
    Car,
    Follower,
    Fire,
    Hole,
    Dog
}
