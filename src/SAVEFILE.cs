/// <summary>
/// Two values, MAIN and CAMPAIGN, numbered implicitly 0 and 1.
/// </summary>
public enum SAVEFILE { MAIN, CAMPAIGN }
