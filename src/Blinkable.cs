/*
 * Toggles the object's active state on a repeating Invoke timer and plays the optional sound each
 * time it turns on; Activate starts the cycle and Stop cancels it.
 */
using UnityEngine;

public class Blinkable : MonoBehaviour
{
    public string soundId = string.Empty; 
    private int blinkTimes;
    private bool loop;
    
    [HideInInspector]
    public int blinkMax;
    [HideInInspector]
    public float blinkLength;

    public void Activate(float delay, bool loopForever = false, float length = 0.3f, int repeat = 6)
    {
	    blinkTimes = 0;
	    blinkMax = repeat;
	    blinkLength = length;
	    loop = loopForever;
	    Invoke(nameof(BlinkObject), delay);
    }

    void BlinkObject()
    {
	    gameObject.SetActive(!gameObject.activeSelf);
	    if (gameObject.activeSelf && !string.IsNullOrEmpty(soundId)) 
	    {
		    Sounds.instance.Play(soundId, 0.4f);
	    }
	    blinkTimes++;

	    // The check runs after the increment, so with repeat 6 the object toggles seven times;
	    // loop keeps it going until Stop.
	    if (loop || blinkTimes <= blinkMax)
	    {
		    Invoke(nameof(BlinkObject), blinkLength);
	    }
    }

    public void Stop()
    {
	    CancelInvoke(nameof(BlinkObject));
    }
}
