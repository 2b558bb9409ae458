/*
 * Builds the in-memory badge list from the JSON resource Badges/Badges and unlocks a badge when
 * its id is a key of the given table. Callers can unlock more badges later by id. Badge stats are
 * read and written through the shared GameControl.control.BadgesStats table, so saveData and
 * getData act on game-wide state rather than on this object.
 */
using System.Collections;
using UnityEngine;
public class BadgesModel
{
	public static readonly string lockedBackgroundName="Badge_Back_Grey";	

	public static readonly string unlockedBackgroundName="Badge_Back_Red";

	/// <summary>
	/// unlockedBadges is checked with ContainsKey on the boxed int id, so its keys must be ints for
	/// a match; its values are ignored.
	/// </summary>
	public BadgesModel(Hashtable unlockedBadges)
	{
		//parse the file
		Badges=new System.Collections.Generic.List<Badge>();
		TextAsset file = (TextAsset) Resources.Load("Badges/Badges",typeof(TextAsset));
		var mRawData = SimpleJSON.JSON.Parse(file.text);
		
		SimpleJSON.JSONNode badgesData=mRawData["badges"];
		
		string description;
		string image;
		int id;
		string name;
		Badge badge;
		
		// Every JSON entry becomes a Badge that starts locked and is then unlocked if listed, so
		// the list keeps the JSON order, duplicates included.
		for(int i=0; i<badgesData.Count;i++){
			 description=(string)badgesData[i]["description"];
			 image=(string)badgesData[i]["image"];
			 id=badgesData[i]["id"].AsInt;
			 name=(string)badgesData[i]["name"];
			
			badge= new Badge( id, name, description, image, false);
			if(unlockedBadges.ContainsKey(id)){
				badge.unlock();
			}
			
			Badges.Add(badge);
		}	
		
		
		
	}
	public System.Collections.Generic.List<Badge> Badges{get; private set;}

	
	/// <summary>
	/// Scans the whole list instead of stopping at the first match, so every badge sharing the id
	/// is unlocked; an unknown id changes nothing.
	/// </summary>
	public void unlockBadge(int id){
		try{
		for (int i  = 0; i < Badges.Count; i++) {
			if(Badges[i].id==id){
				Badges[i].unlock();
			}
		}
		}catch{
			Debug.LogWarning("ERROR in unlocking the badge "+id+" in the model.");
		}
	}

	/// <summary>
	/// Inserts or overwrites, so a repeated key keeps only the last value; any exception is logged,
	/// not thrown.
	/// </summary>
	public void saveData(string key, object value){
		try{
		if(GameControl.control.BadgesStats.ContainsKey(key)){
			GameControl.control.BadgesStats[key]=value;
		}
		else{
			GameControl.control.BadgesStats.Add(key, value);
		}
		}catch{
			Debug.LogWarning("Error in saving the badge stat "+key+" = "+ value +" in memory.");
		}
	}
	
	/// <summary>
	/// Returns null both for a missing key and for a stored null, so callers cannot tell these
	/// apart.
	/// </summary>
	public object  getData( string key){
		if(GameControl.control.BadgesStats.ContainsKey( key)){
			return GameControl.control.BadgesStats[key];
		}
		else
		{
			return null;	
		}
	}
}
