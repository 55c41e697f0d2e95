/*
 * Blink counts for Blinkable.Activate. c100K (100 000 blinks, about eight hours at 0.3 s) keeps the
 * black phone's security code blinking for as long as its view stays open; closing the view stops it.
 */
public static class ColourSequence
{
	public const int c100K = 100000;
}
