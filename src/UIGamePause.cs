/*
 * Shows and hides the pause panel: showing sets the state to paused, and resuming puts back the
 * state remembered at show.
 */
using UnityEngine;

public class UIGamePause : MonoBehaviour {
	
	public GameObject pauseUIObj;
	
	Data.GState preState;
	
	public static UIGamePause instance;
	
	void Start () {
		instance = this;
		pauseUIObj.SetActive(false);
	}
	
	public void ShowPauseUI(bool bShow){
		if(bShow){
			// Remember the prior state so resuming restores it.
			preState = Data.YouxiZhuangTai;
			Data.YouxiZhuangTai = Data.GState.GAME_PAUSE;
			pauseUIObj.SetActive(true);
		}else{
			// Without an earlier show, preState holds its default, GAME_READY.
			Data.YouxiZhuangTai = preState;
			pauseUIObj.SetActive(false);
		}
	}
}
