/*
 * Shows a wire as active or inactive by swapping its material; while toggled, Activate is ignored
 * and the material stays as it was.
 */
using UnityEngine;

public class FuseConnection : MonoBehaviour
{
	Renderer color;
	
	public Material active;
	public Material inactive;
	
	public bool toggled;
	
	bool activated = false;
	
	void			Start()
	{
		color = GetComponent<Renderer>();
	}
	
	public void		Activate(bool flag = true)
	{
		if (toggled)
			return;
		
		activated = flag;
		
		color.material = (activated == true) ? active : inactive;
	}
	
	public void		Toggle()
	{
		toggled = !toggled;
	}
}
