using UnityEngine;

public class sprite_rescale : MonoBehaviour {
	
	void Start () {
			ResizeSpriteToScreen(gameObject,Camera.main,1,1);
	
	}
	
	void ResizeSpriteToScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth, int fitToScreenHeight) {
		SpriteRenderer sr = theSprite.GetComponent<SpriteRenderer>();
		
		theSprite.transform.localScale = new Vector3(1, 1, 1); // As original sprite size counts, we reset scale to default to get an accurate size.
		
		float width = sr.sprite.bounds.size.x; // Width of the sprite.
		float height = sr.sprite.bounds.size.y; // Height of the sprite.
		
		// Orthographic size is half the view height in world units, e.g. size 5 on 1920x1080 gives
		// 10 by 17.78.
		float worldScreenHeight = (float)(theCamera.orthographicSize * 2.0);	
		float worldScreenWidth = (worldScreenHeight / Screen.height * Screen.width);
		
		// A zero argument leaves that axis at scale 1. The two axes scale independently, so aspect
		// is not kept.
		if (fitToScreenWidth != 0) {
			// A value of n makes the sprite span 1/n of the view width.
			Vector2 v = new Vector2((worldScreenWidth / width / fitToScreenWidth), theSprite.transform.localScale.y);
			theSprite.transform.localScale = v; 
				}
		if (fitToScreenHeight != 0) {
			Vector2 v = new Vector2( theSprite.transform.localScale.x,(worldScreenHeight / height / fitToScreenHeight));
			theSprite.transform.localScale = v; 
		}
	}


}
