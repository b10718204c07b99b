using UnityEngine;

/// <summary>
/// A stage background. It drifts left while a round runs and stands still while the round is paused.
/// </summary>
public class BackGround_Move : MonoBehaviour, I_Move, I_Back {

	public float speed = 0.3f;
	bool move;
	bool placed;
	Vector3 start_pos;

	void Update () {
		if (move && !Pause._pause) {
			transform.Translate (Vector3.left * Time.deltaTime * speed);
		}
	}

	public void Move (bool _move) {
		move = _move;
	}

	public void RESET () {
		// The first reset keeps the place Level_Manager gave the background; later ones return there.
		if (!placed) {
			start_pos = transform.localPosition;
			placed = true;
		}
		transform.localPosition = start_pos;
	}
}
