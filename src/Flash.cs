/*
 * Draws a full-screen texture over the game and fades it in and out with LeanTween, reporting each
 * phase through EventManager system events. StartFlash fades in and fires FlashIn with its type
 * once opaque. Listeners then call FlashOut, whose completion clears active and fires FlashOut.
 * The overlay is drawn only while active.
 */
using UnityEngine;

public class Flash : MonoBehaviour
{
	public enum FlashType
	{
		LoadChapter,
		StartLevel,
		BackToGame,
		Reload,
		VideoAd,
		GameToLevelSelect,
		Intro,
		Outro,
	}

	public static Flash instance;

	FlashType flashType;
	int drawDepth = -1000;
	bool active = false;
	bool loading = false;

	bool inited = false;
	float flashInSpeed = 0.2f;
	float flashOutSpeed = 1f;
	float speedAddition = 0;
	float flashValue;

	public Texture2D fadeOutTexture;

	public void Init()
	{
		instance = this;
		inited = true;
	}

	public void StartFlash(FlashType type, float addition = 0)
	{
		// A flash started while another is still showing skips the fade-in and reports FlashIn at
		// once.
		bool instant = active;
		active = true;
		speedAddition = addition;
		flashType = type;
		FlashIn(instant);
		EventManager.FireSystemEvent(EventManager.SystemEventType.StartFlash, flashType);
	}

	void FlashIn(bool instant = false)
	{
		print("flash in");
		if (instant)
		{
			flashValue = 1;
			FlashInComplete();
			return;
		}
		LeanTween.value(0, 1, flashInSpeed + speedAddition).setOnUpdate(UpdateValue).setOnComplete(FlashInComplete).setEaseOutCubic();
	}

	void FlashInComplete()
	{
		EventManager.FireSystemEvent(EventManager.SystemEventType.FlashIn, flashType);
	}

	public void FlashOut(float delay = 0.2f)
	{
		// speedAddition lengthens both fades; with 0 the fade-in takes 0.2 s and the fade-out 1 s
		// after its delay.
		LeanTween.value(1, 0, flashOutSpeed + speedAddition).setOnUpdate(UpdateValue).setDelay(delay).setOnComplete(FlashOutComplete).setEaseOutCubic();
	}

	void FlashOutComplete()
	{
		active = false;
		EventManager.FireSystemEvent(EventManager.SystemEventType.FlashOut, flashType);
	}

	void UpdateValue(float value)
	{
		flashValue = value;
	}

	void OnGUI()
	{
		if (active)
		{
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, flashValue);
			GUI.depth = drawDepth;
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeOutTexture);
		}
	}
}
