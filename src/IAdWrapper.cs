/// <summary>
/// Declares two rewarded-video ad calls: one caches a video and one shows it.
/// </summary>
public interface IAdWrapper
{
    void CacheRewardedVideo();

    void ShowRewardedVideo();
}
