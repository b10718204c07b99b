/*
 * Controls one falling element, drawn as a sprite or as a mesh such as a Spine skeleton. Awake and
 * Start cache the scale, z, trail time and particle color, so Reset_Settings can restore the
 * element after it has been faded, shrunk or hidden. While the game is not paused, Update moves it
 * down at the shared game speed and can pulse its scale with the music. Optional coroutines rock
 * it or spin it without end.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Elemental : MonoBehaviour {

	public element entity;
	public ParticleSystem particle;
	public TrailRenderer trail;

	public Sprite self_sprite;
	SpriteRenderer sp_rend;
	MeshRenderer m_rend;

	public bool is_visible;
	public bool is_mesh;

	public int column_index;

	public float falling_scale;

	public bool affect_music;
	public float music_affect_scale;
	public float minus_scale;

	public SpriteRenderer Glow;

	public Color elem_color;

	public bool move;
	public float move_speed;
	private float trail_time;
	private float init_scale;
	private Color particle_color;

	private float z_pos;
	private float z_scale;

	[Header("                    __ROTATIONS__     ")]
	public bool semi_rotate;
	public bool full_rotate;

	[Header("     __Multiple Clones (for spine objects)__     ")]
	public bool can_change_mode;
	public SkeletonDataAsset[] modes;
	SkeletonAnimation current_skel;
	public string[] anim_names;

	void Awake () {
		is_visible = true;

		if (is_mesh == false){
			sp_rend = GetComponent <SpriteRenderer> ();
		}

		if (is_mesh == true){
			// A mesh element may keep its renderer on a child, so the children are searched when
			// this object has none.
			if (GetComponent <MeshRenderer>() != null ){
				m_rend = GetComponent <MeshRenderer>() ;
			}else{
				m_rend = GetComponentInChildren <MeshRenderer> ();
			}
		}

		// Only the x scale is kept, and it is reused for x and y when rescaling.
		init_scale = transform.localScale.x;
		z_pos = transform.localPosition.z;
		z_scale = transform.localScale.z;
	}

	void Start () {
		
		if (semi_rotate){
			StartCoroutine(Semi_Rotate_Elems());
		}

		if (full_rotate){
			StartCoroutine(Full_Rotate_Elems());
		}

		if(can_change_mode){
			// One random index picks both the data asset and its animation name, so modes and
			// anim_names must line up.
			int rnd = Random.Range(0, modes.Length);
			Destroy(this.gameObject.GetComponent<SkeletonAnimation>());
			this.gameObject.AddComponent<SkeletonAnimation>();
			StartCoroutine(GetSkeletonData(rnd));
		}

		if (Glow != null){
			Glow.enabled = false;
		}
		// trail is used here and in Invisible, Visible and Reset_Settings without a null check, so
		// it must be assigned.
		trail_time = trail.time;

		if (particle != null){
			particle_color = particle.startColor;
		}
	} 


	IEnumerator GetSkeletonData(int rnd){
		// Destroy takes effect at the end of the frame. Waiting first makes GetComponent return
		// the newly added component, not the old one.
		yield return new WaitForSeconds(0.2f);
		SkeletonAnimation skel = GetComponent<SkeletonAnimation>();
		skel.skeletonDataAsset = modes[rnd];
		skel.Reset ();
		skel.AnimationName = anim_names[rnd];
		skel.loop = true;
		skel.timeScale = 2;
		yield return new WaitForSeconds (0.1f);
		skel.Reset ();
		current_skel = skel;
	}

	void Update () {
		if (!Pause._pause){
			
			if (move){
				transform.Translate (Vector3.down * Time.deltaTime * (Game_Manager.speed*move_speed), Space.World);
			}

			if (affect_music == true && Music_Effect.is_music){

				// Example: init_scale 1, minus_scale 0.2, packagedData 0.5 and music_affect_scale
				// 2 give 1 - 0.2 + 0.25 = 1.05 on x and y. z keeps its original scale.
				transform.localScale = new Vector3 (	init_scale - minus_scale + (Music_Effect.packagedData/music_affect_scale),
														init_scale - minus_scale + (Music_Effect.packagedData/music_affect_scale),
														z_scale);
			}
		}
	}

	public void Active_After_Effect(){
		// Shrinks the trail time from 1 to 0 over 0.2 seconds. Reset_Settings restores the cached
		// value.
		iTween.ValueTo(this.gameObject, iTween.Hash("from",1,"to",0f,"time",0.2f,"onupdate","Trail_Unscale", "easetype", iTween.EaseType.linear));
	}
	void Trail_Unscale (float var){
		trail.time = var;
	}

	public void UnColoring(){
		if (is_mesh == false){
			// RGB fades from 1 to 0.3 over four seconds. Alpha is RGB plus 0.6, so it ends at 0.9.
			iTween.ValueTo(this.gameObject, iTween.Hash("from",1.0F,"to",0.3F,"time",4F,"onupdate","Un_Color_sprite", "easetype", iTween.EaseType.linear));
		}
		if (is_mesh){
			iTween.ValueTo(this.gameObject, iTween.Hash("from",1.0F,"to",0.3F,"time",4F,"onupdate","Un_Color_mesh", "easetype", iTween.EaseType.linear));
		}
	}
	void Un_Color_sprite (float var){
		sp_rend.color = new Color(var,var,var,var + 0.6f);
		if (particle != null){
			particle.startColor = new Color(var,var,var, var + 0.6f);
		}
	}

	void Un_Color_mesh (float var){
		// Without a loaded skeleton, only the particle tint changes.
		if (current_skel != null){
			current_skel.skeleton.R = var;
			current_skel.skeleton.G = var;
			current_skel.skeleton.B = var;
		}

		if (particle != null){
			particle.startColor = new Color(var,var,var, var + 0.6f);
		}
	}

	public void Scaling(){
		transform.localScale = new Vector3 (0, 0, 0);
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale",new Vector3(init_scale, init_scale, init_scale),"islocal",true,"time",6f,"easetype", iTween.EaseType.linear));
	}

	public void Invisible(){

		if (particle != null){
			particle.Stop();	
			particle.enableEmission = false;
		}

		trail.enabled 		= false;
		if (is_mesh == false){
			sp_rend.enabled 	= false;
		}
		if (is_mesh == true){
			m_rend.enabled 	= false;
		}
		is_visible 			= false;

	}

	IEnumerator Semi_Rotate_Elems(){
		// iTween RotateBy counts in full turns, so 0.05 is an 18 degree swing each way. The 1.8
		// second waits start each swing just before the 2 second tween ends.
		iTween.RotateBy (this.gameObject, iTween.Hash("z",-0.05f,"islocal",true,"time",2f,"easetype", iTween.EaseType.easeInOutSine));
		yield return new WaitForSeconds (1.8f);
		iTween.RotateBy (this.gameObject, iTween.Hash("z",0.05f,"islocal",true,"time",2f,"easetype", iTween.EaseType.easeInOutSine));
		yield return new WaitForSeconds (1.8f);
		StartCoroutine(Semi_Rotate_Elems());
	}
	IEnumerator Full_Rotate_Elems(){
		// -1 is one full turn every ten seconds.
		iTween.RotateBy (this.gameObject, iTween.Hash("z",-1f,"time",10f,"easetype", iTween.EaseType.easeInOutSine));
		yield return new WaitForSeconds (10f);
		StartCoroutine(Full_Rotate_Elems());
	}

	public void Visible(){

		if (particle != null){
			particle.Play();
			particle.enableEmission = true;
		}

		trail.enabled 		= true;
		if (is_mesh == false){
			sp_rend.enabled 	= true;
		}
		if (is_mesh == true){
			m_rend.enabled 	= true;
		}
		is_visible 			= true;

	}

	void Reset_Colors(){
		if (is_mesh == false){
			sp_rend.color = new Color(1,1,1,1);
		}
		if (is_mesh){
			if (current_skel != null){
				current_skel.skeleton.R = 1;
				current_skel.skeleton.G = 1;
				current_skel.skeleton.B = 1;
			}
		}
	}

	public IEnumerator Reset_Settings (){

		// Moves the element to y 14 with its original z and scale. It stays still until move is
		// set again.
		transform.position 			= new Vector3 (0,14,z_pos);
		transform.localScale 		= new Vector3 (init_scale,init_scale,z_scale);

		Visible ();
		Reset_Colors ();

		this.gameObject.tag 		= "element";
		if (Glow != null){
			Glow.enabled = false;
		}
		move 						= false;
		yield return new WaitForSeconds (0.3f);

		if (particle != null){
			particle.startColor 		= particle_color;
		}

		trail.time 					= trail_time;

	}

}
