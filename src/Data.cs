/*
 * Keeps the game's state in static fields that every script reads and writes directly. The saved
 * fields take their start values from PlayerPrefs when the initialisers run. Each BaoCun method,
 * and saveDescCount, sets a field and writes the same value under its key.
 */
using UnityEngine;

/// <summary>
/// The game's data: state, mode, weapons and ammo, coins, medkits, settings and counters. The saved
/// values load from PlayerPrefs and are stored again by the BaoCun calls.
/// </summary>
public class Data {
	
	public enum GState { GAME_READY, GAME_PLAY, GAME_PAUSE, GAME_EXIT }
	public enum Mode { Normal, Custom }
	
	public static GState YouxiZhuangTai = GState.GAME_READY;
	public static Mode MoShi = Mode.Normal;
	
	//使用的枪: 0-8 步枪, 9-10 狙击枪, 11 手雷, 12 手枪
	public static int ShiYongQiang = 0;
	public static int DangQianJiQiang = 0;
	public static int DangQianJuJiQiang = 9;
	
	/// <summary>
	/// The per-weapon arrays all have 13 entries, indexed by ShiYongQiang. Initialisers run in
	/// textual order, so QiangZiDan and LoadDanHe find YiheZidanShu already set.
	/// </summary>
	public static int[] YiheZidanShu = {30,30,30,30,30,30,30,30,30,5,5,1,12};
	public static int[] QiangZiDan = (int[])YiheZidanShu.Clone();
	public static int[] DanHeShangXian = LoadDanHe();
	public static int[] ZidanJiage = {20,20,20,20,20,20,20,20,20,30,30,50,10};
	
	public static int JinBiShu = PlayerPrefs.GetInt("JinBiShu",100);
	public static int YaoXiangShu = PlayerPrefs.GetInt("YaoXiangShu",2);
	public static int YaoXiangJiage = 20;
	
	public static float ZuiXiaoShiJiao = 10;
	/// <summary>
	/// 47, the minimum plus 37.
	/// </summary>
	public static float ZuiDaShiJiao = ZuiXiaoShiJiao+37;
	public static float ShiJiao = ZuiXiaoShiJiao;
	
	public static float FangYuLv = 1;
	
	public static int SheJiShu;
	public static int SheZhongShu;
	public static int HeadShotCount;
	public static int RenWuJiShaShu = 10;
	public static int JiShaShu = RenWuJiShaShu;
	
	public static int CurMapIndex = 1;
	public static bool ShenyinKai = true;
	public static float LingMinDu = PlayerPrefs.GetFloat("LingMinDu",0.5f);
	public static float DiRenZhiLi = PlayerPrefs.GetFloat("DiRenZhiLi",1);
	public static int descCount = PlayerPrefs.GetInt("descCount",0);
	
	static int[] LoadDanHe(){
		int[] danHe = new int[YiheZidanShu.Length];
		for(int i = 0; i < danHe.Length; i++)
			danHe[i] = PlayerPrefs.GetInt("DanHeShangXian"+i,3);
		return danHe;
	}
	
	public static void BaoCunZiDanJia(int qiang,int shu){
		// qiang must be 0 to 12; outside that range the array write throws and nothing is saved.
		DanHeShangXian[qiang] = shu;
		PlayerPrefs.SetInt("DanHeShangXian"+qiang,shu);
	}
	
	public static void BaoCunYaoXiang(int shu){
		YaoXiangShu = shu;
		PlayerPrefs.SetInt("YaoXiangShu",shu);
	}
	
	public static void BaoCunJinbiShu(int shu){
		JinBiShu = shu;
		PlayerPrefs.SetInt("JinBiShu",shu);
	}
	
	public static void BaoCunLingMinDu(float v){
		LingMinDu = v;
		PlayerPrefs.SetFloat("LingMinDu",v);
	}
	
	public static void BaoCunDiRenZhiLi(float v){
		DiRenZhiLi = v;
		PlayerPrefs.SetFloat("DiRenZhiLi",v);
	}
	
	public static void saveDescCount(int count){
		descCount = count;
		PlayerPrefs.SetInt("descCount",count);
	}
}
