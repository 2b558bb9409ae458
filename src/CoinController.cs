/*
 * Handles a collected coin: it awards points, plays a sound and animates the coin away, then waits
 * for its tweens to finish and deactivates the object. Reset runs on enable and on disable; it
 * unlinks the Coin and restores the transform and collider, so the object can be reused.
 */
using UnityEngine;

public class CoinController : MonoBehaviour
{
	public GameObject coin;
	public GameObject coinZone;

	public Coin linkedCoin;

	public float ANIMATION_TIME;
	public float SCALE_AMOUNT;
	public int POINTS_AMOUNT;

	bool isAnimating;

	public void onCoinCollected()
	{
		isAnimating = true;
		// Turning off the collider keeps the same coin from being collected twice during its
		// animation.
		GetComponent<BoxCollider>().enabled = false;

		if (this.linkedCoin.value == COIN.BRIRITOR)
		{
			PlaneController.self.OnSpecialCoinCollected();
			MainController.Instance.onRareCoinCollected();
		}

		// With the doubler on, a coin worth 5 adds 10.
		if(PlaneController.self.COIN_DOUBLER)
			MainController.Instance.tripView.AddTripCoins( POINTS_AMOUNT * 2 );
		else
			MainController.Instance.tripView.AddTripCoins( POINTS_AMOUNT );

		var currentCoinZoneScale = this.coinZone.transform.localScale;

		var finalScale = new Vector3( currentCoinZoneScale.x * this.SCALE_AMOUNT, currentCoinZoneScale.y * this.SCALE_AMOUNT, currentCoinZoneScale.z );

		iTween.ScaleTo( this.coinZone, iTween.Hash( "scale", finalScale, "time", this.ANIMATION_TIME * 0.5f, "easetype", iTween.EaseType.linear ) );
		
		// Negative-point coins drop down instead of rising; on completion the tween calls
		// disableCoin.
		iTween.MoveTo( this.coin, iTween.Hash( "position", this.coin.transform.position + (POINTS_AMOUNT > 0 ? Vector3.up : Vector3.down) * 5 + MainController.Instance.currentAircraftUsed.transform.forward * 40f, "time", this.ANIMATION_TIME, "oncompletetarget", this.gameObject, "oncomplete", "disableCoin" ) );
		iTween.RotateAdd( this.coin, iTween.Hash( "y", 700f, "time", this.ANIMATION_TIME, "easetype", iTween.EaseType.linear ) );

		if (POINTS_AMOUNT < 0)
			MainController.Instance.audioManager.playAudio (SOUNDS.BADCOIN_COLLECTED);
		else
			MainController.Instance.audioManager.playAudio (SOUNDS.COIN_COLLECTED);
	}

	public void disableCoin()
	{
		// Polls every 0.1 seconds until neither the coin nor its zone has a running tween.
		if(iTween.Count(this.coin) != 0 || iTween.Count(this.coinZone) != 0)
			Invoke("disableCoin", 0.1f);
		else
		{
			this.isAnimating = false;
			Disable();
		}
	}

	public void Disable()
	{
		Reset();
		this.gameObject.SetActive( false );
	}

	void OnEnable()
	{
		Reset();
	}

	void Reset()
	{
		if (linkedCoin != null)
		{
			linkedCoin.BreakLink();
			linkedCoin = null;
		}

		this.coinZone.transform.localScale = Vector3.one;
		this.coin.transform.localPosition = Vector3.zero;
		this.coin.transform.localRotation = Quaternion.identity;

		GetComponent<BoxCollider>().enabled = true;
	}
}
