using UnityEngine;

/// <summary>
/// Plays the player's sounds, none while the sound setting is off. Footsteps have a source of their
/// own, so a step that is still playing is not restarted.
/// </summary>
public class AudioManager : MonoBehaviour {
	
	public AudioClip GDieClip;
	public AudioClip SwitchShotClip;
	public AudioClip FootStepClip;
	public AudioClip ShotEmptyClip;
	public AudioClip DrinkMedkitClip;
	
	private AudioSource audioSrc;
	private AudioSource footStepSrc;
	
	public static AudioManager instance;
	
	void Awake () {
		instance = this;
		audioSrc = gameObject.AddComponent("AudioSource") as AudioSource;
		footStepSrc = gameObject.AddComponent("AudioSource") as AudioSource;
	}
	
	public void PlaySound(AudioSource src,AudioClip clip){
		if(!Data.ShenyinKai)
			return;
		src.clip = clip;
		src.Play();
	}
	
	public void PlayGDie(){
		PlaySound(audioSrc,GDieClip);
	}
	
	public void SwitchShotSound(){
		PlaySound(audioSrc,SwitchShotClip);
	}
	
	public void FootStepSound(){
		if(!footStepSrc.isPlaying)
			PlaySound(footStepSrc,FootStepClip);
	}
	
	public void ShotEmptySound(){
		PlaySound(audioSrc,ShotEmptyClip);
	}
	
	public void DrinkMedkitSound(){
		PlaySound(audioSrc,DrinkMedkitClip);
	}
}
