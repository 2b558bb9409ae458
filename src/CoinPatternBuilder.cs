/*
 * Turns text patterns into coins along a trip. GetCoinsForTrip derives a difficulty from lifetime
 * coins, and InitializePattern joins pieces from CoinPatternData until they fill the rows that fit
 * the path. CreatePatternFromString then parses each line into a CoinRow, spreading its letters
 * across the strafe width. The nested CoinPattern spaces rows evenly along the path, and ToCoins
 * gives each coin a world position, forward vector and trip offset. Static fields carry values
 * between these steps, so InitializePattern must set currentTrip before CreatePatternFromString
 * builds the pattern.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public static class CoinPatternBuilder
{
	public class CoinRow                                                  // A row is a cross-section of the path with a varying number of coins at fixed x positions.
	{

		public List<Coin> coins;                                            // The list of coins in this row.
		public float posOnTrip;	

		public CoinRow()
		{
			coins = new List<Coin>();
		}

		public CoinRow(List<Coin> coins)
		{
			this.coins = coins;
		}

		public void AddCoin(Coin coin)
		{
			coins.Add(coin);
		}		

		public void SetPosOnTrip(float pos)
		{
			posOnTrip = pos;									
		}
	}

	// A CoinPattern is an ordered list of CoinRows.
	public class CoinPattern                                           // A Pattern is a continuous vertical swath of coins.
	{
		public int numRows = 0;
		public int currentRow = 0;

		/// <summary>
		/// Looping trips keep start 100 and end 0; only non-looping trips take the offsets passed
		/// in.
		/// </summary>
		public float patternStartPos = 100f;
		private float patternTripLength;
		public float patternEndPos;
		public float patternStep;

		private Trip trip;

		public List<CoinPatternBuilder.CoinRow> rows;

		public CoinPattern(Trip trip, float patternStartOffset, float patternEndOffset)
		{
			rows = new List<CoinRow>();
			this.trip = trip;

			if(trip.IsLooping==false){
				patternStartPos=patternStartOffset;
				patternEndPos=patternEndOffset;
			}

			// Usable path length between the start and end offsets; for example, path 1000 with
			// start 50 and end 80 leaves 870.
			patternTripLength = this.trip.TripMotionPath.length - patternEndPos - patternStartPos;
		}

		public void AddRow(CoinRow row)
		{
			rows.Add(row);

			UpdateNumRows();
		}


		/// <summary>
		/// Spreads the usable length evenly over the rows; for example, 870 over 29 rows gives 30
		/// per row.
		/// </summary>
		public void CalculatePatternStep()
		{
			UpdateNumRows();

			this.patternStep = patternTripLength / numRows;
		}



		/// <summary>
		/// Lists each row's coins with value and x offset, numbering rows and coins from 1.
		/// </summary>
		public string ToString()
		{
			string patternString = "CoinPattern:\n ";

			int rowNumber = 0;
			foreach(CoinRow r in rows)
			{
				rowNumber++;
				patternString = patternString + "Row " + rowNumber + ":\n";

				int coinNumber = 0;
				foreach(Coin c in r.coins)
				{
					coinNumber++;
					patternString = patternString + 
						"Coin " + coinNumber + 
							": Value = " + c.value + 
							", XPos = " + c.offsetX + 
							"\n";
				}
			}

			patternString = patternString.Truncate( 1024 ); // cut the message off at 1024 chars

			return patternString;
		}

		/// <summary>
		/// Walks the rows in order from patternStartPos, advancing one patternStep per row, so all
		/// coins in a row share a trip position. Forward is the path point one unit further on
		/// minus the current point.
		/// </summary>
		public List<Coin> ToCoins()
		{
			List<Coin> coins = new List<Coin>();

			Vector3 pos = Vector3.zero;
			Vector3 forward = Vector3.zero;
			Vector3 right = Vector3.zero;

			// Skip coins at the first pattern step.
			float curStepPosOnTrip = patternStartPos;
			
			foreach(CoinRow r in rows)
			{
				foreach(Coin c in r.coins)
				{
					pos = trip.TripMotionPath.PointOnNormalizedPath( curStepPosOnTrip/ trip.TripMotionPath.length);
					forward = trip.TripMotionPath.PointOnNormalizedPath( (curStepPosOnTrip+1)/trip.TripMotionPath.length) - pos;
					// Crossing forward with up gives the horizontal perpendicular, so offsetX is
					// measured across the path.
					right = Vector3.Cross(forward.normalized, Vector3.up);
					pos = pos + (right * c.offsetX);

					c.SetPosition(pos, curStepPosOnTrip, forward);
					coins.Add(c);
				}

				curStepPosOnTrip += patternStep;
			}
			return coins;
		}


		private void UpdateNumRows()
		{
			numRows = rows.Count;
		}
	}

	
	private static float maxDistFromPath;

	private static string currentPattern;
	private static Trip currentTrip;

	/// <summary>
	/// Keeps the edges of the strafe width free, so coins span 80% of MAX_STRAFE_DISTANCE on either
	/// side.
	/// </summary>
	private static float maxDistInset = .20f;
	private static float coinRowDistance = 25;
	public static float patternStartPos=50.0f;
	private static float patternEndPos= 80.0f;
    public static List<ObjectPooler> pools;

	private static int poolSize = 40;
	private static int difficultyMilesMax = 10000;
	private static int difficultyCoinsMax = 2500;
	/// <summary>
	/// Row spacing at zero difficulty and at full difficulty, so harder patterns pack rows closer
	/// together.
	/// </summary>
	public static float minDensity = 40;
	public static float maxDensity = 27;

	public static void Initialize ()
	{
		InitializeCoinPools();
	}

    public static List<Coin> GetCoinsForTrip(Trip t) {
        float difficulty = GetDifficulty();
        
        Debug.Log("Creating Pattern with Difficulty " + difficulty);

        CoinPattern pattern = InitializePattern(t, difficulty);
        return pattern.ToCoins();
    }
	
	/// <summary>
	/// Adds pieces until their row counts fill numRows. A piece too long for the remaining space is
	/// discarded, and after 50 misses in a row the rows are treated as full.
	/// </summary>
	public static CoinPattern InitializePattern(Trip t, float difficulty){
		
		if(pools==null) InitializeCoinPools();

        currentTrip = t;

        coinRowDistance = GetRowDistanceForDifficulty(difficulty);
        Debug.Log("Creating Pattern with Distance " + coinRowDistance);



        // For example, a path of 1000 with distance 30 gives floor((1000-50-80)/30) = 29 rows.
        int numRows = Mathf.FloorToInt((t.TripMotionPath.length - patternStartPos - patternEndPos) / coinRowDistance);
        string patternString = string.Empty;
        int currentRows = 0;
        string nextPiece = string.Empty;

        int maxIterations = 50;

		for(int f=0; f<1000; f++)
		{			
			for(int j=0; j<maxIterations; j++)
			{
				if(currentRows >= numRows)
				{										
					break;
				}

				nextPiece = CoinPatternData.GetPatternForDifficulty(difficulty);
				// The rows in a piece are counted by its newline characters.
				int rows = nextPiece.Count(x => x == '\n');
				if(currentRows + rows <= numRows)
				{
					currentRows += rows;
					break;
				}
				else
				{
					nextPiece = string.Empty;
					if(j == maxIterations - 1)
					{
						// if we reach the target row count while this happens, that is fine
						currentRows = numRows;
						break;
					}
				}
			}

			patternString = patternString + nextPiece;

			// Stops once within one row of the target, so the pattern may end a row short.
			if(currentRows >= numRows - 1)
			{
				break;
			}
        }


        return CreatePatternFromString(patternString);
    }

    /// <summary>
    /// Scales linearly from minDensity at difficulty 0 to maxDensity at diffMax; for example, half
    /// of diffMax gives 27+13*0.5=33.5.
    /// </summary>
    private static float GetRowDistanceForDifficulty(float diff)
    {
        diff = Mathf.Clamp(diff, 0f, CoinPatternData.diffMax);
        return maxDensity + ((minDensity - maxDensity) * ((1f - (diff / CoinPatternData.diffMax))));
    }

    public static void InitializeCoinPools()
    {
        pools = new List<ObjectPooler>();
        // One pool per COIN value, NONE included, in enum order, so pools[(int)coinType] lines up.
        // Each value needs a prefab named BRIRITOR_Coin_ plus its enum name.
        for(int i = 0; i < System.Enum.GetNames(typeof(COIN)).Length; i++)
        {
            COIN c = (COIN)i;
            string coinPath = "LoadablePrefabs/Coins/BRIRITOR_Coin_" + c.ToString();

            ObjectPooler pool = ObjectPooler.NewPool(Resources.Load(coinPath) as GameObject, poolSize, false);
            pools.Add(pool);
        }
    }

    /// <summary>
    /// Strips carriage returns, tabs and spaces, splits on newlines, drops empty lines and reverses
    /// the list, so the last text line becomes row 0 at the path start.
    /// </summary>
    public static CoinPattern CreatePatternFromString(string inString)
	{
		// Sets maxDistFromPath here for BuildCoinRow to read.
		maxDistFromPath = MainController.Instance.airplaneController.MAX_STRAFE_DISTANCE * (1-maxDistInset);

		string cleanString=inString.Replace("\r", string.Empty);
		
		cleanString=cleanString.Replace("\t", string.Empty);
		
		cleanString=cleanString.Replace(" ", string.Empty);
		
		
		List<string> rowsStrings =new List<string>( Regex.Split (cleanString, "\n"));
		
		rowsStrings.RemoveAll(item => item.Length==0 || item=="\n" ); //remove emepty rows
		rowsStrings.Reverse();
		
		CoinPattern pattern= new CoinPattern(currentTrip, patternStartPos, patternEndPos);
		
		
		string printRows = string.Empty;
		
		int rowIndex=0;
		foreach(string r in rowsStrings){			
			pattern.AddRow(BuildCoinRow(r, rowIndex));            
            rowIndex++;

            printRows = printRows + r + "\n";
		}
		printRows= printRows.Truncate( 1024 );
		
		pattern.CalculatePatternStep();
		
		return pattern;
	}
	
	/// <summary>
	/// Spreads a row's characters evenly from -maxDistFromPath to +maxDistFromPath. For example, 5
	/// characters with a maximum of 8 give step 4 and offsets -8, -4, 0, 4, 8. A one-character row
	/// sits at 0, and unknown characters leave a gap but still advance the offset.
	/// </summary>
	private static CoinRow BuildCoinRow(string row, int rowNumber){
		CoinRow coinRow= new CoinRow();
		
		
		int numCoins = row.Length;
		
		float step = (2 / ( (float)numCoins - 1 )) * maxDistFromPath; //don't use integer if it can be float
		
		
		float offsetFromCenterPath;
		if(numCoins>1){
			offsetFromCenterPath=-maxDistFromPath;
		}else{
			offsetFromCenterPath=0;
		}
	
		
		
		//coins in this row
		foreach (char c in row){
			
			Coin coin;
			COIN coinType = ParseToCoinType(c);
		
			if( coinType != COIN.NONE)
			{
				// Indexes pools by enum value, which matches the order in which the pools were
				// filled.
				ObjectPooler pool = pools[(int)coinType];
				coin = new Coin( coinType, offsetFromCenterPath, rowNumber, pool );
				coinRow.AddCoin(coin);
			}
			offsetFromCenterPath += step;
		}
		
		return coinRow;
	}

    /// <summary>
    /// Scales lifetime coins to diffMax, reaching the cap at 2500 coins; for example, 1250 coins
    /// gives half of diffMax.
    /// </summary>
    private static float GetDifficulty()
    {
        return Mathf.Min(CoinPatternData.diffMax, ((float)GameControl.control.PlayerCoinsLifetime / difficultyCoinsMax) * CoinPatternData.diffMax);
    }


	/// <summary>
	/// A to D are positive values up to BRIRITOR; X to Z are the negative values.
	/// </summary>
	private static COIN ParseToCoinType(char c)
	{		
		switch(c.ToString()){
		case("A"):
			return COIN.PLUS1;
		case("B"):
			return COIN.PLUS2;
		case("C"):
			return COIN.PLUS5;
		case("D"):
			return COIN.BRIRITOR;
		case("X"):
			return COIN.MINUS1;
		case("Y"):
			return COIN.MINUS2;
		case("Z"):
			return COIN.MINUS5;
		default:
			return COIN.NONE;
		}
	}
}
