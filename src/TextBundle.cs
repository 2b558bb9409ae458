/*
 * Keeps a static registry of TextBundle objects, one per CATEGORY, each holding localization keys
 * of the form STORY_<CATEGORY>_<LABEL>. Initialize creates a bundle for every category, fills the
 * bundles, and then picks currentText for GameControl's current city. A location maps to the
 * category with the same name and falls back to GENERIC; GENERIC is also chosen about two thirds
 * of the time. Initialize must run before any lookup. Running it twice without Clear registers
 * duplicate bundles, and lookups then use the earliest match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TextBundle {

	public enum CATEGORY
	{
		GENERIC, // used if none avalable for other cities
		ZURICH,
		HONG_KONG,
		NEW_YORK,
		JOHANNESBURG,
		GENEVA, 
		TUTORIAL1
	}

	/// <summary>
	/// Holds the label key chosen by the latest UpdateForLocation call.
	/// </summary>
	public static string currentText;

	/// <summary>
	/// Static and filled by the constructor, so every TextBundle ever built joins the registry.
	/// </summary>
	public static List<TextBundle> instances = new List<TextBundle>();

	public CATEGORY category;

	public List<string> localizationLabels = new List<string>();

	public TextBundle(CATEGORY category)
	{
		instances.Add(this);

		this.category = category;
	}

	public static void Initialize()
	{
		// init all categories
		foreach(CATEGORY a in Enum.GetValues(typeof(CATEGORY)))
		{
			// The new object is kept only through the registration in its constructor.
			new TextBundle(a);
		}

		// Stored as "STORY_TUTORIAL1_GOAL"; likewise HONG_KONG plus "GOLF" becomes
		// "STORY_HONG_KONG_GOLF".
		AddToCategory(CATEGORY.TUTORIAL1, "GOAL");

		AddToCategory(CATEGORY.NEW_YORK, "EXPENSIVE");

		AddToCategory(CATEGORY.ZURICH, "BANKS");

		AddToCategory(CATEGORY.HONG_KONG, "ECONOMY");
		AddToCategory(CATEGORY.HONG_KONG, "GOLF");

		AddToCategory(CATEGORY.GENEVA, "MUSEUM");

		AddToCategory(CATEGORY.JOHANNESBURG, "TRIVIA");

		AddToCategory(CATEGORY.GENERIC, "FINEWEATHER");
		AddToCategory(CATEGORY.GENERIC, "HOWAREYOU");
		AddToCategory(CATEGORY.GENERIC, "AIRCRAFT");
		AddToCategory(CATEGORY.GENERIC, "WORLDTOUR");
		AddToCategory(CATEGORY.GENERIC, "F1");

		AddToCategory(CATEGORY.GENERIC, "FAST");
		AddToCategory(CATEGORY.GENERIC, "CLEVER");

		AddToCategory(CATEGORY.GENERIC, "TRAINING");
		AddToCategory(CATEGORY.GENERIC, "COINS");
		AddToCategory(CATEGORY.GENERIC, "UBSCOIN");
		AddToCategory(CATEGORY.GENERIC, "DIFFICULTY");

		UpdateForLocation(GameControl.control.CurrentCity);
	}

	public static void AddToCategory(CATEGORY cat, string localizationLabel)
	{
		TextBundle bundle = GetBundleForCategory(cat);
		if(bundle!=null)
		{
			bundle.Add(localizationLabel);
		}
		else
		{
			// Reached when Initialize has not run or Clear has emptied the registry.
			Debug.LogWarning("TextBundle for Category "+cat+" not found. Couldn't add LocalizationLabel "+localizationLabel);
		}
	}

	public static string GetRandomFromCategory(CATEGORY cat)
	{
		// Stays empty when no bundle exists for the category.
		string localizationLabel = string.Empty;
		TextBundle bundle = GetBundleForCategory(cat);
		if(bundle!=null)
		{
			localizationLabel = bundle.GetRandom();
		}
		else
		{
			Debug.LogWarning("TextBundle for Category "+cat+" not found. Couldn't get LocalizationLabel");
		}

		return localizationLabel;
	}

	public static void UpdateForLocation(DESTINATION currentLocation)
	{
		currentText = GetRandomFromLocation(currentLocation);
	}

	public static string GetRandomFromLocation(DESTINATION currentLocation)
	{
		float probOfGeneric = 0.66f;
		CATEGORY category = CATEGORY.GENERIC;
		try
		{
			// Matches enum names exactly, so a destination named ZURICH maps to CATEGORY.ZURICH. A
			// name with no match throws, and the catch keeps GENERIC.
			category = (CATEGORY)Enum.Parse(typeof(CATEGORY), currentLocation.ToString());
		}
		catch{}

		// Random.value lies in [0,1], so even a matched city shows its own text only about 34% of
		// the time.
		if(UnityEngine.Random.value<probOfGeneric)
		{
			category = CATEGORY.GENERIC;
		}

		return GetRandomFromCategory(category);
	}

	public static void Clear()
	{
		// Afterwards, Add and Get only log warnings until Initialize runs again.
		instances.Clear();
	}

	public static string ToStringAll()
	{
		string info= "TextBundles:\n";

		foreach(TextBundle t in instances)
		{
			info+=t.ToString()+"\n";
		}

		return info;
	}

	/// <summary>
	/// A linear search that returns the first bundle with the category.
	/// </summary>
	protected static TextBundle GetBundleForCategory(CATEGORY cat)
	{
		foreach(TextBundle b in instances)
		{
			if(b.category == cat)
			{
				return b;
			}
		}

		return null;
	}

	/// <summary>
	/// Hides object.ToString with new, so this output appears only through a TextBundle-typed call
	/// such as ToStringAll.
	/// </summary>
	protected new string ToString()
	{
		string info = "Bundle of Category "+category+":\n";

		foreach(string s in localizationLabels)
		{
			info+=s+"\n";
		}

		return info;
	}

	protected void Add(string localizationLabel)
	{
		string labelKey = "STORY_"+category.ToString()+"_"+localizationLabel;
		// The whole key is uppercased, so a label given in lowercase still yields an uppercase
		// key.
		labelKey = labelKey.ToUpper();

		localizationLabels.Add(labelKey);
	}

	protected string GetRandom()
	{
		return localizationLabels.GetRandom();
	}
}
