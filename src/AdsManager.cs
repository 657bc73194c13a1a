using MoreMountains.Tools;

/// <summary>
/// Rewarded videos through the ad network; a watched video lets the player continue.
/// </summary>
public class AdsManager : PersistentSingleton<AdsManager>
{
	/// <summary>
	/// Asked when the player wants a video, so each ask counts as a video request.
	/// </summary>
	public bool IsVideoReady
	{
		get
		{
			PersistentSingleton<DataManager>.Instance.VideoRequestAnalitycs();
			return AdNetwork.IsVideoReady;
		}
	}

	public void ShowVideo()
	{
		PersistentSingleton<DataManager>.Instance.VideoShowingAnalitycs();
		AdNetwork.ShowVideo(finished =>
		{
			if (finished)
			{
				PersistentSingleton<DataManager>.Instance.VideoRewardAnalitycs();
				GamePlayLevelManager.Instance.GiveReward();
			}
		});
	}

	/// <summary>
	/// The game only shows rewarded videos the player asks for, so a purchase has no other ads to
	/// switch off.
	/// </summary>
	public void RemoveAds()
	{
	}
}
