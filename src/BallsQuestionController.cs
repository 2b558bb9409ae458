/*
 * Runs a four-ball multiple-choice question. setQuestion sorts the answer values onto the balls
 * and records which ball holds the correct one. getHelp and showCorrectAnswer use that index to
 * disable balls. A tap stores the tapped ball's value in Answer, then notifies the questions
 * manager. Load must run first, since it wires the click handlers and builds the button and label
 * lists that every other method indexes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallsQuestionController : MonoBehaviour
{
	public UIButton ball1Button;
	public UIButton ball2Button;
	public UIButton ball3Button;
	public UIButton ball4Button;
	List<UIButton> ballButtons;

	public UILabel ball1Label;
	public UILabel ball2Label;
	public UILabel ball3Label;
	public UILabel ball4Label;
	List<UILabel> ballLabels;

	public float Answer { get; private set; }
	string unit;
	List<float> labelsValues;

	int correctBallIndex;

	public void Load()
	{
		UIEventListener.Get( ball1Button.gameObject ).onClick += onBallTap;
		UIEventListener.Get( ball2Button.gameObject ).onClick += onBallTap;
		UIEventListener.Get( ball3Button.gameObject ).onClick += onBallTap;
		UIEventListener.Get( ball4Button.gameObject ).onClick += onBallTap;

		this.ballButtons = new List<UIButton>(){ ball1Button, ball2Button, ball3Button, ball4Button };
		this.ballLabels = new List<UILabel>(){ ball1Label, ball2Label, ball3Label, ball4Label };
	}
	/// <summary>
	/// Disables the first two wrong balls in index order, leaving the correct ball and one other;
	/// with the correct ball at index 1, balls 0 and 2 are disabled.
	/// </summary>
	public void getHelp( Question q )
	{
		int count = 0;

		for(int i = 0; i < ballButtons.Count; i++)
		{
			if(i != this.correctBallIndex)
			{
				ballButtons[i].isEnabled = false;
				ballButtons[i].collider.enabled = false;
				count ++;
			}

			if(count == 2)
				break;
		}
	}
	public void showCorrectAnswer( Question q )
	{
		for(int i = 0; i < ballButtons.Count; i++)
		{
			if(i != this.correctBallIndex)
			{
				ballButtons[i].isEnabled = false;
				ballButtons[i].collider.enabled = false;
			}
			else
			{
				// The correct ball stays visually enabled but its collider is off, so it can no
				// longer be tapped.
				ballButtons[i].isEnabled = true;
				ballButtons[i].collider.enabled = false;
			}
		}
	}

	public void setQuestion( Question q )
	{
		StartCoroutine( setQuestionCoroutine( q ) );
	}

	IEnumerator setQuestionCoroutine( Question q )
	{
		this.unit = q.Unit;

		// The first entry in Answers is the correct one, and the sort below hides its position.
		// For answers 7, 3, 9, 5 the balls read 3, 5, 7, 9, and correctBallIndex becomes 2.
		float answer = q.Answers[0].AsFloat;

		this.labelsValues = new List<float>();
		var answersArray = q.Answers;

		for(int i = 0; i < answersArray.Count; i++)
		{
			this.labelsValues.Add( answersArray[i].AsFloat );
		}
		this.labelsValues.Sort();

		for(int i = 0; i < this.labelsValues.Count; i++)
		{
			this.ballButtons[i].isEnabled = true;
			this.ballButtons[i].collider.enabled = true;
			this.ballLabels[i].text = this.labelsValues[i].ToString();
			this.ballLabels[i].text = StringExtensions.ToFormattedFloat( ballLabels[i].text );
			this.ballLabels[i].text += this.unit;

			if(this.labelsValues[i] == answer)
				this.correctBallIndex = i;

			this.ballButtons[i].isEnabled = true;

			iTween.Stop( ballButtons[i].gameObject );
		}
		for(int i = 0; i < this.labelsValues.Count; i++)
			iTween.Stop( ballButtons[i].gameObject );
		// Waits one frame after stopping running tweens, then resets each ball's scale to zero and
		// starts the spring scale-up.
		yield return null;

		for(int i = 0; i < this.labelsValues.Count; i++)
		{
			this.ballButtons[i].gameObject.transform.localScale = Vector3.zero;
			iTween.ScaleTo( ballButtons[i].gameObject, iTween.Hash( "scale", Vector3.one, "speed", 1.2f, "easetype", iTween.EaseType.spring ) );
		}
	}

	public void onBallTap( GameObject sender )
	{
		for(int i = 0; i < ballButtons.Count; i++)
		{
			if(ballButtons[i].gameObject == sender)
				this.Answer = this.labelsValues[i];
		}

		MainController.Instance.questionsManager.onQuestionAnswered( sender );
	}
}
