using UnityEngine;

/// <summary>
/// The revive offer: after the rewarded video the player comes back, otherwise the game is over.
/// </summary>
public class ShowRevive : MonoBehaviour {
	
	public GameObject ReviveUIObj;
	
	//已复活次数
	public static int ReviveTimes;
	
	public void Show(){
		ReviveUIObj.SetActive(true);
	}
	
	public void ReviveVideoBack(bool b){
		ReviveUIObj.SetActive(false);
		if(b){
			ReviveTimes ++;
			Player.CurLifeValue = 100;
			Player.isGameOver = false;
			Messenger.Broadcast("updatePlayData");
		}else{
			Messenger<bool>.Broadcast("showGameOver",false);
		}
	}
}
