using UnityEngine;

/**
 * MachineLight.cs
 *
 */
public class MachineLight : MonoBehaviour, IPuzzlePart
{
    // Static classes

    // Consts

    // Public
    internal Puzzle main; // Puzzle reference. Script specific.
    public GameObject lit;
    public GameObject unlit;
    [HideInInspector]
    public bool active = false;
    internal int position; // Position in main array for comparison. Script specific.

    // Private

    private void OnMouseDown()
    {
		if (active || Level.instance.IsPointerOverUIObject()) return;

        main.OnUpdate(this);
    }

    /// <summary>
    /// Turns off and on with a delay. Like flashing a light once.
    /// </summary>
    /// <param name="delay">optional delay</param>
	public void Blink(float delay = 0.5f)
	{
		Invoke("Toggle", delay);
		Invoke("Toggle", delay + 1.0f);
	}

    public void Toggle()
    {
        active = !active;

        if (active) Sounds.instance.Play("ElectricClick", 0.5f, true, false);

        lit.SetActive(active);
        unlit.SetActive(!active);
    }
}
