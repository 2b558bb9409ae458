/*
 * Describes achievement badges: an enum naming each badge kind, and a record holding display text,
 * an image name and an unlocked flag, whose only change after construction is unlock.
 */
using UnityEngine;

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

public class Badge {

	public int id { get; private set; }
	public string name { get; private set; }
	public string description { get; private set; }
	public string imageName { get; private set; }
	public bool unlocked { get; private set; }
	public BADGE badgeType { get; private set; }
	
	/// <summary>
	/// The unlocked flag defaults to false, so a badge starts locked unless the caller passes true.
	/// </summary>
	public Badge(int id, string name, string descr, string img, bool unlocked = false) {
		this.id = id;
		this.name = name;
		this.description = descr;
		this.imageName = img;
		this.unlocked = unlocked;
	}
	
	/// <summary>
	/// Repeat calls leave the flag true, and the class offers no way to lock a badge again.
	/// </summary>
	public void unlock() {
		this.unlocked = true;
	}
}
