/*
 * Fills one ranking row's name and score labels, prefixing both with a bold tag when bold is true.
 */
using UnityEngine;

public class EntryController : MonoBehaviour
{
	public UILabel playerName;
	public UILabel playerScore;

	public void setEntry( string name, string score, string units, int rank, bool bold )
	{
		string b = bold ? "[b]" : string.Empty;		
		playerName.text = b + rank + ". " + name;
		playerScore.text = b + score + " " + units;
	}
}
