/*
 * Keeps the player's progress in one singleton that survives scene loads, and moves it between
 * memory, a local save file, catalogue and question-pool files for each campaign, and a server
 * upload. Load fills the fields from the PlayerData file, or from defaults, then reads the
 * catalogues and question pools for the current campaign and language and parses the catalogues
 * into JSON. Save copies the fields into a PlayerData, writes it, writes the question pools on
 * their own, and can post a Base64 copy. mergeData folds a server PlayerData into the current
 * fields. Every file path depends on saveFilePath, CurrentCampaignId and userLanguage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using System.Security.Cryptography;



public class GameControl : MonoBehaviour
{
	/************************/
	//	 CLASS VARIABLES	//
	/************************/
	public static GameControl control;
	
	public int PlayerCoins;
	/// <summary>
	/// The two parts that Utils.splitScore returns for the mile total; the PlayerMiles getter adds
	/// them back together when both are non-zero.
	/// </summary>
	public int PlayerMilesA;
	public int PlayerMilesB;
	
	/// <summary>
	/// These timestamp lists are only carried through Save, deserializeData and the defaults;
	/// nothing in this class reads their contents.
	/// </summary>
	public List<int> ScoresTimestamp;
	public List<int> ScoresTimestampA;
	public List<int> ScoresTimestampB;
	
	public int PlayerCoinsLifetime;
	public int FreeFlightCoinRecord;
	
	private int playerMiles;
	public int PlayerMiles
	{
		// Gives A + B when both parts are non-zero, otherwise the backing field. For example,
		// A=300 and B=200 give 500 whatever playerMiles holds, but A=0 and B=700 give playerMiles.
		get{
			if(PlayerMilesA != 0 && PlayerMilesB != 0)
				return PlayerMilesA + PlayerMilesB;
			return playerMiles;
		}
		set{
			// The setter writes the backing field and both parts together, so the getter's two
			// sources agree after any assignment.
			playerMiles = value;
			int[] result = Utils.splitScore(playerMiles);
			PlayerMilesA = result[0];
			PlayerMilesB= result[1];
		}
	}
	
	public DESTINATION CurrentCity;
	
	public string Username;
	public string Email;
	
	/// <summary>
	/// Badge table; mergeData reads its keys as int and adds any missing server key with the value
	/// true.
	/// </summary>
	public Hashtable Badges;
	
	public Hashtable BadgesStats;
	
	public string Code;
	
	/// <summary>
	/// These flags are the strings "True" and "False"; Save compares Registered with "True" exactly
	/// before uploading.
	/// </summary>
	public string SoundOn;
	public string ShowTutorial;
	public string Registered;
	
	private string saveFileName = "PlayerData.dat";

	/******************************************************/
 	/* CATALOGOUES PER COMPETITION */
	public string Ch_Catalogue;
	public string Europe_Catalogue;
	public string NorthAmerica_Catalogue;
	public string LatinAmerica_Catalogue;
	public string Mea_Catalogue;
	public string Asia_Catalogue;
	public string Global_Catalogue;

	/// <summary>
	/// Taken from MainController at the start of Load; it is part of every catalogue and
	/// question-pool path, so it must be set before those methods run.
	/// </summary>
	private string userLanguage;
	/// <summary>
	/// The language stored with the save; Load resets CurrentCampaignId to 0 when it differs from
	/// userLanguage.
	/// </summary>
	public string PreviousLanguage;
	
    //Hashtable holding the parsed catalogues by competition
    public Hashtable Catalogues{get; private set;}
	/******************************************************/
	
	public string saveFilePath;
	
	
	//City permanent palyables
	public bool unlockedBiplane;
	public bool unlockedSolarplane;
	
	//cities temporary playables
	public bool unlockedBalloon;
	public bool unlockedHelicopter;
	
	// Cities statistics
	public int TotalQuestionsAnswered;
	public int TotalCorrectQuestionsAnswered;
	
	public int CataloguesVersion;
	
	public List<List<string>> OfflineScores;
	
	/// <summary>
	/// mergeData replaces this whole table with the server's whenever the server sends one.
	/// </summary>
	public Hashtable CitiesStat;
	
	public DateTime Timestamp;
	public string Checksum;
	public int CurrentCampaignId;
	
	/// <summary>
	/// Not stored in PlayerData; saveQuestionPool writes these to their own files. QuestionsPool
	/// holds JSON text values, as SetQuestionsPool produces.
	/// </summary>
	public Hashtable QuestionsIDPool;
	public Hashtable QuestionsPool;
	
	public string SessionKey;
	
	public string CataloguesCache;
	
	void Awake()
	{
		// The first instance is kept across scene loads and becomes control; any later copy
		// destroys its own GameObject.
		if (control == null)
		{	
			//This is the first time control is created
			DontDestroyOnLoad(gameObject);
			control = this;
		}
		else if (control != this)
		{	
			//if this is not the first instance of control destroy it
			Destroy(gameObject);
		}

		
	}
	
	private void Start()
	{
		// Save and Load build their path from this field, which is assigned only here, so they
		// depend on Start having run.
		saveFilePath = Application.persistentDataPath + "/" + saveFileName;		
		Debug.Log(saveFilePath);
	}
	
	public void Save(bool sendToServer = true)
	{
		
		Debug.Log("Saving...");
		BinaryFormatter bf = new BinaryFormatter();
		// The data is serialized into memory first and written in one call, so the save file is
		// only overwritten once serialization has succeeded.
		MemoryStream buffer = new MemoryStream();
		
		
		PlayerData data = new PlayerData();
		data.PlayerCoins = PlayerCoins;
		
		data.PlayerCoinsLifetime = PlayerCoinsLifetime;
		data.PlayerMiles = PlayerMiles;
		data.FreeFlightCoinRecord = FreeFlightCoinRecord;
		
		data.CurrentCity = CurrentCity;
		data.Username = Username;
		data.Email = Email;

		data.Badges = Badges;
		
		data.BadgesStats = BadgesStats;
		
		data.Code = Code;
		
		data.SoundOn = SoundOn;
		data.ShowTutorial = ShowTutorial;
		data.Registered = Registered;
		
		// Catalogue text is not saved; loadCatalogues rebuilds it from the catalogue files or from
		// resources.
		data.Ch_Catalogue = string.Empty;
		data.Europe_Catalogue = string.Empty;
		data.NorthAmerica_Catalogue = string.Empty;
		data.LatinAmerica_Catalogue = string.Empty;
		data.Mea_Catalogue = string.Empty;
		data.Asia_Catalogue = string.Empty;
		data.Global_Catalogue = string.Empty;
		
		data.unlockedBalloon = unlockedBalloon;
		data.unlockedBiplane = unlockedBiplane;
		data.unlockedSolarplane = unlockedSolarplane;
		data.unlockedHelicopter = unlockedHelicopter;
		data.TotalQuestionsAnswered = TotalQuestionsAnswered;
		data.TotalCorrectQuestionsAnswered = TotalCorrectQuestionsAnswered;
		data.CataloguesVersion = CataloguesVersion;
		data.CitiesStat = CitiesStat;
		data.OfflineScores = OfflineScores;
		data.Timestamp = DateTime.UtcNow;
		// When MainController reports CheatFound, the checksum already held is written again
		// instead of a fresh one from getChecksum.
		if(MainController.Instance.CheatFound)
			data.Checksum = Checksum;
		else
			data.Checksum = getChecksum();
		// The parts are recomputed from the getter's current total rather than copied from the two
		// fields.
		int[] result = Utils.splitScore(PlayerMiles);
		data.PlayerMilesA = result[0];
		data.PlayerMilesB= result[1];
		data.ScoresTimestamp = ScoresTimestamp;
		data.ScoresTimestampA = ScoresTimestampA;
		data.ScoresTimestampB = ScoresTimestampB;
		// Empty tables go into the save file; saveQuestionPool below writes the real pools to
		// their own files.
		data.QuestionsPool = new Hashtable();
		data.QuestionsIDPool = new Hashtable();
		data.SessionKey = SessionKey;
		data.CurrentCampaignId = CurrentCampaignId;
		data.CataloguesCache = CataloguesCache;
		data.PreviousLanguage = PreviousLanguage;
		
		bf.Serialize(buffer, data);
		File.WriteAllBytes(saveFilePath, buffer.ToArray());
		
		// There is no exception handling here, so an IO failure ends Save before the upload and
		// the SaveController call.
		saveQuestionPool();
		
		// The upload happens only when the caller asks for it and Registered is exactly "True";
		// the same PlayerData is serialized again and sent as Base64 through a MainController
		// coroutine.
		if(sendToServer == true && Registered == "True")
		{
			try
			{
				using (MemoryStream memStream = new MemoryStream())
				{
					BinaryFormatter formatter = new BinaryFormatter();
					formatter.Serialize(memStream, data);
					string dataToSendRaw = Convert.ToBase64String(memStream.ToArray());
					
					StartCoroutine(MainController.Instance.postUserData(dataToSendRaw,SAVEFILE.MAIN));
				}
				
			}
			catch
			{
				Debug.Log("ERROR: unable to post user data!");
				
			}
		}
		
		
		// This runs on every Save that reaches this point, with the same sendToServer flag.
		SaveController.instance.Save(sendToServer);
	}
	
	public void Load()
	{
		userLanguage = MainController.Instance.Language;
		Debug.Log(saveFilePath);
		bool loaded = false;
		if(File.Exists(saveFilePath))
		{	
			FileStream file = File.Open(saveFilePath, FileMode.Open);
			// deserializeData closes the stream whether it succeeds or fails.
			loaded = deserializeData(file);
			
			
		}
		// A missing file and an unreadable one both end up here, and every field is reset to its
		// starting value.
		if(!loaded)
		{
			Debug.Log("creating new save file...");
			
			PlayerCoins = 0;
			
			PlayerCoinsLifetime = 0;
			playerMiles = 0;
			// Assigning the property after the backing field also zeroes both parts through the
			// setter.
			PlayerMiles = 0;
			
			CurrentCity = DESTINATION.ZURICH;
			Username = MainController.Instance.anonymousName;
			Email = string.Empty;
			
			Badges = new Hashtable ();
			
			BadgesStats = new Hashtable();
			
			Code = string.Empty;
			
			SoundOn = "True";
			ShowTutorial = "True";
			Registered = "False";
			
			unlockedBalloon = false;
			unlockedBiplane = false;
			unlockedSolarplane = false;
			unlockedHelicopter = false;
			TotalQuestionsAnswered = 0;
			TotalCorrectQuestionsAnswered = 0;
			CataloguesVersion = 0;
			CitiesStat = new Hashtable();
			OfflineScores = new List<List<string>>();
			Timestamp = DateTime.UtcNow;
			Checksum = string.Empty;
			CurrentCampaignId = 0;
			PlayerMilesA = 0;
			PlayerMilesB = 0;
			ScoresTimestamp = new List<int>();
			ScoresTimestampA = new List<int>();
			ScoresTimestampB = new List<int>();
			QuestionsPool = new Hashtable();
			QuestionsIDPool = new Hashtable();
			SessionKey = string.Empty;
			CataloguesCache = string.Empty;
			PreviousLanguage = userLanguage;
			
		}
		
		// The order matters: catalogue and pool paths use the campaign id and language that were
		// just restored, and parsing reads the catalogue strings that loadCatalogues fills.
		loadCatalogues();
		loadQuestionPool();
		parseCataloguesToJson();
		// This reset happens after the catalogues and pools above were loaded with the earlier
		// campaign id.
		if(control.PreviousLanguage != userLanguage)
		{
			control.CurrentCampaignId = 0;
		}
	}
	
	public bool deserializeData(Stream file)
	{
		try
		{	
			
			BinaryFormatter bf = new BinaryFormatter();
			// Any exception from here on, such as a damaged file or a different type, sends
			// control to the catch, which returns false.
			PlayerData data = (PlayerData)bf.Deserialize(file);
			Debug.Log("deserialized file!");
			file.Close();
			
			// Numbers and bools come through as stored, since a zero maps to zero; strings that
			// are null or empty fall back to the same defaults Load uses.
			PlayerCoins = (data.PlayerCoins!= 0)? data.PlayerCoins  : 0;
			
			PlayerCoinsLifetime = (data.PlayerCoinsLifetime!= 0)? data.PlayerCoinsLifetime  : 0;
			playerMiles = (data.PlayerMiles!= 0)? data.PlayerMiles  : 0;
			FreeFlightCoinRecord = (data.FreeFlightCoinRecord!= 0)? data.FreeFlightCoinRecord  : 0;
			
			// A stored value of 0 becomes DESTINATION.ZURICH.
			CurrentCity = ((int)data.CurrentCity != 0)? data.CurrentCity :DESTINATION.ZURICH;
			Username = ((data.Username != null) && (data.Username != string.Empty))? data.Username : MainController.Instance.anonymousName;
			Email = ((data.Email != null) && (data.Email != string.Empty))? data.Email : string.Empty;
			
			Badges = (data.Badges != null)? data.Badges : new Hashtable();
			
			BadgesStats = (data.BadgesStats != null)? data.BadgesStats : new Hashtable();
			
			Code = ((data.Code != null) && (data.Code!= string.Empty))? data.Code : string.Empty;
			
			
			
			SoundOn = ((data.SoundOn != null) && (data.SoundOn != string.Empty))? data.SoundOn : "True";
			ShowTutorial = ((data.ShowTutorial != null) && (data.ShowTutorial != string.Empty))? data.ShowTutorial : "True";
			Registered = ((data.Registered != null) && (data.Registered != string.Empty))? data.Registered : "False";
			
			unlockedBiplane = (data.unlockedBiplane)? data.unlockedBiplane : false;
			unlockedSolarplane = (data.unlockedSolarplane)? data.unlockedSolarplane : false;
			unlockedBalloon = (data.unlockedBalloon)? data.unlockedBalloon : false;
			unlockedHelicopter = (data.unlockedHelicopter)? data.unlockedHelicopter : false;	
			
			TotalQuestionsAnswered = (data.TotalQuestionsAnswered != 0)? data.TotalQuestionsAnswered : 0;
			TotalCorrectQuestionsAnswered = (data.TotalCorrectQuestionsAnswered != 0)? data.TotalCorrectQuestionsAnswered : 0;
			CataloguesVersion = (data.CataloguesVersion != 0)? data.CataloguesVersion : 0;
			CitiesStat = (data.CitiesStat != null)? data.CitiesStat : new Hashtable();
			OfflineScores = (data.OfflineScores != null)? data.OfflineScores : new List<List<string>>();
			// Taken as stored, with no fallback.
			Timestamp = data.Timestamp;
			Checksum = (data.Checksum != null) && (data.Checksum != string.Empty) ? data.Checksum : string.Empty;
			CurrentCampaignId = (data.CurrentCampaignId != 0)? data.CurrentCampaignId : 0;
			PlayerMilesA = (data.PlayerMilesA!= 0)? data.PlayerMilesA  : 0;
			PlayerMilesB = (data.PlayerMilesB!= 0)? data.PlayerMilesB  : 0;
			ScoresTimestamp = (data.ScoresTimestamp != null)? data.ScoresTimestamp : new List<int>();
			ScoresTimestampA = (data.ScoresTimestampA != null) ? data.ScoresTimestampA : new List<int>();
			ScoresTimestampB = (data.ScoresTimestampB != null) ? data.ScoresTimestampB : new List<int>();
			// The pools always start empty here; loadQuestionPool refills them afterwards.
			QuestionsPool = new Hashtable ();
			QuestionsIDPool = new Hashtable ();
			CataloguesCache = ((data.CataloguesCache != null) && (data.CataloguesCache != string.Empty))? data.CataloguesCache : string.Empty;
			// Falls back to userLanguage, which is why Load sets userLanguage before calling this
			// method.
			PreviousLanguage = ((data.PreviousLanguage != null) && (data.PreviousLanguage != string.Empty))? data.PreviousLanguage : userLanguage;
			SessionKey = (data.SessionKey != null)? data.SessionKey : string.Empty;
			return true;
		}
		catch
		{
			file.Close();
			Debug.LogWarning("ERROR in deserializing data!");
			return false;
		}
		
		
	}
	
	public void mergeData(Stream serverFile)
	{
		try
		{
			
			BinaryFormatter bf = new BinaryFormatter();
			// The binder limits which types the server stream may resolve to; any other type
			// throws, and the catch below handles it.
			bf.Binder = new PlayerDataBinder();
			PlayerData serverFileData = (PlayerData)bf.Deserialize(serverFile);
			Debug.Log("deserialized server file!");
			serverFile.Close();
			
			
			Debug.Log("merging local data with server data ");
			
			
			int serverPlayerCoins = (serverFileData.PlayerCoins != 0)? serverFileData.PlayerCoins : 0;
			
			// Only a larger server value wins. With 120 local coins, a server value of 150 gives
			// 150 and updates the label; a server value of 100 leaves 120.
			if(serverPlayerCoins > PlayerCoins)
			{
				Debug.Log("overriding local coins with "+ serverPlayerCoins);
				PlayerCoins = serverPlayerCoins;
				MainController.Instance.currentView.updateCoinsLabel(PlayerCoins,0);
			}
			
			int serverPlayerMiles = (serverFileData.PlayerMiles != 0)? serverFileData.PlayerMiles : 0;
			
			if(serverPlayerMiles > PlayerMiles)
			{
				Debug.Log("overriding local miles ("+serverFileData.PlayerMiles+") with "+ serverPlayerMiles);
				PlayerMiles = serverPlayerMiles;
				MainController.Instance.currentView.updateMilesLabel(PlayerMiles,0);
			}
			
			
			Hashtable serverBadges = (serverFileData.Badges != null)? serverFileData.Badges : new Hashtable();
			
			// Keys are cast to int; a key of any other type throws, and fields merged before that
			// point stay merged.
			foreach(int key in serverBadges.Keys)
			{
				if(!Badges.ContainsKey(key))
				{
					Debug.Log("merging badge "+key);
					Badges.Add(key,true);
				}
			}
			
			// A vehicle ends up unlocked if either side has it unlocked; nothing is ever locked
			// again here.
			bool serverBiplane = (serverFileData.unlockedBiplane) ? serverFileData.unlockedBiplane : false;
			if(serverBiplane && !unlockedBiplane)
			{
				Debug.Log("unlocking biplane");
				unlockedBiplane = true;
			}
			
			bool serverSolarPlane = (serverFileData.unlockedSolarplane) ? serverFileData.unlockedSolarplane : false;
			if(serverSolarPlane && !unlockedSolarplane)
			{
				Debug.Log("unlocking solar plane");
				unlockedSolarplane = true;
			}
			
			bool serverBalloon = (serverFileData.unlockedBalloon) ? serverFileData.unlockedBalloon : false;
			if(serverBalloon && !unlockedBalloon)
			{
				Debug.Log("unlocking balloon");
				unlockedBalloon = true;
			}
			
			bool serverHelicopter = (serverFileData.unlockedHelicopter) ? serverFileData.unlockedHelicopter : false;
			if(serverHelicopter && !unlockedHelicopter)
			{
				Debug.Log("unlocking helicopter");
				unlockedHelicopter = true;
			}
			
			// Unlike coins and badges, both stats tables are taken whole from the server rather
			// than combined.
			Hashtable serverCitiesStat = serverFileData.CitiesStat;
			if(serverCitiesStat != null)
			{
				CitiesStat = serverCitiesStat;
			}
			
			Hashtable serverBadgesStats = serverFileData.BadgesStats;
			if(serverBadgesStats != null)
			{
				BadgesStats = serverBadgesStats;
			}
			
			// Reached only when every step above succeeded.
			Registered = "True";
			
		}
		catch
		{
			// Any failure is logged, and changes made before the exception stay in place.
			Debug.LogWarning("ERROR in deserializing server data during merging");
		}
	}

	public void parseCataloguesToJson()
	{
		try
		{

            // The table is keyed by the CATALOGUE names; if a parse throws, it keeps only the
            // entries added before that one.
            Catalogues = new Hashtable();
            Catalogues.Add(CATALOGUE.CH.ToString(), SimpleJSON.JSON.Parse(Ch_Catalogue));
            Catalogues.Add(CATALOGUE.EUROPE.ToString(), SimpleJSON.JSON.Parse(Europe_Catalogue));
            Catalogues.Add(CATALOGUE.NORTH_AMERICA.ToString(), SimpleJSON.JSON.Parse(NorthAmerica_Catalogue));
            Catalogues.Add(CATALOGUE.LATIN_AMERICA.ToString(), SimpleJSON.JSON.Parse(LatinAmerica_Catalogue));
            Catalogues.Add(CATALOGUE.MEA.ToString(), SimpleJSON.JSON.Parse(Mea_Catalogue));
            Catalogues.Add(CATALOGUE.ASIA.ToString(), SimpleJSON.JSON.Parse(Asia_Catalogue));
            Catalogues.Add(CATALOGUE.GLOBAL.ToString(), SimpleJSON.JSON.Parse(Global_Catalogue));
		}
		catch
		{
			Debug.LogWarning("ERROR in parsing json catalogues!");
		}
			
	}
	
	public void loadCatalogues()
	{
        // Each catalogue is loaded on its own, and one that fails becomes an empty string without
        // stopping the others.
        Debug.Log("loading catalogues for campaign: " + CurrentCampaignId);
        
		Ch_Catalogue = loadCatalogue(CATALOGUE.CH);
		Europe_Catalogue = loadCatalogue(CATALOGUE.EUROPE);
		NorthAmerica_Catalogue = loadCatalogue(CATALOGUE.NORTH_AMERICA);
		LatinAmerica_Catalogue = loadCatalogue(CATALOGUE.LATIN_AMERICA);
		Mea_Catalogue = loadCatalogue(CATALOGUE.MEA);
		Asia_Catalogue = loadCatalogue(CATALOGUE.ASIA);
		Global_Catalogue = loadCatalogue(CATALOGUE.GLOBAL);
		
	}
	
	
	private string loadCatalogue(CATALOGUE c)
	{
		// The path takes the form persistentDataPath/Catalogues/{campaign}/{NAME}_{language}.txt;
		// for example, campaign 3, EUROPE and language en give Catalogues/3/EUROPE_en.txt.
		string catalogue = c.ToString();
		try
		{
			if(File.Exists(Application.persistentDataPath+"/Catalogues/"+CurrentCampaignId+"/"+catalogue+"_"+userLanguage+".txt"))
			{
				StreamReader reader = new StreamReader(Application.persistentDataPath+"/Catalogues/"+CurrentCampaignId+"/"+catalogue+"_"+userLanguage+".txt");
				string retString = reader.ReadToEnd();
				reader.Close();
				return retString;
			}
			else
			{
				// With no file on disk, the catalogue is read from the resource at the same
				// relative path, written to disk so that later loads use the file, and the
				// catalogue version is saved through MainController. A missing resource throws, so
				// an empty string is returned.
				TextAsset txtAsset = (TextAsset)Resources.Load("Catalogues/"+CurrentCampaignId+"/"+ catalogue+"_"+userLanguage, typeof(TextAsset));
				saveCatalogue(c,txtAsset.text);
				StartCoroutine(MainController.Instance.saveCataloguesVersion());
				return txtAsset.text;
			}
		}
		catch
		{
			Debug.LogWarning("ERROR in loading catalogue "+ catalogue);
			return string.Empty;	
		}
	}
	
	public void saveCatalogue(CATALOGUE c, string text)
	{
		string catalogue = c.ToString();
		Debug.Log("saving catalogue " + catalogue);
		try
		{
			FileInfo catalogueFile = new FileInfo(Application.persistentDataPath+"/Catalogues/"+CurrentCampaignId+"/"+catalogue+"_"+userLanguage+".txt");
			// Creates every missing folder on the path before writing; errors are logged and not
			// passed on.
			catalogueFile.Directory.Create();
			File.WriteAllText(catalogueFile.FullName, text);
		}
		catch
		{
			Debug.LogWarning("ERROR in saving catalogue "+ catalogue);
		}
	}
	
	
	public void saveQuestionPool()
	{
		string tag = "QuestionPool";
		// These files sit under persistentDataPath/{campaign}/, not in the Catalogues folder, and
		// hold BinaryFormatter data despite the .txt name.
		string outputPath = Application.persistentDataPath + "/"+CurrentCampaignId+"/"+tag+"_"+userLanguage+".txt";
		Debug.Log("Saving "+tag+" under "+outputPath);
		
		if(!File.Exists(outputPath))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/"+CurrentCampaignId);
		}
		
		// FileMode.Create replaces an existing file, so each save holds only the current tables.
		Stream stream = File.Open(outputPath,FileMode.Create,FileAccess.ReadWrite);
		BinaryFormatter bf = new BinaryFormatter();
		bf.Serialize(stream, QuestionsPool);
		stream.Close();
		
		
		tag = "QuestionIDPool";
		outputPath = Application.persistentDataPath + "/"+CurrentCampaignId+"/"+tag+"_"+userLanguage+".txt";
		Debug.Log("Saving "+tag+" under "+outputPath);
		
		stream = File.Open(outputPath,FileMode.Create,FileAccess.ReadWrite);
		bf = new BinaryFormatter();
		bf.Serialize(stream, QuestionsIDPool);
		stream.Close();
	}
	
	public void loadQuestionPool()
	{
		string tag = "QuestionPool";
		string inputPath = Application.persistentDataPath + "/"+CurrentCampaignId+"/"+tag+"_"+userLanguage+".txt";
		// Only the QuestionPool file is checked; if the ID file is missing, opening it throws, and
		// the catch clears both tables, including the one already loaded.
		if(!File.Exists(inputPath))
		{
			QuestionsPool = new Hashtable();
			QuestionsIDPool = new Hashtable();
			return;
		}
		Stream stream = null;
		try
		{
			stream = File.Open(inputPath,FileMode.Open,FileAccess.Read);
			BinaryFormatter bf = new BinaryFormatter();
			QuestionsPool = (Hashtable)bf.Deserialize(stream);
			stream.Close();
			
			tag = "QuestionIDPool";
			inputPath = Application.persistentDataPath + "/"+CurrentCampaignId+"/"+tag+"_"+userLanguage+".txt";
			stream = File.Open(inputPath,FileMode.Open,FileAccess.Read);
			bf = new BinaryFormatter();
			QuestionsIDPool = (Hashtable)bf.Deserialize(stream);
			stream.Close();
		}
		catch
		{
			if(stream != null)
				stream.Close();
			Debug.LogWarning("ERROR in loading question pool!");
			QuestionsPool = new Hashtable();
			QuestionsIDPool = new Hashtable();
		}
	}
	
	public void FlushQuestionPool()
	{
		Debug.Log("<color=red>FLUSH</color>");
		// Both files are rewritten right away, so the empty pools also hold on disk.
		QuestionsPool = new Hashtable();
		QuestionsIDPool = new Hashtable();
		saveQuestionPool();
	}
	
	public string getChecksum()
	{
		// An MD5 of the mile total, Username, Email and a fixed suffix joined as text; for
		// example, 500 miles, Username pilot and an empty Email hash "500pilot" followed by the
		// suffix.
		return MainController.Instance.Md5Sum(PlayerMiles+Username+Email+"324934");
	}
	
	public void SetQuestionsPool(Hashtable inTable)
	{
		Hashtable tempTable = new Hashtable();
		foreach (DictionaryEntry entry in inTable) 
		{
			// Each value is stored through ToString, so the pool holds plain strings that
			// BinaryFormatter can write.
			tempTable.Add(entry.Key, entry.Value.ToString());
		} 
		
		QuestionsPool = tempTable;
	}
	
	public Hashtable GetQuestionsPool()
	{
		Hashtable tempTable = new Hashtable();
		foreach (DictionaryEntry entry in QuestionsPool) 
		{
			// Each stored string is parsed back through SimpleJSON into a new table; a value that
			// is not a string makes the cast throw.
			tempTable.Add(entry.Key, SimpleJSON.JSON.Parse((string)entry.Value));
		} 
		
		Debug.Log("QuestionsPool size "+ tempTable.Count);
		return tempTable;
	}
}

/// <summary>
/// Save, deserializeData and mergeData all read or write this class, so changing a field affects
/// local save files and server data alike.
/// </summary>
[Serializable]
class PlayerData
{
	/*
	 * Saving the wallet amount for each player profile
	 * The amout in here is what the player can actually play with
	 * */
	public int PlayerCoins;
	
	public int PlayerCoinsLifetime;
	
	public int PlayerMiles;
	
	
	public int FreeFlightCoinRecord;
	
	public Hashtable Badges;
	
	public Hashtable BadgesStats;
	public DESTINATION CurrentCity;
	
	
	public string Username;
	
	public string Email;
	
	public string Code;
	
	public string Ch_Catalogue;
	public string Europe_Catalogue;
	public string NorthAmerica_Catalogue;
	public string LatinAmerica_Catalogue;
	public string Mea_Catalogue;
	public string Asia_Catalogue;
	public string Global_Catalogue;
	
	public string SoundOn;
	public string ShowTutorial;
	public string Registered;
	
	//City permanent palyables
	public bool unlockedBiplane;
	public bool unlockedSolarplane;
	
	//cities temporary playables
	public bool unlockedBalloon;
	public bool unlockedHelicopter;
	
	public int TotalQuestionsAnswered;
	public int TotalCorrectQuestionsAnswered;
	
	public int CataloguesVersion;
	
	public Hashtable CitiesStat;
	
	public List<List<string>> OfflineScores;
	public string Checksum;
	public DateTime Timestamp;
	
	public int PlayerMilesA;
	public int PlayerMilesB;
	
	
	public List<int> ScoresTimestamp;
	public List<int> ScoresTimestampA;
	public List<int> ScoresTimestampB;
	
	
	public Hashtable QuestionsPool;
	public Hashtable QuestionsIDPool;
	
	public string SessionKey;
	
	public int CurrentCampaignId;
	
	public string CataloguesCache;
	
	public string PreviousLanguage;
}

// Restricts the player data received from the server to the types that PlayerData holds
sealed class PlayerDataBinder : SerializationBinder
{
	/// <summary>
	/// BindToType compares the resolved type against this list exactly.
	/// </summary>
	static readonly Type[] allowedTypes = { typeof(PlayerData), typeof(Hashtable), typeof(DESTINATION), typeof(List<int>), typeof(List<string>), typeof(List<List<string>>) };

	public override Type BindToType(string assemblyName, string typeName)
	{
		// A type name that cannot be resolved gives null, which is not in the list, so it is
		// rejected as well.
		Type type = Type.GetType(typeName + ", " + assemblyName);
		if(Array.IndexOf(allowedTypes, type) >= 0) return type;
		throw new SerializationException("Unexpected type in player data: " + typeName);
	}
}
