/// <summary>
/// Two market choices pinned to explicit integer values 0 and 1.
/// </summary>
public enum UniRateMarketType
{
    GooglePlay = 0,
    AmazonAppstore = 1
}
