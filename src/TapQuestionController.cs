/*
 * Runs a tap question: four answer buttons in a scroll-view carousel that highlights each answer
 * in turn until the player taps one. Load must run first to gather the buttons, labels and scale
 * tweens into parallel lists and to hook up the clicks. setQuestion fills the labels with shuffled
 * answers and shows the Go button; pressing Go reveals the carousel and starts showNext, which
 * steps through the answers every invokeTime seconds, rolls back via rollBackCarousel and repeats.
 * onAnswer stops the cycle, records the chosen text in Answer and notifies the questions manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Manage a Tap Question
/// </summary>
public class TapQuestionController : MonoBehaviour {

	public UIScrollView scrollView;
	public UIPanel scrollViewPanel;
	public UICenterOnChild gridCenter;
	
	public UIButton startButton;
	public UIButton answer1;
	public UIButton answer2;
	public UIButton answer3;
	public UIButton answer4;
	/// <summary>
	/// Kept in the same order as answersLabels and answersTweenScales, so one index addresses all
	/// three.
	/// </summary>
	private  List<UIButton> answersButtons;

	public UILabel answer1Label;
	public UILabel answer2Label;
	public UILabel answer3Label;
	public UILabel answer4Label;
	private  List<UILabel> answersLabels;

	private List<TweenScale> answersTweenScales;

	public UIButton goButton;

	/// <summary> Index of the answer in the labels and buttons lists </summary>
	private int answerIndex;

	/// <summary> Time to wait before the next call to showNext() </summary>
	private float invokeTime;
	
	/// <summary> returns the answer chosen by the player </summary>
	public string Answer {
		get;
		private set;
	}

	public void Load()
	{
		answersButtons = new List<UIButton> {
			answer1, answer2, answer3, answer4
		};
		answersLabels = new List<UILabel> {
			answer1Label, answer2Label, answer3Label, answer4Label
		};
		answersTweenScales = new List<TweenScale> {
			answer1.GetComponent<TweenScale>(), answer2.GetComponent<TweenScale>(), 
			answer3.GetComponent<TweenScale>(), answer4.GetComponent<TweenScale>()
		};

		// Each call subscribes the handlers again, so Load should run once per controller.
		UIEventListener.Get (answer1.gameObject).onClick += this.onAnswer;
		UIEventListener.Get (answer2.gameObject).onClick += this.onAnswer;
		UIEventListener.Get (answer3.gameObject).onClick += this.onAnswer;
		UIEventListener.Get (answer4.gameObject).onClick += this.onAnswer;

		UIEventListener.Get (goButton.gameObject).onClick += this.onGoPressed;
	}

	/// <summary> sets the question and start showing the carousel of answers </summary>
	public void setQuestion (Question q) {

		// Units are appended in place on q's own answer array, so later reads of q.Answers include
		// them.
		SimpleJSON.JSONArray answers = q.Answers;

		if (q.Unit != null) {
			for (int i = 0; i < answers.Count; i++) {
				answers[i] = (string)answers[i] + q.Unit;
			}
		}

		List<string> answers_list = new List<string>();
		for (int i = 0; i < answers.Count; i++) {
			answers_list.Add ((string)answers[i]);
		}
		// Only the first four shuffled answers are shown, so the label loop needs at least four
		// answers.
		answers_list = Utils.shuffleList(answers_list);
		for (int i = 0; i < answersLabels.Count; i++) {
			answersButtons[i].isEnabled = true;
			answersButtons[i].collider.enabled = true;
			answersLabels[i].text = answers_list[i];
			// Playing each scale tween backward means no answer starts highlighted.
			answersTweenScales[i].PlayReverse();
		}

		this.answerIndex = 0;
		// Two seconds per answer in the carousel.
		this.invokeTime = 2f;

		NGUITools.SetActive (scrollViewPanel.gameObject, false);
		NGUITools.SetActive (goButton.gameObject, true);

	}

	/// <summary> center the carousel on the next answer </summary>
	public void showNext() {

		// Stops the cycle once the object is inactive, because nothing is rescheduled after this
		// return.
		if (!this.gameObject.activeSelf) return;

		if (this.answerIndex < this.answersButtons.Count) {

			Debug.Log ("centering at child " + this.answerIndex);
			Debug.Log (this.answersLabels[this.answerIndex].text);
			Debug.Log ("playing tween for " + this.answerIndex);
			this.gridCenter.CenterOn (this.answersButtons[this.answerIndex].transform);
			this.answersTweenScales[this.answerIndex].PlayForward();
			// The first answer has no previous answer to shrink.
			if (this.answerIndex - 1 >= 0) {
				this.answersTweenScales[this.answerIndex-1].PlayReverse();
			}
			this.answerIndex++;
			// Re-invoking by name chains the steps; onAnswer cancels the pending call by the same
			// name.
			Invoke ("showNext", invokeTime);
		} else {
			Debug.Log ("finish!");
			// Reached with answerIndex equal to 4, so index 3, the last answer, is shrunk.
			this.answersTweenScales[this.answerIndex - 1].PlayReverse();
			this.CancelInvoke ("showNext");
			this.answerIndex = 0;
			// Started by name so that StopCoroutine with the same string in onAnswer can halt it.
			StartCoroutine ("rollBackCarousel");
		}
	}

	IEnumerator rollBackCarousel() {
		
		// 0.3 s per step, so rolling back over four buttons takes 1.2 s before showNext restarts
		// at the first answer.
		float waitingTime = 300f / 1000f;
		for (int i = this.answersButtons.Count - 1; i >= 0; i--) {
			this.gridCenter.CenterOn (this.answersButtons[i].transform);
			yield return new WaitForSeconds (waitingTime);
		}
		this.showNext ();
	}

	private void onAnswer (GameObject sender) {
		this.CancelInvoke ("showNext");
		this.StopCoroutine ("rollBackCarousel");
		// Only the tapped button's label becomes Answer; the manager receives the sender object.
		for (int i = 0; i < this.answersButtons.Count; i++) {
			if (sender == this.answersButtons[i].gameObject) {
                       
				Answer = this.answersLabels[i].text;
		        Debug.Log("answered " + Answer);
			    MainController.Instance.questionsManager.onQuestionAnswered(sender);

		    }
		}
	}
	
	public void getHelp (Question q) {
		// Answers[0] is taken as the correct answer; when q is the question given to setQuestion,
		// it already carries the unit and so matches its label.
		string correctAnswer = (string)q.Answers[0];
		correctAnswer.Replace("\"", string.Empty);
		int howMany = 0;
		for (int i = 0; i < answersLabels.Count; i++) {
			// Stops after two wrong buttons, so with four answers the correct one and one wrong
			// answer stay enabled.
			if (howMany == 2) break;
			if (answersLabels[i].text != correctAnswer) { 
				answersButtons[i].isEnabled = false;
				howMany++;
			}
		}
	}

	public void showCorrectAnswer (Question q) {

		for (int i = 0; i < answersButtons.Count; i++) {
			// Colliders are turned off so no answer can be tapped once the result is shown.
			answersButtons [i].collider.enabled = false;		
		}

		if (q.QuestionType == QUESTION_TYPE.TAP) {
			string correctAnswer = (string)q.Answers[0];
			correctAnswer.Replace("\"", string.Empty);
		
			for (int i = 0; i < answersLabels.Count; i++) {	
				// Centers on and enlarges every label equal to the correct text.
				if (answersLabels[i].text == correctAnswer) {
					gridCenter.CenterOn (answersButtons[i].transform);
					answersTweenScales[i].PlayForward();
				}
			}

		} else {
			Debug.LogWarning("ERROR: question passed for correct answer is of the wrong type");
		}


	}

	private void onGoPressed (GameObject sender) {

		NGUITools.SetActive (this.goButton.gameObject, false);
		NGUITools.SetActive (this.scrollViewPanel.gameObject, true);
		this.gridCenter.CenterOn(this.startButton.transform);
		showNext();
		// The help bubble appears only when the player can afford CoinsForHelp.
		if (GameControl.control.PlayerCoins >= MainController.Instance.questionsManager.CoinsForHelp) {
			MainController.Instance.questionView.showSpeechBubble();
		}
	}
}
