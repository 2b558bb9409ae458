/*
 * Base for the UI screens. Load activates the object, runs the subclass init, captures the fade
 * sprite's color and hides the optional parts, while show and hide toggle the view's panel. It
 * also owns the shared status bar of coins and miles labels, a fade sprite that tweens a color to
 * transparent, and iTween helpers that shake or punch UI objects. Load must run before any fade
 * call, because hideFadeSprite restores the color Load captured.
 */
using UnityEngine;
using System.Collections;

public abstract class View : MonoBehaviour {
    public bool visibleAtStart;
    public UISprite fadeSprite;
    public UILabel centeredLabel;
    Color initialColor;
    public UIPanel viewPanel;
    public UILabel statusLabel;
    public UILabel coinsLabel;
    public UILabel milesLabel;
    public UILabel coinsPlusLabel;

    public virtual void init(){
		
	}

	/// <summary>
	/// Each call runs init again, and the subclasses here add click handlers with +=, so a second
	/// Load would register them twice.
	/// </summary>
	public virtual void Load(){
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        init();
        if (fadeSprite) {
            initialColor = fadeSprite.color;
            hideFadeSprite(0);
        }
        if (centeredLabel) {
            hideCenteredLabel();
        }
        if(!visibleAtStart)
            hide();

        NGUITools.SetActive(coinsPlusLabel.gameObject, false);

    }

    public virtual void show(){

		MainController.Instance.currentView = this;
        NGUITools.SetActive (viewPanel.gameObject, true);
        
        // The tracked name comes from GetType, so it is the concrete subclass, such as TripView.
        BRARETECQuizAndFly.Instance.TrackView(GetType().ToString());
    }

	public virtual void hide(){
        NGUITools.SetActive (viewPanel.gameObject, false);
	}
	
	public virtual void hideCoinsLabel (){
        NGUITools.SetActive(coinsLabel.gameObject, false);
        NGUITools.SetActive(coinsPlusLabel.gameObject, false);
    }
	
	public virtual void showCoinsLabel(){
        updateCoinsLabel(GameControl.control.PlayerCoins);
        NGUITools.SetActive(coinsLabel.gameObject, true);
	}

    public virtual void hideMilesLabel() {
        NGUITools.SetActive(milesLabel.gameObject, false);
    }

    public virtual void showMilesLabel() {
        updateMilesLabel(GameControl.control.PlayerMiles);
        NGUITools.SetActive(milesLabel.gameObject, true);
    }

    public virtual void showStatus(){
        NGUITools.SetActive(statusLabel.gameObject, true);
        showCoinsLabel();
        showMilesLabel();
    }

    public virtual void hideStatus() {
        NGUITools.SetActive(statusLabel.gameObject, false);
        hideMilesLabel();
        hideCoinsLabel();
    }

    /// <summary>
    /// With a nonzero amount, the label first shows the previous total and the change, then the
    /// coroutine rewrites it half a second later with just c. Example: c 50 and amount 5 show 45 +
    /// 5, then 50; c 3 and amount 5 clamp the previous total to 0.
    /// </summary>
    public virtual void updateCoinsLabel(int c, int amount = 0) {

        if (amount != 0) {
            string sign = amount > 0 ? "+" : "-";
            int previousCoins = c - amount;
            if (previousCoins < 0)
                previousCoins = 0;

            coinsLabel.text = "[000000]" + previousCoins + " [FF0000]" + sign + " " + Mathf.Abs(amount) + "[000000] " + TranslationManager.translate("COINS_LABEL");
            StartCoroutine(showUpdatedCoinsLabel(c));
        }
        else
            coinsLabel.text = "[000000]" + c + " " + TranslationManager.translate("COINS_LABEL");
    }

    public virtual void updateMilesLabel(int m, int amount = 0) {
        // A nonzero amount is printed first, with m after the plus sign.
        if (amount != 0)
            milesLabel.text = "[000000]" + amount + " [FF0000]+ " + m + "[000000] " + TranslationManager.translate("MILES_LABEL");
        else
            milesLabel.text = "[000000]" + m + " " + TranslationManager.translate("MILES_LABEL");
    }

    IEnumerator showUpdatedCoinsLabel(int totalCoins) {
        // WaitForSeconds runs on scaled time, so at timeScale 0 the final total waits until the
        // game resumes.
        yield return new WaitForSeconds(0.5f);
        updateCoinsLabel(totalCoins);
    }

    /// <summary>
    /// A zero delay hides at once and restores the color captured in Load, undoing any tween left
    /// by fade; a nonzero delay waits, then calls back with zero.
    /// </summary>
    public void hideFadeSprite(float delay = 0){
        if (delay != 0) {
            StartCoroutine(hideSpriteWithDelay(delay));
        }
        else {
            resetColor();
            NGUITools.SetActive(fadeSprite.gameObject, false);
        }
	}

    IEnumerator hideSpriteWithDelay(float delay) {
        yield return new WaitForSeconds (delay);
        hideFadeSprite();
    }

        public void showFadeSprite(){
        NGUITools.SetActive (fadeSprite.gameObject, true);

	}

	public void showCenteredLabel(){
        NGUITools.SetActive (centeredLabel.gameObject, true);
	}

	public void hideCenteredLabel(){
        NGUITools.SetActive (centeredLabel.gameObject, false);
    }

    /// <summary>
    /// The sprite is set to c and tweened to the same color with alpha 0 over t seconds. It stays
    /// active, so callers hide it with hideFadeSprite, which also restores its color.
    /// </summary>
    public void fade(float t, Color c){
        showFadeSprite();
        setColor(c);
        Color c2 = new Color (c.r, c.g, c.b, 0f);
        TweenColor.Begin(this.fadeSprite.gameObject, t, c2);
    }

    public void resetColor() {
        fadeSprite.color = initialColor;
    }

    public void setColor(Color c) {
        this.fadeSprite.color = c;
    }

    public bool isVisible() {
        return viewPanel.gameObject.activeInHierarchy;
    }




    public void shakeGui(GameObject gui, float amount = 0.1f, float time = 0.5f){
            iTween.ShakePosition(gui, Vector3.one * amount, time);
        }

        public void expandGui (GameObject gui, float amount = 0.1f, float time = 0.5f)
        {
        // The punch vector keeps only x and y of the current scale; for example, scale (2, 1, 1)
        // and amount 0.1 give (0.2, 0.1, 0).
        Vector3 v = new Vector3(gui.transform.localScale.x, gui.transform.localScale.y, 0);
            iTween.PunchScale (gui, v * amount, time);
        }

        public void cameraShake(float amount = 0.05f, float time = 0.3f) {

        iTween.ShakePosition(this.viewPanel.gameObject, Vector3.one * amount, time);
        }

}
