/*
 * Plays a random ambient clip on a looping source while the game state is GAME_PLAY, picking a new
 * one every 10 seconds. Play stops whenever the state changes. The "PlaySceneAudio" message also
 * picks a clip, subject to the sound setting.
 */
using UnityEngine;

public class SceneAudio : MonoBehaviour {
	
	public AudioClip[] audioClips;
	
	private AudioSource audioSrc;
	private float sceneSoundDelay;
	
	// Use this for initialization
	void Start () {
		audioSrc = gameObject.AddComponent("AudioSource") as AudioSource;
		audioSrc.loop = true;
		audioSrc.playOnAwake = true;
		audioSrc.clip = audioClips[0];
		audioSrc.volume = 0.5f;
		audioSrc.rolloffMode = AudioRolloffMode.Linear;
		Messenger.AddListener("PlaySceneAudio",PlaySceneAudio);
	}
	
	// Update is called once per frame
	void Update () {
		if(Data.YouxiZhuangTai != Data.GState.GAME_PLAY){
			if(audioSrc.isPlaying)
				audioSrc.Stop();
			return;
		}
		// A delay of 0 marks the first playing frame; after that a clip change waits 10 seconds
		// from the last one.
		if(sceneSoundDelay == 0){
			PlaySceneAudio();
			sceneSoundDelay = Time.time;
		}else{
			if(Time.time - sceneSoundDelay >= 10f){ //10秒后才能重新播
				PlaySceneAudio();
				sceneSoundDelay = Time.time;
			}
		}
		
	}
	
	public void PlaySceneAudio(){
		if(!Data.ShenyinKai)
			return;
		if(Data.YouxiZhuangTai != Data.GState.GAME_PLAY){
			return;
		}
		//play scene sound
		int j = Random.Range(0,audioClips.Length);
		audioSrc.clip = audioClips[j];
		audioSrc.Play();
	}
	
}
