/*
 * Shows the badges from MainController's badges model as a scrolling grid and swaps to a detail
 * panel when a badge is pressed. init subscribes the two back buttons and creates the controller
 * list that setBadges reads, so init must run before show or setBadges. The first setBadges call
 * builds the grid rows, and later calls only rebind the existing entries through updateBadges.
 * onBadgePressed fills the detail widgets and hides the list; the badge-list back button reverses
 * that and rebinds the entries from the current model.
 */
using UnityEngine;
using System.Collections.Generic;

public class BadgesView : View
{
    public UIButton backToMainMenuButton;
    public UIButton backToBadgesListMenu;
    public UIGrid scrollviewGrid;
    public UIScrollBar scrollbar;
    public GameObject entryPrefab;

    public GameObject badgeDetailContainer;
    public UISprite badgeDetailBackground;
    public UISprite badgeDetailIcon;
    public UILabel badgeDetailName;
    public UILabel badgeDetailDescription;
    public GameObject scrollviewContainer;

    private List<Badge> badges;
    /// <summary>
    /// One controller per built badge, in badge order; updateBadges rebinds them by index.
    /// </summary>
    private List<BadgeEntryController> badgesControllers;

    public override void init()
    {
        UIEventListener.Get(backToMainMenuButton.gameObject).onClick += onBackToMenuPressed;
        UIEventListener.Get(backToBadgesListMenu.gameObject).onClick += onBackToBadgesListPressed;
        badgesControllers = new List<BadgeEntryController>();
        if(badges == null)
        {
            setBadges(MainController.Instance.badgesModel);
        }
    }

   

    public override void show()
    {
        base.show();
		hideStatus();
        hideBadgeDetails();
        scrollbar.value = 0;

        setBadges(MainController.Instance.badgesModel);
    }

    private void showBadgeDetails()
    {
        NGUITools.SetActive(badgeDetailContainer, true);
    }

    private void hideBadgeDetails()
    {
      NGUITools.SetActive(badgeDetailContainer, false);
    }

    private void showBadgesList()
    {
        NGUITools.SetActive(backToMainMenuButton.gameObject, true);
        NGUITools.SetActive(scrollviewContainer, true);
        updateBadges(MainController.Instance.badgesModel);

    }

    private void hideBadgesList()
    {
        NGUITools.SetActive(scrollviewContainer, false);
        NGUITools.SetActive(backToMainMenuButton.gameObject, false);
    }


    public void setBadges(BadgesModel bm)
    {
        // Rows exist only after the first build, so an empty controller list means nothing has
        // been created yet.
        if (badgesControllers.Count == 0)
        {
            badges = bm.Badges;
            GameObject currentRow = null;
            int i = 0;
            for (int b = 0; b < badges.Count; ++b)
            {
                // i runs 0 to 3: a new row is added whenever it wraps to 0, and each badge fills
                // the i-th child of that row, so the prefab must hold at least four entry
                // children. With 6 badges, row one takes badges 0 to 3 and row two takes badges 4
                // and 5 in children 0 and 1, leaving its other children untouched.
                if (i == 0)
                {
                    currentRow = NGUITools.AddChild(scrollviewGrid.gameObject, entryPrefab);

                }
                BadgeEntryController entry = currentRow.transform.GetChild(i).GetComponent<BadgeEntryController>();
                entry.setBadge(badges[b]);
                badgesControllers.Add(entry);
                i++;
                i = i % 4;
            }
            Debug.Log("RepositionGrid " + Time.time);
            // Asks the grid to lay the new rows out again, since they were added as plain
            // children.
            scrollviewGrid.repositionNow = true;
        }
        else
        {
            updateBadges(bm);
        }
    }
    private void updateBadges(BadgesModel bm)
    {
      badges = bm.Badges;
        // Loops over the controllers rather than the badges, so the model must hold at least as
        // many badges as were first built.
        for(int b = 0; b < badgesControllers.Count; ++b)
        {
            badgesControllers[b].setBadge(badges[b]);
        }

    }
    void onBackToMenuPressed(GameObject sender)
    {
        MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
        MainController.Instance.onBackToStartScreenPress();
    }

    void onBackToBadgesListPressed(GameObject sender)
    {
        MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
        hideBadgeDetails();
        showBadgesList();
        
    }


    public void onBadgePressed(Badge b)
    {
        MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
        badgeDetailDescription.text = TranslationManager.translate(b.description);
        badgeDetailName.text = TranslationManager.translate(b.name);
        badgeDetailIcon.spriteName = b.imageName;
        // The background sprite follows the badge's unlocked flag, while the icon and texts are
        // the same either way.
        badgeDetailBackground.spriteName = b.unlocked ? BadgesModel.unlockedBackgroundName : BadgesModel.lockedBackgroundName;
        hideBadgesList();
        showBadgeDetails();
    }

}
