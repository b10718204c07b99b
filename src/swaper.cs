using UnityEngine;

public class swaper : MonoBehaviour {

	// The matcher now standing in this column. Game_Manager swaps it between columns.
	public Transform _element;
}
