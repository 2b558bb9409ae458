/*
 * Runs a pie-chart question with three charts: one, chosen at random, shows the question's three
 * answer values, and the other two show random decoy splits. The setup coroutine stores the
 * question and the correct chart's index. getHelp and showCorrectAnswer use that index to hide
 * wrong charts. onChartTapped stores the tapped chart's data in Answer and notifies the questions
 * manager. Load must run before setup, as it builds the chart list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChartQuestionController : MonoBehaviour
{
	public PieChartMeshController pieChartMeshController1;
	public PieChartMeshController pieChartMeshController2;
	public PieChartMeshController pieChartMeshController3;
	
	List<PieChartMeshController> pieChartsControllers;

	public List<PieChartData> Answer { get; private set; }
	
	int correctAnswerIndex;
	Question currentQuestion;

	public void Load()
	{
		this.pieChartsControllers = new List<PieChartMeshController>(){ pieChartMeshController1, pieChartMeshController2, pieChartMeshController3 };

		this.pieChartMeshController1.Load();
		this.pieChartMeshController2.Load();
		this.pieChartMeshController3.Load();
	}
	/// <summary>
	/// Rebuilds the charts from the stored question, which also picks a new correct position and
	/// new decoys.
	/// </summary>
	public void UpdatePieCharts()
	{
		setPieCharts( this.currentQuestion );
	}
	
	public void setPieCharts( Question q )
	{
		StartCoroutine( setPieChartCoroutine( q ) );
	}

	IEnumerator setPieChartCoroutine( Question q )
	{
		this.currentQuestion = q;

		resetCharts();
		
		for(int i = 0; i < pieChartsControllers.Count; i++)
		{
			pieChartsControllers[i].show();
		}
		
		var answers = q.Answers;
		int a1 = int.Parse( answers[0] );
		int a2 = int.Parse( answers[1] );
		int a3 = int.Parse( answers[2] );

		// Range with integer bounds excludes the upper bound, so the correct chart goes to index
		// 0, 1 or 2.
		int randomIndex = UnityEngine.Random.Range( 0, 3 );
		
		for(int i = 0; i < pieChartsControllers.Count; i++)
		{
			if(i == randomIndex)
			{
				this.pieChartsControllers[i].setPieChart( q, new List<float>(){ a1, a2, a3 } );
				this.correctAnswerIndex = i;
			}
			else
			{
				// Decoy slices always sum to 100: randInt is 5 to 89, randInt2 is 5 to 94 minus
				// randInt, and the third slice takes the rest, so it is at least 6. For randInt 60
				// and randInt2 20, the slices are 60, 20, 20.
				int randInt = UnityEngine.Random.Range( 5, 90 );
				int randInt2 = UnityEngine.Random.Range( 5, (95 - randInt) );
				this.pieChartsControllers[i].setPieChart( q, new List<float>(){ randInt, randInt2, 100 - randInt - randInt2 } );
			}
		}

		var targetSize = new Vector3( 720, 720, 0 );

		iTween.Stop( pieChartMeshController1.gameObject );
		iTween.Stop( pieChartMeshController2.gameObject );
		iTween.Stop( pieChartMeshController3.gameObject );

		yield return null;

		pieChartMeshController1.transform.localScale = Vector3.zero;
		pieChartMeshController2.transform.localScale = Vector3.zero;
		pieChartMeshController3.transform.localScale = Vector3.zero;
		
		iTween.ScaleTo( pieChartMeshController1.gameObject, iTween.Hash( "scale", targetSize, "speed", 700f, "easetype", iTween.EaseType.spring ) );
		iTween.ScaleTo( pieChartMeshController2.gameObject, iTween.Hash( "scale", targetSize, "speed", 700f, "easetype", iTween.EaseType.spring ) );
		iTween.ScaleTo( pieChartMeshController3.gameObject, iTween.Hash( "scale", targetSize, "speed", 700f, "easetype", iTween.EaseType.spring ) );
	}

	/// <summary>
	/// Hides only the first wrong chart in index order, leaving two choices.
	/// </summary>
	public void getHelp( Question q )
	{
		for(int i = 0; i < pieChartsControllers.Count; i++)
		{
			if(i != this.correctAnswerIndex)
			{
				this.pieChartsControllers[i].hide();
				break;
			}
		}
	}

	public void showCorrectAnswer( Question q )
	{
		if(q.QuestionType == QUESTION_TYPE.PIE_CHART)
		{
			for(int i = 0; i < pieChartsControllers.Count; i++)
			{
				if(i != this.correctAnswerIndex)
				{
					this.pieChartsControllers[i].hide();
				}
				else
				{
					this.pieChartsControllers[i].SetListenToInput( false );
				}
			}
		}
		else
		{
			Debug.LogWarning("ERROR: question passed for correct answer is of the wrong type");
		}
	}

	public void resetCharts()
	{
		this.pieChartMeshController1.resetChart();
		this.pieChartMeshController2.resetChart();
		this.pieChartMeshController3.resetChart();

		for(int i = 0; i < pieChartsControllers.Count; i++)
		{
			pieChartsControllers[i].hide();
			// Re-enables input that showCorrectAnswer turns off on the correct chart.
			pieChartsControllers[i].SetListenToInput( true );
		}
	}

	public void onChartTapped( PieChartMeshController chart )
	{
		this.Answer = chart.pieData;
		MainController.Instance.questionsManager.onQuestionAnswered( chart.gameObject );
	}
}
