/// <summary>
/// Seven region values, CH through GLOBAL, numbered 0 to 6 in declaration order.
/// </summary>
public enum CATALOGUE { CH, EUROPE, NORTH_AMERICA, LATIN_AMERICA, MEA, ASIA, GLOBAL }
