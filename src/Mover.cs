/*
 * Drives one falling group of four elements. Awake parks it at height 9 and fills three four-entry
 * height tables. Each frame, Update moves it downward unless the game is paused or `move` is
 * cleared. Activate_Trail is a coroutine that raises On_Mover_Down, shrinks and lights the
 * elements, and speeds the fall. It then releases the elements, asks Game_Manager for a new wave,
 * and destroys this object. Anim_Elem bobs Cont_a and Cont_b against each other and restarts
 * itself until OnDestroy stops it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mover : MonoBehaviour
{
	#region delegates
	public delegate void Mover_Event ();
	public event Mover_Event On_Mover_Down;
	public event Mover_Event On_Mover_Create;
	#endregion

	#region Variables
	Game_Manager g_manager;
	public Transform[] pos_s;

	public float[] vertical_pos_s;
	public float[] crazy_vertical_pos_s;
	public float[] symmetry_vertical_pos_s;

	public float additional_speed;
	public bool move;
	public Elemental[] elem_s;
	public Transform Cont_a;
	public Transform Cont_b;
	public int win_el_count;
	#endregion

	void Awake ()
	{
		g_manager = GameObject.Find ("Main Camera").GetComponent<Game_Manager> ();
		transform.position = new Vector3 (0, 9, 0);
		additional_speed = 1;
		move = true;
		win_el_count = 4;

		vertical_pos_s = new float[4];
		crazy_vertical_pos_s = new float[4];
		symmetry_vertical_pos_s = new float[4];

		vertical_pos_s [0] = -2;
		vertical_pos_s [1] = -1;
		vertical_pos_s [2] = 0;
		vertical_pos_s [3] = 1;

		symmetry_vertical_pos_s [0] = 0;
		symmetry_vertical_pos_s [1] = 2;
		symmetry_vertical_pos_s [2] = 2;
		symmetry_vertical_pos_s [3] = 0;

		crazy_vertical_pos_s [0] = 0;
		crazy_vertical_pos_s [1] = 2;
		crazy_vertical_pos_s [2] = 1;
		crazy_vertical_pos_s [3] = 4;

		// All four slots start null, and Activate_Trail reads every slot, so all four must be
		// assigned before it runs.
		elem_s = new Elemental[4];
	}

	void Start ()
	{
		if (On_Mover_Create != null)
			On_Mover_Create ();
	}


	void Update ()
	{
		// Per-frame step is deltaTime × speed × additional_speed; for example, speed 3 and
		// multiplier 1 at 60 fps gives 0.05 units.
		if (!Pause._pause && move)
			transform.Translate (Vector3.down * Time.deltaTime * (Game_Manager.speed * additional_speed));
	}

	public IEnumerator Activate_Trail ()
	{
		if (On_Mover_Down != null)
			On_Mover_Down ();

		for (int i = 0; i < 4; i++) {
			iTween.ScaleTo (elem_s [i].gameObject, iTween.Hash ("scale", new Vector3 (elem_s [i].falling_scale, elem_s [i].falling_scale, 1), "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeInExpo));


			if (elem_s [i].is_visible && elem_s [i].Glow != null) {
				elem_s [i].Glow.enabled = true;
				elem_s [i].Glow.color = new Color (elem_s [i].elem_color.r, elem_s [i].elem_color.g, elem_s [i].elem_color.b, 0.05f);
				elem_s [i].move = false;
			}
		}

		yield return new WaitForSeconds (0.4f);
		// The boost is capped by a sum check: with speed 5, 20 + 5 = 25 exceeds 23, so the
		// multiplier becomes 17.
		additional_speed = 20;
		if (additional_speed + Game_Manager.speed > 23)
			additional_speed = 17;

		for (int i = 0; i < 4; i++) {
			elem_s [i].Active_After_Effect ();
			if (elem_s [i].Glow != null)
				elem_s [i].Glow.color = new Color (elem_s [i].elem_color.r, elem_s [i].elem_color.g, elem_s [i].elem_color.b, 0.4f);
		}


		if (Menu.sounds)
			GetComponent<AudioSource> ().Play ();
		
		yield return new WaitForSeconds (0.4f);
		// Unparenting keeps the elements alive when this object is destroyed a second later.
		for (int i = 0; i < 4; i++)
			elem_s [i].transform.parent = null;
		g_manager.Create_Wave ();
		g_manager.smoke.Play ();
		g_manager.After_New_Wave_Event ();
		yield return new WaitForSeconds (1);
		Destroy (gameObject);
	}

	public IEnumerator Anim_Elem ()
	{

		iTween.MoveTo (Cont_a.gameObject, iTween.Hash ("y", 0.6f, "islocal", true, "time", 1.3f, "easetype", iTween.EaseType.easeInOutSine));
		iTween.MoveTo (Cont_b.gameObject, iTween.Hash ("y", -0.6f, "islocal", true, "time", 1.3f, "easetype", iTween.EaseType.easeInOutSine));

		yield return new WaitForSeconds (1.3f);
		iTween.MoveTo (Cont_b.gameObject, iTween.Hash ("y", 0.6f, "islocal", true, "time", 1.3f, "easetype", iTween.EaseType.easeInOutSine));
		iTween.MoveTo (Cont_a.gameObject, iTween.Hash ("y", -0.6f, "islocal", true, "time", 1.3f, "easetype", iTween.EaseType.easeInOutSine));
		yield return new WaitForSeconds (1.3f);
		// Restarting by string name gives a 2.6-second loop that OnDestroy's
		// StopCoroutine("Anim_Elem") can end.
		StartCoroutine ("Anim_Elem");
	}


	void OnDestroy ()
	{
		StopCoroutine ("Anim_Elem");
		// Empty lambdas replace the handlers, so earlier subscribers are no longer called.
		On_Mover_Create = () => {
		};
		On_Mover_Down = () => {
		};
	}
}
