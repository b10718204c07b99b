using UnityEngine;
using UnityEngine.UI;

public class Level_Unlock_Pop_Up : MonoBehaviour {

	// The pack button that opens this stage. It blinks while the pop-up is up.
	public Image _image_to_animate;
	public float life_time = 3f;

	void Start () {
		iTween.ValueTo (gameObject, iTween.Hash ("from", 0f, "to", 6f, "time", life_time, "onupdate", "Blink", "easetype", iTween.EaseType.linear));
		Destroy (gameObject, life_time);
	}

	void Blink (float var) {
		Color c = _image_to_animate.color;
		_image_to_animate.color = new Color (c.r, c.g, c.b, var % 1f < 0.5f ? 1f : 0.3f);
	}
}
