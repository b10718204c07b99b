/*
 * Shows a plasm bubble that rides above a randomly chosen visible element of the mover and pays
 * out when tapped. Start picks the element, subscribes Leave to the mover's On_Mover_Down event,
 * and starts Check. Update keeps the bubble 0.5 units above its element until Use or Leave clears
 * mov. Both exits unsubscribe, play an animation, fade the particles through fade, and destroy the
 * object 1.5 s later.
 */
using UnityEngine;
using System.Collections;

public class Bonus_Plasm : MonoBehaviour {
	
	public AudioSource audio;
	public ParticleSystem psys;
	public Animation anim;
	public int increment_value = 1;
	Mover mov;
	int r;
	Vector3 v = Vector3.zero;

	void Start () 
	{
		mov = Game_Manager.mover;
		r = Random.Range (0, 4);
		// Draws again until it hits a visible element among indices 0 to 3.
		while (!mov.elem_s [r].is_visible) {
			r = Random.Range (0, 4);
		}
		v = new Vector3 (mov.elem_s [r].transform.position.x, mov.elem_s [r].transform.position.y + 0.5f, 0f);
		transform.position = v;
		// Must be unsubscribed in Use and Leave, otherwise Leave would run on a bubble that is already
		// being destroyed.
		mov.On_Mover_Down += Leave;
		StartCoroutine ("Check");
	}

	void Update ()
	{
		if (mov != null) {
			v = new Vector3 (mov.elem_s [r].transform.position.x, mov.elem_s [r].transform.position.y + 0.5f, 0f);
			transform.position = v;
		}
	}

	public void Use()
	{
		if (Menu.sounds) {
			audio.Play ();
		}
		Game_Manager.mover.On_Mover_Down -= Leave;
		StopCoroutine ("Check");
		// As in Bonus_Item.Use: a second touch during the delayed destroy must not pay again.
		GetComponent<Collider2D> ().enabled = false;
		mov = null;
		transform.parent = null;
		anim.Play ("bonus_plasm_boom");
		// Drives fade from 5 down to 0 over 0.5 s. That value is the emission rate and, divided by
		// 5, the alpha.
		iTween.ValueTo (gameObject, iTween.Hash ("from", 5f, "to", 0, "time", 0.5f, "onupdate", "fade"));
		Destroy (gameObject, 1.5f);
	}

	public void Leave()
	{
		Game_Manager.mover.On_Mover_Down -= Leave;
		StopCoroutine ("Check");
		mov = null;
		transform.parent = null;
		anim.Play ("bonus_plasm_leave");
		iTween.ValueTo (gameObject, iTween.Hash ("from", 5f, "to", 0, "time", 0.5f, "onupdate", "fade"));
		Destroy (gameObject, 1.5f);
	}

	void fade(float var)
	{
		psys.playbackSpeed = 3f;
		psys.emissionRate = var;
		psys.startColor = new Color (1f, 1f, 1f, var/5f);
	}

	/// <summary>
	/// If mov has been cleared 1.5 s after Start, the bubble leaves on its own.
	/// </summary>
	IEnumerator Check()
	{
		yield return new WaitForSeconds (1.5f);
		if (mov == null) {
			Leave ();
		}
	}

	void OnDestroy()
	{
		StopCoroutine ("Check");
	}
}
