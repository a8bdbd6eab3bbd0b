using UnityEngine;

/// <summary>
/// Starts play, switches weapons and opens the exit dialog on the back key. Holds what the player and the HUD share: the crosshair textures, the joystick, the sniper sight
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
	
	private Player player;
	
	void Awake () {
		instance = this;
	}
	
	void Start () {
		player = GameObject.Find("_Player").GetComponent<Player>();
		player.initPlay();
		Messenger<int>.AddListener("switchWeapon",SwitchWeapon);
		Messenger<bool>.Broadcast("ShowPlay",true);
		Messenger.Broadcast("updatePlayData");
	}
	
	void Update () {
		//返回键
		if(Input.GetKeyDown(KeyCode.Escape) && Data.YouxiZhuangTai != Data.GState.GAME_EXIT)
			UIGameExit.instance.ShowGameExit(true);
	}
	
	// The new weapon is drawn by initPlay; the draw's end clears IsSwitchWeapon.
	void SwitchWeapon(int qiang){
		IsSwitchWeapon = true;
		Data.ShiYongQiang = qiang;
		player.initPlay();
		Messenger.Broadcast("updatePlayData");
	}
	
	public void CreateHitBodyEffect(Vector3 pos){
		Instantiate(HitBodyEffect,pos,Quaternion.identity);
	}
	
	public void CreateHitGroundEffect(Vector3 pos){
		Instantiate(HitGroundEffect,pos,Quaternion.identity);
	}
}
