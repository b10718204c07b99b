using UnityEngine;

public class Element_Unlock_Pop_UP : MonoBehaviour {

	// One banner for each stage a pack opens, named after the stage's key (lvl_4 to lvl_6).
	public GameObject[] banners;
	public float life_time = 3f;

	void Start () {
		Destroy (gameObject, life_time);
	}

	public void Update_Banner (string lvl_name) {
		for (int i = 0; i < banners.Length; i++) {
			banners [i].SetActive (banners [i].name == lvl_name);
		}
	}
}
