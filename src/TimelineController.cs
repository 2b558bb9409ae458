/*
 * Runs a timeline question whose answers are years chosen by dragging. Load hooks the
 * drag-finished events and must run first. setQuestion then sorts the answers and starts on the
 * second one at slider 0.3. After each drag, onTimelineMoved steps one answer up or down and snaps
 * back to the slider step for that answer. getYearSelected pushes the slider value, the label and
 * Answer to the UI. getHelp narrows the choice to the correct year plus one other, and
 * showCorrectAnswer places the slider at the correct year on a 1900–2000 scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimelineController : MonoBehaviour {

	public UICenterOnChild centeredUI;
	
	public UIScrollBar scrollbar;
	public UIScrollView scrollView;

	public UILabel yearLabel;

	public UIDragScrollView scrollviewContainerDrag;

	public UISprite decadeSprite1;
	public UISprite decadeSprite2;
	public UISprite decadeSprite3;
	public UISprite decadeSprite4;
	public UISprite decadeSprite5;
	public UISprite decadeSprite6;
	public UISprite decadeSprite7;
	public UISprite decadeSprite8;
	public UISprite decadeSprite9;
	public UISprite decadeSprite10;
	private List<UISprite> decadesSprites;

	public int Answer { get; private set; }

	private float currentSliderValue;
	private int[] answers;
	/// <summary>
	/// The slider position for each answer index, paired by position with the sorted answers.
	/// </summary>
	private float [] steps;
	private int currentAnswerIndex;
	
	private int correctAnswer;
	/// <summary>
	/// The base year for showCorrectAnswer: 1969 maps to slider 0.69.
	/// </summary>
	private int CENTURY = 1900;

	public void Load()
	{
		scrollbar.onDragFinished += new UIProgressBar.OnDragFinished(onTimelineMoved);
		scrollView.onDragFinished += new UIScrollView.OnDragNotification(onTimelineMoved);
		decadesSprites = new List<UISprite>{decadeSprite1, decadeSprite2, decadeSprite3, decadeSprite4, decadeSprite5, decadeSprite6, decadeSprite7, decadeSprite8, decadeSprite9, decadeSprite10};
	}


	public void setQuestion(Question q)
	{
		// The correct year is read from the first answer before the answers are sorted.
		correctAnswer = q.Answers[0].AsInt;
		currentAnswerIndex = 1;
		steps = new float[]{0f, 0.3f, 0.6f, 1f};
		currentSliderValue = 0.3f;

		answers = new int[q.Answers.Count];
		for(int i=0; i<q.Answers.Count; i++)
		{
			int currentAnswer = q.Answers[i].AsInt;
			answers[i]=currentAnswer;
		}

		// Sorted ascending, so dragging right means later years. For 1969, 1945, 1989, 2001 the
		// order becomes 1945, 1969, 1989, 2001, and the start is 1969 at 0.3.
		System.Array.Sort (answers);
		getYearSelected ();
	}

	public void getHelp(Question q)
	{
		int[] helpAnswers = new int[2];
		float[] helpSteps = new float[2];
	
		// set the first fake answer as the right one
		helpAnswers[0] = correctAnswer;

		// skip the correct answer:
		for(int i=0; i<answers.Length; i++)
		{
			// Keeps the first wrong year in sorted order together with its step, and records the
			// step of the correct year.
			if(answers[i] != correctAnswer && helpSteps[1] == 0f)
			{
				helpAnswers[1]=answers[i];
				helpSteps[1] = steps[i];
			}
			else if(answers[i] == correctAnswer)
			{
				helpSteps[0] = steps[i];
			}
		}
		// Both arrays were ascending, so sorting each separately keeps them paired. With 1969
		// correct, the help gives [1945, 1969] and [0, 0.3], starting on 1945.
		answers = helpAnswers;
		System.Array.Sort(answers);
		steps = helpSteps;
		System.Array.Sort(steps);
		currentAnswerIndex = 0;
		currentSliderValue = steps[currentAnswerIndex];
		getYearSelected ();
	}

	public void showCorrectAnswer(Question q)
	{
		if(q.QuestionType == QUESTION_TYPE.TIMELINE)
		{
			yearLabel.text = correctAnswer.ToString();
			scrollbar.value = (correctAnswer - CENTURY)/100f;
		}
		else
		{
			Debug.LogWarning("ERROR: question passed for correct answer is of the wrong type");
		}
	}

	public void getYearSelected()
	{
		scrollbar.value = currentSliderValue;
		yearLabel.text = answers[currentAnswerIndex].ToString();
		Answer = answers[currentAnswerIndex];
	}

	void onTimelineMoved()
	{
		// Drags under 0.05 change nothing. Larger drags move exactly one answer, however far the
		// bar went.
		if(Mathf.Abs (currentSliderValue - scrollbar.value)>0.05f)
		{
			if(scrollbar.value>currentSliderValue)
			{
				currentAnswerIndex++;
				if(currentAnswerIndex>answers.Length-1)
				{
					currentAnswerIndex=answers.Length-1;
				}
			}
			else if(scrollbar.value<currentSliderValue)
			{
				currentAnswerIndex--;
				if(currentAnswerIndex<0)
				{
					currentAnswerIndex=0;
				}
			}
			currentSliderValue = steps[currentAnswerIndex];
		}
		// Runs even without a step change, so the scrollbar snaps back to the current step.
		getYearSelected ();
	}
}
