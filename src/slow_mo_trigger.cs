using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the slow-motion bonus for about 11 s. Start plays the effect and turns on low-pass filters
/// on both music sources. The first element to enter the trigger hands the mover's speed to the
/// elements themselves, and each element that enters is slowed to a third. Free then restores the
/// mover and destroys the object, and OnDestroy turns the filters off.
/// </summary>
public class slow_mo_trigger : MonoBehaviour {

	float last_speed;
	public Animation anim;
	public ParticleSystem psys;
	Mover mov = null;
	AudioLowPassFilter low_pass_a;
	AudioLowPassFilter low_pass_b;

	void Start ()
	{
		anim.Play ("bonus_slow2");
		psys.Play ();
		psys.playbackSpeed = 5;
		StartCoroutine ("Free", 10f);
		low_pass_a = GameObject.Find ("Music_a").GetComponent <AudioLowPassFilter> ();
		low_pass_b = GameObject.Find ("Music_b").GetComponent <AudioLowPassFilter> ();
		low_pass_a.enabled = true;
		low_pass_b.enabled = true;
	}
	

	void Update () 
	{
		
	}

	void OnTriggerEnter2D (Collider2D col)
	{
		if (col.gameObject.layer == 10) {
			if (mov == null) {
				Set_Mover_Action ();
			}
			Elemental el = col.GetComponent <Elemental> ();
			// For example, a saved speed of 6 leaves an element that enters at 2.
			el.move_speed = el.move_speed / 3f;
		}
	}

	IEnumerator Free(float t)
	{
		yield return new WaitForSeconds (t);
		anim.Play ("bonus_slow3");
		yield return new WaitForSeconds (1f);
		if (mov != null) {
			mov.elem_s [0].move = false;
			mov.elem_s [1].move = false;
			mov.elem_s [2].move = false;
			mov.elem_s [3].move = false;
			// A speed of 20 is left as it is. Any other speed is set back to the value saved
			// before the slowdown.
			if (mov.additional_speed != 20f) {
				mov.additional_speed = last_speed;
			}
		}
		yield return new WaitForSeconds (0.2f);
		Destroy (gameObject);
	}

	public void Set_Mover_Action()
	{
		mov = Game_Manager.mover;
		// Saves the shared speed, stops it, and starts each element moving on its own at that
		// saved speed.
		last_speed = mov.additional_speed;
		mov.additional_speed = 0;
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
		low_pass_a.enabled = false;
		low_pass_b.enabled = false;
		StopCoroutine ("Free");
	}
}
