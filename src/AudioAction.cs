/*
 * Plays the assigned clip through the base helper or pauses the AudioSource when triggered, as
 * selected by action.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioAction : CGBehaviour, ICGAction
{
	public enum AudioActionType{
		Play
		,Pause
	}
	public AudioActionType action;
	public AudioClip audioClip;

	public void Awake(){
		// With playOnAwake off, the source makes sound only through OnTrigger.
		GetComponent<AudioSource>().playOnAwake = false;
	}

	public void OnTrigger(){
		if( action == AudioActionType.Play ){
			SafeAudioPlay( audioClip );
		}else if( action == AudioActionType.Pause ){
			GetComponent<AudioSource>().Pause();
		}
	}
}
