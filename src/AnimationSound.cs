/*
 * Plays the sound named by id through Sounds, only while this object is active.
 */
using UnityEngine;

public class AnimationSound : MonoBehaviour {
	public string id;
	public bool randomPitch = false;
	public float volume = 1f;

	public void PlaySound()
	{
		if (gameObject.activeSelf)
		{
			Sounds.instance.Play(id, volume, randomPitch);
		}
	}
}
