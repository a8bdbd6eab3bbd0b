// Stand-in for the engine's on-screen joystick: its position only; the touch that moves it is the host's.
using UnityEngine;

public class Joystick : MonoBehaviour {
	public Vector2 position;
}
