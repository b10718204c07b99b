using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows a speed-boost strip in stages and removes it later. Showing starts the particle systems
/// from index 3 down to 0, enables the collider after 1 s, and reveals three sprites 0.3 s apart.
/// It then starts Hiding, which waits 14 s, hides the sprites in order, fades the particle alpha
/// from 1 to 0 over 1 s, and destroys the object.
/// </summary>
public class speed_booster_trigger : MonoBehaviour {

	public ParticleSystem[] p_sys;
	public SpriteRenderer[] sprites;
	
	void Start () 
	{
		StartCoroutine (Showing());
	}

	IEnumerator Showing()
	{
		p_sys [3].Play ();
		yield return new WaitForSeconds (1f);
		GetComponent <Collider2D> ().enabled = true;
		p_sys [2].Play ();
		yield return new WaitForSeconds (0.2f);
		p_sys [1].Play ();
		yield return new WaitForSeconds (0.2f);
		p_sys [0].Play ();
		sprites[0].enabled = true;
		yield return new WaitForSeconds (0.3f);
		sprites[1].enabled = true;
		yield return new WaitForSeconds (0.3f);
		sprites[2].enabled = true;
		StartCoroutine ("Hiding", 14);
	}

	IEnumerator Hiding(float time)
	{
		yield return new WaitForSeconds (time);
		sprites[0].enabled = false;
		yield return new WaitForSeconds (0.3f);
		sprites[1].enabled = false;
		yield return new WaitForSeconds (0.3f);
		sprites[2].enabled = false;
		iTween.ValueTo (gameObject, iTween.Hash ("from",1, "to",0, "time",1, "onupdate","fade", "easetype", iTween.EaseType.linear));
		Destroy (gameObject, 1f);
	}

	void fade(float var)
	{
		p_sys [0].startColor = new Color (p_sys [0].startColor.r, p_sys [0].startColor.g, p_sys [0].startColor.b, var);
		p_sys [1].startColor = new Color (p_sys [1].startColor.r, p_sys [1].startColor.g, p_sys [1].startColor.b, var);
		p_sys [2].startColor = new Color (p_sys [2].startColor.r, p_sys [2].startColor.g, p_sys [2].startColor.b, var);
		p_sys [3].startColor = new Color (p_sys [3].startColor.r, p_sys [3].startColor.g, p_sys [3].startColor.b, var);
	}

	void OnTriggerEnter2D (Collider2D col)
	{
		// Only layer-10 objects above the strip are boosted.
		if (col.transform.position.y > transform.position.y && col.gameObject.layer == 10) {
			Elemental el = col.GetComponent <Elemental> ();
			// The speed is set to 1 and then goes through the sign check, so a boosted element
			// always ends at 2.
			el.move_speed = 1f;
			if (el.move_speed < 0f) {
				el.move_speed = -1f * el.move_speed * 2f;
			} else if (el.move_speed > 0) {
				el.move_speed = el.move_speed * 2f;
			}
			el.move = true;
		}
	}

	void OnDestroy()
	{
		StopCoroutine ("Hiding");
	}
}
