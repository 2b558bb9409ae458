/// <summary>
/// Values are implicit from 0, so inserting a badge renumbers every badge after it.
/// </summary>
public enum BADGE
{
    STARTER,
    LEARNER,
    COIN_COLLECTOR,
    PERFECTIONIST,
    NO_HELP,
    PILOT,
    BIRD,
    HIGH_FIVE,
    COMPETITOR,
    HALF_WAY,
    TRAVELER,
    SAGE,
    BANKER,
    EXPERT,
    WISE,
    CONTRIBUTER,
    BUSY_CONTRIBUTER,
    LEGENDARY_AUTHOR,
    HELICOPTEROID,
    GOOD_INVESTMENT,
    ENDURANCE,
    FLYING_ARTIST,
    ACE_OF_THE_SKIES,
    AMBITIOUS,
    OVERACHIEVER,
    LUCKY_FIND,
    ARTEFACT_HUNTER,
    ON_THE_FLY
}
