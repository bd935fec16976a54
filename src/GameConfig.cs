/// <summary>
/// Serializable settings for an Amazon build flag, Admob, ad and reward periods, and store and page
/// IDs.
/// </summary>
[System.Serializable]
public class GameConfig
{
    public bool IsBuildForAmazon;
	public Admob admob;

    [UnityEngine.Header("")]
	public int adPeriod;
	public int rewardedVideoPeriod;
	public int rewardedVideoAmount;	

	public string androidPackageID;
	public string iosAppID;
	public string facebookPageID;
}
