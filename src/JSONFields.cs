/*
 * Holds the JSON key names for a campaign's id, name, image URL and end date.
 */
using UnityEngine;

public static class JSONFields {
	
	
	public static readonly string CAMPAIGN_ID = "id_campaign";
	public static readonly string CAMPAIGN_NAME= "name_campaign";
	public static readonly string CAMPAIGN_IMAGE_URL= "image_campaign";
	public static readonly string CAMPAIGN_END_DATE= "end_date";
	
}
