using UnityEngine;

/// <summary>
/// The weapon's motions and sounds, on the player object. A motion replaces the one playing, and its
/// end lets the player shoot again.
/// </summary>
public class Weapon : MonoBehaviour {
	
	public float DrawTime = 0.5f;
	public float ReloadTime = 1.5f;
	public float ShootTime = 0.1f;
	
	public AudioClip ShootClip;
	public AudioClip ReloadClip;
	public AudioClip BoltpullClip;
	
	private AudioSource audioSrc;
	
	void Awake () {
		audioSrc = gameObject.AddComponent("AudioSource") as AudioSource;
	}
	
	void draw(){
		PlayMotion(DrawTime);
	}
	
	void reload(){
		PlayMotion(ReloadTime);
	}
	
	void shoot1(){
		PlayMotion(ShootTime);
	}
	
	private void PlayMotion(float length){
		CancelInvoke("MotionEnd");
		Invoke("MotionEnd",length);
	}
	
	//动作结束
	private void MotionEnd(){
		SendMessage("setShoot",true);
		GameController.IsSwitchWeapon = false;
	}
	
	void ShootSound(){
		AudioManager.instance.PlaySound(audioSrc,ShootClip);
	}
	
	void ReloadSound(){
		AudioManager.instance.PlaySound(audioSrc,ReloadClip);
	}
	
	void BoltpullSound(){
		AudioManager.instance.PlaySound(audioSrc,BoltpullClip);
	}
}
