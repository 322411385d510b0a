/// <summary>
/// Names each sound cue: thuds, splats and other death sounds for the player and for followers by
/// kill cause, plus audience reactions at game over and when a combo ends.
/// </summary>
public enum SoundType {
    PlayerDeathByFollowerThud,
    PlayerDeathByCarThud,
    PlayerDeathByCarSplat,
    FollowerDeathByCarThud,
    FollowerDeathByCarSplat,
    PlayerDeathByDrowning,
    FollowerDeathByDrowning,
    PlayerDeathByFire,
    FollowerDeathByFire,
    PlayerDeathByHole,
    FollowerDeathByHole,
    PlayerDeathByDog,
    FollowerDeathByDog,
    AudienceGameOverBigClap,
    AudienceGameOverMedClap,
    AudienceGameOverSmallClap,
    AudienceGameOverBigLaugh,
    AudienceGameOverSmallLaugh,
    AudienceGameOverAww,
    AudienceGameOverBoo,
    AudienceGameOverGasp,
    AudienceComboOver,
}
