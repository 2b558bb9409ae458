/// <summary>
/// NONE is last; positive coins come before negative ones, followed by BRIRITOR.
/// </summary>
public enum COIN { PLUS1, PLUS2, PLUS5, MINUS1, MINUS2, MINUS5, BRIRITOR, NONE }
