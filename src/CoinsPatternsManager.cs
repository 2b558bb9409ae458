/*
 * Builds a fixed set of coin layouts and hands out one at random. Load must run after Awake and
 * needs the airplane controller's strafe limit to be available. Each layout is a list of COIN
 * rows, each paired with a row of lateral offsets at the same index. Offsets are the centre, 0, or
 * plus or minus 70% of the maximum strafe distance, and each Load call appends six layouts.
 * getRandomPattern picks one of them uniformly.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinsPatternsManager : MonoBehaviour {
	
	/// <summary>
	/// Created in Awake, so Load and getRandomPattern must not be called before the object has
	/// awoken.
	/// </summary>
	List<CoinPattern> patterns;
	
	void Awake(){
		patterns = new List<CoinPattern>();
	}
	
	public void Load(){
		// Scaling by 0.7 keeps the outermost coins inside the plane's strafe range; with a limit
		// of 10 the offsets are -7, 0 and 7.
		float MAX_POSITION = MainController.Instance.airplaneController.MAX_STRAFE_DISTANCE*0.7f;
		
		List<COIN[]> 	coins;
		List<float[]> dislocation;
		
		coins       = new List<COIN[]>();
		dislocation = new List<float[]>();

		// A freshly allocated COIN array holds the enum's default value in each slot, so this row
		// is two default coins at -MAX_POSITION and MAX_POSITION.
		coins.Add(new COIN[2]);
		coins.Add(new COIN[]{COIN.MINUS5, COIN.PLUS2,  COIN.MINUS5});
        coins.Add(new COIN[]{COIN.PLUS5,  COIN.MINUS5});
		
        dislocation.Add(new float[]{-MAX_POSITION, MAX_POSITION});
        dislocation.Add(new float[]{-MAX_POSITION, 0, MAX_POSITION});
        dislocation.Add(new float[]{-MAX_POSITION, 0 });
		
        // Coins row i goes with dislocation row i, and in every layout built here the two rows
        // have equal length, giving each coin its own lateral offset.
        CoinPattern pattern = new CoinPattern(coins, dislocation);
        patterns.Add(pattern);
		
		
		
		
		coins       = new List<COIN[]>();
		dislocation = new List<float[]>();

		coins.Add(new COIN[]{COIN.MINUS1, COIN.PLUS5,  COIN.MINUS1});

        dislocation.Add(new float[]{MAX_POSITION, 0, -MAX_POSITION});
		
        pattern = new CoinPattern(coins, dislocation);
        patterns.Add(pattern);
		
		
		
		
		coins       = new List<COIN[]>();
		dislocation = new List<float[]>();
		
		coins.Add(new COIN[]{COIN.PLUS1,  COIN.MINUS5});
		// One default coin, placed by the matching dislocation row at MAX_POSITION.
		coins.Add(new COIN[1]);
        coins.Add(new COIN[]{COIN.PLUS1,  COIN.MINUS1});
        coins.Add(new COIN[]{COIN.MINUS2});
		
        dislocation.Add(new float[]{MAX_POSITION, 0 });
        dislocation.Add(new float[]{MAX_POSITION});
        dislocation.Add(new float[]{MAX_POSITION, -MAX_POSITION});
        dislocation.Add(new float[]{MAX_POSITION});
		
        pattern = new CoinPattern(coins, dislocation);
        patterns.Add(pattern);
		
		
		
		
		coins       = new List<COIN[]>();
		dislocation = new List<float[]>();
		
		coins.Add(new COIN[]{COIN.MINUS2, COIN.PLUS1, COIN.MINUS2});
		coins.Add(new COIN[]{COIN.PLUS1,  COIN.MINUS2});
        coins.Add(new COIN[]{COIN.MINUS2, COIN.PLUS1});
        coins.Add(new COIN[]{COIN.MINUS2, COIN.PLUS1});
		
        dislocation.Add(new float[]{MAX_POSITION, 0, -MAX_POSITION});
        dislocation.Add(new float[]{MAX_POSITION, 0 });
        dislocation.Add(new float[]{MAX_POSITION, 0 });
        dislocation.Add(new float[]{0, -MAX_POSITION});
		
        pattern = new CoinPattern(coins, dislocation);
        patterns.Add(pattern);
		
		
		
		
		coins       = new List<COIN[]>();
		dislocation = new List<float[]>();
		
		coins.Add(new COIN[]{COIN.MINUS5, COIN.PLUS5, COIN.MINUS5});
		coins.Add(new COIN[]{COIN.PLUS2,  COIN.MINUS1, COIN.PLUS2});
        coins.Add(new COIN[]{COIN.PLUS5});
        
		dislocation.Add(new float[]{MAX_POSITION, 0, -MAX_POSITION});
        dislocation.Add(new float[]{MAX_POSITION, 0, -MAX_POSITION});
        dislocation.Add(new float[]{MAX_POSITION});
		
        pattern = new CoinPattern(coins, dislocation);
        patterns.Add(pattern);
		
		
		
		
		coins       = new List<COIN[]>();
		dislocation = new List<float[]>();
		
		coins.Add(new COIN[]{COIN.PLUS1,  COIN.PLUS2, COIN.PLUS5});
		coins.Add(new COIN[]{COIN.MINUS5, COIN.PLUS2, COIN.MINUS5});
		coins.Add(new COIN[]{COIN.PLUS1,  COIN.MINUS1, COIN.PLUS5});
        
		dislocation.Add(new float[]{MAX_POSITION, 0, -MAX_POSITION});
        dislocation.Add(new float[]{MAX_POSITION, 0, -MAX_POSITION});
        dislocation.Add(new float[]{MAX_POSITION, 0, -MAX_POSITION});
		
        pattern = new CoinPattern(coins, dislocation);
        patterns.Add(pattern);
	}
	
	public CoinPattern getRandomPattern(){
		int 		  index;
		CoinPattern   pattern;
		
		// The integer overload of Random.Range excludes its upper bound, so every index is valid.
		// Load must have added at least one layout first, because on an empty list index 0 is out
		// of range.
		index   = Random.Range(0,patterns.Count);
		pattern = patterns[index];

		return pattern;
	}
}
