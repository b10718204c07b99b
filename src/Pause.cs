using UnityEngine;

public class Pause : MonoBehaviour {

	public static bool _pause;
	public GameObject pause_screen;

	void Update () {
		// Keeps the round's input, speed ramp and bonus timers stopped until the next tap resumes it.
		if (_pause) {
			Game_Manager.game_ready = false;
		}
	}

	public void _Pause () {
		_pause = !_pause;
		pause_screen.SetActive (_pause);

		if (_pause) {
			Game_Manager.game_ready = false;
			if (PlayerPrefs.GetInt ("ads") == 1) {
				GameObject.Find ("Main Camera").GetComponent<Menu> ().CHECK_Pause_ADS ();
			}
		} else {
			Game_Manager.game_ready = !Game_Manager.game_over;
			enabled = false;
		}
	}
}
