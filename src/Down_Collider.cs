/*
 * Ends the game when an "element"-tagged collider enters this trigger after the game is ready.
 */
using UnityEngine;

public class Down_Collider : MonoBehaviour {
	public Game_Manager g_manager;

	void OnTriggerEnter2D(Collider2D col) {
		if (Game_Manager.game_ready && col.CompareTag ("element")) {
			g_manager.Game_Over ();
		}
	}
}
