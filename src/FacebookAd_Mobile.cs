/// <summary>
/// Adds nothing, so it behaves like FacebookAd and never has an ad.
/// </summary>
public class FacebookAd_Mobile : FacebookAd
{

}
