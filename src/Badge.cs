using UnityEngine;

public class Badge {

	public int id { get; private set; }
	public string name { get; private set; }
	public string description { get; private set; }
	public string imageName { get; private set; }
	public bool unlocked { get; private set; }
	public BADGE badgeType { get; private set; }
	
	/// <summary>
	/// Badges start locked unless the caller passes unlocked as true.
	/// </summary>
	public Badge(int id, string name, string descr, string img, bool unlocked = false) {
		this.id = id;
		this.name = name;
		this.description = descr;
		this.imageName = img;
		this.unlocked = unlocked;
	}
	
	/// <summary>
	/// Calling again changes nothing; nothing in this class ever relocks a badge.
	/// </summary>
	public void unlock() {
		this.unlocked = true;
	}
}
