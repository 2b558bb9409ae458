/*
 * Plays short sound effects on two channels and background music on one source, all gated by
 * soundOn, which Load reads from saved settings. Music changes go through a fade: playMusic on a
 * busy source fades it out via iTween, whose completion callback stops it and calls playMusic
 * again to load a random clip from the matching Resources folder and fade it in. stopMusic fades
 * out the same way before stopping. iTween invokes the callbacks stopAudioSource and onMusicFaded
 * by name, so renaming them breaks those paths.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

	//Sounds clips
	public AudioClip buttonPressed,
	coinCollected,
	badCoinCollected,
	planeFlying,
	planeLanding,
	planeTakingOff,
	answerCorrect,
	answerWrong,
	helperAppear,
	hintReveal,
	loginSuccessful,
	updateStart,
	balloonTakingOff,
	helicopterTakingOff;

	//sound musics
	public List<string> flyMusics,
	questionMusics,
	menuMusics;

	public MUSIC CurrentMusic { get; private set; }
	public bool soundOn { get; private set; }

	//Audio Sources
    public AudioSource musicAudioSource,
    soundChannel1,
    soundChannel2;

	private string streamingAssetsPath;

	public void Load( ) {
		// The jar path is the Android streaming-assets location; the editor check below replaces
		// it when running in the editor.
		streamingAssetsPath = "jar:file://" + Application.dataPath + "!/assets/";

		if ( Application.isEditor ) {
			streamingAssetsPath = "file://" + Application.dataPath + "/StreamingAssets/";
		}
		
		// Only the exact string "True" turns sound on; any other value, including null, leaves it
		// off.
		soundOn = GameControl.control.SoundOn == "True";
		MainController.Instance.extrasView.onSoundIconUpdate( soundOn );
    }

	
	/// <summary>
	/// plays a sound and check if there is another on going and if it's give the second channel
	/// </summary>
	public void playAudio( SOUNDS sound ) {
		if ( !soundOn ) return;
		AudioSource source = soundChannel1;
		// The first channel is preferred; if both channels are busy, the new sound is dropped
		// rather than cutting one off.
		if ( source.isPlaying ) source = soundChannel2;
		if ( source.isPlaying ) return;

		switch ( sound ) {
			case SOUNDS.BUTTON_PRESSED:
				source.clip = buttonPressed;
				break;
			case SOUNDS.COIN_COLLECTED:
				source.clip = coinCollected;
				break;
			case SOUNDS.BADCOIN_COLLECTED:
				source.clip = badCoinCollected;
				break;
			case SOUNDS.LANDING:
				source.clip = planeLanding;
				break;
			case SOUNDS.TAKE_OFF:
				source.clip = planeTakingOff;
				break;
			case SOUNDS.ANSWER_CORRECT:
				source.clip = answerCorrect;
				break;
			case SOUNDS.ANSWER_WRONG:
				source.clip = answerWrong;
				break;
			case SOUNDS.HELPER:
				source.clip = helperAppear;
				break;
			case SOUNDS.HINT:
				source.clip = hintReveal;
				break;
			case SOUNDS.LOGIN:
				source.clip = loginSuccessful;
				break;
			case SOUNDS.UPDATE:
				source.clip = updateStart;
				break;
			case SOUNDS.BALLOON_TAKE_OFF:
				source.clip = balloonTakingOff;
				break;
			case SOUNDS.HELICOPTER_TAKEOFF:
				source.clip = helicopterTakingOff;
				break;
			default:
				Debug.LogWarning( "WARNING: audio not found!" );
				break;
        }
        if ( source.clip != null ) source.Play( );
	}

	// play the selected Music
	public void playMusic( MUSIC m ) {
		if ( !soundOn ) return;
		AudioClip clip = null;
		Debug.Log( "check if fading: " + musicAudioSource.isPlaying );

		// A playing source is faded out first; onMusicFaded then stops it and re-enters here,
		// where isPlaying is false and a new clip is loaded.
		if ( musicAudioSource.isPlaying ) {
			fadeAudio( m );
			return;
		}

		switch ( m ) {
			case MUSIC.FLY:
				// Random.Range with ints excludes the upper bound, so with 3 names the index is 0,
				// 1 or 2; each list must be non-empty.
				string music = flyMusics[ Random.Range( 0, flyMusics.Count ) ];
				clip = Resources.Load( "Music/Flight/" + music, typeof( AudioClip ) ) as AudioClip;
				break;
			case MUSIC.MENU:
				string mm = menuMusics[ Random.Range( 0, menuMusics.Count ) ];
				clip = Resources.Load( "Music/Menu/" + mm, typeof( AudioClip ) ) as AudioClip;
				break;
			case MUSIC.QUESTION:
				string qm = questionMusics[ Random.Range( 0, questionMusics.Count ) ];
				clip = Resources.Load( "Music/Question/" + qm, typeof( AudioClip ) ) as AudioClip;
				break;
			default:
				Debug.LogWarning( "WARNING: music " + m + " not found!" );
				break;
		}

		if ( clip != null ) {
			musicAudioSource.clip = clip;
			musicAudioSource.Play( );
			CurrentMusic = m;
			// Raises volume to 1 over 2 seconds, restoring it after an earlier fade-out left it at
			// 0.
			iTween.AudioTo( musicAudioSource.gameObject, iTween.Hash( "audiosource", musicAudioSource, "volume", 1f, "time", 2f ) );
		}
	}

	// Pause the Musics
	public void pauseMusic( ) {
		if ( !soundOn ) return;
		musicAudioSource.Pause( );
	}

	// Resume the Musics
	public void resumeMusic( ) {
		if ( !soundOn ) return;
		musicAudioSource.Play( );
	}

	// Stop the Musics
	public void stopMusic( ) {
		if ( !soundOn ) return;

		iTween.AudioTo( musicAudioSource.gameObject, iTween.Hash( "audiosource", musicAudioSource, "volume", 0f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "stopAudioSource" ) );
	}
	
	void stopAudioSource( ) {
		musicAudioSource.Stop( );
	}

	public void toggleSound() {
		if (soundOn) {
			// stopMusic runs before soundOn is cleared because it returns early when sound is off.
			stopMusic();
			soundOn = false;
		} else {
			soundOn = true;
			playMusic( MUSIC.MENU );
		}
	}

	private void fadeAudio( MUSIC m ) {
		Debug.Log( "fading" );
		iTween.AudioTo( musicAudioSource.gameObject, iTween.Hash( "audiosource", musicAudioSource, "volume", 0f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "onMusicFaded", "oncompleteparams", m ) );
	}

	void onMusicFaded( object m ) {
		MUSIC music = ( MUSIC )m;
		musicAudioSource.Stop( );
		musicAudioSource.clip = null;
		playMusic( music );
	}
}
