/*
 * Per-frame first-person control: walking, firing raycast shots, reloading, the sniper scope,
 * squatting, jumping and taking damage. initPlay must run before Update, because Update and
 * MovePlayer use charCtrl, joystickS and the crosshair textures that it fetches. Touch buttons
 * only set the static isPressed flags, which Update reads, and phone stick input arrives through
 * joystickS. Ammo and weapon data live in the Data arrays, indexed by Data.ShiYongQiang. Firing
 * and reloading turn enableShoot off, and an outside call to setShoot turns it back on and
 * completes any pending reload or scope restore.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	
	public static int CurLifeValue = 100;
	/// <summary>
	/// Minimum seconds between shots for every weapon except 12, which uses a fixed 0.25 s in
	/// shoot.
	/// </summary>
	public static float ShootingInterval = 0.15f;
	
	private float standMoveSpeed = 5f;
	private float squatMoveSpeed = 2.5f;
	private float moveSpeed = 5f;
	
	private static GUITexture aimGuiTextures0;
	private static GUITexture aimGuiTextures1;
	
	public Transform MuzzlePos;

	private CharacterController charCtrl;
	
	private float startShootTime;
	private float startDoJump;
	
	/// <summary>
	/// Forward bob rate per second for the weapon; MoveGuns flips its sign so the offset swings
	/// between 0 and 0.015.
	/// </summary>
	private float stepD = 0.04f;	
	/// <summary>
	/// Total forward offset the bob has added to the weapon, so RecoverMoveGuns can move it back by
	/// exactly this much.
	/// </summary>
	private float moveAimDist;
	private RaycastHit hitRay;
	
	private float charCtrlHeight;
	
	public GameObject PlayerCtrl;
	public GameObject WeaponObject;
	
	private bool enableShoot;
	private bool isDraw;
	private bool isReload;
	private bool isJump;
	
	public bool IsSquat;
	
	public LayerMask CanShotLayerMask;
	
	private Vector3 aimVec3;
	private Vector3 aimSightVec3;
	
	public static bool isSight;
	
	private static GameObject sightObj;
	
	/// <summary>
	/// Set when DoTmpNoSight dropped the scope after a shot or reload, so setShoot can put it back.
	/// </summary>
	private bool isTmpSight;
	
	
	public static bool isGameOver;
	public static GameController GameCtrl;
	
	//静态变量，在开火按钮脚本中设置
	public static bool isPressedFire;
	public static bool isPressedReload;
	public static bool isPressedSight;
	public static bool isPressedJump;
	
	private static Joystick joystickS;
	
	public ParticleSystem FireEffect;
	public GameObject Grenade;
	
	public void initPlay(){
		
		aimGuiTextures0 = GameController.instance.AimTexture1;
		aimGuiTextures1 = GameController.instance.AimTexture2;
		
		//	begin get aim vec3
		aimSightVec3.x = Screen.width * 0.5f;
		aimSightVec3.y = Screen.height * 0.5f;
		aimSightVec3.z = 0;
		// Both aim points start at the screen centre, for example (640, 360) on a 1280x720 screen.
		aimVec3 = aimSightVec3;
		//	end get aim vec3
		
		charCtrl = GetComponent<CharacterController>();
		// Height of the view object above the controller, captured once so DoNoHide can restore
		// the standing height.
		charCtrlHeight = PlayerCtrl.transform.position.y - charCtrl.transform.position.y;
		
		joystickS = GameController.instance.JoystickS;
		
		sightObj = GameController.instance.SniperSight;
		sightObj.SetActiveRecursively(false);
		
		GameCtrl = GameController.instance;
		
		enableShoot = false;
		isDraw = true;
		isSight = false;
		isReload = false;
		if(Data.ShiYongQiang != 11)
			BroadcastMessage("BoltpullSound");
	}
	
	/// <summary>
	/// Besides setting enableShoot, restores a temporarily dropped scope and, if a reload is
	/// pending, fills the magazine to YiheZidanShu and passes the reserve count minus one to
	/// Data.BaoCunZiDanJia.
	/// </summary>
	public void setShoot(bool b){
		enableShoot = b;
		if(isTmpSight){
			isSight = true;
			switchSightOrNo();
			isTmpSight = false;
		}
		if(isReload){
			Data.QiangZiDan[Data.ShiYongQiang] = Data.YiheZidanShu[Data.ShiYongQiang];
			Data.BaoCunZiDanJia(Data.ShiYongQiang,Data.DanHeShangXian[Data.ShiYongQiang]-1);
			Messenger.Broadcast("updatePlayData");
			isReload = false;
		}
	}
	
	/// <summary>
	/// isGameOver makes ApplyDamage ignore further hits; the revive offer appears only while
	/// ReviveTimes is below 1, otherwise game over is shown.
	/// </summary>
	public void PlayerDie(){
		isGameOver = true;
		CurLifeValue = 0;
		
		if(ShowRevive.ReviveTimes < 1){
			Messenger.Broadcast("ShowRevive");
		}else{
			Messenger<bool>.Broadcast("showGameOver",false);
		}
		
	}
	
	void Update () {
		//未开始游戏
		if(Data.YouxiZhuangTai != Data.GState.GAME_PLAY)
			return;
		//开着门跳楼需要自动降落	
		if(!charCtrl.isGrounded){
			// CharacterController.Move applies no gravity, so the player is pulled down by 5.1
			// units per second whenever not grounded.
			charCtrl.Move(Vector3.down * 5.1f * Time.deltaTime);
		}
		//显示准星
		if(!isSight)
			ShowAim();
		//初始化武器
		if(isDraw){
			BroadcastMessage("draw",SendMessageOptions.DontRequireReceiver);
			isDraw = false;
		}
		// On map 2, falling below y = -10 kills the player; setting ReviveTimes to 10 makes
		// PlayerDie skip the revive offer.
		if(Data.CurMapIndex == 2){
			if(transform.position.y < -10){
				if(!isGameOver){
					AudioManager.instance.PlayGDie();
					ShowRevive.ReviveTimes = 10;
					WeaponObject.SetActive(false);
					PlayerDie();
				}
			}
		}
		if(Camera.mainCamera.farClipPlane < 600)
			Camera.mainCamera.farClipPlane = 600;
		
		//人物移动,PC中代码模拟		
		if(Application.platform != RuntimePlatform.Android){	
			// Each key writes a 0.5 stick value, which is above MovePlayer's 0.15 dead zone; the
			// else-if chain means only one direction counts, with w first.
			if(Input.GetKey("w")){
				joystickS.position.x = 0;
				joystickS.position.y = 0.5f;
				MovePlayer();
			}else if(Input.GetKey("s")){
				joystickS.position.x = 0;
				joystickS.position.y = -0.5f;
				MovePlayer();
			}else if(Input.GetKey("a")){
				joystickS.position.x = -0.5f;
				joystickS.position.y = 0;
				MovePlayer();
			}else if(Input.GetKey("d")){
				joystickS.position.x = 0.5f;
				joystickS.position.y = 0;
				MovePlayer();
			}else{
				moveSpeed = 0;
				RecoverMoveGuns();
			}
		}else{  //手机上的移动
			MovePlayer();
		}

		//按下手机图形按钮中的功能
		if(isPressedFire){
			shoot();
		}else if(isPressedReload){
			ReloadGun(true);
			Messenger.Broadcast("updatePlayData");
			isPressedReload = false;
		}else if(isPressedSight){
			AudioManager.instance.SwitchShotSound();
			
			// Only weapons 9 and 10 have a scope, and the toggle is ignored while the scope is
			// temporarily dropped.
			if(IsAWP() && !isTmpSight){
				isSight = !isSight;
				switchSightOrNo();
			}
			isPressedSight = false;
		}else if(isPressedJump){
			Jump();
			isPressedJump = false;
		}
		
		//执行跳跃
		if(isJump){
			DoJump();
		}
	}
	
	/// <summary>
	/// Stick input under 0.15 on both axes counts as idle. The direction is normalized, so speed
	/// comes only from moveSpeed, and it is turned into PlayerCtrl's facing before moving.
	/// </summary>
	public void MovePlayer(){
		if(GameController.IsSwitchWeapon)
			return;
		
		Vector2 joyStickVec2 = joystickS.position;
		
		if(Mathf.Abs(joyStickVec2.y) >= 0.15f || Mathf.Abs(joyStickVec2.x) >= 0.15f){ // 移动摇杆在移动
			//人物在移动的时候，枪械需要晃动一下
			MoveGuns();
			//移动的时候人物加速
			SpeedUp();
			
			Vector3 moveVec3 = Vector3.forward * joyStickVec2.y + Vector3.right * joyStickVec2.x;
			moveVec3.Normalize();
			Vector3 ctrVec3 = PlayerCtrl.transform.TransformDirection(moveVec3);
			charCtrl.Move(ctrVec3 * Time.deltaTime * moveSpeed);
			if(!IsSquat)
				AudioManager.instance.FootStepSound();
		}else{
			moveSpeed = 0;
			RecoverMoveGuns();
		}
	}
	//临时去除瞄准镜
	private void DoTmpNoSight(bool reload=false){
		if(IsAWP()){
			if(isSight){
				isSight = false;
				switchSightOrNo();
				isTmpSight = true;
			}
			enableShoot = false;
		}
	}
	
	private bool IsAWP(){
		return (Data.ShiYongQiang <= 10 && Data.ShiYongQiang >= 9);
	}
	
	/// <summary>
	/// Turning the scope on sets the zoom field of view and hides the weapon and crosshair. Turning
	/// it off restores 60; ShowAim turns the crosshair back on the next frame.
	/// </summary>
	private void switchSightOrNo(){
		if(isSight){
			Camera.mainCamera.fov = Data.ShiJiao;
			sightObj.SetActiveRecursively(true);
			WeaponObject.SetActiveRecursively(false);
			aimGuiTextures0.enabled = false;
			aimGuiTextures1.enabled = false;
			enableShoot = true;
		}else{
			Camera.mainCamera.fov = 60;
			sightObj.SetActiveRecursively(false);
			WeaponObject.SetActiveRecursively(true);
		}
	}
	
	public void DoHide(){
		Vector3 pos = PlayerCtrl.transform.position;
		pos.y -= 0.7f;
		PlayerCtrl.transform.position = pos;
		
		moveSpeed = squatMoveSpeed;
		IsSquat = true;
	}
	
	/// <summary>
	/// Recomputes the height from the controller instead of adding back the 0.7 that DoHide
	/// removed.
	/// </summary>
	public void DoNoHide(){
		Vector3 pos = PlayerCtrl.transform.position;
		pos.y = charCtrl.transform.position.y + charCtrlHeight;
		PlayerCtrl.transform.position = pos;
		
		moveSpeed = standMoveSpeed;
		IsSquat = false;
	}
	
	/// <summary>
	/// qz is true for a manual reload. Returns false when already reloading, when an automatic
	/// check finds ammo left, or when a manual reload finds the magazine full. Otherwise it starts
	/// a reload, or plays the empty sound if the reserve is 0, and returns true so shoot fires
	/// nothing.
	/// </summary>
	private bool ReloadGun(bool qz){
		if(isReload)
			return false;
		if(!qz) //刚射完子弹
			if(Data.QiangZiDan[Data.ShiYongQiang] != 0)
				return false;
		if(qz) //按换子弹
			if(Data.QiangZiDan[Data.ShiYongQiang] == Data.YiheZidanShu[Data.ShiYongQiang])
				return false;
		
		if(Data.DanHeShangXian[Data.ShiYongQiang] > 0){
			DoTmpNoSight(true);
			isReload = true;
			BroadcastMessage("reload",SendMessageOptions.DontRequireReceiver);
			BroadcastMessage("ReloadSound",SendMessageOptions.DontRequireReceiver);
			enableShoot = false;
		}else{
			AudioManager.instance.ShotEmptySound();
			if(Data.ShiYongQiang == 12)
				BroadcastMessage("shootEmpty",SendMessageOptions.DontRequireReceiver);
		}
		return true;
	}
	
	/// <summary>
	/// Nothing fires until enableShoot is set; an empty magazine triggers ReloadGun instead of a
	/// shot.
	/// </summary>
	private void shoot(){
		if(!enableShoot)
			return;
		if(ReloadGun(false))
            return;
		
		float intervalTime = Time.time - startShootTime;
		
		// Weapon 12 uses a fixed 0.25 s interval and SendMessage; the others use ShootingInterval.
		if(Data.ShiYongQiang == 12){
			if(intervalTime >= 0.25f){ //射速
				Data.SheJiShu ++;
				SendMessage("ShootSound",SendMessageOptions.DontRequireReceiver);
				doShoot();
				Messenger.Broadcast("updatePlayData");
			}
		}else{
			if(intervalTime >= ShootingInterval){
				BroadcastMessage("ShootSound",SendMessageOptions.DontRequireReceiver);
				Data.SheJiShu ++;
				doShoot();
				Messenger.Broadcast("updatePlayData");
			}
		}
	}

	/// <summary>
	/// Spends one round and stamps startShootTime, which both the fire-rate check and the crosshair
	/// flash read. Weapon 11 throws a grenade instead of casting a ray.
	/// </summary>
	private void doShoot(){
		Data.QiangZiDan[Data.ShiYongQiang] --;
		startShootTime = Time.time;
		if(Data.ShiYongQiang != 11){ //发射子弹
			// The muzzle flash is moved to the muzzle only when unscoped; the muzzle is looked up
			// by name if unset.
			if(!isSight){
				if(!MuzzlePos){
					MuzzlePos = GameObject.Find("shootPos").transform;
				}
				FireEffect.transform.position = MuzzlePos.position;
				FireEffect.transform.rotation = MuzzlePos.rotation;
			}
			FireEffect.Play();
				
			Ray ray;
			if(isSight){
				ray =  Camera.mainCamera.ScreenPointToRay(aimSightVec3);
			}else{
				ray =  Camera.mainCamera.ScreenPointToRay(aimVec3);
			}
			
			// Only colliders in CanShotLayerMask can be hit. The hit's tag picks the effect and
			// whether a headshot or hit is counted.
			if(Physics.Raycast(ray,out hitRay,Mathf.Infinity,CanShotLayerMask)){
				
				if(hitRay.collider.gameObject.tag == "GangsterHead"){
					GameCtrl.CreateHitBodyEffect(hitRay.point);
					hitRay.collider.gameObject.SendMessageUpwards("ApplyDamage",true);
					Data.HeadShotCount ++;
					Data.SheZhongShu ++;
				}else if(hitRay.collider.gameObject.tag == "GangsterBody"){
					GameCtrl.CreateHitBodyEffect(hitRay.point);
					hitRay.collider.gameObject.SendMessageUpwards("ApplyDamage",false);
					Data.SheZhongShu ++;
				}else if(hitRay.collider.gameObject.tag == "Medical"){
					GameCtrl.CreateHitGroundEffect(hitRay.point);
					hitRay.collider.gameObject.SendMessage("ApplyDamage");
					
				}else{
					GameCtrl.CreateHitGroundEffect(hitRay.point);
				}
			}
			ShootSoundAndAnim();
			
		}else{  //扔手雷
			// The grenade spawns 1.4 s later, and firing stays off until setShoot.
			Invoke("ThrowGrenade",1.4f);
			enableShoot = false;
			BroadcastMessage("shoot1",SendMessageOptions.DontRequireReceiver);
		}
	}
	 
	
	void ShootSoundAndAnim (){
		DoTmpNoSight();
		BroadcastMessage("shoot1",SendMessageOptions.DontRequireReceiver);
	}
		
	/// <summary>
	/// Damage is scaled by FangYuLv and truncated: lv 20 with FangYuLv 0.5 takes 100 to 90. The hit
	/// effect and UI update still run on the killing hit.
	/// </summary>
	public void ApplyDamage (float lv)
	{
		if(isGameOver)
			return;

		float newLv = lv * Data.FangYuLv;
		CurLifeValue = (int)(CurLifeValue - newLv);
		if( CurLifeValue <= 0){
			PlayerDie();
		}
		
		Vector3 pos = transform.position;
		pos.y = MuzzlePos.position.y;
		pos.x = MuzzlePos.position.x;
		GameCtrl.CreateHitBodyEffect(pos);
		
		Messenger.Broadcast("updatePlayData");
	}
	
	private void MoveGuns(){
		
		// At 60 fps d is about 0.00067. The clamp only applies to frames longer than 0.4 s, so the
		// offset takes roughly 22 frames to reach 0.015 and turn back.
		float d = Time.deltaTime * stepD;
		if(Mathf.Abs(d) > 0.016f){
			if(d < 0)
				d = -0.015f;
			else
			    d = 0.015f;
		}
		moveAimDist += d;
		
		WeaponObject.transform.Translate(Vector3.forward * d);	
		
		if(moveAimDist >= 0.015f){
			stepD = -Mathf.Abs(stepD);
			
		}else if(moveAimDist <= 0){
			stepD = Mathf.Abs(stepD);
		}
	}

	private void RecoverMoveGuns(){
		if(moveAimDist == 0)
			return;
		WeaponObject.transform.Translate(Vector3.forward * -moveAimDist);
		moveAimDist = 0;
	}
	
	//准星闪烁
	private void ShowAim(){
		// The second crosshair texture shows for 0.2 s after each shot, then the first returns.
		if(Time.time - startShootTime >= 0.2f){
			aimGuiTextures1.enabled = false;
			aimGuiTextures0.enabled = true;
		}else{
			aimGuiTextures0.enabled = false;
			aimGuiTextures1.enabled = true;
		}
	}
	
	private void ThrowGrenade(){
		GameObject grenadeObj = Instantiate(Grenade,MuzzlePos.transform.position,Quaternion.identity) as GameObject;
		grenadeObj.rigidbody.AddForce(Camera.main.transform.forward * 2500);
	}
	
	/// <summary>
	/// Adds 10 speed per second up to 5 standing or 2.5 squatting, so a stop-and-go start reaches 5
	/// in about 0.5 s.
	/// </summary>
	private void SpeedUp(){
		float standSpeed;
		if(IsSquat)
			standSpeed = squatMoveSpeed;
		else
			standSpeed = standMoveSpeed;
		
		if(moveSpeed >= standSpeed)
			moveSpeed = standSpeed;
		else
			moveSpeed += Time.deltaTime * 10;
		
	}
	
	public void Jump(){
		// Crouching blocks jumps, and a jump cannot restart until DoJump clears isJump.
		if(!IsSquat && !isJump){ //蹲下时候不能跳跃
			isJump = true;
			startDoJump = Time.time;
		}
	}
	
	private void DoJump(){
		// Rises at 7 units per second for 0.3 s, against Update's pull-down while airborne.
		// Between 0.3 and 0.6 s nothing is added, but isJump stays set.
		if(Time.time - startDoJump < 0.3f){
			Vector3 jV3;
			jV3.x = 0; jV3.z = 0;
			jV3.y = 7 * Time.deltaTime;
			charCtrl.Move(jV3);
		}else if (Time.time - startDoJump > 0.6f){ //跳跃过程有时候碰到东西， 所以给个时限
			isJump = false;
		}
	}
	
}
