/*
 * Shows four shuffled numeric answers on buttons, animates their labels in, and reports the
 * clicked one to the questions manager. Load must run first to wire the click handlers and build
 * the lists. The first JSON answer is the correct one, and setQuestion stores it. getHelp and
 * showCorrectAnswer find its button by comparing each label's text with that value formatted the
 * same way and with the unit added. answersLabels and answersButtons share index order, so a
 * label's index picks its button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class MultipleChoiceController : MonoBehaviour
{
	public UIButton answer1Button;
	public UIButton answer2Button;
	public UIButton answer3Button;
	public UIButton answer4Button;
	private List<UIButton> answersButtons;

	public UILabel answer1Label;
	public UILabel answer2Label;
	public UILabel answer3Label;
	public UILabel answer4Label;
	/// <summary>
	/// Fixed order matching answersButtons; the click handlers read from here.
	/// </summary>
	private List<UILabel> answersLabels;
	public string Answer {get; private set;}

	/// <summary>
	/// The same four labels, reordered each question to decide which label gets which answer.
	/// </summary>
	private List<UILabel> shuffledLabels;

	private string correctAnswer;

	public void Load()
	{
		UIEventListener.Get(answer1Button.gameObject).onClick += onAnswer1;
		UIEventListener.Get(answer2Button.gameObject).onClick += onAnswer2;
		UIEventListener.Get(answer3Button.gameObject).onClick += onAnswer3;
		UIEventListener.Get(answer4Button.gameObject).onClick += onAnswer4;

		answersButtons = new List<UIButton>() {answer1Button, answer2Button, answer3Button, answer4Button};

		answersLabels = new List<UILabel>() {answer1Label, answer2Label, answer3Label, answer4Label};
		shuffledLabels = new List<UILabel>() {answer1Label, answer2Label, answer3Label, answer4Label};
	}

	/// <summary>
	/// Answer is the label's shown text, units included, whichever answer the shuffle put there.
	/// </summary>
	private void onAnswer1 (GameObject o)
	{
		//select this answer
		Answer = answersLabels[0].text;
		onButtonPressed(answer1Button);
	}

	private void onAnswer2 (GameObject o)
	{
		//select this answer
		Answer = answersLabels[1].text;
		onButtonPressed(answer2Button);
	}

	private void onAnswer3 (GameObject o)
	{
		//select this answer
		Answer = answersLabels[2].text;
		onButtonPressed(answer3Button);
	}

	private void onAnswer4 (GameObject o)
	{
		//select this answer
		Answer = answersLabels[3].text;
		onButtonPressed(answer4Button);
	}

	private void onButtonPressed(UIButton b)
	{
		Debug.Log("answer multiple choice is: " + Answer);
		MainController.Instance.questionsManager.onQuestionAnswered(b.gameObject);
	}


	public void setQuestion(Question q)
	{
		StartCoroutine(setQuestionCoroutine(q));
	}

	private IEnumerator setQuestionCoroutine(Question q)
	{
		// Undoes what getHelp and showCorrectAnswer turned off on the last question: disabled
		// buttons, hidden buttons and disabled colliders.
		for (int i = 0; i < answersButtons.Count; i ++)
		{ 	
			answersButtons[i].isEnabled = true;
			NGUITools.SetActive(answersButtons[i].gameObject, true);
			answersButtons[i].isEnabled = true;
			answersButtons[i].collider.enabled = true;
		}

		shuffledLabels = Utils.shuffleList(shuffledLabels);

		//shuffle answers
		JSONArray jsonAnswers = q.Answers;
		correctAnswer = jsonAnswers[0];
		// Reads exactly the first four answers; index 0 is kept as correctAnswer before shuffling.
		List<string> answers = new List<string>() {jsonAnswers[0], jsonAnswers[1], jsonAnswers[2], jsonAnswers[3]};

		// Shuffling both the answers and the labels still gives one answer per label.
		answers = Utils.shuffleList<string>(answers);

		string units = (q.Unit != null ? q.Unit : string.Empty);
		
		//convert to 2 decimals
		for (int i = 0; i < answers.Count; i ++)
		{
			answers[i] = answers[i].ToFormattedFloat();
		}

		shuffledLabels[0].text = answers[0] + units;
		shuffledLabels[1].text = answers[1] + units;
		shuffledLabels[2].text = answers[2] + units;
		shuffledLabels[3].text = answers[3] + units;

		for (int i = 0; i < shuffledLabels.Count; i ++)
		{
			iTween.Stop(shuffledLabels[i].gameObject);
		}

		// Waits one frame after stopping the tweens before starting new ones.
		yield return null;


		for (int i = 0; i < shuffledLabels.Count; i ++)
		{				
			// Each label grows from zero to full size with a spring ease.
			shuffledLabels[i].gameObject.transform.localScale = Vector3.zero;
			iTween.ScaleTo(shuffledLabels[i].gameObject, iTween.Hash("scale", Vector3.one, "speed", 2f, "easetype", iTween.EaseType.spring));
		}
	}

	public void getHelp(Question q)
	{
		// Disables at most two buttons whose label differs from the formatted correct answer,
		// scanning in label order. The correct one and one wrong one stay usable.
		int countDisabled = 0;
		string units = (q.Unit != null ? q.Unit : string.Empty);

		for (int i = 0; i < answersLabels.Count; i ++)
		{
			if (answersLabels[i].text != (correctAnswer.ToFormattedFloat() + units))
			{
				answersButtons[i].isEnabled = false;
				countDisabled ++;
			}

			if (countDisabled == 2)
				break;
		}
	}

	public void showCorrectAnswer(Question q)
	{
		for (int i = 0; i < answersButtons.Count; i ++)
		{
			// Turns off clicks on every button, even for a question of the wrong type.
			answersButtons[i].collider.enabled = false;
		}

		if (q.QuestionType == QUESTION_TYPE.MULTIPLE_CHOICE)
		{
			string units = (q.Unit != null ? q.Unit : string.Empty);

			for (int i = 0; i < answersLabels.Count; i ++)
			{
				if (answersLabels[i].text != (correctAnswer.ToFormattedFloat() + units))
				{
					NGUITools.SetActive(answersButtons[i].gameObject, false);
				}
		
			}
		} else {
			Debug.LogWarning("ERROR: question passed for correct answer is of the wrong type");
		}
	}
}
