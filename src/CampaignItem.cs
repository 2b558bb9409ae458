/*
 * Fills a list entry from a Campaign by showing its texture and name and naming the game object
 * after the campaign id. It then wires the click handler and drag scrolling to the campaign view
 * on MainController.Instance.
 */
using UnityEngine;

public class CampaignItem : MonoBehaviour {

	//refereces to the item in the prefab
	UITexture campaignImage;

	UIButton campaignButton;

	public UILabel campaignName;
	
	
	
	public void setCampaign(Campaign c ){
		campaignImage=GetComponent<UITexture>();
		// With no campaign image, the prefab's own texture is kept.
		if(c.CampaignImg!=null)
			campaignImage.mainTexture=c.CampaignImg;
		
		campaignName.text=c.CampaignName;
		gameObject.name= c.CampaignId.ToString();
		campaignButton= GetComponent<UIButton>();
		// The handler is added with +=, so calling setCampaign twice on one item registers it
		// twice.
		UIEventListener.Get(campaignButton.gameObject).onClick += MainController.Instance.campaignView.onCampaignSelected;
		
		UIDragScrollView dragScrollViewComponent= GetComponent<UIDragScrollView>();
		dragScrollViewComponent.scrollView=MainController.Instance.campaignView.campaignsScrollView;
		
	}
	
}
