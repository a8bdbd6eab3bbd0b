using UnityEngine;

/// <summary>
/// The fire button: the player fires while it is held.
/// </summary>
public class FireButton : MonoBehaviour {
	
	//NGUI的按下和松开
	void OnPress(bool isPressed){
		Player.isPressedFire = isPressed;
	}
}
