/*
 * Describes coins placed along a trip path and the pooled scene objects that show them. Each Coin
 * adds itself to a static list when constructed, so ResetAll and UpdateIdleAnimation reach every
 * constructed coin. SetPosition gives a coin its place on the path, LinkGameObject binds it to a
 * scene object, and BreakLink or Deactivate mark it available again. CheckIfBehindPoint and
 * CheckIfInSightRange compare trip distances against fixed offsets, wrapping around the path in
 * free flight mode.
 */
using UnityEngine;
using System.Collections.Generic;

public enum COIN {NONE, MINUS1, PLUS1, MINUS2, PLUS2, MINUS5, PLUS5, BRIRITOR }

[System.Serializable] public class Coin 
{

	//===========================================================
	// CLASS SCOPE CONSTANTS
	//===========================================================
	private const int numIdlePositions = 4;
	private const float idleAnimationStrength = 0.5f;
	private const float idleAnimationSpeed = 2.5f;
	private const float checkIfBehindOffset = 50.0f;
	private const float maxSightRange = 500.0f;


	//===========================================================
	// PUBLIC MEMBERS
	//===========================================================
	public bool	hasBeenUsed = false;
	public static Vector3 lastPos;

	public COIN	            value;
	

	public GameObject       coinObj;
	public Renderer			coinRenderer;

	private CoinController	coinObjCtrl;


	public bool			    isAvailable = true; 
	public float            offsetX = 0.0f;
	public float            positionOnTrip = 0.0f;

	private int				idlePositionIndex;
	public Vector3          position;
	public Vector3          forward;
	public ObjectPooler     pool;

	//===========================================================
	// CLASS SCOPE MEMBERS
	//===========================================================
	private static List<Coin> instances = new List<Coin>();
	private static List<float> idlePositions = new List<float>();


	//===========================================================
	// STATIC METHODS
	//===========================================================
	public static void ResetAll()
	{
		foreach(Coin c in instances)
		{
			c.Deactivate();
		}
	}


	/// <summary>
	/// Computes four sine values, each phase-shifted by a quarter, and bobs every linked coin by
	/// the value its row picks. For example, row 5 uses index 1, giving sin((time+0.25)*2.5)*0.5,
	/// which lies between -0.5 and 0.5.
	/// </summary>
	public static void UpdateIdleAnimation()
	{
		if(instances.Count == 0) return;

		// Calculate positions just once for all coins.
		idlePositions.Clear();
		for(int i=0; i<numIdlePositions; i++)
		{
			float indexOffset = i * (1.0f/numIdlePositions);
			idlePositions.Add( Mathf.Sin((Time.time + indexOffset) * idleAnimationSpeed) * idleAnimationStrength	);
		}

		foreach(Coin c in instances)
		{
			// isAvailable is false only while a game object is linked, so coinObj is set here.
			if(!c.isAvailable)
			{
				c.coinObj.transform.position = c.position + new Vector3(0, idlePositions[c.idlePositionIndex], 0);

				// BRIRITOR coins also pulse their zone scale between 0.85 and 1.35.
				if(c.value == COIN.BRIRITOR)
				{
					float s = (1.1f + (Mathf.Sin(Time.time * 8.0f) * 0.25f) );
					c.coinObjCtrl.coinZone.transform.localScale = s*Vector3.one;
				}
			}
		}
	}
	
	//===========================================================
	// PUBLIC METHODS
	//===========================================================
	public Coin (COIN value, float offsetX, int rowIndex, ObjectPooler pool)
	{
		instances.Add(this);

		this.value = value;
		this.offsetX = offsetX;
		this.pool = pool;
		// Coins in the same row share a bobbing phase, and the phases repeat every four rows.
		idlePositionIndex = rowIndex % (numIdlePositions);
	}


	public void SetPosition(Vector3 position, float positionOnTrip, Vector3 forward)
	{
		this.position = position;
		this.forward = forward;
		this.positionOnTrip = positionOnTrip;
	}


	/// <summary>
	/// Returns true when otherPosition is more than 50 past this coin. In free flight the coin must
	/// also lie more than 500 before the loop end: with tripLength 1000 and the coin at 100, an
	/// otherPosition of 200 passes (700&lt;1100), but 700 does not (1200&lt;1100 fails).
	/// </summary>
	public bool CheckIfBehindPoint(float otherPosition, float tripLength)
	{
		if(StateController.freeFlightMode)
		{
			if(otherPosition - positionOnTrip > checkIfBehindOffset && 
			   otherPosition + maxSightRange < tripLength + positionOnTrip)
			{
				return true;
			}

		}
		else
		{
			if(otherPosition - positionOnTrip > checkIfBehindOffset)
			{
				return true;
			}

		}
		return false;
	}


	/// <summary>
	/// dist is how far the coin lies ahead of otherPosition. In free flight a negative gap wraps by
	/// tripLength: a coin at 50, other at 950 and trip 1000 give 100, which is within the 500
	/// range. Outside free flight a coin already passed has a negative dist and so counts as in
	/// range.
	/// </summary>
	public bool CheckIfInSightRange(float otherPosition, float tripLength)
	{
		float dist = positionOnTrip - otherPosition;

		if(StateController.freeFlightMode && dist < 0)
		{
			dist += tripLength;
		}

		if(dist < maxSightRange)
		{
			return true;
		}
		else
		{
			return false;
		}
	}


	/// <summary>
	/// A coin object that already has a linkedCoin is left alone, and this coin is not changed.
	/// </summary>
	public void LinkGameObject(GameObject coinObj)
	{
		CoinController cc = coinObj.GetComponent<CoinController>();

		// If coinObj is already assigned to a Coin, then we don't try to link it to this one.
		if(cc.linkedCoin != null) return;

		this.coinObj = coinObj;
		this.coinObjCtrl = cc;
		this.coinRenderer = coinObj.GetComponentInChildren<Renderer>();

		this.isAvailable = false;


		// Only when linking do we actually enable the object and move it to a position.
		coinObj.SetActive(true);
		coinObj.transform.position = position;

		// The ObjectController can get a reference to this coin.
		this.coinObjCtrl.linkedCoin = this;

		// Face it in the right direction.
		iTween.LookTo(coinObj, iTween.Hash("looktarget", position + forward, "axis", "y"));
	}


	/// <summary>
	/// Clears this coin's references only; the object stays active and its controller keeps
	/// linkedCoin.
	/// </summary>
	public void BreakLink()
	{
		this.isAvailable = true;
		this.coinObj = null;
		this.coinObjCtrl = null;

	}


	/// <summary>
	/// Marks the coin used and disables its object only when one is linked; the link fields stay
	/// set.
	/// </summary>
	public void Deactivate()
	{
		isAvailable = true;

		if(this.coinObj != null)
		{
			hasBeenUsed = true;
			coinObjCtrl.Disable();
		}
	}
}
