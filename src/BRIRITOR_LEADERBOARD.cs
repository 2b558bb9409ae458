/// <summary>
/// Two values, Miles and Coins, numbered implicitly 0 and 1 in declaration order.
/// </summary>
public enum BRIRITOR_LEADERBOARD { Miles, Coins }
