// Stand-in for the NGUI widgets that the game's scripts use: a label's text, a slider's value and a
// sprite's colour. Nothing is drawn; the host sends NGUI's events.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UISlider : MonoBehaviour {
	public float sliderValue;
}

public class UISprite : MonoBehaviour {
	public Color color = Color.white;
}
