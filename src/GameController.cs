using UnityEngine;

/// <summary>
/// Holds what the player and the HUD share: the crosshair textures, the joystick, the sniper sight
/// and the hit effects.
/// </summary>
public class GameController : MonoBehaviour {
	
	public GUITexture AimTexture1;
	public GUITexture AimTexture2;
	public Joystick JoystickS;
	public GameObject SniperSight;
	
	public GameObject HitBodyEffect;
	public GameObject HitGroundEffect;
	
	//换枪动作进行中
	public static bool IsSwitchWeapon;
	
	public static GameController instance;
	
	void Awake () {
		instance = this;
	}
	
	public void CreateHitBodyEffect(Vector3 pos){
		Instantiate(HitBodyEffect,pos,Quaternion.identity);
	}
	
	public void CreateHitGroundEffect(Vector3 pos){
		Instantiate(HitGroundEffect,pos,Quaternion.identity);
	}
}
