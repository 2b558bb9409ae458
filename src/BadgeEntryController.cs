/*
 * Drives one badge tile in the badges list. setBadge fills in the translated name and icon and
 * shows the tile, switching to the unlocked background if the badge is already unlocked. Later
 * achievement-unlocked events with a matching id unlock it in place. A click passes the badge to
 * the badges view.
 */
using UnityEngine;

public class BadgeEntryController : MonoBehaviour {

    public UISprite badgeBackground;
    public UISprite BadgeIcon;
    public UILabel badgeName;
    public UIButton badgeButton;

    private Badge badge;
    private string description, badgeTitle, badgeIconName;

    private void Start(){
        UIEventListener.Get(badgeBackground.gameObject).onClick += onBadgePressed;
        // Subscribed in Start and removed in OnDestroy, so an unlock event never reaches a
        // destroyed tile.
        EventsManager.OnAchievementUnlocked += checkAchievement;
    }

    private void OnDestroy(){
        EventsManager.OnAchievementUnlocked -= checkAchievement;
    }

    public void setBadge(Badge badge){
        this.badge = badge;

        // The description is translated and kept but never shown on the tile.
        description = TranslationManager.translate(badge.description);
        badgeTitle  = TranslationManager.translate(badge.name);
        badgeIconName = badge.imageName;
        
        BadgeIcon.spriteName = badgeIconName;
        badgeName.text = badgeTitle;
        
        if(badge.unlocked)
            unlock();

        NGUITools.SetActive(badgeBackground.gameObject, true);
        NGUITools.SetActive(badgeName.gameObject, true);
    }

    /// <summary>
    /// Changes the background and the button's normal sprite together, so the tile keeps the
    /// unlocked look after hover or press states end.
    /// </summary>
    public void unlock(){
        badgeBackground.spriteName = BadgesModel.unlockedBackgroundName;
        badgeButton.normalSprite   = BadgesModel.unlockedBackgroundName;
    }

    private void onBadgePressed(GameObject sender){
        MainController.Instance.badgesView.onBadgePressed(badge);
    }

    private void checkAchievement(int badgeId){
        // Events can arrive before setBadge has run; the null check skips those, and any other
        // exception is logged instead of breaking the other listeners on the event.
        try{
            if(badge != null && badge.id == badgeId)
                unlock();
        }
        catch{
            Debug.LogWarning("ERROR in checking achievement in badge controller "+badgeId);
        }
    }
}
