using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the wave bonus for about 3 s. Start cuts the mover's shared speed to a fifth and sets each
/// element moving at the old speed. An element that enters the trigger has its speed changed, and
/// Free restores the mover and destroys the parent object.
/// </summary>
public class wave_trigger : MonoBehaviour {
		
	float last_speed;
	Mover mov = null;
	public AudioSource _audio;

	void Start () 
	{
		Set_Mover_Action ();
		StartCoroutine ("Free", 2f);
		if (Menu.sounds) {
			_audio.Play ();
		}
	}
	

	void OnTriggerEnter2D (Collider2D col)
	{
		if (col.gameObject.layer == 10) {
			Elemental el = col.GetComponent <Elemental> ();
			// Flips the sign and inverts the size, so a speed of 4 becomes -0.6 and 1.2 becomes
			// -2.
			el.move_speed = - 2.4f / el.move_speed;
		}
	}

	IEnumerator Free(float t)
	{
		yield return new WaitForSeconds (t);
		mov.elem_s[0].move = false;
		mov.elem_s[1].move = false;
		mov.elem_s[2].move = false;
		mov.elem_s[3].move = false;
		// As in slow_mo_trigger, a speed of 20 is kept, and any other speed goes back to the saved
		// one.
		if (mov.additional_speed != 20f) {
			mov.additional_speed = last_speed;
		}
		yield return new WaitForSeconds (1f);
		// Destroys the parent, which removes the whole wave and not only this trigger.
		Destroy (transform.parent.gameObject);
	}

	public void Set_Mover_Action()
	{
		mov = Game_Manager.mover;
		last_speed = mov.additional_speed;
		mov.additional_speed = mov.additional_speed / 5f;
		mov.elem_s[0].move = true;
		mov.elem_s[1].move = true;
		mov.elem_s[2].move = true;
		mov.elem_s[3].move = true;
		for (int i = 0; i < 4; i++) {
			mov.elem_s[i].move_speed = last_speed;
		}
	}

	void OnDestroy()
	{
		StopCoroutine ("Free");
	}
}
