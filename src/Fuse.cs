/*
 * Drives one fuse in a grid puzzle: clicks are forwarded to the owning Puzzle through OnUpdate,
 * Toggle flips the switch, and Activate starts or stops a two-color blink. The wire methods reach
 * the four FuseConnection wires, indexed left, right, top, bottom, and skip flagged sides.
 */
using UnityEngine;

public class Fuse : MonoBehaviour, IPuzzlePart
{
	public bool skipLeftNeighbour;
	public bool skipRightNeighbour;
	public bool skipTopNeighbour;
	public bool skipBottomNeighbour;
	
	internal Puzzle main;
	
	internal Renderer color;
	
	public FuseConnection[] wires;
	
	public Vector2 position;
	
	public GameObject fuseSwitch;
	
	public bool toggled;
	
	public Fuse last;
	public Fuse next;
	
	bool activated = false;
	
	Color defaultColor = new Color(185, 36, 36);
	Color blinkOnColor = new Color(0.48f, 0.11f, 0.11f);
	Color blinkOnColor2 = new Color(0.9f, 0.9f, 0f);
	
	static bool isBlinkSoundPlaying = false;
	
	int direction = -1;
	
	void		Start()
	{
		color = GetComponent<Renderer>();
		
		if (color != null)
			defaultColor = color.material.color;
	}
	
	void		OnMouseDown()
	{
		if (Level.instance.IsPointerOverUIObject())
			return;
		
		// Parses as toggled || (activated && !toggled), so a click counts when the fuse is toggled
		// or activated.
		if (toggled || activated && !toggled)
		{
			Sounds.instance.Play("lampClick", 0.1f, true);
			main.OnUpdate(this);
		}
	}
	
	public void	Toggle(int wire = -1)
	{
		LeanTween.rotateX(fuseSwitch, direction * 30, 0.1f);
		
		toggled = !toggled;
		// The first call rotates to -30 degrees, the next to 30, and so on alternately.
		direction = -direction;
	}
	
	public void	Activate(bool flag = true)
	{
		activated = flag;

		
		// Once the puzzle is complete, activation only resets the color.
		if (activated && !main.isComplete)
			Blink();
		else
			StopBlink();
	}
	
	void	Blink()
	{
		if (color)
			LeanTween.color(color.gameObject, blinkOnColor, 0.6f).setEaseInCubic().setOnComplete(Blink2);
	}
	
	void	Blink2()
	{
		if (color)
			LeanTween.color(color.gameObject, blinkOnColor2, 0.6f).setEaseInCubic().setOnComplete(Blink);
	}
	
	public void	StopBlink()
	{
		if (color)
		{
			LeanTween.cancel(color.gameObject);
			
			color.material.color = defaultColor;
		}
	}
	
	public void	ActivateWires(bool flag = true)
	{
		if (skipLeftNeighbour == false)
			wires[0].Activate(flag);
		
		if (skipRightNeighbour == false)
			wires[1].Activate(flag);
		
		if (skipTopNeighbour == false)
			wires[2].Activate(flag);
		
		if (skipBottomNeighbour == false)
			wires[3].Activate(flag);
	}
	
	public void	ToggleWires(bool flag = false)
	{
		// Only wires whose toggled differs from flag are flipped, so every unskipped wire ends
		// with toggled equal to flag.
		if (skipLeftNeighbour == false &&
			wires[0].toggled == !flag)
			wires[0].Toggle();
		
		if (skipRightNeighbour == false &&
			wires[1].toggled == !flag)
			wires[1].Toggle();
		
		if (skipTopNeighbour == false &&
			wires[2].toggled == !flag)
			wires[2].Toggle();
		
		if (skipBottomNeighbour == false &&
			wires[3].toggled == !flag)
			wires[3].Toggle();
	}
}
