/// <summary>
/// Three music selections, FLY, MENU and QUESTION, with implicit values 0 to 2.
/// </summary>
public enum MUSIC { FLY, MENU, QUESTION }
