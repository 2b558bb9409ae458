/*
 * Holds one campaign's id, name, image texture, end date string and mile count, each exposed as a
 * read-only property over a private field.
 */
using UnityEngine;

public class Campaign  {

	public int CampaignId{ get { return campaignId;	} }
	private int campaignId;
	
	public int CampaignMiles{ get { return miles;	} }
	private int miles;
	
	
	public string CampaignImageUrl{ get { return campaignImageUrl;	} }

	
	private string campaignImageUrl;
	
	public Texture CampaignImg{ get { return campaignImage;	} }
	
	private Texture campaignImage;
	
	public string CampaignName{ get { return campaignName;	} }
	
	private string campaignName;

	public string CampaignEndDate{ get { return campaignEndDate;	} }
	
	private string campaignEndDate;
	
	/// <summary>
	/// The image URL is not set here, so CampaignImageUrl stays null; miles stay zero until
	/// setMiles is called.
	/// </summary>
	public Campaign(int id, string name, Texture img, string endDate){
		
		campaignId= id;
		campaignName= name;
		campaignImage=img;
		campaignEndDate=endDate;
	}

	public void setMiles(int m){
		miles=m;
	}
}
