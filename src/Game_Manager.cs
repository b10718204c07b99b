/*
 * Runs the core loop of a four-column matching game, where the player drags matchers along the
 * bottom row to reorder them against each incoming wave of elements. Awake seeds PlayerPrefs
 * defaults on first launch and loads saved values, and Start shuffles the matchers into columns.
 * Update turns pointer down, drag and release into a swap through Change_Matchers, and raises
 * speed over time. Create_Wave builds each wave on a Mover from a pooled set of four elements,
 * using a layout mode from Level_Manager. Both it and every swap call Auto_Swipe, which starts the
 * mover's trail when enough visible columns match. Static fields such as score, speed, game_ready
 * and mover are shared with other scripts, and the state methods move play between running, game
 * over and menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.SocialPlatforms;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;


#region Game_Manager



public class Game_Manager : MonoBehaviour {
	/// <summary>
	/// Points in the current run; Game_Over and _Home copy it into last_score before zeroing it,
	/// and _Continue restores it from there.
	/// </summary>
	public static int score = 0;
	public static int best_score;
	public static int plasma;

	/// <summary>
	/// When true, Create_Wave and Auto_Swipe skip plasma, bonus and obstacle generation, and a loss
	/// goes through Game_Over_Chalenge.
	/// </summary>
	public static bool chalenge_mode;
	public static int chalenge_daily_best_score;

	public static float global_timer;

	[Header("                    __SCORE__     ")]
	public static int last_score;
	public static int next_score_count;
	public static int score_increment_by;
	public static int element_score; //element score per-one
	public static int diff_score;
	public static string _score_text;

	public static int plasm_spawn_count;


	/// <summary>
	/// speed_coeff is set to 0.015 in Awake; speed_init seeds speed in _Start, and Update adds
	/// speed_coeff every speed_up_time seconds while speed is below speed_max.
	/// </summary>
	public static float speed_coeff,speed_up_time,speed_max,speed_init;
	private float _timer;
	public Text score_text, shop_text,plasma_text,plasma_text_game_over, best_text_game_over,current_text_game_over, after_main_menu_plasm;
	public TextMesh pause_plasm;
	public GameObject plasma_1, plasma_2;
	public Transform plasma_start, plasma_finish;
	/// <summary>
	/// Counts calls to Plazma_Check since the last spawn; a spawn happens when it equals plasm_rnd.
	/// </summary>
	public int next_plasma_spawn;
	/// <summary>
	/// Spawn threshold for next_plasma_spawn: 3 after Start, then redrawn as 2 or 3 after each
	/// launched plasma lands.
	/// </summary>
	private int plasm_rnd;
	public SpriteRenderer temp_plasma_glow;
	/// <summary>
	/// Plasma deducted by _Continue; _Home and Replay set it back to 10.
	/// </summary>
	public int plasma_without_replay_count;
	[Header("                    __SPEED__     ")]
	public static float speed;
	private float first_speed;
	private float last_speed;

	/// <summary>
	/// Set to 256 in Start, a single bit, so every OverlapPoint query here sees colliders on one
	/// layer only.
	/// </summary>
	private LayerMask lm_inter;



	/// <summary>
	/// True from a pointer press during play until its release is handled, gating the drag and
	/// release branches of Update.
	/// </summary>
	private bool pressed;
	[Header("******************************************")]
	public static bool game_ready, game_over;
	public static int level;
	public Level_Manager level_manager;
	public Bonus_Manager b_manager;
	private Menu _menu;
	public Transform mover_container;

	public Collider2D col_pause;
	public Pause _pause;

	public Matcher[] matchers;
	public Transform[] columns;
	/// <summary>
	/// Player's element in each column, indexed by column; Generate_Match fills it and
	/// Change_Matchers swaps entries so index i always describes column i.
	/// </summary>
	public element[] _elements;

	public Collider2D _down_collider;

	public GameObject[] prefabs;
	private GameObject[] pool_pref;
	public GameObject collect_data_pref;

	public Chalenge_Button chalenge_btn;

	public GameObject mover_prefab;
	/// <summary>
	/// The Mover of the wave currently on screen; Create_Wave replaces it and Auto_Swipe compares
	/// its elem_s against _elements.
	/// </summary>
	public static Mover mover;
	private int _mode;
	/// <summary>
	/// Waves created since the run began; passed to Level_Manager.Mode_Order and, above 50, it
	/// enables extra uncoloring in Create_Wave.
	/// </summary>
	private int wave_count = 0;

	/// <summary>
	/// One collider per column; each carries a swaper whose _element is the matcher transform now
	/// sitting in that column.
	/// </summary>
	public Collider2D[] swapers;
	public Collider2D first_col;
	public Collider2D last_col;
	private  int first_index;
	private  int last_index;
	/// <summary>
	/// Home x of the matcher picked up on press, used to put it back or to send the other matcher
	/// there on a swap.
	/// </summary>
	private float selected_matcher_x;
	/// <summary>
	/// Matcher transform being dragged; null when nothing is held.
	/// </summary>
	private Transform follow_matcher;

	public SpriteRenderer fade_screen;

	public AudioSource audio;
	public AudioClip[] clips;

	public ParticleSystem smoke, smoke_black;

	#region OnEnable/Awake/Start

	void Awake () {

		// A missing best_score key marks a first launch, so all defaults are written once and
		// never overwrite later progress.
		if(!PlayerPrefs.HasKey("best_score"))
		{
			PlayerPrefs.SetInt("best_score",0);
			PlayerPrefs.SetInt("plasma",999999888);

			PlayerPrefs.SetInt("ads",0);
			PlayerPrefs.SetInt("plasm_spawn_count",1);
			PlayerPrefs.SetInt("score_increment_by",1);

			//notification
			PlayerPrefs.SetInt ("game_notification", 0);

			// best chalenge score per day
			PlayerPrefs.SetInt ("daily_high_score", 0);
			PlayerPrefs.SetString ("current_date", "00");


			//Leader board

			PlayerPrefs.SetInt("already_joined",0);

			PlayerPrefs.SetInt("lvl_2",1);
			PlayerPrefs.SetInt("lvl_3",1);
			PlayerPrefs.SetInt("lvl_4",1);
			PlayerPrefs.SetInt("lvl_5",1);
			PlayerPrefs.SetInt("lvl_6",1);
			PlayerPrefs.SetInt("current_level",0);
			PlayerPrefs.SetInt("m1",1);
			PlayerPrefs.SetInt("m2",1);
			PlayerPrefs.SetInt("m3",1);
			PlayerPrefs.SetInt("m4",1);
			PlayerPrefs.SetInt("m5",1);
			PlayerPrefs.SetInt("m6",1);
			PlayerPrefs.SetInt("m7",1);
			PlayerPrefs.SetInt("m8",1);
			PlayerPrefs.SetInt ("m9", 1);
			PlayerPrefs.SetInt("current_meteor",0);

			PlayerPrefs.SetInt("rate_us",1);
			PlayerPrefs.SetInt("rate_us_time",0);

			// difficulty stuff
			PlayerPrefs.SetInt("current_difficulty",1);
			PlayerPrefs.SetInt("MODERATE",0);
			PlayerPrefs.SetInt("TERRIFYING",0);
			PlayerPrefs.SetInt("NIGHTMARE",0);

			PlayerPrefs.SetInt("first_play",0);

			//continue

			PlayerPrefs.SetInt ("continue_used", 0);

			//high score
			PlayerPrefs.SetInt ("highscore_30", 0);
			PlayerPrefs.SetInt ("highscore_100", 0);
			PlayerPrefs.SetInt ("highscore_200", 0);
			PlayerPrefs.SetInt ("highscore_400", 0);

			PlayerPrefs.SetInt ("continue_10", 0);
			PlayerPrefs.SetInt ("continue_30", 0);
			PlayerPrefs.SetInt ("continue_50", 0);
			PlayerPrefs.SetInt ("continue_100", 0);

			PlayerPrefs.SetInt ("Train_unlock", 1);
			PlayerPrefs.SetInt ("Mill_unlock", 1);
			PlayerPrefs.SetInt ("Dark_unlock", 1);
			PlayerPrefs.SetInt ("Rop_unlock", 1);
			PlayerPrefs.SetInt ("Jelly_unlock", 1);

			PlayerPrefs.SetInt ("soft_10_min", 1);

			PlayerPrefs.SetInt ("elems",0);
			PlayerPrefs.SetInt ("special_elems", 0);

			PlayerPrefs.SetInt ("Terrif_Unlocked", 1);
			PlayerPrefs.SetInt ("Night_Unlocked",1);
		}

		// Statics are loaded from PlayerPrefs on every Awake, so values left over from a previous
		// scene are replaced by the saved ones.
		best_score = PlayerPrefs.GetInt ("best_score");
		plasma = PlayerPrefs.GetInt("plasma");
		plasm_spawn_count = PlayerPrefs.GetInt("plasm_spawn_count");
		score_increment_by = PlayerPrefs.GetInt ("score_increment_by");
		next_score_count = 0;
		speed_coeff = 0.015f;
		_timer = 0;

		prefabs = new GameObject[4];
		// pool_pref stays empty until the first Create_Wave fills it with instances.
		pool_pref = new GameObject[4];
		chalenge_daily_best_score = PlayerPrefs.GetInt("daily_high_score");


	}

	void Start () {

		pressed = false;
		
		game_ready = false;
		game_over = false;
		_down_collider.enabled = false;
		next_plasma_spawn = 0;
		plasm_rnd = 3;
		plasma_without_replay_count = 10;

		lm_inter = 256;

		// _menu must be found before Generate_Match, which writes matcher transforms and sprites
		// into it.
		_menu = GameObject.Find("Main Camera").GetComponent<Menu>();

		Generate_Match();
	
		Update_Text();

		// Both smoke effects start stopped; Glowing_Game_Over plays the black one on a loss.
		smoke.Stop();
		smoke_black.Stop();
	}

	#endregion

	void Update () {
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		mousePos = new Vector3(mousePos.x,mousePos.y,0);

		if(Input.GetMouseButtonDown(0))
		{
			// The pause button is checked on any press, even while game_ready is false.
			if(col_pause == Physics2D.OverlapPoint(new Vector2(mousePos.x,mousePos.y),lm_inter))
			{
				_pause.enabled = true;
				_pause._Pause();
			}
		}

		if(game_ready)
		{



		// On press, the swaper under the pointer becomes the drag source: its collider is dimmed
		// to alpha 0.7, its matcher's home x is stored, and the down collider is enabled during
		// the drag.
		if(Input.GetMouseButtonDown(0))
			{
				// Set even if the press hit no swaper; first_col and first_index then keep their
				// values from the last selection.
				pressed = true;
			for(int i=0; i < 4; i++){
			
					if(swapers[i] == Physics2D.OverlapPoint(new Vector2(mousePos.x,mousePos.y),lm_inter))
					{
						first_col = swapers[i];
						first_index = i;
						SpriteRenderer sp = swapers[i].GetComponent<SpriteRenderer>();
						sp.color = new Color(sp.color.r,sp.color.g,sp.color.b,0.7f);
						selected_matcher_x = swapers[i].GetComponent<swaper>()._element.localPosition.x;
						follow_matcher = swapers[i].GetComponent<swaper>()._element;
						swapers[i].GetComponent<swaper>()._element.GetComponent<Matcher>().Select();
						_down_collider.enabled = true;
					}
			}
		}

		if(game_ready && pressed)
		{
			// While held, every other swaper under the pointer is shown as hovered at alpha 0.7,
			// and the rest drop to alpha 0.3 and release their matchers.
			if(Input.GetMouseButton(0))
			{
				for(int i=0; i < 4; i++){
					if(swapers[i] == Physics2D.OverlapPoint(new Vector2(mousePos.x,mousePos.y),lm_inter))		
						{
						if(swapers[i] != first_col){
							SpriteRenderer sp = swapers[i].GetComponent<SpriteRenderer>();
							sp.color = new Color(sp.color.r,sp.color.g,sp.color.b,0.7f);
							swapers[i].GetComponent<swaper>()._element.GetComponent<Matcher>().Hover();
						}
					}
					else if(swapers[i] != first_col)
					{
						SpriteRenderer sp = swapers[i].GetComponent<SpriteRenderer>();
						sp.color = new Color(sp.color.r,sp.color.g,sp.color.b,0.3f);
						swapers[i].GetComponent<swaper>()._element.GetComponent<Matcher>().Release();
					}
				
				}
				

				if(follow_matcher != null)
				{
					// The dragged matcher follows only the pointer's x, at a fixed y of -5.06,
					// above its resting y of -5.89.
					follow_matcher.localPosition = new Vector3(mousePos.x,-5.06f,0);
				}
			}
		}


		if(game_ready && pressed)
		{
			if(Input.GetMouseButtonUp(0))
			{
				_down_collider.enabled = false;
				// wait clears game_ready at once, before its first yield, so for 0.21 s no new
				// drag can start and the speed timer below does not advance.
				StartCoroutine("wait",0.21f);
				for(int i=0; i < 4; i++){
					// Releasing over a different swaper swaps the two matchers; releasing over the
					// source puts the held matcher back at selected_matcher_x.
					if(swapers[i] == Physics2D.OverlapPoint(new Vector2(mousePos.x,mousePos.y),lm_inter))	
						{
							if(swapers[i] != first_col)
								{
									last_col = swapers[i];
									last_index = i;
									Change_Matchers(ref swapers[first_index].GetComponent<swaper>()._element,ref swapers[last_index].GetComponent<swaper>()._element);

								}
							else if(swapers[i] == first_col)
							{
								swapers[i].GetComponent<swaper>()._element.GetComponent<Matcher>().Release();
								swapers[i].GetComponent<swaper>()._element.localPosition=new Vector3(selected_matcher_x,-5.89f,0);
							
								if(follow_matcher != null)
								{
									follow_matcher.localPosition = new Vector3(selected_matcher_x,-5.89f,0);
									follow_matcher.GetComponent<Matcher>().Release();
								}
							}
						}
					SpriteRenderer sp = swapers[i].GetComponent<SpriteRenderer>();
					sp.color = new Color(sp.color.r,sp.color.g,sp.color.b,0.3f);
				}
				audio.pitch = 1f;
				audio.volume = 0.3f;
				audio.clip = clips[3];
				audio.Play();
				pressed = false;
				// A release outside the play area, x beyond ±3.72 or y above 3.5 or below -7.1,
				// also sends the held matcher home.
				if(mousePos.y > 3.5f || mousePos.y < -7.1f || mousePos.x > 3.72f || mousePos.x < -3.72f)
				{
					if(follow_matcher != null)
					{
						follow_matcher.localPosition = new Vector3(selected_matcher_x,-5.89f,0);
						follow_matcher.GetComponent<Matcher>().Release();
					}
				}

				follow_matcher = null;
				// All four matchers are released regardless of what happened, clearing any hover
				// or select state left by the drag.
				for(int i=0; i < 4; i++)
					{
						matchers[i].Release();
					}
		}
		}
		}

		if(game_ready)
		{
			_timer += Time.deltaTime;

			// Speed grows in steps: with speed_coeff 0.015 and speed_up_time 2, speed rises by
			// 0.015 every 2 s of unlocked play; the check happens before adding, so the last step
			// can end up to 0.015 above speed_max.
			if(_timer >= speed_up_time){
				if(speed < speed_max)
				{
					speed += speed_coeff;
				}
				_timer = 0;
			}
		}
	}

	#region Matchers
	/// <summary>
	/// Shuffles the four matchers into distinct columns by drawing without replacement from
	/// columns_nums, then binds each column's swaper and _elements entry to the matcher placed
	/// there.
	/// </summary>
	public void Generate_Match ()
	{
		_elements = new element[4];


		List <int> columns_nums = new List<int>(4) {0,1,2,3};

		for(int i=0; i < 4; i ++)
		{
			// Example: on the first pass the list is {0,1,2,3}; a draw of 2 puts matcher 0 in
			// column 2, and the list becomes {0,1,3} for matcher 1.
			int rnd_row = UnityEngine.Random.Range(0,columns_nums.Count);

			float stat_y_temp = matchers[i].transform.localPosition.y;
			matchers[i].transform.localPosition = new Vector3(columns[columns_nums[rnd_row]].localPosition.x,stat_y_temp,0);
			matchers[i].column_index = columns_nums[rnd_row];
			_elements[columns_nums[rnd_row]] = matchers[i].entity;
			swapers[columns_nums[rnd_row]].GetComponent<swaper>()._element = matchers[i].transform;

			swapers[columns_nums[rnd_row]].GetComponent<SpriteRenderer>().color = matchers[i].matcher_color;
			columns_nums.RemoveAt(rnd_row);
		}

		for(int i=0; i < 4;i++)
		{

			// Menu gets the matchers in columns 0 and 3 with their sprites for menu[3] and
			// menu[2], and the transforms of columns 1 and 2.
			if(matchers[i].column_index == 0)

			{
					_menu.el_0 = matchers[i].transform;

					_menu.menu[3].GetComponent<SpriteRenderer>().sprite = matchers[i].Element_sprite;
			}
			if(matchers[i].column_index == 3)
			{
				_menu.el_3 = matchers[i].transform;
				_menu.menu[2].GetComponent<SpriteRenderer>().sprite = matchers[i].Element_sprite;
			}


			if(matchers[i].column_index == 1)
			{
				_menu.el_a_m = matchers[i].transform;
			}
			if(matchers[i].column_index == 2)
			{
				_menu.el_b_m = matchers[i].transform;
			}
		}

	}


	/// <summary>
	/// m1 and m2 are refs to the two swapers' _element fields, so after the binding swap below they
	/// name the new occupants; each swaper then takes the color of the matcher now in its column.
	/// </summary>
	public void Change_Matchers(ref Transform m1, ref Transform m2)
	{
	
		// m1 is the dragged matcher, whose live x is the pointer's, so it is sent to m2's x and m2
		// to the stored home x of m1.
		Vector3 temp_pos = new Vector3(selected_matcher_x,-5.89f,0);
		Vector3 temp_last = new Vector3(m2.localPosition.x,-5.89f,0);

		m1.GetComponent<Matcher>().Release();
		m2.GetComponent<Matcher>().Release();

		// Both 0.2 s tweens are started before the bindings swap, while m1 and m2 still hold the
		// original transforms.
		iTween.MoveTo(m1.gameObject,iTween.Hash("x", temp_last.x,"islocal",true,"time",0.2f,"easetype",iTween.EaseType.easeOutCubic));
		iTween.MoveTo(m2.gameObject,iTween.Hash("x", temp_pos.x,"islocal",true,"time",0.2f,"easetype",iTween.EaseType.easeOutCubic));
		// _elements and the swaper bindings are swapped by the same indices, keeping both indexed
		// by column.
		element el_temp = _elements[first_index];
		_elements[first_index] = _elements[last_index];
		_elements[last_index]  = el_temp;

		Transform temp_el = null;
		temp_el = swapers[first_index].GetComponent<swaper>()._element;
		swapers[first_index].GetComponent<swaper>()._element = swapers[last_index].GetComponent<swaper>()._element;
		swapers[last_index].GetComponent<swaper>()._element = temp_el;

		swapers[first_index].GetComponent<SpriteRenderer>().color = m1.GetComponent<Matcher>().matcher_color;
		swapers[last_index].GetComponent<SpriteRenderer>().color = m2.GetComponent<Matcher>().matcher_color;
		// A swap can complete a match with the wave already on screen, so it is checked
		// immediately.
		Auto_Swipe();

	}
	#endregion
		
	#region Mover
	/// <summary>
	/// Builds one wave: a new Mover under mover_container holds the four pooled element instances,
	/// one per column, arranged by the layout mode for this wave.
	/// </summary>
	public void Create_Wave()
	{	
		GameObject mover_object = Instantiate(mover_prefab, Vector3.zero, Quaternion.identity) as GameObject;
		mover = mover_object.GetComponent<Mover>();
		mover_object.transform.parent = mover_container;

		// The four instances are made once per run and then moved to each new mover; Replay
		// empties the pool so they are rebuilt.
		if(pool_pref[0] == null) // set it once
			for(int i=0;i < 4; i++)
				{
					pool_pref[i] = Instantiate(prefabs[i]) as GameObject;
				}
		List <int> elems_nums1 = new List<int>(4) {0,1,2,3}; // for element gen random
		List <int> elems_nums2 = new List<int>(4) {0,1,2,3}; // for Red/Green one color in row random
		int temp = 0;
		// Allows at most one re-roll per wave when the drawn element would already match the
		// player's column, and never for column 3.
		bool del_done = true;

		int rnd_A = UnityEngine.Random.Range(0,2);
		int rnd_B = UnityEngine.Random.Range(2,4);
		int rnd_part = UnityEngine.Random.Range(6,12);

		// Two distinct columns chosen at random, used by modes 12–14 to decide which columns are
		// visible.
		int crazy_wave_index = UnityEngine.Random.Range(0,4);
		int crazy_wave_index_2 = UnityEngine.Random.Range(0,4);

		while(crazy_wave_index == crazy_wave_index_2)
		{
			crazy_wave_index_2 = UnityEngine.Random.Range(0,4);
		}

		Mode_Order();

		for(int i=0; i < 4; i++)
		{

			int rnd =  UnityEngine.Random.Range(0,elems_nums1.Count);
			temp = rnd;
			if(del_done && prefabs[elems_nums1[rnd]].GetComponent<Elemental>().entity == _elements[i] && i != 3)
			{
				elems_nums2.RemoveAt(rnd);
				temp = UnityEngine.Random.Range(0,elems_nums2.Count);
				del_done = false;
			}
			GameObject prefab_curret = pool_pref[elems_nums1[temp]];
			Elemental el_current = prefab_curret.GetComponent<Elemental>();
			// Each reused instance is reset before being placed on the new mover.
			StartCoroutine(el_current.Reset_Settings());



			prefab_curret.transform.parent = mover_object.transform;
			prefab_curret.transform.localPosition = mover.pos_s[i].localPosition;
			el_current.column_index = i;
			mover.elem_s[i] = el_current;

			switch(_mode)
			{
			// Mode 0 keeps the base positions; the other modes offset rows, move the mover, scale,
			// uncolor or hide elements.
			case 0:
				break;
			case 1:
				prefab_curret.transform.localPosition += new Vector3(0,mover.vertical_pos_s[i],0);
				mover_object.transform.localPosition += new Vector3(0,0.6f,0);
				break;
			case 2:
				prefab_curret.transform.localPosition += new Vector3(0,mover.vertical_pos_s[3-i],0);
				mover_object.transform.localPosition += new Vector3(0,0.6f,0);
				break;
			case 3:
				if(i == 0)
				{
					prefab_curret.transform.localPosition += new Vector3(0,mover.crazy_vertical_pos_s[1],0);
				}
				if(i == 1)
				{
					prefab_curret.transform.localPosition += new Vector3(0,mover.vertical_pos_s[3],0);
				}
				if(i == 2)
				{
				 prefab_curret.transform.localPosition += new Vector3(0,mover.vertical_pos_s[2],0);
				}
				if(i == 3)
				{
					prefab_curret.transform.localPosition += new Vector3(0,mover.vertical_pos_s[1],0);
				}
				break;
			case 4:
				mover.additional_speed = 0.8f;
				prefab_curret.GetComponent<Elemental>().Scaling();
				break;
			case 5:
				prefab_curret.GetComponent<Elemental>().UnColoring();
				break;
			case 6: // symmetry vertical_pos_s
				prefab_curret.transform.localPosition += new Vector3(0,mover.symmetry_vertical_pos_s[i],0);
				break;
			case 7: // down up up down
				if(i ==0 || i == 3)
				{
					prefab_curret.transform.localPosition += new Vector3(0,mover.symmetry_vertical_pos_s[2],0);
				}
				else
				{
					prefab_curret.transform.localPosition += new Vector3(0,mover.symmetry_vertical_pos_s[0],0);
				}

				break;

			case 8: // hidden left and right in different orders
				if(i == 0 || i == 2)
				{
					prefab_curret.transform.parent = mover.Cont_a;
				}
				else
				{
					prefab_curret.transform.parent = mover.Cont_b;
				}
				mover.StartCoroutine("Anim_Elem");
				break;
				
			case 9: // crazy vertical mover
				prefab_curret.transform.localPosition += new Vector3(0,mover.crazy_vertical_pos_s[i],0);

				break;
			case 10: // hidden left and right in different orders
				if(i == 0 || i == 3)
				{
					prefab_curret.transform.parent = mover.Cont_a;
				}
				else
				{
					prefab_curret.transform.parent = mover.Cont_b;
				}
				mover.StartCoroutine("Anim_Elem");
				break;

			case 11:
				if(i == 0)
				{
					prefab_curret.transform.localPosition += new Vector3(0,mover.crazy_vertical_pos_s[1],0);
				}
				if(i == 1)
				{
					prefab_curret.transform.localPosition += new Vector3(0,mover.vertical_pos_s[0],0);
				}
				if(i == 2)
				{
					prefab_curret.transform.localPosition += new Vector3(0,mover.vertical_pos_s[3],0);
				}
				if(i == 3)
				{
					prefab_curret.transform.localPosition += new Vector3(0,mover.vertical_pos_s[3],0);
				}
				mover_object.transform.localPosition += new Vector3(0,1f,0);
				break;
			// Modes 12–14 set win_el_count to the number of visible columns needed: 12 hides all
			// but crazy_wave_index (1 needed), 13 hides the two chosen columns (2 needed), and 14
			// hides one (3 needed).
			case 12:
				mover.win_el_count = 1;
				mover.additional_speed = 1.8f;
				if(i != crazy_wave_index)
				{
					prefab_curret.GetComponent<Elemental>().Invisible();
					prefab_curret.tag = "empty";
				}
				break;

			case 13:
				mover.win_el_count = 2;
				mover.additional_speed = 1.3f;
				if(i == crazy_wave_index || i == crazy_wave_index_2)
				{
					prefab_curret.GetComponent<Elemental>().Invisible();
					prefab_curret.tag = "empty";
				}
				break;

			case 14:
				mover.win_el_count = 3;
				mover.additional_speed = 1.1f;
				if(i == crazy_wave_index)
				{
					prefab_curret.GetComponent<Elemental>().Invisible();
					prefab_curret.tag = "empty";
				}
				break;
			}

			// After 50 waves above level 1, columns rnd_A (0 or 1) and rnd_B (2 or 3) are
			// uncolored when rnd_part (6–11) is within _mode to _mode+2; e.g. mode 9 with rnd_part
			// 10 qualifies.
			if(level > 1 && wave_count > 50)
			{
				if(rnd_part == _mode || rnd_part == _mode+1 || rnd_part == _mode+2)
				{
					if(i == rnd_A || i == rnd_B)
					{
						prefab_curret.GetComponent<Elemental>().UnColoring();
					}
				}
			}


				// The used index is removed so no element repeats within the wave.
				elems_nums1.RemoveAt(temp); 
				if(del_done) // can't remove one number twice, because count(prefabs) > count(columns)
				{
					elems_nums2.RemoveAt(temp);
				}

		}

		if(!chalenge_mode)
		{
			if(b_manager.ready_to_generate_plasm)
			{
				b_manager.Generate_Plasm();
			}
		}

		// The new wave may already match the current column order, so it is checked at once;
		// wave_count is increased afterwards, so this wave's mode used the old count.
		Auto_Swipe();
		wave_count++;

	}


	#endregion

	#region GameStates
	public void Glowing_Game_Over()
	{
		// Tweens a value from 0 to 2 over 1 s; Glow_Up_2 folds it into a single rise and fall of
		// the red glow.
		iTween.ValueTo(gameObject, iTween.Hash ("from", 0f, "to", 2f, "time", 1f, "onupdate", "Glow_Up_2", "easetype", iTween.EaseType.easeOutCubic));
		smoke_black.Play();
		_menu.Blow_game_over.playbackSpeed =8f; 
		_menu.Blow_game_over.Play();
	}

	void  Glow_Up_2(float var)
	{
		// Values above 1 are mirrored, e.g. 1.5 becomes 0.5, so var climbs to 1 and returns to 0;
		// alpha is twice that.
		if(var > 1f)
		{
			var = 2f - var;
		}

		for(int i=0; i < 4; i++)
		{
			SpriteRenderer sp = matchers[i].transform.GetChild(0).GetComponent<SpriteRenderer>();
			sp.color = new Color(1,0,0,var*2);
		}
	}

	private void Mode_Order() 
	{
		_mode = level_manager.Mode_Order(wave_count,level);
	}

	/// <summary>
	/// Counts columns where the wave's element equals the player's element and is visible; the wave
	/// counts as matched only when that count equals mover.win_el_count.
	/// </summary>
	private void Auto_Swipe()
	{
		int busy_slot = 0;
		
		for(int i=0; i < 4; i++)
		{
			if(mover.elem_s[i].entity == _elements[i])
			{
				if(mover.elem_s[i].is_visible)
				{
					busy_slot++;
				}
			}
		}
		// Example: in mode 13 two columns are hidden and win_el_count is 2, so both visible
		// columns must match.
		if(busy_slot == mover.win_el_count)
		{
			if(!chalenge_mode)
			{
				if(b_manager.ready_to_generate_bonus)
				{
					b_manager.Generate_Bonus(1);
				}

				if(b_manager.ready_to_generate_obstacle)b_manager.Generate_Obstacle();
			}

			StartCoroutine(mover.Activate_Trail());
			// Any running input lock is replaced by a 0.8 s one; the stop works because every wait
			// coroutine is started by its string name.
			StopCoroutine("wait");
			StartCoroutine("wait",0.8f);
		}
	}

	private void Reset_Matchers_Pos()
	{
		// Puts each column's bound element at that column's x, using matcher 0's y for all four.
		for(int i=0; i < 4; i++)
			{
				float stat_y_temp = matchers[0].transform.localPosition.y;
				columns[i].GetComponent<swaper>()._element.localPosition=new Vector3(columns[i].localPosition.x,stat_y_temp,0);
			}
	}

	/// <summary>
	/// Locks input for _time seconds by clearing game_ready, then sets it again.
	/// </summary>
	public IEnumerator wait(float _time)
	{	
		game_ready = false;
		yield return new WaitForSeconds(_time);
		game_ready = true;
	}


	public void Glowing()
	{
		iTween.ValueTo(gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 1f, "onupdate", "Glow_Up", "easetype", iTween.EaseType.easeOutCubic));
	}

	void  Glow_Up(float var)
	{
		// The 0 to 1 tween is folded at 0.5, e.g. 0.75 becomes 0.25 and gives alpha 0.5, so the
		// white glow peaks at alpha 1 midway.
		if(var > 0.5f)
		{
			var = 1f-var;
		}

		for(int i=0; i < 4; i++)
		{
			SpriteRenderer sp = matchers[i].transform.GetChild(0).GetComponent<SpriteRenderer>();
			sp.color = new Color(1,1,1,var*2);
		}
	}

	/// <summary>
	/// Starts a run: speed begins at speed_init, and first_speed keeps it for later resets by _Home
	/// and Replay.
	/// </summary>
	public void _Start()
	{
		game_ready = true;
		game_over = false;
		speed = speed_init;
		first_speed = speed;
		wave_count = 0;
		Mode_Order();
		Create_Wave();
		fade_screen.gameObject.SetActive(false);
		b_manager.Clear(true);

	}
	
	/// <summary>
	/// Returns to the menu: the wave is destroyed, the best score is saved, and the matchers are
	/// reshuffled for the next run.
	/// </summary>
	public void _Home()
	{
		wave_count = 0;
		speed = first_speed;
		plasma_without_replay_count =10;

		fade_screen.gameObject.SetActive(true);
		fade_screen.color = new Color(1,1,1,0.1f);
		last_score = score;
		score = 0;
		next_plasma_spawn = 0;
		Update_Text();
		global_timer = 0;

		if(last_score > best_score) // saving
		{
			best_score = last_score;
			PlayerPrefs.SetInt("best_score",best_score);
		}

		b_manager.Clear(true);

		foreach(Transform children in mover_container)
		{
			Destroy(children.gameObject);
		}
		Update_Text();
		Generate_Match();

	}


	/// <summary>
	/// Resumes after game over: plasma_without_replay_count is deducted first, so Update_Text both
	/// shows and saves the reduced amount; score and speed come back from last_score and last_speed
	/// set by Game_Over.
	/// </summary>
	public void _Continue() //continue GAME after ads clicked
	{
		plasma -= plasma_without_replay_count;
		fade_screen.gameObject.SetActive(false);
		score = last_score;
		Update_Text();		
		game_ready = true;
		game_over = false;
		speed = last_speed;
		Create_Wave();
		b_manager.Clear(false);
		b_manager.Visible_Bonus(true);
		
		Reset_Matchers_Pos();	
	}
	
	/// <summary>
	/// Restarts from zero with the speed of the first start; the existing matcher order is kept and
	/// only snapped back to its columns.
	/// </summary>
	public void Replay()
	{
		fade_screen.gameObject.SetActive(false);
		foreach(Transform children in mover_container)
		{
			Destroy(children.gameObject);
		}
		// Destroy takes effect at the end of the frame, so without this reset Create_Wave below
		// would still see the old instances and reuse objects about to be destroyed.
		pool_pref = new GameObject[4]; // reset pref for new Game

		score = 0;
		Update_Text();
		plasma_without_replay_count =10;
		game_ready = true;
		game_over = false;
		speed = first_speed;
		wave_count = 0;
		global_timer = 0;

			Create_Wave();

		b_manager.Clear(true);

		Reset_Matchers_Pos();

	}
	
	/// <summary>
	/// Ends a normal run: the wave is destroyed, bonuses are cleared but kept hidden for a possible
	/// continue, and speed and score are saved in last_speed and last_score for _Continue.
	/// </summary>
	public void Game_Over()
	{

		foreach(Transform children in mover_container)
		{
			Destroy(children.gameObject); //current wave will destroy!!!
		}

		b_manager.Clear(false);
	
		b_manager.Visible_Bonus(false);
	
		Glowing_Game_Over();
		
		game_ready = false;

		last_speed = speed;

		game_over = true;
		for(int i=0;i<4;i++)
		{
			SpriteRenderer sp = matchers[i].transform.GetChild(0).GetComponent<SpriteRenderer>();
			sp.color = new Color(1,1,1,0);
			swapers[i].GetComponent<swaper>()._element.GetComponent<Matcher>().Release();
		}
		
		// A matcher still being dragged is put back at its home x.
		if(follow_matcher != null){
			follow_matcher.localPosition = new Vector3(selected_matcher_x,-5.89f,0);
		}
		last_score = score;
		score = 0;
		next_plasma_spawn = 0;
		Update_Text();
			
		// Only a new best sets the leaderboard flag on the menu; otherwise it is cleared.
		if(last_score > best_score) // saving
		{
			best_score = last_score;
			PlayerPrefs.SetInt("best_score",best_score);
			_menu.Set_LeaderBoard(true);
		}
		else if(last_score <= best_score)
		{
			_menu.Set_LeaderBoard(false);
		}

		_menu.hidden[4].gameObject.SetActive(false);
		StartCoroutine(_menu.Show_Game_Over(1f));
		// Fades the screen overlay to alpha 0.2 over 0.5 s through Fade.
		iTween.ValueTo(gameObject, iTween.Hash ("from", 0f, "to", 0.2f, "time", 0.5f, "onupdate", "Fade", "easetype", iTween.EaseType.linear));

	}

	private void Fade(float var)
	{
		fade_screen.color = new Color(1,1,1,var);
	}

	/// <summary>
	/// Ends a challenge run: no continue state is kept, the menu is restored after a 1 s pause, and
	/// the score is compared with the day's best before being zeroed.
	/// </summary>
	public IEnumerator Game_Over_Chalenge()
	{
				
		foreach(Transform children in mover_container)
		{
			Destroy(children.gameObject); //current wave will destroy!!!
		}

		Glowing_Game_Over();

		game_ready = false;
		game_over = true;
		for(int i=0;i<4;i++)
		{
			SpriteRenderer sp = matchers[i].transform.GetChild(0).GetComponent<SpriteRenderer>();
			sp.color = new Color(1,1,1,0);
			swapers[i].GetComponent<swaper>()._element.GetComponent<Matcher>().Release();
		}

		if(follow_matcher != null){
			follow_matcher.localPosition = new Vector3(selected_matcher_x,-5.89f,0);
		}

		iTween.ShakePosition(gameObject,new Vector3(0.2f,0.2f),0.5f);

		_menu.music_audio_a.volume = 0.2f;
		_menu.music_audio_b.volume = 0.2f;
		_menu.sound_audio.pitch = 0.7f;
		_menu.sound_audio.volume = 1f;
		_menu.sound_audio.clip = _menu.clips[3];
		_menu.sound_audio.Play();
		yield return new WaitForSeconds(1f);

		_menu.i_move.Move(false);

		for(int i=0; i < _menu.hidden.Length ; i++)
		{
			if(_menu.hidden[i]!=null)
			{
				_menu.hidden[i].SetActive(false);
			}
		}
		Generate_Match();

		_menu.music_switcher._Stop_Music();
		StartCoroutine(_menu._START_1(0));

		_menu.wind.emissionRate = 10;
		_menu.wind.GetComponent<AudioSource>().volume = 1f;
		_menu.wind.startColor = new Color(1,1,1,1);
		_menu.wind.enableEmission = true;

		// score is still the run's score here, since it is only reset at the end; a new daily best
		// is saved locally and submitted to the App42 scoreboard, with gs receiving the result.
		if(score > chalenge_daily_best_score)
		{
			chalenge_daily_best_score = score;
			PlayerPrefs.SetInt("daily_high_score",chalenge_daily_best_score);
			string alias=PlayerPrefs.GetString("player_alias");
			GameObject col_go = Instantiate(collect_data_pref) as GameObject;
			ScoreBoardService leader = App42API.BuildScoreBoardService();
			Submit_User_Score gs = new Submit_User_Score();
			gs.c_mode = chalenge_btn;
			gs._destroy =col_go;
			leader.SaveUserScore(Chalenge_Button.today_game_name,alias,chalenge_daily_best_score,gs);
			Menu.ADS_mode = true;
		}
		
		else chalenge_btn.Continue();

		score = 0;
		Update_Text();
	}

	#endregion

	#region Plasm
	/// <summary>
	/// Adds n plasma, plays the pickup sound and glow, and saves the new total.
	/// </summary>
	public void Give_Plasm(int n)
	{
		plasma+= n;
		plasma_text.text = plasma.ToString();
		_menu.sound_audio.clip = _menu.clips[2];
		_menu.sound_audio.volume = 0.75f;
		_menu.sound_audio.Play();
		iTween.ValueTo(gameObject, iTween.Hash ("from", 0f, "to", 2f, "onupdate", "plasma_glow_effect","time",1f,"easetype",iTween.EaseType.linear));
		
		PlayerPrefs.SetInt("plasma",plasma);
	}

	/// <summary>
	/// After timer seconds, launches plasma object plasm_index (0 uses plasma_1, 1 uses plasma_2)
	/// from plasma_start with physics, then counts it 1.4 s later.
	/// </summary>
	private IEnumerator Spawn_Plasma(float timer, int plasm_index)
	{
		yield return new WaitForSeconds(timer);

		Transform current_plasm = null;
		if(plasm_index == 0)
		{
			current_plasm = plasma_1.transform;
		}
		if(plasm_index == 1)
		{
			current_plasm = plasma_2.transform;
		}
		
		current_plasm.GetComponent<Rigidbody2D>().isKinematic = false;
		current_plasm.position = plasma_start.position;
		current_plasm.GetComponent<Rigidbody2D>().AddForce(Vector2.up*20);
		current_plasm.GetComponent<Rigidbody2D>().AddForce(Vector2.right*8);
		yield return new WaitForSeconds(1.4f);
		plasma ++;
		plasma_text.text = plasma.ToString();
		// The object is made kinematic again and parked at y -10 until the next launch.
		current_plasm.GetComponent<Rigidbody2D>().isKinematic = true;
		current_plasm.position = new Vector3(0,-10f,0);
		_menu.sound_audio.clip = _menu.clips[2];
		_menu.sound_audio.volume = 0.75f;
		_menu.sound_audio.Play();
		iTween.ValueTo(gameObject, iTween.Hash ("from", 0f, "to", 2f, "onupdate", "plasma_glow_effect","time",1f,"easetype",iTween.EaseType.linear));

		// Range with int bounds excludes the maximum, so the next threshold is 2 or 3.
		plasm_rnd = UnityEngine.Random.Range(2,4);
		
		PlayerPrefs.SetInt("plasma",plasma);
	}

	/// <summary>
	/// Called per event by other code; every plasm_rnd calls it launches plasm_spawn_count plasmas
	/// staggered by a third of a second, e.g. count 2 gives launches at 0 s and about 0.33 s.
	/// </summary>
	public void Plazma_Check()
	{
		next_plasma_spawn++;
		if(next_plasma_spawn == plasm_rnd)
		{
			for(int i=0; i < plasm_spawn_count; i++)
			{
				StartCoroutine(Spawn_Plasma(i/3f,i));
			}
			next_plasma_spawn = 0;
		}
	}

	void  plasma_glow_effect(float var)
	{
		if(var > 1f)
		{
			var = 2f - var;
		}
		temp_plasma_glow.color = new Color(1f,1f,1f,var);
	}
	#endregion

	#region UPDATERS
	/// <summary>
	/// Refreshes every plasma and score label, and also writes plasma to PlayerPrefs, so each call
	/// saves the current total.
	/// </summary>
	public void Update_Text()
	{
		plasma_text_game_over.text = plasma.ToString();
		pause_plasm.text = plasma.ToString();
		plasma_text.text = plasma.ToString();
		shop_text.text = plasma.ToString();
		after_main_menu_plasm.text = plasma.ToString();
		best_text_game_over.text = best_score.ToString();
		current_text_game_over.text = last_score.ToString();
		score_text.text =  _score_text + "\n" + score.ToString();
		PlayerPrefs.SetInt("plasma",plasma);

	}

	/// <summary>
	/// Updates only the score label, with no saving.
	/// </summary>
	public void Update_Chalenge_Text()
	{
		score_text.text =  _score_text + "\n" + score.ToString();

	}
	#endregion

	#region Difficulty
	public void After_New_Wave_Event()
	{

		// Moderate is unlocked once, after global_timer passes 90 s; the flag is set at the start
		// of Unlock_Moderate, so later calls skip it.
		if(global_timer > 90f && PlayerPrefs.GetInt("MODERATE") == 0)
		{
			StartCoroutine(Unlock_Moderate());
		}
	}

	private IEnumerator Unlock_Moderate()
	{
		PlayerPrefs.SetInt("MODERATE",1);
		_menu.unlocked_info.gameObject.SetActive(true);
		_menu.unlocked_info.Play();
		iTween.ValueTo(gameObject, iTween.Hash ("from", 1f, "to", 0, "onupdate", "moderate_hide","time",4f));
		yield return new WaitForSeconds(0.3f);	
		// For 4 s the wave is frozen and hidden while the difficulties are shown, then speed and
		// the wave are restored and the unlock text is destroyed.
		float last_spd = speed;
		speed = 0;
		mover_container.gameObject.SetActive(false);
		StartCoroutine(level_manager.Show_Difficults());
		yield return new WaitForSeconds(4);
		speed = last_spd;
		mover_container.gameObject.SetActive(true);	
		Destroy(_menu.unlocked_info.gameObject,0.5f);
	}

	/// <summary>
	/// Sets the same alpha on the unlock text and its child text during the 4 s fade.
	/// </summary>
	private void moderate_hide(float var)
	{
		_menu.unlocked_info.gameObject.GetComponent<TextMesh>().color = new Color(1,1,1,var);
		_menu.unlocked_info.gameObject.transform.GetChild(0).GetComponent<TextMesh>().color = new Color(1,1,1,var);
		
	}


	#endregion

}
#endregion
