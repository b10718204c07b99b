/*
 * Each frame while is_music is set, sums the absolute values of `detail` output samples from
 * channel 0 into packagedData.
 */
using UnityEngine;

public class Music_Effect : MonoBehaviour
{
	public int detail = 1;
	public static float packagedData = 0;
	public static bool is_music;

	void Start ()
	{

	}

	void Update ()
	{
		if (is_music) {
			float[] p = new float[detail];
			AudioListener.GetOutputData (p, 0);
			packagedData = 0;
			for (int i = 0; i < p.Length; i++) {
				packagedData += System.Math.Abs (p [i]);
			}
		}
	}
}
