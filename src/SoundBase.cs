/*
 * Plays sound effects and music through one persistent instance, created from a Resources prefab
 * on first use if none exists yet. The sound and music switches are saved in PlayerPrefs and read
 * in Awake. Every play method checks the sound switch. The time-locked ones also skip a clip or
 * array that played within its lock time, and the booster loop stops after the latest requested
 * duration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;
using System.Collections;

[RequireComponent (typeof (AudioSource))]
public class SoundBase : MonoBehaviour
{
	// ========================== STATIC FIELDS ==========================

	public static SoundBase _Instance;

	// ========================== PUBLIC FIELDS ==========================

	public AudioSource audioSource, musicSource, boosterFertilizerSource;

	// ========================== PRIVATE FIELDS ==========================

	bool _hasSound, _hasMusic;
	/// <summary>
	/// Holds the hash codes of clips or clip arrays that may not play again until their TimeUnlock
	/// ends.
	/// </summary>
	HashSet<int> timeLock = new HashSet<int> ();
	/// <summary>
	/// The stop of the running booster period; a new period replaces it.
	/// </summary>
	Coroutine boosterStop;

	// ========================== SOUNDS ==========================

	public AudioClip whoosh;
	public AudioClip[] tapPlant;
	public AudioClip placePlant, collect, click,levelUp, unlockFloor,watering, goldEffect;
	
	// ========================== INSTANCES ==========================

	public static SoundBase Instance{
		get{ 
			return _Instance = _Instance ?? (Instantiate (Resources.Load ("Prefabs/SoundBase"), Vector3.zero, Quaternion.identity) as GameObject).GetComponent<SoundBase> ();
		}
	}
	
	//移动平台  开启soure
	public void SetAudioEnabled()
	{
		audioSource.enabled = true;
	}
	
	//移动平台  关闭soure
	public void SetAudioDisabled()
	{
		audioSource.enabled = false;
	}
	
	// ========================== PROPERTIES ==========================

	public bool hasSound {
		get{ return _hasSound; }
		// Only stores the choice and stops nothing that is already playing.
		set{ _hasSound = value; PlayerPrefs.SetInt ("Sound", hasSound ? 1 : 0); }
	}

	public bool hasMusic {
		get{ return _hasMusic; }
		set {
			_hasMusic = value;
			PlayerPrefs.SetInt ("Music", hasMusic ? 1 : 0);
			if (hasMusic) {
				PlayBackgroundMusic();
			} else {
				StopBackgroundMusic ();
			}
		}
	}

	// ========================== UNITY METHODS ==========================

	void Awake(){
		// _Instance is set before hasMusic, whose setter goes through Instance, so no second
		// prefab is created.
		_Instance = this;
		_hasSound = PlayerPrefs.GetInt ("Sound", 1) == 1;
		// Uses the property rather than the field, so the saved music choice also starts or stops
		// the background music.
		hasMusic = PlayerPrefs.GetInt ("Music", 1) == 1;
		DontDestroyOnLoad (gameObject);
	}

	// ========================== METHODS ==========================

	public static void PlayOneShotTimeLock(AudioClip ac, float time){ if(Instance.hasSound){ int item = ac.GetHashCode (); if(!Instance.timeLock.Contains(item)){ Instance.audioSource.PlayOneShot (ac); Instance.StartCoroutine (Instance.TimeUnlock(time, item)); } } }
	/// <summary>
	/// The lock is on the array, so every clip in it is blocked for time seconds. Random.Range with
	/// int bounds picks an index from 0 to Length - 1.
	/// </summary>
	public static void PlayOneShotTimeLock(AudioClip[] array, float time){ if(Instance.hasSound){ int item = array.GetHashCode (); if(!Instance.timeLock.Contains(item)){ Instance.audioSource.PlayOneShot (array [UnityEngine.Random.Range (0, array.Length)]); Instance.StartCoroutine (Instance.TimeUnlock(time, item)); } } }
	public static void PlayOneShotTimeLock(AudioClip ac, float time, float volume){ if (Instance.hasSound) { int item = ac.GetHashCode (); if(!Instance.timeLock.Contains(item)){ Instance.audioSource.PlayOneShot (ac, volume); Instance.StartCoroutine (Instance.TimeUnlock(time, item)); } } }

	public IEnumerator TimeUnlock(float time, int item){
		// This first step runs inside StartCoroutine, so the lock is in place before the play
		// method returns.
		timeLock.Add (item);
		yield return new WaitForSeconds (time);
		timeLock.Remove (item);
	}

	public static void PlayOneShot(AudioClip ac, float volume){ if(Instance.hasSound){ Instance.audioSource.PlayOneShot (ac, volume); } }
	public static void PlayOneShot(AudioClip[] array, float volume){ if(Instance.hasSound){ Instance.audioSource.PlayOneShot (array[UnityEngine.Random.Range (0, array.Length)], volume); } }
	public static void PlayOneShot(AudioClip ac){ if(Instance.hasSound){ Instance.audioSource.PlayOneShot (ac); } }
	public static void PlayOneShot(AudioClip[] array){ if(Instance.hasSound){ Instance.audioSource.PlayOneShot (array[UnityEngine.Random.Range (0, array.Length)]); } }

	/// <summary>
	/// Restarts the loop and cancels the previous stop, so the latest call sets the end. A 10 s
	/// call followed 3 s later by a 5 s call stops at 8 s.
	/// </summary>
	public static void PlayBoosterFor(float time){ if(Instance.hasSound){ Instance.boosterFertilizerSource.Stop (); Instance.boosterFertilizerSource.loop = true; Instance.boosterFertilizerSource.Play (); if(Instance.boosterStop != null){ Instance.StopCoroutine (Instance.boosterStop); } Instance.boosterStop = Instance.StartCoroutine (Instance.StopBoosterAfter (time)); } }

	public IEnumerator StopBoosterAfter(float time){ yield return new WaitForSeconds (time); Instance.boosterFertilizerSource.Stop (); }

	/// <summary>
	/// Restarts the music from the beginning, and only when music is on. StopBackgroundMusic stops
	/// it regardless.
	/// </summary>
	public static void PlayBackgroundMusic(){ if (Instance.hasMusic) { Instance.musicSource.Stop (); Instance.musicSource.loop = true; Instance.musicSource.Play (); } }
	public static void StopBackgroundMusic(){ Instance.musicSource.Stop (); }
}
