using UnityEngine;

/// <summary>
/// Saves what the screen shows into the data folder, named after the language and the time it was taken.
/// </summary>
public static class Screenshot
{
	public static void Take(string language, int superSize)
	{
		string fileName = "Screenshot_" + language + "_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
		Application.CaptureScreenshot(fileName, superSize);
		Debug.Log("Screenshot saved as " + fileName);
	}
}
