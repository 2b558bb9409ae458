/// <summary>
/// Thirteen sound identifiers numbered 0 to 12; inserting a member renumbers every later one.
/// </summary>
public enum SOUNDS
{
    BUTTON_PRESSED,
    COIN_COLLECTED,
    BADCOIN_COLLECTED,
    LANDING,
    TAKE_OFF,
    ANSWER_CORRECT,
    ANSWER_WRONG,
    HELPER,
    HINT,
    LOGIN,
    UPDATE,
    BALLOON_TAKE_OFF,
    HELICOPTER_TAKEOFF
}
