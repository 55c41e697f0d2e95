/*
 * Inspector-set data for one memory: its id, text and two sprites.
 */
using UnityEngine;

public class GlimpseData : MonoBehaviour {
	public int id;
	public string text;
	public Sprite background;
	public Sprite item;
}
