// The host's part of the game's scene: builds in code the objects, components and field values that the scene
// file would hold, with blank placeholder art, then wakes them as Unity does after loading the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds no instance state: Build makes every object in one pass, and the helpers around it only
/// create, parent and equip objects, sharing nothing but blank and column_x.
/// </summary>
public static class Scene
{
	/// <summary>
	/// One sprite instance shared by every object made through Sprite and Background; element
	/// prefabs get a sprite of their own, named after the prefab.
	/// </summary>
	static readonly Sprite blank = new Sprite { name = "blank" };
	/// <summary>
	/// Column centres, 1.86 apart and symmetric about zero; with 1.86-wide column colliders, column
	/// one spans x -3.72 to -1.86 and column two -1.86 to 0, so neighbours meet without overlap.
	/// Matchers and the mover's pos_s reuse these values.
	/// </summary>
	static readonly float[] column_x = { -2.79f, -0.93f, 0.93f, 2.79f };

	/// <summary>
	/// Parents with worldPositionStays false before setting localPosition, so x and y are relative
	/// to the parent, or to the world when parent is null; z is always 0.
	/// </summary>
	static GameObject Obj (string name, Transform parent, float x = 0, float y = 0, params Type[] types)
	{
		var go = new GameObject (name, types);
		go.transform.SetParent (parent, false);
		go.transform.localPosition = new Vector3 (x, y, 0);
		return go;
	}

	static GameObject Sprite (string name, Transform parent, float x = 0, float y = 0)
	{
		GameObject go = Obj (name, parent, x, y, typeof (SpriteRenderer));
		go.GetComponent<SpriteRenderer> ().sprite = blank;
		return go;
	}

	/// <summary>A tappable sprite: a box collider on layer 8, the layer the scripts test taps against.</summary>
	static GameObject Tappable (string name, Transform parent, float x, float y, float w = 1.6f, float h = 1.2f, int layer = 8)
	{
		GameObject go = Sprite (name, parent, x, y);
		go.layer = layer;
		// The size is in local units, so parent scale applies: a 200 by 200 box under the
		// 0.01-scaled shop canvas covers two world units each way.
		go.AddComponent<BoxCollider2D> ().size = new Vector2 (w, h);
		return go;
	}

	/// <summary>
	/// Position is in the parent's units: under the 0.01-scaled canvas, y 850 lands 8.5 world units
	/// up, while labels parented elsewhere take world-sized offsets.
	/// </summary>
	static Text Label (string name, Transform parent, float x = 0, float y = 0)
	{
		return Obj (name, parent, x, y, typeof (RectTransform), typeof (Text)).GetComponent<Text> ();
	}

	static TextMesh Mesh (string name, Transform parent, string text, float x = 0, float y = 0)
	{
		// Callers pass an empty string for blank text, as the stage price labels do for stages
		// without a positive price.
		TextMesh t = Obj (name, parent, x, y, typeof (TextMesh)).GetComponent<TextMesh> ();
		t.text = text;
		return t;
	}

	static Button UIButton (string name, Transform parent, float x, float y)
	{
		return Obj (name, parent, x, y, typeof (RectTransform), typeof (Image), typeof (Button)).GetComponent<Button> ();
	}

	static ParticleSystem Particles (string name, Transform parent)
	{
		return Obj (name, parent, 0, 0, typeof (ParticleSystem)).GetComponent<ParticleSystem> ();
	}

	static AudioSource Audio (GameObject go, float length = 0.5f)
	{
		// Each source gets a new clip named after its object, 0.5 seconds unless a length is
		// given.
		AudioSource a = go.AddComponent<AudioSource> ();
		a.clip = new AudioClip { name = go.name + "_clip", length = length };
		return a;
	}

	static Animation Anim (GameObject go, float length = 1f)
	{
		Animation a = go.AddComponent<Animation> ();
		a.clip = new AnimationClip { name = go.name + "_anim", length = length };
		return a;
	}

	static AudioClip[] Clips (int n, float length)
	{
		// Makes n distinct clips named clip_0 upward, all of one length; Clips(3, 90f) gives the
		// three 90-second music clips.
		return Enumerable.Range (0, n).Select (i => new AudioClip { name = "clip_" + i, length = length }).ToArray ();
	}

	static GameObject Prefab (string name, params Type[] types)
	{
		return GameObject.Prefab (name, types);
	}

	/// <summary>
	/// Sections run in order because later ones read earlier fields: the menu reuses gm.audio and
	/// the music sources, the stage screen reuses gm.shop_text and level_header, and the challenge
	/// banner needs the gift banner first.
	/// </summary>
	public static void Build ()
	{
		// ------------------------------------------------------------------ camera and managers
		GameObject cam = Obj ("Main Camera", null, 0, 0, typeof (Camera));
		// Pause._Pause finds this object by the name "Main Camera" through GameObject.Find and
		// reads its Menu component, so both the name and Menu's place on this object must stay.
		cam.tag = "MainCamera";
		// At z -10 the camera is in front of everything Obj places at z 0; orthographic size 10
		// shows y from -10 to 10 around the origin.
		cam.transform.localPosition = new Vector3 (0, 0, -10);
		cam.GetComponent<Camera> ().orthographicSize = 10;
		Game_Manager gm = cam.AddComponent<Game_Manager> ();
		Menu menu = cam.AddComponent<Menu> ();
		cam.AddComponent<FPSDisplay> ();
		// The same AudioSource is handed to Menu as sound_audio below, so both managers play
		// effects through one source.
		gm.audio = Audio (cam);
		gm.clips = Clips (4, 0.5f);

		Level_Manager lm = Obj ("Level_Manager", null).AddComponent<Level_Manager> ();
		Bonus_Manager bm = Obj ("Bonus_Manager", null).AddComponent<Bonus_Manager> ();
		gm.level_manager = lm;
		gm.b_manager = bm;
		Music_Switcher ms = Obj ("Music", null).AddComponent<Music_Switcher> ();
		// Two music sources, each on its own child with a low-pass filter that starts disabled;
		// Menu receives the same two sources later.
		ms.music_audio_a = Audio (Obj ("Music_a", ms.transform, 0, 0, typeof (AudioLowPassFilter)));
		ms.music_audio_b = Audio (Obj ("Music_b", ms.transform, 0, 0, typeof (AudioLowPassFilter)));
		ms.music_audio_a.GetComponent<AudioLowPassFilter> ().enabled = false;
		ms.music_audio_b.GetComponent<AudioLowPassFilter> ().enabled = false;
		ms.music_clips = Clips (3, 90f);
		Obj ("Music_Effect", null).AddComponent<Music_Effect> ();
		Transform canvas_2 = Obj ("Canvas_2", null).transform;
		gm.smoke = Particles ("Smoke", null);
		gm.smoke_black = Particles ("Smoke_Black", null);
		Obj ("_Bonus_", null);
		lm.back_container = Obj ("__*BackGround*__", null);

		// The UI canvas: one UI unit is a hundredth of a world unit.
		Transform canvas = Obj ("Canvas", null, 0, 0, typeof (RectTransform)).transform;
		canvas.localScale = new Vector3 (0.01f, 0.01f, 1);

		// ------------------------------------------------------------------ the play field (Menu.hidden)
		GameObject field = Sprite ("Field", null);
		GameObject game_ui = Obj ("Game_UI", canvas, 0, 0, typeof (RectTransform));
		gm.score_text = Label ("Score", game_ui.transform, 0, 850);
		GameObject flight = Obj ("Plasma_Flight", null);
		gm.plasma_1 = Sprite ("plasma_1", flight.transform, 0, -10);
		gm.plasma_2 = Sprite ("plasma_2", flight.transform, 0, -10);
		gm.plasma_1.AddComponent<Rigidbody2D> ().isKinematic = true;
		gm.plasma_2.AddComponent<Rigidbody2D> ().isKinematic = true;
		gm.plasma_start = Obj ("Plasma_Start", flight.transform, -3.5f, -4).transform;
		// Plasma_Finish at (4, 8.5) coincides with the Plasma label, placed at (400, 850) on the
		// 0.01-scaled canvas, and the glow sprite sits on the same point.
		gm.plasma_finish = Obj ("Plasma_Finish", flight.transform, 4, 8.5f).transform;
		gm.temp_plasma_glow = Sprite ("Plasma_Glow", flight.transform, 4, 8.5f).GetComponent<SpriteRenderer> ();

		// The container is at y 1.9 and each column at local -3.7, so a column centre is at world
		// -1.8 and its 10.6-high collider spans -7.1 to 3.5, ending at the Down_Collider's centre.
		GameObject columns = Obj ("Columns", null, 0, 1.9f);
		gm.columns = new Transform[4];
		gm.swapers = new Collider2D[4];
		for (int i = 0; i < 4; i++) {
			GameObject col = Tappable ("col_" + (i + 1), columns.transform, column_x [i], -3.7f, 1.86f, 10.6f);
			col.AddComponent<swaper> ();
			// Index i ties gm.columns, gm.swapers and column_x together.
			gm.columns [i] = col.transform;
			gm.swapers [i] = col.GetComponent<Collider2D> ();
		}

		GameObject pause_box = Obj ("Pause", null);
		GameObject pause_btn = Tappable ("pause", pause_box.transform, 4.7f, 8.9f, 1, 1);
		gm.col_pause = pause_btn.GetComponent<Collider2D> ();
		gm._pause = pause_btn.AddComponent<Pause> ();
		// Starts disabled, and _Pause disables it again on resume, so the Update that holds
		// game_ready false runs only once other code enables it.
		gm._pause.enabled = false;
		gm._pause.pause_screen = Sprite ("Pause_Screen", pause_box.transform);
		gm.pause_plasm = Mesh ("pause_plasm", gm._pause.pause_screen.transform, "", 0, 2);
		// Hidden to match Pause._pause starting false; _Pause sets the screen's visibility from
		// the flag on each toggle.
		gm._pause.pause_screen.SetActive (false);

		GameObject plasma_ui = Obj ("Plasma_UI", canvas, 0, 0, typeof (RectTransform));
		gm.plasma_text = Label ("Plasma", plasma_ui.transform, 400, 850);

		// Slots 5 and 6 stay null, so the loop below filters them out before SetActive, and any
		// other walk over menu.hidden meets those two nulls.
		menu.hidden = new GameObject[] { field, game_ui, flight, columns, pause_box, null, null, plasma_ui };
		foreach (GameObject h in menu.hidden.Where (h => h != null)) {
			h.SetActive (false);
		}

		element[] kinds = { element.red, element.green, element.blue, element.yellow };
		// Parallel to kinds by index; matcher i starts in column i, so red begins at x -2.79 and
		// yellow at 2.79.
		Color[] colors = { new Color (1, 0, 0), new Color (0, 1, 0), new Color (0, 0, 1), new Color (1, 1, 0) };
		gm.matchers = new Matcher[4];
		for (int i = 0; i < 4; i++) {
			GameObject m = Sprite ("Matcher_" + kinds [i], null, column_x [i], -5.89f);
			m.transform.localScale = new Vector3 (0.57f, 0.57f, 0);
			// At scale 0.57 this 1.6-unit collider covers about 0.91 world units, inside a
			// 1.86-wide column.
			m.AddComponent<BoxCollider2D> ().size = new Vector2 (1.6f, 1.6f);
			Matcher mt = m.AddComponent<Matcher> ();
			mt.glow = Sprite ("Glow", m.transform).GetComponent<SpriteRenderer> ();
			mt.entity = kinds [i];
			mt.matcher_color = colors [i];
			mt.effect_system = Particles ("Effect", m.transform);
			mt.selection_effect = Particles ("Selection", m.transform);
			GameObject hole = Sprite ("Hole", m.transform);
			mt.hole_rot = hole.AddComponent<Animation> ();
			mt.hole_spr = hole.GetComponent<SpriteRenderer> ();
			gm.matchers [i] = mt;
		}

		// The floor collider sits at y -7.1 and is 12 units wide, more than the 7.44 units the
		// four columns span.
		GameObject down = Obj ("Down_Collider", null, 0, -7.1f);
		down.AddComponent<BoxCollider2D> ().size = new Vector2 (12, 0.5f);
		gm._down_collider = down.GetComponent<Collider2D> ();
		down.AddComponent<Down_Collider> ().g_manager = gm;

		gm.mover_container = Obj ("Movers", null).transform;
		gm.mover_prefab = Prefab ("Mover");
		Mover mover = gm.mover_prefab.AddComponent<Mover> ();
		Audio (gm.mover_prefab);
		// pos_s reuse column_x at local y 0, so each mover slot lines up with a column.
		mover.pos_s = new Transform[4];
		for (int i = 0; i < 4; i++) {
			mover.pos_s [i] = Obj ("pos_" + (i + 1), gm.mover_prefab.transform, column_x [i]).transform;
		}
		mover.Cont_a = Obj ("Cont_a", gm.mover_prefab.transform).transform;
		mover.Cont_b = Obj ("Cont_b", gm.mover_prefab.transform).transform;

		// Nine packs of four; pack element k feeds the matcher that Level_Manager pairs with prefab k.
		element[] pack_kinds = { element.green, element.red, element.yellow, element.blue };
		// Reorders colors to follow pack_kinds, so pack_colors[k] matches pack_kinds[k]: green,
		// red, yellow, blue.
		Color[] pack_colors = { colors [1], colors [0], colors [3], colors [2] };
		lm.all_elems_prefs = new GameObject[36];
		for (int i = 0; i < 36; i++) {
			// i / 4 + 1 gives the pack and i % 4 the kind: i = 5 makes Element_2_red, coloured
			// colors[0]; i = 35 makes Element_9_blue.
			GameObject e = Prefab ("Element_" + (i / 4 + 1) + "_" + pack_kinds [i % 4], typeof (SpriteRenderer));
			// self_sprite below points at this same sprite instance.
			e.GetComponent<SpriteRenderer> ().sprite = new Sprite { name = e.name };
			e.tag = "element";
			e.layer = 10;
			e.transform.localScale = new Vector3 (0.8f, 0.8f, 1);
			e.AddComponent<CircleCollider2D> ();
			e.AddComponent<Rigidbody2D> ().isKinematic = true;
			Elemental el = e.AddComponent<Elemental> ();
			el.entity = pack_kinds [i % 4];
			el.elem_color = pack_colors [i % 4];
			el.self_sprite = e.GetComponent<SpriteRenderer> ().sprite;
			el.particle = Particles ("Particle", e.transform);
			el.trail = Obj ("Trail", e.transform, 0, 0, typeof (TrailRenderer)).GetComponent<TrailRenderer> ();
			el.Glow = Sprite ("Glow", e.transform).GetComponent<SpriteRenderer> ();
			// These tuning values are identical for all 36 prefabs; only name, kind, colour and
			// sprite vary.
			el.falling_scale = 0.9f;
			el.move_speed = 1;
			el.affect_music = true;
			el.music_affect_scale = 2;
			el.minus_scale = 0.2f;
			lm.all_elems_prefs [i] = e;
		}

		gm.fade_screen = Sprite ("Fade_Screen", null).GetComponent<SpriteRenderer> ();
		gm.fade_screen.gameObject.AddComponent<sprite_rescale> ();
		lm.fade_screen = Sprite ("Fade_Black", null).GetComponent<SpriteRenderer> ();
		lm.fade_screen.gameObject.AddComponent<sprite_rescale> ();
		lm.TV_effect = Sprite ("TV_Effect", null);

		// ------------------------------------------------------------------ main menu (Menu.menu, Menu.buttons)
		GameObject buttons = Obj ("Menu_Buttons", null);
		GameObject play = Tappable ("play", buttons.transform, 0, -1, 2.5f, 1.5f);
		GameObject sound = Tappable ("sound", buttons.transform, -3.5f, -8.5f);
		GameObject music = Tappable ("music", buttons.transform, 3.5f, -8.5f);
		GameObject shop_btn = Tappable ("shop", buttons.transform, 0, -3.5f);
		GameObject rate = Tappable ("rate", buttons.transform, -3.5f, -6);
		GameObject share = Tappable ("share", buttons.transform, 3.5f, -6);
		Tappable ("GoogleService", buttons.transform, 0, -6);
		menu.leader_tr = Tappable ("leader", buttons.transform, -1.5f, -7.3f).transform;
		menu.achive_tr = Tappable ("achive", buttons.transform, 1.5f, -7.3f).transform;
		// leader and achive start at zero x and y scale, so they show nothing until scaled up; the
		// chained assignment gives both the same value.
		menu.leader_tr.localScale = menu.achive_tr.localScale = new Vector3 (0, 0, 1);
		Tappable ("ads", buttons.transform, 0, -8.5f);
		Tappable ("ad_video", buttons.transform, 3.5f, -3.5f);
		// menu.buttons holds only these six, in this order; the other tappables under Menu_Buttons
		// are in no field or array.
		menu.buttons = new[] { play, sound, music, shop_btn, rate, share }.Select (b => b.transform).ToArray ();
		menu.sound_rend = sound.GetComponent<SpriteRenderer> ();
		menu.music_rend = music.GetComponent<SpriteRenderer> ();
		menu.sound_enabled = new Sprite { name = "sound_on" };
		menu.sound_disabled = new Sprite { name = "sound_off" };
		menu.music_enabled = new Sprite { name = "music_on" };
		menu.music_disabled = new Sprite { name = "music_off" };
		GameObject header = Sprite ("Header", null, 0, 5.5f);
		GameObject elem_right = Sprite ("Elem_Right", null, 0.95f, 2);
		GameObject elem_left = Sprite ("Elem_Left", null, -0.95f, 2);
		GameObject level_header = Sprite ("Level_Header", null, 0, 7.5f);
		menu.menu = new[] { buttons, header, elem_right, elem_left, level_header };
		foreach (GameObject m in menu.menu) {
			m.SetActive (false);
		}

		menu.sound_audio = gm.audio;
		menu.clips = Clips (5, 0.5f);
		menu.music_audio_a = ms.music_audio_a;
		menu.music_audio_b = ms.music_audio_b;
		menu.music_switcher = ms;
		menu.lvl_manager = lm;
		menu.swap = Anim (Obj ("Swap", null));
		GameObject unlocked = Obj ("Unlocked_Info", null, 0, 3, typeof (TextMesh));
		unlocked.GetComponent<TextMesh> ().text = "MODERATE";
		Mesh ("Unlocked_Info_Sub", unlocked.transform, "UNLOCKED", 0, -1);
		menu.unlocked_info = Anim (unlocked);
		// The UNLOCKED subtitle is a child, so hiding Unlocked_Info hides both lines.
		unlocked.SetActive (false);

		menu.Rain_Game_Over = Particles ("Rain", null);
		Anim (menu.Rain_Game_Over.gameObject);
		Audio (menu.Rain_Game_Over.gameObject, 5);
		menu.Rain_Game_Over.enableEmission = false;
		menu.wind = Particles ("Wind", null);
		Anim (menu.wind.gameObject);
		Audio (menu.wind.gameObject, 5);
		menu.Blow_game_over = Particles ("Blow", null);
		menu.plasm_particle = Particles ("Plasm_Particle", null);
		menu.plasm_ad_anim_a = Anim (Obj ("Ad_Anim_a", null));
		menu.plasm_ad_anim_b = Anim (Obj ("Ad_Anim_b", null));
		menu.plasm_ad_anim_c = Anim (Obj ("Ad_Anim_c", null));
		menu.plasm_ad_anim_d = Anim (Obj ("Ad_Anim_d", null));

		// ------------------------------------------------------------------ game over (Menu.game_over)
		GameObject over = Obj ("Game_Over", null);
		Tappable ("home", over.transform, -3, -6);
		Tappable ("continue", over.transform, 0, -3);
		Tappable ("replay", over.transform, 3, -6);
		menu.plasma_glow = Sprite ("Continue_Glow", over.transform, 0, -3).GetComponent<SpriteRenderer> ();
		GameObject over_ui = Obj ("Game_Over_UI", canvas, 0, 0, typeof (RectTransform));
		// On the main canvas these offsets are world units times 100: plasma at y -1, current at
		// 2, best at 4.
		gm.plasma_text_game_over = Label ("Game_Over_Plasma", over_ui.transform, 0, -100);
		gm.best_text_game_over = Label ("Best", over_ui.transform, 0, 400);
		gm.current_text_game_over = Label ("Current", over_ui.transform, 0, 200);
		menu.game_over = new[] { over, over_ui };
		over.SetActive (false);
		over_ui.SetActive (false);

		// ------------------------------------------------------------------ shop (Menu.shop, the element packs)
		GameObject shop = Obj ("Shop", null, -13, 0);
		menu.shop = shop.transform;
		menu.all = new[] { buttons.transform, header.transform };
		Tappable ("_*plasms", shop.transform, -2.5f, 7.5f);
		Tappable ("_*meteors", shop.transform, 2.5f, 7.5f);
		Tappable ("_*back", shop.transform, -4.5f, 9);
		// Parented straight to the shop rather than a canvas, so (3.5, 9) is in world units and
		// puts the label at world (-9.5, 9).
		gm.shop_text = Label ("Shop_Plasma", shop.transform, 3.5f, 9);
		GameObject shop_canvas = Obj ("Shop_Canvas", shop.transform, 0, 0, typeof (RectTransform));
		shop_canvas.transform.localScale = new Vector3 (0.01f, 0.01f, 1);
		GameObject panel = Obj ("Panel", shop_canvas.transform, 0, 0, typeof (RectTransform));
		menu.panel = panel.transform;
		GameObject plasma_page = Obj ("Plasma_Page", panel.transform);
		for (int i = 0; i < 4; i++) {
			// Two-by-two grid 300 canvas units apart: i = 0 at (-150, 300), 1 at (150, 300), 2 at
			// (-150, 0), 3 at (150, 0).
			Tappable ("shop_" + (i + 1), plasma_page.transform, (i % 2) * 300 - 150, 300 - (i / 2) * 300, 200, 200);
		}
		Tappable ("_*watc_ad", plasma_page.transform, 0, -400, 300, 150);
		GameObject meteors_page = Obj ("Meteors_Page", panel.transform, -1494, 0, typeof (RectTransform));
		lm.btns_meteor = new List<Button> ();
		lm.price_txts = new TextMesh[9];
		// Prices by pack index; pack 1 costs 0, so its lock label reads "0".
		int[] pack_prices = { 0, 50, 100, 200, 200, 200, 500, 300, 500 };
		for (int i = 0; i < 9; i++) {
			// i % 3 picks the column (-300, 0, 300) and i / 3 the row (400, 100, -200), so i = 4
			// lands at (0, 100).
			Button b = UIButton ("m" + (i + 1), meteors_page.transform, (i % 3) * 300 - 300, 400 - (i / 3) * 300);
			b.image.color = new Color (0.5f, 0.5f, 0.5f, 1);
			GameObject icon = Obj ("Icon", b.transform, 0, 0, typeof (RectTransform), typeof (Image));
			Obj ("Shine", icon.transform, 0, 0, typeof (RectTransform), typeof (Image));
			lm.price_txts [i] = Mesh ("Lock", b.transform, pack_prices [i].ToString ());
			GameObject anim = Obj ("Anim", b.transform, 0, 0, typeof (RectTransform));
			// Packs 4 to 6 (i 3 to 5) get an Animation; all others get a SkeletonAnimation.
			if (i >= 3 && i <= 5) {
				Anim (anim);
			} else {
				anim.AddComponent<SkeletonAnimation> ();
			}
			Particles ("Particles", b.transform);
			lm.btns_meteor.Add (b);
		}
		lm.selection = Obj ("Selection", meteors_page.transform, 0, 0, typeof (RectTransform)).GetComponent<RectTransform> ();
		lm.selection.gameObject.AddComponent<Animation> ();
		lm.selection_anim_1 = new AnimationClip { name = "selection_1" };
		lm.selection_anim_2 = new AnimationClip { name = "selection_2" };

		// ------------------------------------------------------------------ stage screen (Menu.Levels)
		GameObject levels = Obj ("Levels", canvas, 0, 1600, typeof (RectTransform));
		menu.Levels = levels.transform;
		lm.levels_rect = Obj ("Levels_Rect", levels.transform, 0, 0, typeof (RectTransform)).GetComponent<RectTransform> ();
		lm.levels_rect.sizeDelta = new Vector2 (792, 900);
		lm.lvls = new int[6];
		lm.lvl_acces = new bool[] { true, false, false, false, false, false };
		// Only stage 1 is open; stages 4 to 6 cost -1, so with stage 1's 0 the test below leaves
		// all four without price text.
		lm.lvl_prices = new int[] { 0, 150, 300, -1, -1, -1 };
		lm.lvl_btns = new Button[6];
		lm.plasms = new GameObject[6];
		for (int i = 0; i < 6; i++) {
			// Two columns of three: i = 0 at (-200, 300), i = 1 at (200, 300), i = 5 at (200,
			// -300).
			lm.lvl_btns [i] = UIButton ("lvl_" + (i + 1), lm.levels_rect.transform, (i % 2) * 400 - 200, 300 - (i / 2) * 300);
			string price = lm.lvl_prices [i] > 0 ? lm.lvl_prices [i].ToString () : "";
			lm.plasms [i] = Mesh ("Price_" + (i + 1), lm.lvl_btns [i].transform, price).gameObject;
		}
		lm.plasms [0].SetActive (false);
		lm.Difficult_btn = UIButton ("diff", levels.transform, 0, -450);
		lm.back_menu = UIButton ("back", levels.transform, -400, 800);
		lm.diff_txt = Label ("Diff_Text", lm.Difficult_btn.transform);
		// Outside Levels, which the challenge banner hides: Join flashes this label when plasma is short.
		gm.after_main_menu_plasm = Label ("Levels_Plasma", canvas, 400, 850);
		lm.text_glow = gm.shop_text;
		lm.text_glow_2 = gm.after_main_menu_plasm;
		lm.target_color = new Color (1, 0, 0, 1);
		lm.first_color = Color.white;
		GameObject diff_mask = Obj ("Diff_Mask", levels.transform, 0, 0, typeof (RectTransform));
		lm.diff_table = Obj ("Diff_Table", diff_mask.transform, 0, 340, typeof (RectTransform)).transform;
		lm.btns_difficults = new List<Button> ();
		for (int i = 0; i < 4; i++) {
			// Four difficulty buttons at x -300, -100, 100 and 300; the name and price arrays are
			// indexed by i, and only SOFT starts with its lock inactive.
			Button b = UIButton ("column_" + (i + 1), lm.diff_table, i * 200 - 300, 0);
			Obj ("Icon", b.transform, 0, 0, typeof (RectTransform));
			Mesh ("Name", b.transform, new[] { "SOFT", "MODERATE", "TERRIFYING", "NIGHTMARE" } [i]);
			Mesh ("Price", b.transform, new[] { "", "90 s", "200", "400" } [i]);
			Obj ("Lock", b.transform, 0, 0, typeof (RectTransform)).SetActive (i > 0);
			lm.btns_difficults.Add (b);
		}
		GameObject challenge = Tappable ("challenge", levels.transform, 0, -300, 250, 120);
		lm.challenge_btn = challenge;
		Chalenge_Button cb = challenge.AddComponent<Chalenge_Button> ();
		// Hides the stage screen and the menu's level header.
		cb.gb_to_hide = new[] { levels, level_header };
		gm.chalenge_btn = cb;

		// ------------------------------------------------------------------ prefabs
		lm.pref_1 = Background ("Back_1");
		lm.pref_2 = Background ("Back_2");
		lm.pref_3 = Background ("Back_3");
		lm.pref_4 = Background ("Back_4");
		lm.pref_5 = Background ("Back_5");
		lm.pref_6 = Background ("Back_6");

		lm.pop_ups = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			// i runs 0 to 2, giving Stage_Pop_Up_4 to Stage_Pop_Up_6, whose Pack text reads m7 to
			// m9, the names of the last three pack buttons.
			lm.pop_ups [i] = Prefab ("Stage_Pop_Up_" + (i + 4), typeof (SpriteRenderer), typeof (Level_Unlock_Pop_Up));
			Mesh ("Pack", lm.pop_ups [i].transform, "m" + (i + 7));
		}
		lm.Element_Unlock_pop_up = Prefab ("Pack_Pop_Up", typeof (SpriteRenderer));
		Element_Unlock_Pop_UP eu = lm.Element_Unlock_pop_up.AddComponent<Element_Unlock_Pop_UP> ();
		// Range(4, 3) yields 4, 5 and 6, so the banners are named lvl_4 to lvl_6; Update_Banner
		// shows only the one whose name equals the key it gets.
		eu.banners = Enumerable.Range (4, 3).Select (i => Mesh ("lvl_" + i, eu.transform, "STAGE " + i).gameObject).ToArray ();
		lm.small_banner_not_plasm = Prefab ("Small_Banner", typeof (SpriteRenderer));

		menu.Rate_Us_pref = Prefab ("Rate_Us", typeof (SpriteRenderer));
		Tappable ("rate", menu.Rate_Us_pref.transform, 0, -2);
		menu.ads_pref = Prefab ("ADS", typeof (SpriteRenderer));
		Tappable ("disable_ads", menu.ads_pref.transform, 0, 1);
		Tappable ("restore", menu.ads_pref.transform, 0, -1);
		Tappable ("close_ads", menu.ads_pref.transform, 3, 4);

		gm.collect_data_pref = Prefab ("Collect_Data", typeof (SpriteRenderer));
		// Gift_Banner runs first because Chalenge_Mode keeps the finished gift prefab in
		// gift_banner.
		cb.chalenge_banner_pref = Challenge_Banner (Gift_Banner ());

		bm.g_manager = gm;
		bm.bonus_prefab = Bonus ();
		bm.plasm_prefab = Prefab ("Bubble_Plasm", typeof (SpriteRenderer));
		bm.plasm_prefab.layer = 13;
		bm.plasm_prefab.AddComponent<CircleCollider2D> ();
		Bonus_Plasm bp = bm.plasm_prefab.AddComponent<Bonus_Plasm> ();
		bp.audio = Audio (bm.plasm_prefab);
		bp.psys = Particles ("Particles", bp.transform);
		bp.anim = Anim (bm.plasm_prefab);
		bm.sprint_prefab = Prefab ("Sprint");
		bm.sprint_prefab.AddComponent<BoxCollider2D> ().enabled = false;
		speed_booster_trigger sp = bm.sprint_prefab.AddComponent<speed_booster_trigger> ();
		sp.p_sys = Enumerable.Range (0, 4).Select (i => Particles ("Particles_" + i, sp.transform)).ToArray ();
		sp.sprites = Enumerable.Range (0, 3).Select (i => Sprite ("Arrow_" + i, sp.transform, 0, i * 0.4f).GetComponent<SpriteRenderer> ()).ToArray ();
		foreach (SpriteRenderer s in sp.sprites) {
			s.enabled = false;
		}
		bm.teleport_prefab = Prefab ("Teleport");
		teleport_zone tz = bm.teleport_prefab.AddComponent<teleport_zone> ();
		tz.p_sys_1 = Particles ("Particles_1", tz.transform);
		tz.p_sys_2 = Particles ("Particles_2", tz.transform);
		tz.anim = Anim (bm.teleport_prefab);
		tz.mask = Sprite ("Mask", tz.transform);

		Engine.Load ();
	}

	static GameObject Background (string name)
	{
		GameObject go = Prefab (name, typeof (SpriteRenderer));
		go.GetComponent<SpriteRenderer> ().sprite = blank;
		go.AddComponent<BackGround_Move> ();
		return go;
	}

	static GameObject Bonus ()
	{
		GameObject go = Prefab ("Bonus");
		// The bonus sits at (-4.2, 7.5), top left of the view, on layer 13 like the plasma bubble.
		go.transform.localPosition = new Vector3 (-4.2f, 7.5f, 0);
		go.layer = 13;
		go.AddComponent<BoxCollider2D> ().size = new Vector2 (1.2f, 1.2f);
		Bonus_Item bi = go.AddComponent<Bonus_Item> ();
		bi.ps_system = Particles ("Particles", go.transform);
		bi.sp_rend = Sprite ("Icon", go.transform).GetComponent<SpriteRenderer> ();
		bi.back = Sprite ("Back", go.transform).GetComponent<SpriteRenderer> ();
		bi.audio = Audio (go);
		bi.anim = Anim (go, 0.8f);
		// sprites and bonuses follow Bonus_Type's order: Bonus_Type.slow is 2, which picks the
		// slow sprite and the Slow prefab.
		bi.sprites = new[] { "checker", "wave", "slow" }.Select (n => new Sprite { name = n }).ToArray ();

		GameObject checker = Prefab ("Checker");
		checker.AddComponent<auto_checker> ();
		GameObject wave = Prefab ("Wave");
		GameObject trigger = Obj ("Wave_Trigger", wave.transform);
		// The wave trigger is 11 by 2 and the slow trigger 11 by 1, both wider than the 7.44-unit
		// column span.
		trigger.AddComponent<BoxCollider2D> ().size = new Vector2 (11, 2);
		wave_trigger wt = trigger.AddComponent<wave_trigger> ();
		wt._audio = Audio (trigger);
		GameObject slow = Prefab ("Slow");
		slow.AddComponent<BoxCollider2D> ().size = new Vector2 (11, 1);
		slow_mo_trigger st = slow.AddComponent<slow_mo_trigger> ();
		st.anim = Anim (slow);
		st.psys = Particles ("Particles", slow.transform);
		bi.bonuses = new[] { checker, wave, slow };
		return go;
	}

	static GameObject Gift_Banner ()
	{
		GameObject go = Prefab ("Gift_Banner");
		Audio (go);
		Gift_Banner g = go.AddComponent<Gift_Banner> ();
		// The gift panel starts 14 units below the prefab's origin; the challenge banner's panel
		// uses the same offset.
		g.tr = Obj ("Gift_Panel", go.transform, 0, -14).transform;
		// Index matters: 0 Not_Ranked and 1 Ranked start hidden, 2 is the title, and 3 and 4 start
		// empty.
		g.tmesh = new[] {
			Mesh ("Not_Ranked", g.tr, "NOT IN YESTERDAY'S TOP 30", 0, 3),
			Mesh ("Ranked", g.tr, "YESTERDAY'S RANK", 0, 3),
			Mesh ("Gift_Title", g.tr, "DAILY GIFT", 0, 5),
			Mesh ("Rank", g.tr, "", 0, 1.5f),
			Mesh ("Tokens", g.tr, "", 0, 0)
		};
		g.tmesh [0].gameObject.SetActive (false);
		g.tmesh [1].gameObject.SetActive (false);
		Tappable ("gift", g.tr, 0, -3, 2, 2);
		g.fade = Sprite ("Gift_Fade", go.transform);
		return go;
	}

	static GameObject Challenge_Banner (GameObject gift)
	{
		GameObject go = Prefab ("Chalenge_Banner");
		Audio (go);
		Chalenge_Mode c = go.AddComponent<Chalenge_Mode> ();
		c.gift_banner = gift;
		c.black = Sprite ("Black", go.transform);
		c.banner = Obj ("Banner", go.transform, 0, -14);
		Transform b = c.banner.transform;
		c.descr_1 = Mesh ("Descr_1", b, "JOIN TODAY'S CHALLENGE FOR 30 PLASMA", 0, 8).gameObject;
		c.descr_2 = Mesh ("Descr_2", b, "YOU HAVE JOINED TODAY'S CHALLENGE", 0, 8).gameObject;
		c.descr_3 = Obj ("Descr_3", b, 0, 8, typeof (RectTransform), typeof (Text));
		c.timer_text = Label ("Timer", b, 0, 7);
		c.join = Tappable ("Join", b, -2, -7, 2.5f, 1.2f).GetComponent<Collider2D> ();
		c.join_replay = Label ("Join_Text", c.join.transform);
		c.video = Tappable ("video", b, 2, -7, 2.5f, 1.2f);
		c.close = Tappable ("_close", b, 4.5f, 9, 1, 1);
		c.close.GetComponent<Collider2D> ().enabled = false;
		GameObject list = Obj ("Scroll", b, 0, 0, typeof (RectTransform), typeof (ScrollRect));
		list.transform.localScale = new Vector3 (0.01f, 0.01f, 1);
		c.scroll = list.GetComponent<ScrollRect> ();
		c.scrollTransform = list.GetComponent<RectTransform> ();
		c.scroll.content = Obj ("Content", list.transform, 0, 0, typeof (RectTransform)).GetComponent<RectTransform> ();
		// user_fields[j] and score_fields[j] sit on the same row.
		c.user_fields = new Text[31];
		c.score_fields = new Text[31];
		for (int j = 0; j < 31; j++) {
			// Row j sits 60 units below row j-1, so row 30 is at -1800; the user name is at x -200
			// and the score at 200.
			Transform row = Obj ("Row_" + j, c.scroll.content, 0, -j * 60, typeof (RectTransform)).transform;
			c.user_fields [j] = Label ("User_" + j, row, -200, 0);
			c.score_fields [j] = Label ("Score_" + j, row, 200, 0);
		}
		c.player_line = Obj ("Player_Line", c.scroll.content, 0, 0, typeof (RectTransform)).GetComponent<RectTransform> ();
		return go;
	}
}
