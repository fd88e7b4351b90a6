/// <summary>
/// Inherits every ChartBoostAd default, so ads are never available.
/// </summary>
public class ChartBoost_PC : ChartBoostAd
{

}
