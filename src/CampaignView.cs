/*
 * Lists campaigns in an NGUI grid: each addCampaign call instantiates the item prefab, binds it to
 * the campaign, parents it to the grid and lays the grid out again. Selecting an item passes its
 * campaign id to MainController.
 */
using System;
using UnityEngine;

public class CampaignView : View {
    public UIButton standardCampaignButton;
    public UIButton learningCampaignButton;
    public UISprite helperSprite;
    public GameObject campaignItemPrefab;
    public UIScrollView campaignsScrollView;
    public UIPanel campaignScrollViewPanel;

    public UIGrid campaignsGrid;
	public override void init () {

       
    }
    public override void show()
    {
		hideStatus ();
		NGUITools.SetActive (viewPanel.gameObject, true);
	}

    public void addCampaign(Campaign c)
    {
        GameObject newCampaign = (GameObject)Instantiate(campaignItemPrefab);
      
       
  
        newCampaign.GetComponent<CampaignItem>().setCampaign(c);
        campaignsGrid.AddChild(newCampaign.transform);

        
        // Resizing the grid's collider and repositioning after each add keeps the new item
        // tappable and in its slot.
        NGUITools.UpdateWidgetCollider(campaignsGrid.gameObject);
        campaignsGrid.Reposition();

    }

  
    void onBackPress(GameObject sender)
    {
		MainController.Instance.audioManager.playAudio (SOUNDS.BUTTON_PRESSED);
		this.hide();
    }

    public void onCampaignSelected(GameObject sender)
    {

        // The sender's GameObject name is parsed as the campaign id, so item names must be
        // integers, otherwise Int32.Parse throws a FormatException.
        MainController.Instance.onCampaignSelected(Int32.Parse(sender.name), false);
    }

    public void showHelper()
    {
        NGUITools.SetActive(helperSprite.gameObject, true);
    
    }

   
    public void hideHelper()
    {
        NGUITools.SetActive(helperSprite.gameObject, false);
    }
}
