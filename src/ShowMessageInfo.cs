/*
 * Shows the text of each "showMsg" message in a label for 3 seconds, then clears and hides it. A
 * new message replaces the text and restarts the timer.
 */
using UnityEngine;

public class ShowMessageInfo : MonoBehaviour {

	public UILabel MessageText;
	
	private string textString;
	private bool isShowInfo;
	private float startTime;
	private float showDuration = 3;
	
	void Awake(){
		Messenger<string>.AddListener("showMsg",ShowInfo);
	}
	
	// Update is called once per frame
	void Update () {
		ShowInfoLogic();
	}
	
	public void ShowInfo(string msg){
		textString = msg;
		isShowInfo = true;
		startTime = Time.time;
		MessageText.gameObject.SetActive(true);
	}
	
	public void ShowInfoLogic(){
		if(isShowInfo){
			// The text is rewritten every frame until the 3 seconds pass.
			if(Time.time - startTime > showDuration){
				isShowInfo = false;
				MessageText.text = string.Empty;
				MessageText.gameObject.SetActive(false);
			}else{
				MessageText.text = textString;
			}
		}
	}
	
}
