/*
 * Reveals or hides a localized prompt by tweening the mask's width between 0 and 500 while the
 * height stays 115; without a mask nothing happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectAllBox : MonoBehaviour {
	private const float speed = 0.4f;
	public int value = 0;
	public RectTransform mask;
	public bool shown;
	public Text textbox;

	public void Init()
	{
		if (mask != null)
		{
			Hide(true);
		}
		textbox.text = Language.GetText("collectAllGlimpses");
	}

	public void Hide(bool instant = false, float delay = 0)
	{
		if (mask == null)
		{
			return;
		}
		shown = false;
		Vector2 size = new Vector2(0, 115);
		if (instant)
		{
			mask.sizeDelta = size;
		}
		else
		{
			LeanTween.size(mask, size, speed).setEaseInCubic().setDelay(delay);
		}
	}

	public void SetValue(int n = 0)
	{
		Color color = Color.white;
	}

	public void Show(bool instant = false, float delay = 0)
	{
		if (mask == null)
		{
			return;
		}
		// Snapping the mask shut first makes every reveal animate from zero width, even when it
		// was already open.
		Hide(true);
		shown = true;
		Vector2 size = new Vector2(500, 115);
		if (instant)
		{
			mask.sizeDelta = size;
		}
		else
		{
			LeanTween.size(mask, size, speed).setEaseOutCubic().setDelay(delay);
		}
	}
}
