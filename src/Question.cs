/*
 * Holds one quiz question's fields, trimming surrounding whitespace from every answer during
 * construction.
 */
using UnityEngine;
using SimpleJSON;

public class Question{
	public Question (string id, string t, JSONArray a, QUESTION_TYPE qt, JSONArray labels, JSONArray coords, string unit, float difficultyStat, string promoText = "", string promoLink = "", string promoIcon = "") {
		Id = id;
		Text = t;
		Answers = a;
		// Trims in place on a, the same array just stored in Answers, so the stored answers come
		// out trimmed.
		for (int i = 0; i < a.Count; i++) {
			string s = a[i];
			a[i] = s.Trim();
		}
		QuestionType = qt;
		Labels = labels;
		Coords = coords;
		Unit = unit;
		PromotionalText = promoText;
		LinkUrl = promoLink;
		IconUrl = promoIcon;
		Difficulty = difficultyStat;
	}
	
	// properties get and set
	public string Text { get; private set; }
	public JSONArray Answers { get; private set; }
	/// <summary>
	/// QuestionType is the only property that can be changed after construction.
	/// </summary>
	public QUESTION_TYPE QuestionType { get; set; }
	public JSONArray Labels { get; private set; }
	public JSONArray Coords { get; private set; }
	public string Unit { get; private set; }
	public string Id { get; private set;}
	public string PromotionalText { get; private set; }
	public string LinkUrl { get; private set; }
	public string IconUrl { get; private set; }
	public float Difficulty { get; private set; }
}
