/*
 * Shows an exit panel by saving Data.YouxiZhuangTai and switching it to GAME_EXIT; Cancel restores
 * the saved state and hides it, and Exit quits.
 */
using UnityEngine;

public class UIGameExit : MonoBehaviour {
	
	public GameObject exitUIObj;
	
	Data.GState preState;

	public static UIGameExit instance;

    void Start()
    {
        instance = this;
        exitUIObj.SetActive(false);
    }

	public void ShowGameExit(bool bShow){
		
		if(bShow)
		{
			// Saved so that hiding the panel restores it.
			preState = Data.YouxiZhuangTai;
			Data.YouxiZhuangTai = Data.GState.GAME_EXIT;
			
			exitUIObj.SetActive(true);
		}
		else
		{
			Data.YouxiZhuangTai = preState;
			exitUIObj.SetActive(false);
		}
	}
	
	public void ExitUIBtnClick(string btnStr){
		
		switch(btnStr){
			case "Cancel":
				ShowGameExit(false);
				break;
			case "Exit":
				Application.Quit();
				break;
		}
	}
	
}
