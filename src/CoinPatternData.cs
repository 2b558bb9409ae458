/*
 * Chooses a text grid for a coin layout from a game difficulty value. The first request builds a
 * fixed list of weighted grids, sorts them into one bundle per DIFFICULTY value and sums each
 * bundle's weights. GetPatternForDifficulty(float) clamps the value, blends between two
 * neighbouring tiers by where it falls in its half of the range, and sometimes swaps in the
 * special tier. It then draws a weighted random grid from the chosen bundle. The grid's
 * surrounding tabs and newlines are stripped, and half the time every row is reversed to mirror it
 * left to right.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class CoinPatternData {

    /// <summary>
    /// CreatePatternBundles makes one bundle per member, in this order.
    /// </summary>
    public enum DIFFICULTY {
        EASY,
        MEDIUM,
        HARD,
        BRIRITOR_Coin
    };

    /// <summary>
    /// Holds the patterns of one tier and draws among them with probability proportional to weight.
    /// </summary>
    public class PatternBundle {
        public List<Pattern> patterns = new List<Pattern>();
        public DIFFICULTY difficulty;
        /// <summary>
        /// Sum of all pattern weights in this bundle. Add does not update it, so UpdateTotalWeight
        /// must run after the last Add or draws cover only part of the list.
        /// </summary>
        private float totalWeight;

        public PatternBundle (DIFFICULTY difficulty) {
            this.difficulty = difficulty;
        }

        public void Add (Pattern pattern) {
            this.patterns.Add(pattern);
        }

        public void UpdateTotalWeight () {
            this.totalWeight = 0;
            foreach (Pattern p in this.patterns) {
                this.totalWeight += p.weight;
            }
        }

        /// <summary>
        /// Walks the running weight sum until it reaches the draw. With weights 1, 0.5 and 1 the
        /// total is 2.5; a draw of 1.2 passes 1 and stops at 1.5, so the second pattern is
        /// returned. A zero-weight entry is picked only when the draw equals the sum before it
        /// exactly. With no patterns the loop never runs and null is returned.
        /// </summary>
        public Pattern GetRandomPattern () {
            float randomValue = UnityEngine.Random.Range(0, this.totalWeight);
            float cumulativeWeight = 0;
            foreach (Pattern p in this.patterns) {
                cumulativeWeight += p.weight;
                if (randomValue <= cumulativeWeight) {
                    return p;
                }
            }
            return null;
        }
    };

    public class Pattern {
        public float weight;
        public DIFFICULTY difficulty;
        public string pattern;

        public Pattern (DIFFICULTY difficulty, float weight, string pattern) {
            this.difficulty = difficulty;
            this.weight = weight;
            this.pattern = pattern;
        }

        public static Pattern Create (DIFFICULTY difficulty, float weight, string pattern) {
            return new Pattern(difficulty, weight, pattern);
        }
    }

    /// <summary>
    /// One bundle per DIFFICULTY value; stays null until Initialize has run.
    /// </summary>
    public static List<PatternBundle> patternBundles;
    public static bool isInitialized = false;
    /// <summary>
    /// Upper end of the accepted difficulty range. The halving below splits it into two equal
    /// bands, 0 to 5 and above 5 to 10 with the default of 10.
    /// </summary>
    public static float diffMax = 10;

    /*
     * Difficulty 0.0 - 10.0
     * 0.0 - 5.0 => EASY_PATTERNS
     * 2.5 - 7.5 => MEDIUM_PATTERNS
     * 5.0 - 10.0 => HARD_PATTERNS
     */
    public static string GetPatternForDifficulty (float diff) {
        // Builds the patterns on the first call only, so callers need no setup step.
        Initialize();
        diff = Mathf.Clamp(diff, 0, diffMax);

        // First half or second half
        bool first = true;
        // Above the midpoint the value is shifted down into the upper band, so both bands map to a
        // 0 to 5 range before being scaled.
        if (diff > diffMax * 0.5f) {
            diff -= diffMax * 0.5f;
            first = false;
        }

        // Difficulty divided by the half
        float diffFrac = diff / (diffMax * 0.5f);

        DIFFICULTY tier;
        // diffFrac is the chance of picking the higher tier of the band. For diff 7: 7 > 5, diff
        // becomes 2, diffFrac is 0.4, so MEDIUM comes about 60% of the time and HARD about 40%. At
        // exactly 5 the first band is kept with diffFrac 1, and because Random.value never exceeds
        // 1 the result is always MEDIUM.
        if (UnityEngine.Random.value > diffFrac) {
            // Lower tier
            tier = first ? DIFFICULTY.EASY : DIFFICULTY.MEDIUM;
        } else {
            tier = first ? DIFFICULTY.MEDIUM : DIFFICULTY.HARD;
        }

        // About 1% of draws outside free flight replace the tier with the special BRIRITOR_Coin
        // bundle.
        if (!StateController.freeFlightMode && UnityEngine.Random.value < 0.01f) {
            tier = DIFFICULTY.BRIRITOR_Coin;
        }

        // The private overload with the same name takes a tier and returns a weighted random
        // Pattern from its bundle.
        string set = GetPatternForDifficulty(tier).pattern;
        // Tabs are trimmed from both ends, then trailing newlines. For a grid written as a
        // newline, tab-indented rows and a last line of tabs, the trailing tabs and the final
        // newline go. The leading newline stays, so the tabs after it are kept too.
        set = set.Trim('\t');
        set = set.TrimEnd('\n');

        // Mirror-ize half the time
        if (UnityEngine.Random.value > 0.5f) {
            string mirrorSet = string.Empty;
            // Each row is split out, reversed and rejoined with a newline after it, so the
            // mirrored text ends in a newline where the unmirrored text does not.
            List<string> lines = new List<string>(Regex.Split(set, "\n"));
            foreach (string line in lines) {
                mirrorSet += line.Reverse() + "\n";
            }
            set = mirrorSet;
        }

        return set;
    }

    /// <summary>
    /// Each entry's first argument, not the nearby section headings, decides its tier. For example,
    /// the entries under "Easy-to-Medium" are EASY and the ones under "Medium-to-Hard" are HARD.
    /// The order within a tier changes only which draw values map to which grid, not how likely
    /// each grid is.
    /// </summary>
    private static void InitializePatterns () {

        // List of all patterns available
        List<Pattern> patterns = new List<Pattern>();
        patterns.AddMultiple(new Pattern[] {
// Easy
            Pattern.Create(DIFFICULTY.EASY, 0,
"\n" +
"			.\n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 0.25f,
"\n" +
"			.\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 0.25f,
"\n" +
"			.\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 0.1f,
"\n" +
"			.\n" +
"				"),
            Pattern.Create(DIFFICULTY.BRIRITOR_Coin, 1,
"\n" +
"			ABDBA\n" +
"				"),
            Pattern.Create(DIFFICULTY.BRIRITOR_Coin, 1,
"\n" +
"			D........\n" +
"				"),
            Pattern.Create(DIFFICULTY.BRIRITOR_Coin, 1,
"\n" +
"			..XYZDZYX..\n" +
"				"),
            Pattern.Create(DIFFICULTY.BRIRITOR_Coin, 1,
"\n" +
"			D\n" +
"				"),
            Pattern.Create(DIFFICULTY.BRIRITOR_Coin, 1,
"\n" +
"			XDX.......\n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			  .A..A.\n" +
"\t\t \tX...XX...X\n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			A\n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			A.X.A \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			X.....A \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			X.A.X...X.A.X \n" +
"			X...X...X.X.X \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			.....XY\n" +
"			...X..X\n" +
"			.A.B.A.\n" +
"			X..X...\n" +
"			YX..... \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			....XYX...A \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			..X..\n" +
"			A.X..\n" +
"			..X.. \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			..X...X..\n" +
"			....B....\n" +
"			..X...X.. \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			A......\n" +
"			Y...... \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 0.5f,
"\n" +
"			....ABA....\n" +
"			.....Y..... \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 0.5f,
"\n" +
"			X.A...A....\n" +
"			.......X.A.\n" +
"			A...X......\n" +
"			..A.....A.X\n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			 X\n" +
"			AAA \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			     X\n" +
"			....XBX....\n" +
"			     X \n" +
"				"),

            // Easy-to-Medium
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			X.AY...... \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			CZ...A..... \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			..C........\n" +
"			ZYXYZ...... \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 1,
"\n" +
"			A..C..A\n" +
"			XZYXYZX \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 0.5f,
"\n" +
"			XX..XX...A \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 0.2f,
"\n" +
"			  YCY\n" +
"			 X.B.X\n" +
"			   A \n" +
"				"),
            Pattern.Create(DIFFICULTY.EASY, 0.05f,
"\n" +
"			BBB\n" +
"			BCB\n" +
"			BBB\n" +
"				"),
            
// Medium
            Pattern.Create(DIFFICULTY.MEDIUM, 1,
"\n" +
"			..XYZYX..\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 1,
"\n" +
"			X...\n" +
"			XX..\n" +
"			.AA.\n" +
"			..XX\n" +
"			...X\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 1,
"\n" +
"			XZX..XZX\n" +
"			.......C\n" +
"			X..AA..X\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 1,
"\n" +
"			A......\n" +
"			..A....\n" +
"			Z...A..\n" +
"			CX....A\n" +
"			Z...A..\n" +
"			..A....\n" +
"			A......\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 1,
"\n" +
"			.X.A.X.\n" +
"			..X.X..\n" +
"			...X...\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 1,
"\n" +
"			A..YCY..A\n" +
"			...Y.Y...\n" +
"			..Y...Y..\n" +
"			.X..Z..X.\n" +
"			X.......X\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 1,
"\n" +
"			XX.AXXXXX\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 0.5f,
"\n" +
"			Y.Y.Y.Y.Y\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 0.75f,
"\n" +
"			Z\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 1,
"\n" +
"			AZ.....\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 1,
"\n" +
"			AAAA.......\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 1,
"\n" +
"			....ZAAAZ....\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 1,
"\n" +
"			.Y\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 1,
"\n" +
"			ZC.....\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 1,
"\n" +
"			..XCX..\n" +
"			..XBX..\n" +
"			..XAX..\n" +
"				"),
            Pattern.Create(DIFFICULTY.MEDIUM, 0.05f,
"\n" +
"			..B..\n" +
"			.BBB.\n" +
"			BBCBB\n" +
"			.BBB.\n" +
"			..B..\n" +
"				"),
            
// Medium-to-Hard
            Pattern.Create(DIFFICULTY.HARD, 1, 
"\n" +
"			XBX.A.XBX\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 5,
"\n" +
"			     B\n" +
"			.Z.X...X.Z.\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			Z\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 0.5f,
"\n" +
"			C\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			ZZ\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			ZZZ\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			ZXZXZXZXZ.A.\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			ZXZXZ.A.ZXZXZ\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			.....Y.....\n" +
"			.Z..YZY....\n" +
"			.....Y.....\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			X.....X\n" +
"			.X...X.\n" +
"			A.XCX.A\n" +
"			.X.Z.X.\n" +
"			X.....X\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			.Y...Y...\n" +
"			...Y..Y..\n" +
"			Y...C...Y\n" +
"			.Y..Y..Y.\n" +
"			Y.Y..Y...\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 0.75f,
"\n" +
"			A..YCY..A\n" +
"			.A..Z..A.\n" +
"			..A...A..\n" +
"			...A.A...\n" +
"			....A....\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			....A.A....\n" +
"			...A...A...\n" +
"			..A..C..A..\n" +
"			..A.ZZZ.A..\n" +
"			...A...A...\n" +
"			....A.A....\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			XAXBBXAX\n" +
"			...ZZ...\n" +
"			X.A..A.X\n" +
"			.X.XX.X.\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			.XYZZZYX.\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			Z.Z.Z.Z\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			XCZBYAYBZCX\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			.X.....A.\n" +
"			.X....A..\n" +
"			.Z...A...\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			C.Z.....ZCZ\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			ZZZ...ZZZ\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			ZZZZZ.AA.\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			XYZ..XXXXX\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			XXXXX..ZYX\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 0.75f,
"\n" +
"			..A..XXXXXX\n" +
"			...........\n" +
"			X.X.YCY.X.X\n" +
"			...........\n" +
"			.B.XXXXX...\n" +
"			...........\n" +
"			XXXXXX..A..\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			X.X.XAX.X.X\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			X.XAX.X.X.X\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			XAX.X.X.XAX\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			XAXXXXAXXXX\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			.....ZAA.\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			.ZXZ..ZAZ.\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			....XXYYZZC\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			...AAA........\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 1,
"\n" +
"			.B...ZZ...AAA\n" +
"				"),
            Pattern.Create(DIFFICULTY.HARD, 0.05f,
"\n" +
"			.....CCCC.....\n" +
"			.....CCCC.....\n" +
"			.....CCCC.....\n" +
"			.....CCCC.....\n" +
"				")
        });

        // Replaces any earlier bundle list; Initialize's flag keeps this to a single run.
        patternBundles = CreatePatternBundles(patterns);
    }

    /// <summary>
    /// Patterns are grouped by exact tier match. Each bundle's total weight is computed only after
    /// all patterns are added, as GetRandomPattern requires.
    /// </summary>
    private static List<PatternBundle> CreatePatternBundles (List<Pattern> patterns) {

        // Initialize a patterns bundle in difficulty groupings
        List<PatternBundle> bundles = new List<PatternBundle>();
        foreach (DIFFICULTY d in Enum.GetValues(typeof(DIFFICULTY))) {
            bundles.Add(new PatternBundle(d));
        }

        // Assign patterns to the correct pattern bundle
        foreach (Pattern p in patterns) {
            // Tiers are unique, so stopping at the first matching bundle puts each pattern in
            // exactly one bundle.
            foreach (PatternBundle pb in bundles) {
                if (p.difficulty == pb.difficulty) {
                    pb.Add(p);
                    break;
                }
            }
        }

        // Initialize pattern bundles
        foreach (PatternBundle pb in bundles) {
            pb.UpdateTotalWeight();
        }

        return bundles;
    }

    /// <summary>
    /// Linear search over the bundles for the requested tier; returns null only if no bundle has
    /// that tier.
    /// </summary>
    private static Pattern GetPatternForDifficulty (DIFFICULTY difficulty) {
        foreach (PatternBundle pb in patternBundles) {
            if (pb.difficulty == difficulty) {
                return pb.GetRandomPattern();
            }
        }
        return null;
    }
    
    /// <summary>
    /// The public static flag lets callers see whether building has happened. Setting it only after
    /// InitializePatterns finishes means a failed build is retried on the next request.
    /// </summary>
    private static void Initialize () {
        if (isInitialized) { return; }
        InitializePatterns();
        isInitialized = true;
    }
}
