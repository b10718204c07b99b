/*
 * Snaps the mover's four elements to the mover's own world y over 0.2 s when the object starts.
 */
using UnityEngine;

public class auto_checker : MonoBehaviour {

	Mover mov;

	void Start ()
	{
		mov = Game_Manager.mover;
		for (int i = 0; i < 4; i++) {
			iTween.MoveTo (mov.elem_s[i].gameObject, iTween.Hash ("y", mov.transform.position.y, "islocal", false, "time", 0.2f));
		}
	}
	

	void Update () {
			
	}
}
