/// <summary>
/// Which reward a rewarded ad grants: gold, crystal or energy.
/// </summary>
public enum RewardedAdsType
{
    GOLD,
    CRYSTAL,
    ENERGY
}
