/*
 * Slides a reward banner into view, waits for a click on the object named gift, then plays a
 * sound, adds the stored amount to Game_Manager.plasma, refreshes its text and removes itself.
 * Set_Text picks which message shows and stores the amount that Close later adds; mono_object
 * stays disabled from Start until Close ends.
 */
using UnityEngine;
using System.Collections;

public class Gift_Banner : MonoBehaviour 
{
	public TextMesh[] tmesh;
	public Transform tr;
	public GameObject fade;
	public MonoBehaviour mono_object;
	private int _plasm;
	
	private LayerMask lm_inter;
	
	private Game_Manager g_manager;
	
	void Start ()
	{
		// Layer 8 only, so the click test ignores colliders on other layers.
		lm_inter = (1 << 8);
		
		g_manager = GameObject.Find ("Main Camera").GetComponent<Game_Manager> ();
		
		for (int i = 0; i < tmesh.Length; i++) 
		{
			tmesh[i].GetComponent<Renderer> ().sortingLayerName = "l2";
			tmesh[i].GetComponent<Renderer> ().sortingOrder = 28;
		}
		
		mono_object.enabled = false;
		
		iTween.MoveTo (tr.gameObject, iTween.Hash ("y", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
	}
	
	void Update () 
	{
		if (Input.GetMouseButtonDown (0)) 
		{
			Vector3 f = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			f = new Vector3 (f.x, f.y, 0f);
			Collider2D col = Physics2D.OverlapPoint (new Vector2(f.x, f.y), lm_inter);
			
			if (col != null && col.name == "gift") 
			{
				StartCoroutine (Close ());
				col.GetComponent<SpriteRenderer> ().color = new Color (0f, 0f, 0f, 1f);
			}
		}
	}

	public void Set_Text (int n, int rank, int plasm = 5)
	{
		if (n == -1) 
		{
			tmesh [0].gameObject.SetActive (true);
			tmesh [4].text = plasm.ToString ();
		} 
		else if(n == 1)
		{
			tmesh [1].gameObject.SetActive (true);
			tmesh [3].text = rank.ToString ();
			tmesh [4].text = plasm.ToString ();
		}
		
		// Defaults to 5 when the caller passes no amount.
		_plasm = plasm;
	}
	
	IEnumerator Close ()
	{
		// Disabling the component stops Update, so further clicks can't start Close again.
		enabled = false;
		
		GetComponent<AudioSource> ().Play ();
		
		yield return new WaitForSeconds (0.4f);
		
		tr.localPosition = new Vector3 (0, -14, 0);
		fade.SetActive(false);
		
		Game_Manager.plasma += _plasm;
		g_manager.Update_Text ();
		
		yield return new WaitForSeconds (1f);
		
		mono_object.enabled = true;
		Destroy (this.gameObject, 1f);
	}
}
