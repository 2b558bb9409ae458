/// <summary>
/// Five aircraft kinds ordered unlike AIRCRAFT, so only HELICOPTER shares its integer value, 4.
/// </summary>
public enum HANGAR_AIRCRAFTS { JET, SOLAR, BALLOON, BIPLANE, HELICOPTER }
