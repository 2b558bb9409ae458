/*
 * Places four answer buttons over cities on a map for a map question, reveals them one by one with
 * a scale animation, and reports the pressed one to the questions manager. Load must run first: it
 * wires the press handler and builds the button and label lists that setQuestion, getHelp,
 * showCorrectAnswer and onAnswer all index by the same position. setQuestion converts each
 * answer's coordinates to world space and frames them with the map camera. It then projects them
 * into NGUI space to place the buttons and starts a timed reveal chain through EnableNextAnswer.
 * showCorrectAnswer treats the first button as the correct one and hides the rest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class MapQuestionController : MonoBehaviour
{
	public GameObject mapQuestionCamera;
	public Camera NGUICamera;

	public UIButton answer1;
	public UIButton answer2;
	public UIButton answer3;
	public UIButton answer4;
	/// <summary>
	/// Buttons in the same order as q.Answers and answersLabels, so index i ties a button to answer
	/// i and to its city.
	/// </summary>
	private List<UIButton> answers;
	/// <summary>
	/// Same buttons as answers, reshuffled each question; it sets only the reveal order, while
	/// positions stay tied to answers.
	/// </summary>
	private List<UIButton> answersShuffled;
	private int selectedAnswer;
	/// <summary>
	/// Next position in answersShuffled for EnableNextAnswer; setQuestionCoroutine resets it to 0.
	/// </summary>
	private int animationAnswerIndex;
	private List<City> wrongCities;
	public string Answer {get; private set;}

	public UILabel answerLabel1;
	public UILabel answerLabel2;
	public UILabel answerLabel3;
	public UILabel answerLabel4;
	private List<UILabel> answersLabels;

	/// <summary>
	/// Must run before setQuestion or any other method, since they all index the lists built here.
	/// </summary>
	public void Load()
	{
		UIEventListener.Get(answer1.gameObject).onPress += onAnswer;
		UIEventListener.Get(answer2.gameObject).onPress += onAnswer;
		UIEventListener.Get(answer3.gameObject).onPress += onAnswer;
		UIEventListener.Get(answer4.gameObject).onPress += onAnswer;

		answers = new List<UIButton>() {answer1, answer2, answer3, answer4};
		answersShuffled = new List<UIButton>();

		answersLabels = new List<UILabel>() {answerLabel1, answerLabel2, answerLabel3, answerLabel4};

		wrongCities = new List<City>();


	}

	public void setQuestion(Question q)
	{
		StartCoroutine(setQuestionCoroutine(q));
	}

	/// <summary>
	/// Expects at most four answers, with q.Coords[i] holding [lat, lon] for answer i.
	/// </summary>
	private IEnumerator setQuestionCoroutine(Question q)
	{
		//update labels
		for (int i = 0; i < q.Answers.Count; i++)
		{
			answersLabels[i].text = (string)q.Answers[i];
		}

		float lat = 0;
		float lon = 0;
		List<Vector3> citiesPos = new List<Vector3>();

		for (int i = 0; i < q.Answers.Count; i++)
		{
			JSONArray coord = q.Coords[i].AsArray;

			lat = coord[0].AsFloat;
			lon = coord[1].AsFloat;
			Vector3 worldCoord = Map.Instance.geoPointToWorldCoordinates(new GeoPoint(lat, lon));

			citiesPos.Add(worldCoord);
		}

		//position camera so that it frames all cities
		positionCamera(citiesPos);


		List<Vector3> answersPos = new List<Vector3>();
		for (int i = 0; i < q.Answers.Count; i ++)
		{
			// Projects the city to screen pixels with the map camera, then back to a world point
			// in the NGUI camera's space, so the button sits over the city on screen.
			Vector3 pos = mapQuestionCamera.camera.WorldToScreenPoint(citiesPos[i]);
			Vector3 worldPos = NGUICamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0.0f));

			answersPos.Add(worldPos);

			answers[i].transform.position = answersPos[i];

			//hide all answers
			answers[i].isEnabled = false;
			// Stays hidden until EnableNextAnswer reveals it.
			NGUITools.SetActive(answers[i].gameObject, false);
		}

		//change their position
		answersShuffled.Clear();
		foreach(UIButton b in answers)
		{
			answersShuffled.Add(b);

			iTween.Stop(b.gameObject);
		}
		answersShuffled.Shuffle();
		animationAnswerIndex = 0;

		// Waits for a fixed update before starting the reveal chain; the first button appears 0.33
		// s after that.
		yield return new WaitForFixedUpdate();

		Invoke("EnableNextAnswer", 0.33f);
	}

	/// <summary>
	/// Reveals one button per call in shuffled order, each shrinking from 1.25 to normal scale over
	/// 0.75 s. It re-invokes itself every 0.2 s until four are shown, so the last appears about
	/// 0.93 s after the chain starts.
	/// </summary>
	public void EnableNextAnswer()
	{
		UIButton b = answersShuffled[animationAnswerIndex];
		animationAnswerIndex ++;
		b.isEnabled = true;
		NGUITools.SetActive(b.gameObject, true);
		b.gameObject.transform.localScale = Vector3.one * 1.25f;

		iTween.ScaleTo(b.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.75f, "easetype", iTween.EaseType.linear));

		if (animationAnswerIndex < 4)
		{
			Invoke("EnableNextAnswer", 0.2f);
		}
	}

	/// <summary>
	/// Places the camera straight above the centroid of the cities, high enough that their X/Z
	/// bounding box, widened by 1.5, fits the view. The X extent is divided by aspect so it can be
	/// compared as a vertical size, and the larger of the two heights wins. A bound equal to 0
	/// counts as unset and is replaced by the next city's value.
	/// </summary>
	private void positionCamera(List<Vector3> citiesPos)
	{
		Vector3 midPoint = Vector3.zero;
		float minZ = 0f;
		float maxZ = 0f;
		float maxX = 0f;
		float minX = 0f;
		for (int i = 0; i < citiesPos.Count; i++)
		{
			midPoint += citiesPos[i];

			if (minZ == 0f || citiesPos[i].z < minZ)
				minZ = citiesPos[i].z;

			if (maxZ == 0f || citiesPos[i].z > maxZ)
				maxZ = citiesPos[i].z;

			if (minX == 0f || citiesPos[i].x < minX)
				minX = citiesPos[i].x;

			if (maxX == 0f || citiesPos[i].x > maxX)
				maxX = citiesPos[i].x;
		}

		//camera h = distance / 2 * tan (fov / 2)
		float deltaY = Mathf.Abs(maxZ - minZ) * 1.5f;
		float deltaX = Mathf.Abs(maxX - minX) * 1.5f;
		float deltaFromAspectX = deltaX / mapQuestionCamera.camera.aspect;

		//distance = H / (2 * tan(θ/ 2))
		float heightFromY = deltaY * 0.4f/ Mathf.Tan (mapQuestionCamera.camera.fieldOfView * 0.4f * Mathf.Deg2Rad);
		float heightFromX = deltaFromAspectX * 0.35f / Mathf.Tan (mapQuestionCamera.camera.fieldOfView * 0.35f * Mathf.Deg2Rad);
		float height = heightFromY > heightFromX ? heightFromY : heightFromX;

		// Expects at least one city, since the count is the divisor for the centroid.
		midPoint /= citiesPos.Count;

		mapQuestionCamera.transform.position = midPoint + Vector3.up * height;
	}


	/// <summary>
	/// Draws random cities until it has one fewer than the number of buttons (three), each distinct
	/// from the named city and from each other. Each must be more than 800 and less than 2500 from
	/// the named city and from every city already picked.
	/// </summary>
	private List<City> getCitiesNearby(string city)
	{
		int randomRangeMax = Map.Instance.cities.Count;

		List<City> result = new List<City>();

		City mainCity = Map.Instance.cities[city];
		GeoPoint mainCityPoint = mainCity.Location;

		int index;
		while(result.Count < answers.Count - 1)
		{
			index = UnityEngine.Random.Range(0, randomRangeMax);

			City nextCity = Map.Instance.cities[Map.Instance.citiesNames[index]];

			if (nextCity.CityName == city || result.Contains(nextCity))
				continue;

			GeoPoint nextCityPoint = nextCity.Location;

			//verify distance from mainCity
			if (checkDistanceRangeBetweenCities(mainCityPoint, nextCityPoint, 800, 2500) == false)
				continue;

			//verify if adding it wont break the distance between other citys
			bool breaksDistance = false;

			for (int i = 0; i < result.Count; i ++)
			{
				City resultCity = result[i];

				if (resultCity == nextCity)
					continue;

				if (checkDistanceRangeBetweenCities(resultCity.Location, nextCityPoint, 800, 2500) == false)
				{
					breaksDistance = true;
					break;
				}
			}

			if (breaksDistance == true)
			{
				continue;
			}

			result.Add(nextCity);
		}

		return result;
	}

	/// <summary>
	/// Returns true only strictly inside the range; the getDistance result is divided by 1000
	/// before comparing, so a distance exactly at either bound fails.
	/// </summary>
	private bool checkDistanceRangeBetweenCities(GeoPoint city1, GeoPoint city2, float minDistance, float maxDistance)
	{
		float distanceBetween = (float)(Utils.getDistance(city1, city2) / 1000.0f);

		if (distanceBetween > minDistance && distanceBetween < maxDistance)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Hides the second and third buttons, leaving the first and fourth; onAnswer shows them again
	/// on the next press.
	/// </summary>
	public void getHelp(Question q)
	{
		//hide second and third answer
		NGUITools.SetActive(answer2.gameObject, false);
		NGUITools.SetActive(answer3.gameObject, false);
	}

	/// <summary>
	/// Locks all buttons, then, for map questions only, hides every button except the first.
	/// </summary>
	public void showCorrectAnswer(Question q)
	{
		for (int i = 0; i < answers.Count; i ++)
		{
			answers[i].isEnabled = false;
		}

		if (q.QuestionType == QUESTION_TYPE.MAP)
		{
			for (int i = 1; i < answers.Count; i ++)
			{
				NGUITools.SetActive(answers[i].gameObject, false);
			}
		} else {
			Debug.LogWarning("ERROR: question passed for correct answer is of the wrong type");
		}
	}

	private void onAnswer(GameObject sender, bool isDown)
	{

		// onPress fires on both press and release; only the press counts.
		if (isDown == false)
			return;

		for (int i = 0; i < answers.Count; i ++)
		{
			if (sender == answers[i].gameObject)
			{
				//activate second 2 labels (incorrect answers)
				NGUITools.SetActive(answer2.gameObject, true);
				NGUITools.SetActive(answer3.gameObject, true);
				
				//set answer as the chosen label's string
				Answer = answersLabels[i].text;

				//notify controller
				MainController.Instance.questionsManager.onQuestionAnswered(sender);
			}
		}


	}
}
