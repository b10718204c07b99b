/*
 * Spawns and collects the bonus pickups and obstacle zones, and runs the timed music effect. Each
 * frame, Update turns a press and release on the same collider in the bonus physics layer into a
 * pickup, and, while the game is ready, advances four timers whose expiry raises a ready flag or
 * starts the music coroutine. The Generate_* methods spawn the objects and clear their flag. Clear
 * resets the timers and flags, destroys the spawned objects and stops both named coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bonus_Manager : MonoBehaviour 
{

	public Game_Manager g_manager;
	public GameObject bonus_prefab;
	public GameObject plasm_prefab;
	public GameObject sprint_prefab;
	public GameObject teleport_prefab;
	public bool ready_to_generate_bonus = false;
	public bool ready_to_generate_plasm = false;
	public bool ready_to_generate_obstacle = false;
	/// <summary>
	/// Collider hit by the last press; a release only counts when it hits this same collider.
	/// </summary>
	Collider2D current_col = null;

	LayerMask lm_bonus;
	/// <summary>
	/// Seconds until the next bonus; the first wait is 10 s and each later one is 30 to 39 s,
	/// because the integer Random.Range excludes its upper bound.
	/// </summary>
	float rnd_time_bonuses = 10f;
	float rnd_time_plasmas = 20f;
	float rnd_time_obstacles = 25f;
	float rnd_time_music = 60f;
	float _timer_bonuses = 0;
	float _timer_plasmas = 0;
	float _timer_obstacles = 0;
	float _timer_music = 0;
	/// <summary>
	/// Bonus now on screen. While it is set, the bonus timer still counts up but raises no new
	/// bonus.
	/// </summary>
	Bonus_Item current_Item = null;
		
	void Start ()
	{
		// Physics layer 13 as a bit mask, so only colliders on that layer can be picked.
		lm_bonus = 1 << 13;
		_timer_bonuses = 0;
		_timer_plasmas = 0;
		_timer_obstacles = 0;
		_timer_music = 0;
	}
	
	void Update () 
	{
		Vector3 wp = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		Vector2 touchPos = new Vector2 (wp.x, wp.y);

		if (Input.GetMouseButtonDown (0)) 
		{
			Collider2D col = Physics2D.OverlapPoint (touchPos, lm_bonus);

			if (col != null) {
				current_col = col;
			}
		}

		if (Input.GetMouseButtonUp (0)) 
		{
			Collider2D col = Physics2D.OverlapPoint (touchPos, lm_bonus);

			if (col != null && current_col == col) 
			{
				// Picks by GameObject name, so plasm bubbles only match because Generate_Plasm
				// renames them "Bubble_Plasm".
				switch (current_col.name) {
				
				case "bonus":
					current_col.GetComponent <Bonus_Item> ().Use ();
					// Restarts the bonus wait from the moment of pickup, and clearing current_Item
					// lets the timer raise the flag again.
					_timer_bonuses = 0;
					current_Item = null;
					break;
				
				case "Bubble_Plasm":
					current_col.GetComponent <Bonus_Plasm> ().Use ();
					g_manager.Give_Plasm (3);
					break;
				}
			}
		}

		if (Game_Manager.game_ready) {
			_timer_bonuses += Time.deltaTime;
			_timer_plasmas += Time.deltaTime;
			_timer_obstacles += Time.deltaTime;
			_timer_music += Time.deltaTime;

			// The flags are only raised here. The Generate_* methods are what lower them, after
			// they spawn.
			if (current_Item == null && _timer_bonuses >= rnd_time_bonuses) {
				rnd_time_bonuses = Random.Range (30, 40);
				_timer_bonuses = 0;
				ready_to_generate_bonus = true;
			}
				
			if (_timer_plasmas >= rnd_time_plasmas) {
				rnd_time_plasmas = Random.Range (30, 50);
				_timer_plasmas = 0;
				ready_to_generate_plasm = true;
			}
				
			if (_timer_obstacles >= rnd_time_obstacles)  {
				rnd_time_obstacles = Random.Range ( 35, 45 );
				_timer_obstacles = 0;
				ready_to_generate_obstacle = true;
			}

			// The first music effect starts after 60 s of ready play. Later ones come every 90 s,
			// and each lasts 30 s in Generate_Audio.
			if (_timer_music >= rnd_time_music)  {
				StartCoroutine ("Generate_Audio");
				_timer_music = 0;
				rnd_time_music = 90f;
			}
		}

	}

	public void Generate_Bonus(float t)
	{
		// Started by name so that Clear can stop it with StopCoroutine("_Start") before the
		// delayed bonus appears.
		StartCoroutine ("_Start", t);
		ready_to_generate_bonus = false;
	}

	IEnumerator _Start(float t)
	{
		yield return new WaitForSeconds (t);

		GameObject go = Instantiate (bonus_prefab);
		current_Item = go.GetComponent <Bonus_Item> ();
	}

	public void Generate_Plasm()
	{
		GameObject go = Instantiate (plasm_prefab);
		go.transform.parent = transform;
		go.name = "Bubble_Plasm";
		ready_to_generate_plasm = false;
	}

	public void Generate_Obstacle()
	{
		// Five zeros and three ones, so a sprint comes 5 times in 8 and a teleport 3 times in 8.
		int[] arr = {0,0,1,0,0,1,0,1}; 	

		int r = arr[Random.Range(0,arr.Length)];

		switch (r){
		
		case 0:
			Generate_Sprint ();
			break;
		
		case 1:
			Generate_Teleport ();
			break;

		}
	
	}

	void Generate_Sprint()
	{
		float[] x_pos = {-2.78f, -0.93f, 0.93f, 2.79f }; 
		float[] y_pos = { 0f, 0.4f, 0.7f, 1.2f };
		// Takes one of four lane x positions and one of four heights, each picked on its own, so
		// there are 16 possible spots.
		GameObject go = Instantiate (sprint_prefab, new Vector3 (x_pos[Random.Range(0, 4)], y_pos[Random.Range(0, 4)], 0f), Quaternion.identity) as GameObject;
		go.transform.parent = transform;
		ready_to_generate_obstacle = false;
	}

	void Generate_Teleport ()
	{
		GameObject go = Instantiate (teleport_prefab);
		go.transform.parent = transform;
		ready_to_generate_obstacle = false;
	}

	IEnumerator Generate_Audio()
	{
		Music_Effect.is_music = true;
		yield return new WaitForSeconds (30f);
		Music_Effect.is_music = false;
	}

	public void Visible_Bonus(bool vis)
	{
		if (current_Item != null) {
			current_Item.gameObject.SetActive (vis);
		}
	}

	/// <summary>
	/// When remove_item is false the bonus item survives. It is not parented here, so the child
	/// loop leaves it alone.
	/// </summary>
	public void Clear(bool remove_item = true)
	{
		if (remove_item) {
			if (current_Item != null) {
				Destroy (current_Item.gameObject);
			}
			current_Item = null;
		}
	
		// Plasm bubbles, sprints and teleports are parented to this object, so this removes all of
		// them.
		foreach (Transform child in this.transform)
		{
			Destroy (child.gameObject);
		}
		_timer_bonuses = 0f;
		_timer_plasmas = 0f;
		_timer_obstacles = 0f;
		ready_to_generate_bonus = false;
		ready_to_generate_plasm = false;
		ready_to_generate_obstacle = false;

		// Puts the music back to its first 60 s delay and switches off an effect that is already
		// running.
		rnd_time_music = 60f;
		_timer_music = 0f;
		Music_Effect.is_music = false;
		StopCoroutine ("Generate_Audio");
		StopCoroutine ("_Start");
	}
}
