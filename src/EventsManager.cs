/*
 * Static hub of parameterless events for pause, resume, stopping a flight and loading, plus an
 * achievement event carrying an int. Each Trigger method invokes its event directly, so at least
 * one handler must be subscribed first.
 */
using UnityEngine;

public static class EventsManager
{
	public delegate void PauseEvent( );
	public delegate void ResumeEvent( );
	public delegate void StopFlightEvent( );
	public delegate void StopLoadingEvent( );
	public delegate void StartLoadingEvent( );
	public delegate void AchievementUnlockedEvent( int b );

	public static event PauseEvent OnPause;
	public static event ResumeEvent OnResume;
	public static event StopFlightEvent OnStopFlight;
	public static event AchievementUnlockedEvent OnAchievementUnlocked;
	public static event StartLoadingEvent StartLoading;
	public static event StopLoadingEvent StopLoading;

	public static void TriggerPause( ) {
		OnPause(  );
	}

	public static void TriggerResume( ) {
		OnResume(  );
	}

	public static void TriggerStopFlight( ) {
		OnStopFlight(  );
	}

	/// <summary>
	/// The badge is passed on as its int value, and progress is saved right after the handlers run.
	/// </summary>
	public static void TriggerAchievementUnlocked( BADGE b ) {
		Debug.Log( "BADGE UNLOCKED: " + b );
		OnAchievementUnlocked( ( int )b );
		GameControl.control.Save( false );
	}

	public static void TriggerStartLoading( ) {
		StartLoading();
	}

	public static void TriggerStopLoading( ) {
		StopLoading( );
	}
}
