using System;
using UnityEngine;
using System.Collections;

public class SlidersController : MonoBehaviour {
	public UISlider horizontalSlider;
	public UISprite sliderThumb;
	public UILabel valueLabel;
	public UILabel minValueLabel;
	public UILabel maxValueLabel;
	public UISprite sliderSprite;
	public UISprite helpSprite;
	
	private float minValue;
	private float maxValue;
	private string unit;
	private float[] answers;
	private float correctAnswer;

	public float Answer { get; private set; }

	public void Load() {
		// Controls the changes when the scrubber is dragged
		EventDelegate.Add(horizontalSlider.onChange, onValueChange);
	}

	public void setQuestion(Question q) {
		// The coroutine runs synchronously up to its first yield, so answers and labels are set
		// before this returns; the thumb tween starts next frame.
		StartCoroutine(setQuestionCoroutine(q));
	}

	private IEnumerator setQuestionCoroutine(Question q) {
		unit = q.Unit;
		// Four steps map slider positions 0–3 onto the sorted answers, so at least four answers
		// are needed.
		horizontalSlider.numberOfSteps = 4;
		// Sets the corect answer
		var jsonAnswers = q.Answers;
		// The first JSON answer is the correct one; it is read before sorting reorders them.
		correctAnswer = jsonAnswers[0].AsFloat;
		answers = new float[jsonAnswers.Count];
		for (int i = 0; i < jsonAnswers.Count; i++) {
			answers[i] = jsonAnswers[i].AsFloat;
		}
		
		// Ascending order makes the left end the minimum and the right end the maximum.
		Array.Sort(answers);
		
		minValue = answers[0];
		maxValue = answers[answers.Length - 1];
		// Reposition the sld bar accordingly and get the thumb near the first answer
		updateLabels();

		NGUITools.SetActive(helpSprite.gameObject, false);
		
		horizontalSlider.value = 0;

		// The scale is captured before collapsing so the tween restores the original size.
		Vector3 targetSize = sliderThumb.transform.localScale;
		sliderThumb.transform.localScale = Vector3.zero;

		yield return null;

		iTween.ScaleTo(sliderThumb.gameObject, iTween.Hash("scale", targetSize, "time", 0.9f, "easetype", iTween.EaseType.easeOutCubic));

		onValueChange();
	}

	public void getHelp(Question q) {
		float[] twoAnswers = new float[2];


		// Two steps put one remaining answer at each end of the slider.
		horizontalSlider.numberOfSteps = 2;
		twoAnswers[0] = correctAnswer;
		twoAnswers[1] = correctAnswer;
		for (int i = 0; i < answers.Length; i++) {
			if (answers[i] != correctAnswer) {
				// The correct answer marks the slot as empty; the first wrong answer found in
				// ascending order fills it.
				if (twoAnswers[1] == correctAnswer) {
					twoAnswers[1] = answers[i];
				}
			}
		}

		answers = twoAnswers;
		
		Array.Sort(answers);
		minValue = answers[0];
		maxValue = answers[answers.Length - 1];
		
		// Reposition the sld bar accordingly and get the thumb near the first answer
		updateLabels();
		horizontalSlider.value = 0;
		
		onValueChange();
	}

	public void showCorrectAnswer(Question q) {
		if (q.QuestionType == QUESTION_TYPE.SLIDER) {
			float correctAnswer = q.Answers[0].AsFloat;
			// Index stays 0 if the correct answer is not found.
			int index = 0;
			for(int i = 0; i < answers.Length; i++) {
				if (answers[i] == correctAnswer) {
					index = i;
					break;
				}
			}

			// A value of index/(steps − 1) lands on that step, e.g. index 2 of 4 steps gives
			// 0.667.
			horizontalSlider.value = 1f / (horizontalSlider.numberOfSteps - 1) * index;
			onValueChange();
		}
		else {
			Debug.LogWarning("ERROR: question passed for correct answer is of the wrong type");
		}
	}
	
	private void updateLabels() {
		// Changes the labels from the slider
		// Changes the questions texts
		if (minValue - Mathf.FloorToInt(minValue) == 0) {
			minValueLabel.text = minValue.ToString("#,##0") + unit;
		}
		else {
			minValueLabel.text = minValue.ToString("0.00") + unit;
		}
		
		if (maxValue - Mathf.FloorToInt(maxValue) == 0) {
			maxValueLabel.text = maxValue.ToString("#,##0") + unit;
		}
		else {
			maxValueLabel.text = maxValue.ToString("0.00") + unit;
		}
	}
	
	// when the slider moves
	private void onValueChange() {
		// change the thumb of the sld bar accordingly so we can see the value the scrubber has
		Answer = answers[(int) (horizontalSlider.value * (horizontalSlider.numberOfSteps - 1))];
		// Answer is answers[(int)(value × (steps − 1))], so 0.34 with four steps picks index 1.
		if (Answer - Mathf.FloorToInt(Answer) == 0) {
			valueLabel.text = Answer.ToString("#,##0") + unit;
		}
		else {
			valueLabel.text = Answer.ToString("0.00") + unit;
		}
	}
}
