/*
 * Drives the in-game HUD. Start registers Messenger listeners and sets Data.ShiJiao from the FOV
 * slider. While Data.YouxiZhuangTai is GAME_PLAY, Update toggles the sight-related buttons and
 * blinks sprites for supplies that have run out. GameInBtnClick routes named button clicks to
 * Player static flags, weapon-switch broadcasts or coin purchases through ClickBuy, and
 * UpdateGameInData refreshes the labels from Data and Player afterwards. The Player reference is
 * looked up lazily by the "_Player" object name and cached.
 */
using UnityEngine;
using System.Collections;

public class UIGameIn : MonoBehaviour {
	
	public GameObject GameInUI;
	public UISlider CameraFovSlider;
	
	public GameObject PauseBtn;
	public GameObject SwitchBtn;
	public GameObject SquatBtn;
	public GameObject StandBtn;
	public GameObject ReloadBtn;
	public GameObject SimpleTutorial;
	
	public UILabel		GunClipText;
	public UILabel		MedicalCountText;
	public UILabel		CoinCountText;
	public UISlider		BloodSlider;
	public UILabel		BloodVauleText;
	public UILabel		GrenadeCountText;
	
	public UILabel		KillCountText;
	
	public UISprite		MedicalSprite;
	public UISprite		ClipSprite;
	public UISprite		GrenadeSprite;
	
	public UILabel		TimeText;
	float startCameraFovV;
	Player player;
	float timeTemp = 0;
	float medicalTimeTemp = 0;
	float switchWeaponTime = 0;
	
	float playGameTime;
	
	public static UIGameIn instance = null;

    public ShowRevive ReviveUI;
    /// <summary>
    /// 显示复活画面
    /// </summary>
    public void ShowRevive()
    {
        ReviveUI.Show();
    }

    /// <summary>
    /// 播放看视频
    /// </summary>
    public void ReviveVideoBack(bool b)
    {
        ReviveUI.ReviveVideoBack(b);
    }

    // Use this for initialization
    void Start () {
        instance = this;
		// Other code drives this HUD through these broadcast names.
		Messenger<bool>.AddListener("ShowPlay", ShowPlayUI);
		Messenger.AddListener("updatePlayData", UpdateGameInData);
        startCameraFovV = CameraFovSlider.sliderValue;
		// Maps the slider's 0..1 value linearly onto ZuiXiaoShiJiao..ZuiDaShiJiao, so 0.5 gives
		// the midpoint.
		Data.ShiJiao = CameraFovSlider.sliderValue*(Data.ZuiDaShiJiao-Data.ZuiXiaoShiJiao)+Data.ZuiXiaoShiJiao;
        Messenger.AddListener("ShowRevive", ShowRevive);
        Messenger<bool>.AddListener("ReviveVideoBack", ReviveVideoBack);
    }
	
	void Update (){
		// The HUD does not update in any state other than GAME_PLAY.
		if(Data.YouxiZhuangTai != Data.GState.GAME_PLAY){
			return;
		}
		// Acts only when the sight state differs from the slider's visibility, so the buttons are
		// not reset every frame. While sighting, the FOV slider replaces the switch and pause
		// buttons.
		if(Player.isSight == true && CameraFovSlider.gameObject.active == false){
			CameraFovSlider.gameObject.SetActive(true);
			SwitchBtn.SetActive(false);
			PauseBtn.SetActive(false);
		} else if(Player.isSight  == false && CameraFovSlider.gameObject.active == true){
			CameraFovSlider.gameObject.SetActive(false);
			SwitchBtn.SetActive(true);
			PauseBtn.SetActive(true);
		}
		SpriteColorBlink(MedicalSprite,Data.YaoXiangShu,ref medicalTimeTemp);
		// Weapon index 11 blinks the grenade sprite instead of the clip sprite, and both share
		// timeTemp.
		if(Data.ShiYongQiang == 11){
			SpriteColorBlink(GrenadeSprite,Data.DanHeShangXian[Data.ShiYongQiang],ref timeTemp);
		} else {
			SpriteColorBlink(ClipSprite,Data.DanHeShangXian[Data.ShiYongQiang],ref timeTemp);
		}
	}
	
	/// <summary>
	/// While count is zero or negative, the sprite alternates between white and red every 0.5 s.
	/// blinkTime is passed by ref, so it holds the caller's timer.
	/// </summary>
	public void SpriteColorBlink (UISprite sprite,int count,ref float blinkTime){
		if(count<=0){
			// With blinkTime at 0, the first frame after 0.5 s of game time flips the color at
			// once.
			if(Time.time-blinkTime>0.5f){
				blinkTime = Time.time;
				if(sprite.color == Color.white){
					sprite.color = Color.red;
				} else {
					sprite.color = Color.white;
				}
			}
		} else {
			// Once this timer's blink has run, a positive count resets the sprite to white.
			if(blinkTime != 0){
				sprite.color = Color.white;
			}
		}
	}
	
	void ShowPauseDelay ()
	{
		UIGamePause.instance.ShowPauseUI(true);
	}
	
	public void GameInBtnClick(string btnname){
		if("ReloadBtn".Equals(btnname)){
			Player.isPressedReload = true;
		} else if("JumpBtn".Equals(btnname)){
			Player.isPressedJump = true;
		} else if("SlightBtn".Equals(btnname)){
			Player.isPressedSight = true;
			// Only weapon indices 9 and 10 adjust the squat and reload buttons here, based on the
			// current Player.isSight.
			if(Data.ShiYongQiang <= 10 && Data.ShiYongQiang>=9){
				if(Player.isSight == true){
					if(!player){
						player = GameObject.Find("_Player").GetComponent<Player>();
					}
					SquatBtn.SetActive(player.IsSquat);
					ReloadBtn.SetActive(!player.IsSquat);
				} else {
					SquatBtn.SetActive(false);
					ReloadBtn.SetActive(false);
				}
			}
		} else if("PauseBtn".Equals(btnname)){
            RiseSdk.Instance.ShowAd("pause");
            // The pause panel opens 0.5 s after the ad request.
            Invoke("ShowPauseDelay",0.5f);
		} else if("SquatBtn".Equals(btnname)){
			// Squat swaps to the Stand button and calls DoNoHide. Stand does the reverse and calls
			// DoHide.
			SquatBtn.SetActive(false);
			StandBtn.SetActive(true);
			if(!player){
				player = GameObject.Find("_Player").GetComponent<Player>();
			}
			if(player){
				player.DoNoHide();
			}
		} else if("StandBtn".Equals(btnname)){
			SquatBtn.SetActive(true);
			StandBtn.SetActive(false);
			if(!player){
				player = GameObject.Find("_Player").GetComponent<Player>();
			}
			if(player){
				player.DoHide();
			}
		}  else if("SwitchBtn".Equals(btnname)){
			// Allows at most one switch per second, and none after game over.
			if(Time.time-switchWeaponTime>1 && Player.isGameOver == false){
				switchWeaponTime = Time.time;
			} else{ 
				return;
			}
			SquatBtn.SetActive(false);
			StandBtn.SetActive(true);
			// Indices 9–10 switch to 12 and 0–8 switch to DangQianJuJiQiang. Every other index, 12
			// included, switches to DangQianJiQiang.
			if(Data.ShiYongQiang <= 10 && Data.ShiYongQiang>=9){
				Messenger<int>.Broadcast("switchWeapon", 12);
			} else if(Data.ShiYongQiang >= 0 && Data.ShiYongQiang <= 8){
			 	Messenger<int>.Broadcast("switchWeapon", Data.DangQianJuJiQiang);
			} else if(Data.ShiYongQiang == 12){
				Messenger<int>.Broadcast("switchWeapon", Data.DangQianJiQiang);
		    } else {
			 	Messenger<int>.Broadcast("switchWeapon", Data.DangQianJiQiang);
			}
			UpdateGameInData();
		}  else if("ClipBtn".Equals(btnname)){
			// Buys up to 5 at the current weapon's ZidanJiage price and adds them to its
			// DanHeShangXian.
			int count = ClickBuy(5,Data.ZidanJiage[Data.ShiYongQiang]);
			if(count!=0){
				Data.BaoCunZiDanJia(Data.ShiYongQiang,Data.DanHeShangXian[Data.ShiYongQiang]+count);
				UpdateGameInData();
			}
		}  else if("MedicalBtn".Equals(btnname)){
			if(Data.YaoXiangShu>0){
				// A medkit heals 40, capped at 100, so 75 becomes 100 and still uses one kit. At
				// full life nothing is used and the labels are not refreshed.
				if(Player.CurLifeValue>=100){
					return;
				}
				AudioManager.instance.DrinkMedkitSound();
				Player.CurLifeValue+=40;
				if(Player.CurLifeValue>100){
					Player.CurLifeValue = 100;
				}
				// The count is decremented in place and then passed to BaoCunYaoXiang.
				Data.BaoCunYaoXiang(Data.YaoXiangShu=Data.YaoXiangShu-1);
		    } else {
				int count = ClickBuy(5,Data.YaoXiangJiage);
				if(count!=0){
					Data.BaoCunYaoXiang(Data.YaoXiangShu+count);
				}
			}
			UpdateGameInData();
		}   else if("GrenadeBtn".Equals(btnname)){
			// The first press selects the grenade (index 11). Pressing while it is selected buys
			// one.
			if (Data.ShiYongQiang != 11)
			{
				Messenger<int>.Broadcast("switchWeapon", 11);
			}
			else
			{
				int count = ClickBuy(1, Data.ZidanJiage[11]);
				if (count != 0)
				{
					Data.BaoCunZiDanJia(11, Data.DanHeShangXian[11] + count);
					UpdateGameInData();
				}
			}
		}
	}
	
	
	public void UpdateGameInData(){
		if(Data.ShiYongQiang == 11){
			// For index 11 the clip label shows a fixed 0, and grenades use their own label.
			GunClipText.text = string.Empty+0;
		} else {
			GunClipText.text = string.Empty+Data.QiangZiDan[Data.ShiYongQiang]+"/"+Data.DanHeShangXian[Data.ShiYongQiang];
		}
		MedicalCountText.text = string.Empty+Data.YaoXiangShu;
		CoinCountText.text = string.Empty+Data.JinBiShu;
		BloodSlider.sliderValue = Player.CurLifeValue*0.01f;
		BloodVauleText.text = string.Empty+Player.CurLifeValue+"/100";
		// Multiplies DanHeShangXian by YiheZidanShu and adds QiangZiDan, so 2*3+1 shows 7.
		GrenadeCountText.text = string.Empty+(Data.DanHeShangXian[11]*Data.YiheZidanShu[11]+Data.QiangZiDan[11]);
		// Shows the remaining kills (RenWuJiShaShu minus JiShaShu) over RenWuJiShaShu.
		KillCountText.text = string.Empty+(Data.RenWuJiShaShu - Data.JiShaShu)+"/"+Data.RenWuJiShaShu;
	}
	
	public void ShowPlayUI (bool bShow){
		
		if(bShow){
		Data.BaoCunLingMinDu(Data.LingMinDu);
    	Data.BaoCunDiRenZhiLi(Data.DiRenZhiLi);
			
			Data.YouxiZhuangTai = Data.GState.GAME_PLAY;
			GameInUI.SetActive(true);
			SquatBtn.SetActive(false);
			StandBtn.SetActive(true);
			
			if(Data.MoShi == Data.Mode.Custom){
				TimeText.transform.parent.gameObject.SetActive(false);
			} else {
				TimeText.transform.parent.gameObject.SetActive(true);
				StartShowTime();
			}
			
			// While descCount is below 1, the count is incremented and saved and the tutorial
			// shows for 5 seconds.
			if(Data.descCount<1){				
				Data.saveDescCount(Data.descCount+1);
				// 第一次进入游戏 
				SimpleTutorial.SetActive(true);
				Invoke ("HideSimpleTutorial",5);
			} else {
		       SimpleTutorial.SetActive(false);
			}
			
		}  else {
			GameInUI.SetActive(false);
		}
	}
	
	public void DoCameraFovS(){
		// Slider changes smaller than 0.05 from the last applied value are ignored.
		if(Mathf.Abs(startCameraFovV - CameraFovSlider.sliderValue) >= 0.05f){
		// Uses a span of 37 above ZuiXiaoShiJiao, so slider 0.5 gives ZuiXiaoShiJiao + 18.5.
		Data.ShiJiao = CameraFovSlider.sliderValue*37+Data.ZuiXiaoShiJiao;
		startCameraFovV = CameraFovSlider.sliderValue;
			Camera.mainCamera.fov = Data.ShiJiao;
		}
	}
	
	/// <summary>
	/// Buys count if affordable, otherwise as many as the coins allow by integer division,
	/// otherwise none. For example, 120 coins at price 50 with count 5 buys 2 and spends 100.
	/// </summary>
	public int ClickBuy (int count,int price){
		if(Data.JinBiShu>=count*price){
			Data.BaoCunJinbiShu(Data.JinBiShu-count*price);
			Messenger<string>.Broadcast("showKillEnemyMsg","+"+count+"/-"+(count*price)+" coins");
			return count;
		}  
		int tempBuyCount = Data.JinBiShu/price;
		if(tempBuyCount>0){
			Data.BaoCunJinbiShu(Data.JinBiShu-tempBuyCount*price);
			Messenger<string>.Broadcast("showKillEnemyMsg","+"+tempBuyCount+"/-"+(tempBuyCount*price)+" coins");
			return tempBuyCount;
		}
		Messenger<string>.Broadcast("showMsg","There is not enough coins.Price:"+price);
		return 0;
	}
// 新手简要		

	public void HideSimpleTutorial()
	{
			SimpleTutorial.SetActive (false);
	}
	
	public void StartShowTime()
	{
		playGameTime = Time.time;
			// Stopping by name first keeps only one timer coroutine writing the label.
			StopCoroutine("ShowGameTime");
			StartCoroutine("ShowGameTime");
	}
	 
	IEnumerator ShowGameTime()
	{
		int time = 0;
		while (true) {
			time = (int)(Time.time-playGameTime);
			// Shows mm:ss, so 125 s reads 02:05.
			TimeText.text = string.Format("{0:00}:{1:00}", time/60, time%60);
			yield return null;
		}
	}
	
}
