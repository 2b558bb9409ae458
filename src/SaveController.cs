using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

	// main class
	public class SaveController : MonoBehaviour
	{
		/// <summary>
		/// Singleton set by the first Awake; later copies destroy their own game object.
		/// </summary>
		public static SaveController instance;

		// file where we actually save the data
		public string saveFilePath;
		
		private string saveFileName = "CampaignData.dat";

		//
		// by campaign
	    //

		public Hashtable CampaignsMiles;

		public Hashtable CampaignsCatalogues;

		public Hashtable CampaignsEndDates;

		public bool newFileCreated;

	    void Awake()
	    {
	        if (instance == null) 
	        { 
	            DontDestroyOnLoad(gameObject); 
				SaveController.instance = this;

			} 
	        else if (instance != this) 
	        { 
	            // Destroy is deferred to the end of the frame, so the iPhone environment setup
	            // below still runs on the duplicate.
	            Destroy(gameObject); 
            } 

			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				// This is an AOT fix (on iPhone it gets removed by the strip) when
				// compiling with older versions of Mono. We have to initialize 
				// the environment variable ourselves as well
				Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
			}
	    }

		// save values in saveFile
		public void Save(bool sendToServer = true)
		{
			Debug.Log ("Saving campaigns data...");

			
			// allocate structures
			BinaryFormatter bf = new BinaryFormatter();
			// Serialized in memory first, so a throw in Serialize leaves the existing save as it was.
			MemoryStream buffer = new MemoryStream ();
			
			CampaignsData cd = new CampaignsData();
			cd.CampaignsMiles = this.CampaignsMiles;
			cd.CampaignsCatalogues = this.CampaignsCatalogues;
			cd.CampaignsEndDates = this.CampaignsEndDates;

			// serialize data
			Debug.Log ("serializing campaigns data");
			bf.Serialize (buffer, cd);
			Debug.Log ("serialized!");
			File.WriteAllBytes (saveFilePath, buffer.ToArray ());

		    // Registered is compared as the string "True", not as a bool.
		    if (sendToServer && GameControl.control.Registered == "True") { 
			    try { 
					using (MemoryStream ms = new MemoryStream()) {
					    BinaryFormatter binForm = new BinaryFormatter();
					    binForm.Serialize(ms, cd);
						// The server receives the same binary payload as the local file,
						// Base64-encoded so it can travel as text.
						string dataToPost = System.Convert.ToBase64String (ms.ToArray ());
    			    	StartCoroutine(MainController.Instance.postUserData(dataToPost, SAVEFILE.CAMPAIGN));
				    }
			    } catch {
				    Debug.Log ("ERROR: unable to post user data!");
			    }
		    }
		}

		// load values from save File (or creates a new one)
		public void Load(List<Campaign> availableCampaigns)
		{
			// The path is set only here, so Save must not run before Load.
			saveFilePath = Application.persistentDataPath + "/" + saveFileName;
			Debug.Log (saveFilePath);
			
			// if there is a file open it
			bool loaded = false;
			if (File.Exists (saveFilePath)) {

				FileStream file = File.Open(saveFilePath, FileMode.Open);
				loaded = deserializeData(file);

			}
			// if not, or it cannot be read, create an empty one
			if (!loaded) {

				Debug.LogWarning ("creating new save file...");
				CampaignsMiles = new Hashtable();
				CampaignsCatalogues = new Hashtable();
				CampaignsEndDates = new Hashtable();

				// Every known campaign starts at "0" miles and "0" catalogue; values are stored as
				// strings, not ints.
				for (int i = 0; i < availableCampaigns.Count; i++) {
					Campaign record = availableCampaigns[i];
					CampaignsMiles.Add (record.CampaignId.ToString (), "0");
					CampaignsCatalogues.Add (record.CampaignId.ToString (), "0");

				} 
				// in free flight (campaing "0" is our free flight)
				CampaignsMiles ["0"] = GameControl.control.PlayerMiles.ToString ();

				// Set only for a missing file, never on a load, nor for a file that cannot be read.
				newFileCreated = !File.Exists (saveFilePath);

			}
		}

		// deserialize an input stream into CampaignsMiles and CampaignsCatalogue; false if it cannot be read
		public bool deserializeData (Stream file)
		{
			try {
				BinaryFormatter bf = new BinaryFormatter();
				// The binder limits the stream to CampaignsData and Hashtable types; any other
				// type name throws and lands in the catch.
				bf.Binder = new CampaignsDataBinder();
				CampaignsData data = (CampaignsData) bf.Deserialize(file);
				Debug.Log ("deserialized file!");
				file.Close ();
				

				CampaignsMiles = data.CampaignsMiles != null ? data.CampaignsMiles : new Hashtable();
				CampaignsCatalogues = data.CampaignsCatalogues != null ? data.CampaignsCatalogues : new Hashtable();
				CampaignsEndDates = data.CampaignsEndDates != null ? data.CampaignsEndDates : new Hashtable();
				return true;
			} catch {
				file.Close ();
				Debug.LogWarning ("ERROR in deserializing data!");
				return false;
			}
		}

		/// <summary>
		/// Merges server miles into local miles, keeping the larger value per campaign; catalogues
		/// and end dates from the server are ignored.
		/// </summary>
		public void mergeData (Stream serverFile)
		{
			try {
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new CampaignsDataBinder();
				CampaignsData data = (CampaignsData) bf.Deserialize(serverFile);
				Debug.Log ("deserialized server file!");
				serverFile.Close ();

				// miles for campaign
				Debug.Log ("merging local data with server data ");
				Hashtable serverCampaignsMiles = data.CampaignsMiles != null ? data.CampaignsMiles : new Hashtable();
				foreach (string key in serverCampaignsMiles.Keys) {
					string serverMiles = (string)serverCampaignsMiles[key];
					int serverMilesInt = int.Parse(serverMiles);
					// A campaign missing locally counts as 0, so any positive server value is
					// copied in. Example: server "120", client "80", so the client becomes "120".
					int clientMilesInt = CampaignsMiles.ContainsKey(key) ? int.Parse((string)CampaignsMiles[key]) : 0 ;
					if (serverMilesInt > clientMilesInt) {
						Debug.Log ("overriding client miles for campaign " + key + " with server one " + serverMiles);
						// Writing to the table while enumerating a different table's keys is fine;
						// CampaignsMiles must already be non-null or this throws into the catch.
						CampaignsMiles[key] = ("" + serverMilesInt);
					}
				}

			} catch {
				Debug.LogWarning ("ERROR in deserializing server data during merging");
			}
		}
	}

    // Data structure to save data related to campaigns
    [Serializable]
    class CampaignsData
    {
		/// <summary> 
		/// Contains a number for each campaign
		/// </summary>
		public Hashtable CampaignsMiles;

		/// <summary> 
		/// Contains 1 if the map has been discovered for that campaign, 0 otherwise
		/// </summary>
		public Hashtable CampaignsCatalogues;

		/// <summary> 
		/// Contains the time of the end of the campaign for each campaign
		/// </summary>
		public Hashtable CampaignsEndDates;
    }

    // Restricts deserialization to the types stored in the campaigns data
    sealed class CampaignsDataBinder : SerializationBinder
    {
		public override Type BindToType (string assemblyName, string typeName)
		{
			if (typeName == typeof(CampaignsData).FullName) return typeof(CampaignsData);
			if (typeName == typeof(Hashtable).FullName) return typeof(Hashtable);
			throw new SerializationException ("Unexpected type in campaigns data: " + typeName);
		}
    }
