using UnityEngine;
using System.Collections;

public class Matcher : MonoBehaviour {

	//simple class based on the matcher to pair up with "elements" for this game
	//mostly deals with where the matcher goes and then animating upon collision 
	//depending on a right matcher/element collision or not- update score or test for gameover

	public element entity;
	Game_Manager g_manager;
	public Color matcher_color;
	public SpriteRenderer glow;
	public int column_index;

	public ParticleSystem effect_system;
	public ParticleSystem selection_effect;

	public Animation hole_rot;
	public SpriteRenderer hole_spr;

	public Sprite Element_sprite;

	Color self_color;

	SpriteRenderer sp_rend;

	void Start () {
		// Requires an object named "Main Camera" carrying Game_Manager, or every later g_manager
		// call fails.
		g_manager = GameObject.Find ("Main Camera").GetComponent<Game_Manager>();
		self_color = matcher_color;
		sp_rend = GetComponent<SpriteRenderer>();

		selection_effect.playbackSpeed = 2f;

		//offset the particle effects so they don't overlap over the "elements"
		selection_effect.GetComponent<Renderer>().sortingLayerName = "l1";
		selection_effect.GetComponent<Renderer>().sortingOrder = 3;
		
		effect_system.GetComponent<Renderer>().sortingLayerName = "l1";
		effect_system.GetComponent<Renderer>().sortingOrder = 3;
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (!Game_Manager.game_over ){
			if (col.CompareTag("empty")){
				if (!Game_Manager.chalenge_mode){
					Check_Col();
				}else{
					Check_Col_For_Chalenge();
				}
				
			}

			if (col.CompareTag("element")){
				Elemental check_color = col.GetComponent<Elemental>();

				// Only a piece whose entity matches this catcher's scores; any other element tag
				// ends the game at once, and an "empty" tag counts toward the set without checking
				// entity.
				if (entity == check_color.entity){//"element" and selected "matcher" do collide
					iTween.ValueTo(gameObject,iTween.Hash("from",0f,"to",1.5f,"time",0.6f,"onupdate","Glow_Up","easetype",iTween.EaseType.linear));

					if (!Game_Manager.chalenge_mode){
						Check_Col();
					}else{
						Check_Col_For_Chalenge();
					}
					
					StartCoroutine(hit());

					//some simple particle effects tips for this are
					//playbackspeed is great for changing the timing of particle effects, lifetime is less
					// "the lifetime of the real time speed (so 4sec would be an effect that seems to last 2sec in gameview"

					effect_system.startLifetime = 4f;
					effect_system.playbackSpeed = 3f;
					effect_system.Play();

					//element shoots "downward" **For simplicity sake coordinates are mixed up because this is a 2D game**
					col.transform.Translate(0f,-20f,0f,Space.World);

				}else{
					if (!Game_Manager.chalenge_mode){
						g_manager.Game_Over();
					}else{
						// Challenge game over runs as a coroutine and is started from here rather
						// than called directly.
						StartCoroutine(g_manager.Game_Over_Chalenge());
					}
					
				}
			}
		}
	}

	/// <summary>
	/// Driven from 0 to 1.5 over 0.6s, so alpha rises to 0.75 then falls back to 0: at var 1.2
	/// alpha is 0.3.
	/// </summary>
	void Glow_Up(float var){
		float alpha = 1.5f - var;
		if (var > 0.75f){
			glow.color = new Color(self_color.r,self_color.g,self_color.b,alpha);
		}else{
			glow.color = new Color(self_color.r,self_color.g,self_color.b,var);
		}
	}

	void Check_Col(){
		//local scores per each "column"
		Game_Manager.next_score_count += 1;
		// next_score_count is static and shared by every catcher, so four hits across any columns
		// complete one set; equality relies on the reset below running before a fifth hit.
		if (Game_Manager.next_score_count == 4){
			// Example: diff_score 2 and element_score 10 add 20 per completed set.
			Game_Manager.score += Game_Manager.diff_score * Game_Manager.element_score; //update global score with just one four matched set of elements
			g_manager.Plazma_Check();// if not all columns/columns have one four matched set of elements then no new "element" is generated and new difficulty isn't gained
			g_manager.Update_Text();//update score including local score formula
			Game_Manager.next_score_count = 0; //reset local count/score
		}
	}

	void Check_Col_For_Chalenge(){
		//local scores per each "column" besides, no plazma power up in this game mode and lives are on single tickets per each 
		Game_Manager.next_score_count += 1;
		if (Game_Manager.next_score_count == 4){
			Game_Manager.score += Game_Manager.diff_score * Game_Manager.element_score;
			g_manager.Update_Chalenge_Text();//score update methods are for a localized score set. wth "chalenge" mode being so different
			Game_Manager.next_score_count = 0;
		}
	}
	IEnumerator hit(){
		//just a simple animation to lower and raise matcher above the "element"
		iTween.MoveBy(gameObject, iTween.Hash("y", -0.24f, "islocal", true, "time", 0.15f, "easetype", iTween.EaseType.easeOutCubic));
		yield return new WaitForSeconds(0.15f);
		// Raises by the same 0.24 it lowered, so the catcher returns to its resting height once
		// both tweens finish.
		iTween.MoveBy(gameObject, iTween.Hash("y", 0.24f, "islocal", true, "time", 0.15f, "easetype", iTween.EaseType.easeOutCubic));
	}

	public void Select(){
		transform.localScale = new Vector3(0.72f,0.72f,0f);
		selection_effect.Play();

		sp_rend.sortingOrder = 1;

		//layers are easily toggled/hidden depending on this state
		GetComponent<Collider2D>().enabled = false;
		hole_rot["hole_rotate"].speed = 4f;

		hole_spr.color = new Color(matcher_color.r,matcher_color.g,matcher_color.b,1f);
		glow.color = new Color(matcher_color.r,matcher_color.g,matcher_color.b,0.3f);

	}

	public void Hover(){
		//bit extra: center it to the x axis on a slight raise of  the matcher
		transform.localScale = new Vector3(0.52f,0.52f,0f);
		// Hover and Release set fixed heights, so any earlier hit tween offset is overwritten.
		transform.localPosition = new Vector3(transform.localPosition.x ,- 6.29f,0f);
	}

	public void Release(){
		transform.localScale = new Vector3(0.57f,0.57f,0f);
		transform.localPosition = new Vector3(transform.localPosition.x ,- 5.89f,0f);
		sp_rend.sortingOrder = 0;

		GetComponent<Collider2D>().enabled = true;
		selection_effect.Stop();

		hole_rot["hole_rotate"].speed = 1f;
		hole_spr.color = new Color(matcher_color.r,matcher_color.g,matcher_color.b,0.4f);
		glow.color = new Color(matcher_color.r,matcher_color.g,matcher_color.b,0f);
	}

}
