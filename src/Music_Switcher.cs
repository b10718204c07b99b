/*
 * Loops music clips, starting each next clip six seconds before the current one ends so the two
 * sources overlap. Set_Music plays the clip after the given index on the idle source, waits, and
 * restarts itself while can_play_music is set; _Stop_Music clears both sources and ends the loop.
 */
using UnityEngine;
using System.Collections;

public class Music_Switcher : MonoBehaviour {
	private AudioClip current_music, next_music;
	public AudioSource music_audio_a, music_audio_b;
	public AudioClip[] music_clips;
	
	bool can_play_music;
	int ind;

	void Start () 
	{	
	}

	IEnumerator Set_Music(int index)
	{
		// Cycles through clips 0 to 2: index 1 gives clip 2, index 2 wraps to clip 0.
		if(index < 2) 
		{
			index += 1;
			next_music = music_clips[index];
		}
		else 
		{
			index = 0;
			next_music = music_clips[0];
		}
		
		if (!music_audio_a.isPlaying && !music_audio_b.isPlaying) 
		{
			current_music = music_clips [index];	
			music_audio_a.clip = current_music;	
			music_audio_a.Play ();
		} 
		else if(music_audio_a.isPlaying)
		{
			music_audio_b.clip = next_music;
			music_audio_b.Play ();
			current_music = next_music;
		}
		else if(music_audio_b.isPlaying)
		{
			music_audio_a.clip = next_music;
			music_audio_a.Play ();
			current_music = next_music;
		}
		
		yield return new WaitForSeconds(current_music.length - 6f);
		
		if (can_play_music) 
		{
			StartCoroutine ("Set_Music", index);
		}
	}
	
	public void _Set_Music(int ind)
	{
		StopCoroutine ("Set_Music");
		StartCoroutine ("Set_Music", ind);
		can_play_music = true;
	}

	public void _Stop_Music ()
	{
		music_audio_a.Stop ();
		music_audio_a.clip = null;
		music_audio_b.Stop ();
		music_audio_b.clip = null;
		can_play_music = false;
		StopCoroutine ("Set_Music");
	}
}
