using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the teleport zone for about 16 s: it plays its animation and particles, sets the mover's
/// shared speed to 0.8, and hides the element particles and trails. Start destroys the zone at once
/// when the saved "current_meteor" value is 3, 4 or 5.
/// </summary>
public class teleport_zone : MonoBehaviour {

	public ParticleSystem p_sys_1;
	public ParticleSystem p_sys_2;
	public Animation anim;
	public GameObject mask;

	Mover mov;

	void Start () 
	{
		anim.Play ("bonus_teleport");
		p_sys_1.Play ();
		p_sys_2.Play ();
		Set_Mover_Action ();
		StartCoroutine ("Hiding", 14);

		if (PlayerPrefs.GetInt ("current_meteor") == 3 || PlayerPrefs.GetInt ("current_meteor") == 4 || PlayerPrefs.GetInt ("current_meteor") == 5) {
			Destroy (gameObject);
		}
	}

	void Update () 
	{
		// Applies the mover changes again if mov is still empty.
		if (mov == null) {
			Set_Mover_Action ();
		}
	}

	IEnumerator Hiding(float t)
	{
		yield return new WaitForSeconds (t);
		anim.Play ("bonus_teleport2");
		// Fades the emission rate of both particle systems from 2 to 0 over 0.4 s. The object is
		// destroyed 2 s after the fade starts.
		iTween.ValueTo (gameObject, iTween.Hash ("from",2, "to",0, "time",0.4f, "onupdate","fade"));
		Destroy (gameObject, 2f);
	}

	void fade (float var)
	{
		p_sys_1.emissionRate = var;
		p_sys_2.emissionRate = var;
	}

	public void Set_Mover_Action()
	{
		mov = Game_Manager.mover;

		mov.additional_speed = 0.8f;

		foreach (Elemental el in mov.elem_s) {
		
			if (el.particle != null) {	
				// A start colour with zero alpha hides any particles this element emits from now
				// on.
				el.particle.startColor = new Color (0,0,0,0);
			}
			if (el.trail != null) {
				el.trail.GetComponent <Renderer> ().sortingLayerName = "l1";
				el.trail.GetComponent <Renderer> ().sortingOrder = -1;
			}
		
		}
	}

	void OnDestroy()
	{
		StopCoroutine ("Hiding");
	}
}
