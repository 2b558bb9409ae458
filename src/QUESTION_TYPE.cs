/// <summary>
/// Seven question kinds, MULTIPLE_CHOICE through TIMELINE, numbered 0 to 6 in order.
/// </summary>
public enum QUESTION_TYPE { MULTIPLE_CHOICE, MAP, TAP, BALLS, PIE_CHART, SLIDER, TIMELINE }
